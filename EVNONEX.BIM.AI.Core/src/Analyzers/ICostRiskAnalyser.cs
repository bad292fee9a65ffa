using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Core.Analyzers
{
    /// <summary>
    /// Cost and risk analyser — performs cost estimation, risk assessment, and benchmark comparison
    /// for BIM projects.
    /// </summary>
    public interface ICostRiskAnalyser
    {
        /// <summary>
        /// costData is raw JSON, so the implementation decides which fields it reads.
        /// </summary>
        Task<object> AnalyseCostsAsync(string projectId, string country, JObject costData);
        /// <summary>
        /// Risks are judged per project and country.
        /// </summary>
        Task<object> AssessRisksAsync(string projectId, string country);
        /// <summary>
        /// Benchmarks depend only on country and project type, not on any project.
        /// </summary>
        Task<object> GetBenchmarksAsync(string country, string projectType);
    }
}
