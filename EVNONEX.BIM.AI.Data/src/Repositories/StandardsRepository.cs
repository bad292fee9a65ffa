/*
 * Keeps one JSON array file per country in a standards folder next to the database path, naming
 * each file by the lower-cased country code, e.g. UK maps to uk.json. SaveAsync replaces the whole
 * list for that country in one write.
 */
using System.IO;
using Newtonsoft.Json;

namespace EVNONEX.BIM.AI.Data.Repositories;

/// <summary>
/// JSON-file-based repository for country-specific standards and regulation data.
/// Keeps one JSON file per country (e.g. uk.json, us.json).
/// </summary>
public class StandardsRepository : IStandardsRepository
{
    private readonly string _dataDir;

    public StandardsRepository(Database.DatabaseConnectionFactory connectionFactory)
    {
        _dataDir = Path.Combine(Path.GetDirectoryName(connectionFactory.GetDatabasePath())!, "standards");
        Directory.CreateDirectory(_dataDir);
    }

    public async Task<List<object>> GetByCountryAsync(string country)
    {
        // country must not be null, because ToLower is called on it before any check; a missing
        // file gives an empty list instead of an error.
        var filePath = Path.Combine(_dataDir, $"{country.ToLower()}.json");
        if (!File.Exists(filePath)) return new List<object>();

        var content = await File.ReadAllTextAsync(filePath);
        // Elements deserialize as Json.NET token objects rather than typed values; a file
        // containing literal null also yields an empty list.
        return JsonConvert.DeserializeObject<List<object>>(content) ?? new List<object>();
    }

    public async Task SaveAsync(string country, List<object> standards)
    {
        var json = JsonConvert.SerializeObject(standards, Formatting.Indented);
        // Writes the whole list, so entries left out of it are gone from the file.
        await File.WriteAllTextAsync(Path.Combine(_dataDir, $"{country.ToLower()}.json"), json);
    }
}
