/*
 * Declares four asynchronous operations that return untyped objects, plus a synchronous
 * availability check.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;

namespace EVNONEX.BIM.AI.Desktop.Services
{
    public interface IJZWIntelligence
    {
        Task<object> AnalyseDocumentAsync(string filePath, string country, string firmType);
        Task<object> SearchAsync(string query, string country, string language);
        Task<object> GenerateContentAsync(string prompt, string language, string contentType);
        /// <summary>
        /// The data argument is untyped, so the caller and the implementation must agree on its
        /// shape.
        /// </summary>
        Task<object> GenerateReportNarrativeAsync(string reportType, object data, string language, string country);
        bool IsAvailable();
    }
}
