/*
 * Maps short country codes to CountryConfig entries that give each of the seven supported
 * countries its name, language tag, currency code and display symbol.
 */
using System.Collections.Generic;

namespace EVNONEX.BIM.AI.Desktop.Models
{
    public static class SupportedCountries
    {
        /// <summary>
        /// Each key repeats its entry's Code and the default comparer is case-sensitive, so "uk"
        /// finds nothing. The UK key pairs with the en-GB tag. JP and CN share the ¥ symbol, so
        /// tell currencies apart by Currency, not CurrencySymbol.
        /// </summary>
        public static readonly Dictionary<string, CountryConfig> Countries = new()
        {
            ["UK"] = new CountryConfig { Code = "UK", Name = "United Kingdom", LanguageCode = "en-GB", Currency = "GBP", CurrencySymbol = "£" },
            ["SG"] = new CountryConfig { Code = "SG", Name = "Singapore", LanguageCode = "en-SG", Currency = "SGD", CurrencySymbol = "S$" },
            ["MY"] = new CountryConfig { Code = "MY", Name = "Malaysia", LanguageCode = "ms-MY", Currency = "MYR", CurrencySymbol = "RM" },
            ["JP"] = new CountryConfig { Code = "JP", Name = "Japan", LanguageCode = "ja-JP", Currency = "JPY", CurrencySymbol = "¥" },
            ["TH"] = new CountryConfig { Code = "TH", Name = "Thailand", LanguageCode = "th-TH", Currency = "THB", CurrencySymbol = "฿" },
            ["CN"] = new CountryConfig { Code = "CN", Name = "China", LanguageCode = "zh-CN", Currency = "CNY", CurrencySymbol = "¥" },
            ["BN"] = new CountryConfig { Code = "BN", Name = "Brunei Darussalam", LanguageCode = "ms-BN", Currency = "BND", CurrencySymbol = "B$" }
        };
    }
}
