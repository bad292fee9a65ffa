using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Core.Analyzers
{
    /// <summary>
    /// Compliance analyser — runs compliance audits against BIM models and project documentation.
    /// </summary>
    public interface IComplianceAnalyser
    {
        /// <summary>
        /// Categories and file paths narrow the audit for the given country.
        /// </summary>
        Task<object> RunAuditAsync(string projectId, string country, List<string> categories, List<string> filePaths);
    }
}
