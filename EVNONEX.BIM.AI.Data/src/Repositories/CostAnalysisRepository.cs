/*
 * Stores cost analyses as indented JSON files, one per analysis, in a cost-analyses folder next to
 * the database path. Saving overwrites any file with the same id, fetching by id returns a parsed
 * JObject or null, and a project lookup parses every file and keeps exact projectId matches.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Data.Repositories;

/// <summary>
/// JSON-file-based repository for storing cost analysis results.
/// </summary>
public class CostAnalysisRepository : ICostAnalysisRepository
{
    private readonly string _dataDir;

    public CostAnalysisRepository(Database.DatabaseConnectionFactory connectionFactory)
    {
        _dataDir = Path.Combine(Path.GetDirectoryName(connectionFactory.GetDatabasePath())!, "cost-analyses");
        Directory.CreateDirectory(_dataDir);
    }

    public async Task SaveAsync(object analysis)
    {
        var json = JsonConvert.SerializeObject(analysis, Formatting.Indented);
        // Checks id, Id and ID only, with no reportId fallback; with none of them set a new GUID
        // names the file.
        var id = ObjectHelper.ExtractId(analysis, "id", "Id", "ID");
        await File.WriteAllTextAsync(Path.Combine(_dataDir, $"{id}.json"), json);
    }

    public async Task<object?> GetByIdAsync(string id)
    {
        var filePath = Path.Combine(_dataDir, $"{id}.json");
        if (!File.Exists(filePath)) return null;

        var content = await File.ReadAllTextAsync(filePath);
        // Invalid JSON in an existing file throws here rather than being skipped.
        return JObject.Parse(content);
    }

    public async Task<List<object>> GetByProjectIdAsync(string projectId)
    {
        var analyses = new List<object>();
        if (!Directory.Exists(_dataDir)) return analyses;

        foreach (var file in Directory.GetFiles(_dataDir, "*.json"))
        {
            try
            {
                var content = await File.ReadAllTextAsync(file);
                var obj = JObject.Parse(content);
                // Matching is on the lower-case projectId key and is exact, so a null or
                // differently cased value never matches.
                if (obj["projectId"]?.ToString() == projectId)
                    analyses.Add(obj);
            }
            catch { /* Skip corrupted files */ }
        }

        return analyses;
    }
}
