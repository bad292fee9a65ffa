/*
 * Declares the cloud AI operations the bridge calls: document analysis, search, content and
 * report-narrative generation, an availability check, and API-key setting.
 */
namespace EVNONEX.BIM.AI.Desktop.Services;

public interface IAIServiceCloud
{
    Task<object> AnalyseUploadedDocumentAsync(string filePath, string country, string firmType);
    Task<object> IntelligentSearchAsync(string query, string country, string language);
    Task<object> GenerateContentAsync(string prompt, string language, string contentType);
    Task<object> GenerateReportNarrativeAsync(string reportType, object data, string language, string country);
    Task<bool> IsAvailableAsync();
    void SetApiKey(string apiKey);
}
