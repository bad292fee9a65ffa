/*
 * Fixes one database file path in an app folder under the user's local application data, creating
 * that folder on construction. Repositories use this path's directory as the root for their JSON
 * folders.
 */
using System.IO;

namespace EVNONEX.BIM.AI.Data.Database;

public class DatabaseConnectionFactory
{
    private readonly string _dbPath;

    public DatabaseConnectionFactory()
    {
        string dataDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "EVNONEX-BIM-AI", "Data");
        Directory.CreateDirectory(dataDir);
        _dbPath = Path.Combine(dataDir, "evnonex-bim-ai.db");
    }

    public string GetConnectionString()
    {
        // Builds a connection string that names that file.
        return $"Data Source={_dbPath};Version=3;";
    }

    public string GetDatabasePath() => _dbPath;
}
