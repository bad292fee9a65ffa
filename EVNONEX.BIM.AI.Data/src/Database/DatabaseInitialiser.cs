/*
 * Prepares on-disk storage by creating four JSON storage subfolders beside the database path
 * supplied by the connection factory, logging the path first and success last. Any exception is
 * logged and then rethrown, so a caller still sees the failure and no success message is written.
 */
using System.IO;
using Microsoft.Extensions.Logging;

namespace EVNONEX.BIM.AI.Data.Database;

public class DatabaseInitialiser
{
    private readonly DatabaseConnectionFactory _connectionFactory;
    private readonly ILogger<DatabaseInitialiser> _logger;

    public DatabaseInitialiser(DatabaseConnectionFactory connectionFactory, ILogger<DatabaseInitialiser> logger)
    {
        _connectionFactory = connectionFactory;
        _logger = logger;
    }

    public void Initialise()
    {
        try
        {
            var dbPath = _connectionFactory.GetDatabasePath();
            _logger.LogInformation("Initialising database at: {Path}", dbPath);

            // Create subdirectories for JSON-based storage
            var storeDir = Path.GetDirectoryName(dbPath)!;
            // CreateDirectory does nothing for a folder that already exists, so calling Initialise
            // again is harmless; each repository constructor also creates its own folder.
            Directory.CreateDirectory(Path.Combine(storeDir, "projects"));
            Directory.CreateDirectory(Path.Combine(storeDir, "compliance-reports"));
            Directory.CreateDirectory(Path.Combine(storeDir, "cost-analyses"));
            Directory.CreateDirectory(Path.Combine(storeDir, "standards"));

            _logger.LogInformation("Database initialised successfully");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to initialise database");
            // A bare throw rethrows the original exception with its stack trace intact after
            // logging.
            throw;
        }
    }
}
