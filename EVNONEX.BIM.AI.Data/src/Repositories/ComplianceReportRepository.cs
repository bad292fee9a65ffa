/*
 * Stores compliance reports as indented JSON files, one per report, in a compliance-reports folder
 * next to the database path. SaveAsync names each file after the report's id, so a second save
 * with the same id overwrites the first. Reads return parsed JObject values, not the types that
 * were saved. A project lookup reads and parses every file, keeping exact projectId matches and
 * silently skipping files that fail to read or parse.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Data.Repositories;

/// <summary>
/// JSON-file-based repository for storing compliance audit reports.
/// Stores individual report files in the compliance-reports directory.
/// </summary>
public class ComplianceReportRepository : IComplianceReportRepository
{
    private readonly string _dataDir;

    public ComplianceReportRepository(Database.DatabaseConnectionFactory connectionFactory)
    {
        _dataDir = Path.Combine(Path.GetDirectoryName(connectionFactory.GetDatabasePath())!, "compliance-reports");
        Directory.CreateDirectory(_dataDir);
    }

    public async Task SaveAsync(object report)
    {
        var json = JsonConvert.SerializeObject(report, Formatting.Indented);
        // Tries id, Id, ID and then reportId; if none holds a non-empty value a new GUID is used,
        // so the report lands in a new file and cannot be fetched by any id the caller knows.
        var id = ObjectHelper.ExtractId(report, "id", "Id", "ID", "reportId");
        await File.WriteAllTextAsync(Path.Combine(_dataDir, $"{id}.json"), json);
    }

    public async Task<object?> GetByIdAsync(string id)
    {
        var filePath = Path.Combine(_dataDir, $"{id}.json");
        if (!File.Exists(filePath)) return null;

        var content = await File.ReadAllTextAsync(filePath);
        // A file that exists but holds invalid JSON makes Parse throw, unlike the project scan
        // below, which skips such files.
        return JObject.Parse(content);
    }

    public async Task<List<object>> GetByProjectIdAsync(string projectId)
    {
        var reports = new List<object>();
        if (!Directory.Exists(_dataDir)) return reports;

        foreach (var file in Directory.GetFiles(_dataDir, "*.json"))
        {
            try
            {
                var content = await File.ReadAllTextAsync(file);
                var obj = JObject.Parse(content);
                // JObject lookup is case-sensitive, so a report serialized with ProjectId or
                // PROJECTID has no match here and is never returned.
                var reportProjectId = obj["projectId"]?.ToString();
                if (reportProjectId == projectId)
                    reports.Add(obj);
            }
            catch { /* Skip corrupted files */ }
        }

        return reports;
    }
}
