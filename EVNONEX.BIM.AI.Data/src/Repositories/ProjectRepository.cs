/*
 * Stores each project as its own indented JSON file in a projects folder next to the database
 * path, named by the project's id. Create and update are the same write, so saving an existing id
 * replaces its file. Listing parses every file with no filter, while fetching by id returns null
 * for a missing file. Results are JObject values, not the types that were saved.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Data.Repositories;

/// <summary>
/// JSON-file-based project repository. Each project is stored as an individual JSON file.
/// </summary>
public class ProjectRepository : IProjectRepository
{
    private readonly string _dataDir;

    public ProjectRepository(Database.DatabaseConnectionFactory connectionFactory)
    {
        _dataDir = Path.Combine(Path.GetDirectoryName(connectionFactory.GetDatabasePath())!, "projects");
        Directory.CreateDirectory(_dataDir);
    }

    public async Task CreateAsync(object project)
    {
        var json = JsonConvert.SerializeObject(project, Formatting.Indented);
        // Tries Id before id and ID; a ProjectEntity therefore uses its generated GUID. With no
        // usable id a fresh GUID names the file.
        var id = ObjectHelper.ExtractId(project, "Id", "id", "ID");
        await File.WriteAllTextAsync(Path.Combine(_dataDir, $"{id}.json"), json);
    }

    public async Task<List<object>> GetAllAsync()
    {
        var projects = new List<object>();
        if (!Directory.Exists(_dataDir)) return projects;

        foreach (var file in Directory.GetFiles(_dataDir, "*.json"))
        {
            try
            {
                var content = await File.ReadAllTextAsync(file);
                var obj = JObject.Parse(content);
                // Every parseable file is added, with no ordering imposed beyond what GetFiles
                // returns.
                projects.Add(obj);
            }
            catch { /* Skip corrupted files */ }
        }

        return projects;
    }

    public async Task<object?> GetByIdAsync(string id)
    {
        var filePath = Path.Combine(_dataDir, $"{id}.json");
        // A missing file gives null; an existing file with invalid JSON throws instead.
        if (!File.Exists(filePath)) return null;

        var content = await File.ReadAllTextAsync(filePath);
        return JObject.Parse(content);
    }

    /// <summary>
    /// Because the file name comes from the extracted id, an object with no usable id is written to
    /// a new GUID file and leaves the existing one unchanged.
    /// </summary>
    public async Task UpdateAsync(object project)
    {
        // Same as create - overwrites the file
        await CreateAsync(project);
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task; deleting an id with no file is a
    /// no-op.
    /// </summary>
    public Task DeleteAsync(string id)
    {
        var filePath = Path.Combine(_dataDir, $"{id}.json");
        if (File.Exists(filePath))
            File.Delete(filePath);
        return Task.CompletedTask;
    }
}
