using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Core.Parsers
{
    /// <summary>
    /// IFC parser — parses IFC files, validates them against a country's standards
    /// and extracts data.
    /// </summary>
    public interface IIFCParser
    {
        /// <summary>
        /// Reads a model file from a path on disk.
        /// </summary>
        Task<object> ParseAsync(string filePath);
        /// <summary>
        /// The result reports checks against the rules of the given country.
        /// </summary>
        Task<object> ValidateAsync(string filePath, string country);
        /// <summary>
        /// dataType selects which part of the model is extracted.
        /// </summary>
        Task<object> ExtractDataAsync(string filePath, string dataType);
    }
}
