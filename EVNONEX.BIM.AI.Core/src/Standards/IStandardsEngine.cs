using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Core.Standards
{
    /// <summary>
    /// Standards compliance engine — manages building codes, regulations, and standards
    /// per country.
    /// </summary>
    public interface IStandardsEngine
    {
        /// <summary>
        /// A null category returns standards in all categories for the country.
        /// </summary>
        Task<List<object>> GetStandardsAsync(string country, string? category = null);
        /// <summary>
        /// Gives one summary object per country code.
        /// </summary>
        Task<object> GetCountryStandardsSummaryAsync(string country);
        /// <summary>
        /// Filters by project type and the requested categories.
        /// </summary>
        Task<List<object>> GetApplicableStandardsAsync(string country, string projectType, List<string> categories);
        /// <summary>
        /// data is a loose key-value map, so the standard's code decides which keys it uses.
        /// </summary>
        Task<object> ValidateAgainstStandardAsync(string standardCode, string country, Dictionary<string, object> data);
    }
}
