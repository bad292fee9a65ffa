namespace EVNONEX.BIM.AI.Desktop.Models
{
    /// <summary>
    /// One supported country with its language, currency and currency symbol.
    /// </summary>
    public class CountryConfig
    {
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        public string LanguageCode { get; set; } = "";
        public string Currency { get; set; } = "";
        public string CurrencySymbol { get; set; } = "";
    }
}
