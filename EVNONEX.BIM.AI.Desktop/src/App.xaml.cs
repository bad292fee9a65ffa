/*
 * Builds the application's configuration and service container at startup, uses them to set up the
 * database and open the main window, and disposes the container on exit. OnStartup fixes the order
 * of these steps. The configuration must exist before ConfigureServices registers it, and the
 * provider must be built before any GetRequiredService call. Database setup runs before the window
 * is resolved and shown. Services and Configuration are static so other code can reach the same
 * instances; they hold null until OnStartup assigns them.
 */
using System;
using System.Windows;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using EVNONEX.BIM.AI.Core.AI;
using EVNONEX.BIM.AI.Core.Analyzers;
using EVNONEX.BIM.AI.Core.Standards;
using EVNONEX.BIM.AI.Desktop.Services;
using EVNONEX.BIM.AI.Core.Projects;
using EVNONEX.BIM.AI.Core.Parsers;
using EVNONEX.BIM.AI.Data.Database;
using EVNONEX.BIM.AI.Data.Repositories;
using EVNONEX.BIM.AI.Desktop.Bridge;

namespace EVNONEX.BIM.AI.Desktop
{
    /// <summary>
    /// EVNONEX BIM AI - Desktop Application
    /// Personal Offline AI Assistant for BIM Compliance and Cost Risk Auditing
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Root provider for the whole process; scoped services resolved directly from it are not
        /// tied to any created scope and live until the provider is disposed.
        /// </summary>
        public static IServiceProvider Services { get; private set; } = null!;
        public static IConfiguration Configuration { get; private set; } = null!;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Load configuration
            Configuration = new ConfigurationBuilder()
                .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
                .Build();

            // Setup dependency injection
            var services = new ServiceCollection();
            // ConfigureServices registers the static Configuration, so the builder above must run
            // first; a missing appsettings.json is allowed and yields empty settings.
            ConfigureServices(services);
            // From here on, GetRequiredService throws if a type was not registered in
            // ConfigureServices.
            Services = services.BuildServiceProvider();

            // Initialise database
            var dbInitialiser = Services.GetRequiredService<DatabaseInitialiser>();
            // Database setup completes before the main window is created, so nothing the window
            // pulls in is built ahead of it.
            dbInitialiser.Initialise();

            // Start the main window
            var mainWindow = Services.GetRequiredService<MainWindow>();
            // MainWindow is registered as transient, so this resolve builds a new instance with
            // its JsBridge and logger injected.
            mainWindow.Show();
        }

        private void ConfigureServices(IServiceCollection services)
        {
            // Logging
            services.AddLogging(builder =>
            {
                // Logs go to the console sink, and entries below Information are dropped,
                // including the LogDebug calls MainWindow makes for UI messages.
                builder.AddConsole();
                builder.SetMinimumLevel(LogLevel.Information);
            });

            // Configuration
            services.AddSingleton(Configuration);

            // Database
            services.AddSingleton<DatabaseInitialiser>();
            services.AddSingleton<DatabaseConnectionFactory>();

            // Repositories
            services.AddScoped<IProjectRepository, ProjectRepository>();
            services.AddScoped<IComplianceReportRepository, ComplianceReportRepository>();
            services.AddScoped<ICostAnalysisRepository, CostAnalysisRepository>();
            services.AddScoped<IStandardsRepository, StandardsRepository>();

            // Core Engines
            services.AddSingleton<IStandardsEngine, StandardsEngine>();
            services.AddSingleton<IComplianceAnalyser, ComplianceAnalyser>();
            services.AddSingleton<ICostRiskAnalyser, CostRiskAnalyser>();
            services.AddSingleton<IAIEngine, AIEngine>();

            // Parsers
            services.AddSingleton<IIFCParser, IFCParser>();

            // Desktop Services
            services.AddSingleton<ILocalisationService, LocalisationService>();
            services.AddSingleton<IAutoUpdateService, AutoUpdateService>();
            services.AddSingleton<ILicenceService, LicenceService>();
            services.AddSingleton<IExportService, ExportService>();
            services.AddSingleton<INotificationService, NotificationService>();

            // Intelligence Engine
            services.AddSingleton<EVNONEXIntelligenceEngine>();
            // Both forwarding registrations resolve the concrete singleton, so
            // EVNONEXIntelligenceEngine, IJZWIntelligence and IAIServiceCloud all return one
            // shared instance rather than three.
            services.AddSingleton<IJZWIntelligence>(sp => sp.GetRequiredService<EVNONEXIntelligenceEngine>());
            services.AddSingleton<IAIServiceCloud>(sp => sp.GetRequiredService<EVNONEXIntelligenceEngine>());

            // Bridge
            services.AddSingleton<JsBridge>();

            // Windows
            services.AddTransient<MainWindow>();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The pattern check also skips disposal if startup failed before the provider was
            // built and Services is still null; disposing the provider disposes the disposable
            // singletons it created.
            if (Services is IDisposable disposable)
            {
                disposable.Dispose();
            }
            base.OnExit(e);
        }
    }
}
