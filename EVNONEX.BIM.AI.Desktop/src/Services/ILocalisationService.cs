/*
 * Declares synchronous localisation: a list of untyped language entries, setting and reading the
 * current language, and string-to-string translations per language code.
 */
using System.Collections.Generic;

namespace EVNONEX.BIM.AI.Desktop.Services
{
    public interface ILocalisationService
    {
        List<object> GetSupportedLanguages();
        void SetLanguage(string langCode);
        Dictionary<string, string> GetTranslations(string langCode);
        string GetCurrentLanguage();
    }
}
