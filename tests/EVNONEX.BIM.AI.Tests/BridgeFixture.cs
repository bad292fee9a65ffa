/*
 * Builds the real service graph once and exposes it through a JsBridge instance, so tests can
 * drive the application with JSON messages instead of through the window. Before anything is
 * resolved, the constructor points HOME and the XDG data folder at a fresh temp folder and creates
 * Documents and data inside it. It then initialises the database. Send wraps an action and payload
 * in the message shape the bridge reads and parses its reply. DataFile locates fixtures copied
 * next to the test assembly, while WriteFile creates per-test files under Home. Through the
 * collection definition, xUnit shares one instance among all test classes marked "bridge".
 */
using EVNONEX.BIM.AI.Core.AI;
using EVNONEX.BIM.AI.Core.Analyzers;
using EVNONEX.BIM.AI.Core.Parsers;
using EVNONEX.BIM.AI.Core.Standards;
using EVNONEX.BIM.AI.Data.Database;
using EVNONEX.BIM.AI.Data.Repositories;
using EVNONEX.BIM.AI.Desktop.Bridge;
using EVNONEX.BIM.AI.Desktop.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EVNONEX.BIM.AI.Tests;

/// <summary>
/// The bridge built from the real services as App.ConfigureServices joins them (less the WPF
/// window), with HOME and the data folder in a fresh temp folder.
/// </summary>
public class BridgeFixture
{
    public string Home { get; }
    public IServiceProvider Services { get; }
    public JsBridge Bridge { get; }

    public BridgeFixture()
    {
        // Each fixture gets a new uniquely named folder, so data from an earlier run cannot leak
        // in.
        Home = Directory.CreateTempSubdirectory("evnonex-home-").FullName;
        Environment.SetEnvironmentVariable("HOME", Home);
        // These are process-wide variables, so any later lookup of HOME or the XDG folders in this
        // test process sees the temp folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "data"));
        Directory.CreateDirectory(Path.Combine(Home, "Documents"));
        Directory.CreateDirectory(Path.Combine(Home, "data"));

        // The settings file is optional, so the fixture still builds when no appsettings.json is
        // copied to the output folder.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
            .Build();

        var services = new ServiceCollection();
        services.AddLogging(builder =>
        {
            builder.AddConsole();
            builder.SetMinimumLevel(LogLevel.Information);
        });
        services.AddSingleton<IConfiguration>(configuration);
        services.AddSingleton<DatabaseInitialiser>();
        services.AddSingleton<DatabaseConnectionFactory>();
        services.AddScoped<IProjectRepository, ProjectRepository>();
        services.AddScoped<IComplianceReportRepository, ComplianceReportRepository>();
        services.AddScoped<ICostAnalysisRepository, CostAnalysisRepository>();
        services.AddScoped<IStandardsRepository, StandardsRepository>();
        services.AddSingleton<IStandardsEngine, StandardsEngine>();
        services.AddSingleton<IComplianceAnalyser, ComplianceAnalyser>();
        services.AddSingleton<ICostRiskAnalyser, CostRiskAnalyser>();
        services.AddSingleton<IAIEngine, AIEngine>();
        services.AddSingleton<IIFCParser, IFCParser>();
        services.AddSingleton<ILocalisationService, LocalisationService>();
        services.AddSingleton<IAutoUpdateService, AutoUpdateService>();
        services.AddSingleton<ILicenceService, LicenceService>();
        services.AddSingleton<IExportService, ExportService>();
        services.AddSingleton<INotificationService, NotificationService>();
        services.AddSingleton<EVNONEXIntelligenceEngine>();
        // Both interfaces resolve to the single EVNONEXIntelligenceEngine registered above, so
        // local and cloud actions share one engine instance and its state.
        services.AddSingleton<IJZWIntelligence>(sp => sp.GetRequiredService<EVNONEXIntelligenceEngine>());
        services.AddSingleton<IAIServiceCloud>(sp => sp.GetRequiredService<EVNONEXIntelligenceEngine>());
        services.AddSingleton<JsBridge>();
        Services = services.BuildServiceProvider();

        // Runs once per fixture, before the bridge is resolved and before any test sends a
        // message.
        Services.GetRequiredService<DatabaseInitialiser>().Initialise();
        Bridge = Services.GetRequiredService<JsBridge>();
    }

    /// <summary>
    /// Sends { action, payload } and returns the parsed reply.
    /// </summary>
    public async Task<JObject> Send(string action, object? payload = null) =>
        JObject.Parse(await Bridge.HandleMessageAsync(JsonConvert.SerializeObject(new { action, payload })));

    /// <summary>
    /// Reads from the data folder beside the test assembly, not from Home, so sample files are
    /// shared and read-only by convention.
    /// </summary>
    public static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);

    /// <summary>
    /// Writes a file of the test's own into the temp HOME and returns its path.
    /// </summary>
    public string WriteFile(string name, string content)
    {
        // Overwrites any earlier file of the same name, so tests sharing the fixture must use
        // distinct names.
        var path = Path.Combine(Home, name);
        File.WriteAllText(path, content);
        return path;
    }
}

/// <summary>
/// xUnit creates one BridgeFixture for every class in this collection and does not run those
/// classes in parallel, which matters because they share environment variables and one database.
/// </summary>
[CollectionDefinition("bridge")]
public class BridgeCollection : ICollectionFixture<BridgeFixture>
{
}
