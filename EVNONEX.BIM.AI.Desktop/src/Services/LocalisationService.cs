/*
 * Holds the desktop services that the container registers as singletons: localisation, update
 * checks, licensing, report export and notifications. LocalisationService loads one translation
 * dictionary per language when constructed and answers lookups from it, falling back to en-GB.
 * AutoUpdateService and LicenceService keep in-memory state, the last standards sync time and the
 * current licence, which lasts for the process because each is a single instance. ExportService
 * writes text files into a per-user Exports folder and returns their paths. NotificationService
 * routes messages to the logger at a level chosen by severity.
 */
using Microsoft.Extensions.Logging;
using EVNONEX.BIM.AI.Desktop.Models;

namespace EVNONEX.BIM.AI.Desktop.Services;

/// <summary>
/// Multi-country localisation service for EVNONEX BIM AI
/// </summary>
public class LocalisationService : ILocalisationService
{
    private readonly ILogger<LocalisationService> _logger;
    /// <summary>
    /// Only recorded by SetLanguage; GetTranslations takes its own language code and never reads
    /// this value.
    /// </summary>
    private string _currentLanguage = "en-GB";
    /// <summary>
    /// Keyed by language code taken from each file name, so data/languages/ms-MY.json becomes key
    /// ms-MY; lookups are case-sensitive, so ms-my would not match.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, string>> _translations = new();

    public LocalisationService(ILogger<LocalisationService> logger)
    {
        _logger = logger;
        // Runs once at construction and nowhere else, so translation files changed while the app
        // runs are not picked up.
        LoadTranslations();
    }

    /// <summary>
    /// Returns seven fixed entries regardless of which translation files loaded, so a listed
    /// language may have no dictionary and fall back in GetTranslations.
    /// </summary>
    public List<object> GetSupportedLanguages()
    {
        return new List<object>
        {
            new { code = "en-GB", name = "English (UK)", nativeName = "English", flag = "🇬🇧", direction = "ltr" },
            new { code = "en-SG", name = "English (Singapore)", nativeName = "English", flag = "🇸🇬", direction = "ltr" },
            new { code = "ms-MY", name = "Malay (Malaysia)", nativeName = "Bahasa Melayu", flag = "🇲🇾", direction = "ltr" },
            new { code = "ms-BN", name = "Malay (Brunei)", nativeName = "Bahasa Melayu", flag = "🇧🇳", direction = "ltr" },
            new { code = "ja-JP", name = "Japanese", nativeName = "日本語", flag = "🇯🇵", direction = "ltr" },
            new { code = "th-TH", name = "Thai", nativeName = "ภาษาไทย", flag = "🇹🇭", direction = "ltr" },
            new { code = "zh-CN", name = "Chinese (Simplified)", nativeName = "简体中文", flag = "🇨🇳", direction = "ltr" }
        };
    }

    public void SetLanguage(string langCode)
    {
        // Accepts any string with no check against the supported list or the loaded dictionaries.
        _currentLanguage = langCode;
        _logger.LogInformation("Language changed to: {Language}", langCode);
    }

    public string GetCurrentLanguage() => _currentLanguage;

    public Dictionary<string, string> GetTranslations(string langCode)
    {
        // Unknown codes fall back to the en-GB dictionary, and if that is also missing an empty
        // dictionary is returned, never null. For example, with only en-GB.json loaded, asking for
        // th-TH returns the English entries. A null code throws from TryGetValue.
        return _translations.TryGetValue(langCode, out var trans) ? trans : _translations.GetValueOrDefault("en-GB", new Dictionary<string, string>());
    }

    private void LoadTranslations()
    {
        var langDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "languages");
        // Built-in English is used only when the folder is absent; an existing folder with no
        // usable files leaves the table empty, and every lookup then returns an empty dictionary.
        if (!Directory.Exists(langDir))
        {
            _logger.LogWarning("Languages directory not found: {Path}", langDir);
            LoadDefaultTranslations();
            return;
        }

        // Each file must hold a flat JSON object whose values are strings, keyed by dotted ids
        // such as nav.dashboard.
        foreach (var file in Directory.GetFiles(langDir, "*.json"))
        {
            try
            {
                var langCode = Path.GetFileNameWithoutExtension(file);
                var json = File.ReadAllText(file);
                // A file holding the literal null deserialises to null and is stored as an empty
                // dictionary; nested objects make deserialisation throw.
                var translations = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(json) 
                    ?? new Dictionary<string, string>();
                _translations[langCode] = translations;
            }
            catch (Exception ex)
            {
                // A bad file is logged and skipped, so the remaining languages still load.
                _logger.LogError(ex, "Failed to load translation file: {File}", file);
            }
        }
    }

    private void LoadDefaultTranslations()
    {
        // Only en-GB gets built-in text; every other code then falls back to it.
        _translations["en-GB"] = GetEnglishTranslations();
    }

    /// <summary>
    /// Builds a new dictionary on each call, with keys grouped by screen under one prefix per area.
    /// </summary>
    private Dictionary<string, string> GetEnglishTranslations() => new()
    {
        // Navigation
        ["nav.dashboard"] = "Dashboard",
        ["nav.projects"] = "Projects",
        ["nav.compliance"] = "Compliance Auditor",
        ["nav.costRisk"] = "Cost & Risk Analyser",
        ["nav.reports"] = "Reports",
        ["nav.settings"] = "Settings",
        ["nav.help"] = "Help & Support",

        // Dashboard
        ["dashboard.title"] = "Dashboard",
        ["dashboard.welcome"] = "Welcome to EVNONEX BIM AI",
        ["dashboard.activeProjects"] = "Active Projects",
        ["dashboard.pendingAudits"] = "Pending Audits",
        ["dashboard.riskAlerts"] = "Risk Alerts",
        ["dashboard.complianceScore"] = "Compliance Score",

        // Projects
        ["project.new"] = "New Project",
        ["project.name"] = "Project Name",

        // Compliance
        ["compliance.title"] = "AI Compliance Auditor",
        ["compliance.runAudit"] = "Run Compliance Audit",
        ["compliance.passed"] = "Passed",
        ["compliance.failed"] = "Failed",
        ["compliance.warnings"] = "Warnings",

        // Cost & Risk
        ["cost.title"] = "AI Cost & Risk Analyser",
        ["cost.analyse"] = "Run Cost Analysis",
        ["cost.totalBudget"] = "Total Budget",
        ["cost.variance"] = "Variance",
        ["cost.riskAssessment"] = "Risk Assessment",

        // Common
        ["common.save"] = "Save",
        ["common.cancel"] = "Cancel",
        ["common.export"] = "Export",
        ["common.search"] = "Search",
        ["common.loading"] = "Loading...",
        ["common.noData"] = "No data available",

        // Settings
        ["settings.title"] = "Settings",
        ["settings.language"] = "Language",
        ["settings.syncStandards"] = "Sync Standards Database"
    };
}

/// <summary>
/// Reports update status and runs a simulated standards sync, keeping only the time of the last
/// successful sync.
/// </summary>
public class AutoUpdateService : IAutoUpdateService
{
    private readonly ILogger<AutoUpdateService> _logger;
    /// <summary>
    /// Null until SyncStandardsDatabaseAsync succeeds once in this process; it is held only in
    /// memory, so every start begins with null.
    /// </summary>
    private DateTime? _lastStandardsSync;

    public AutoUpdateService(ILogger<AutoUpdateService> logger)
    {
        _logger = logger;
    }

    public async Task<UpdateInfo> CheckForUpdatesAsync()
    {
        try
        {
            // Fixed 500 ms wait before the result is built; no remote version lookup happens here.
            await Task.Delay(500);
            // StandardsUpdateAvailable is true when no sync has run yet or the last one is more
            // than 7 days old. A sync 8.2 days ago gives TotalDays 8.2 > 7, so true, while exactly
            // 7.0 days gives false.
            return new UpdateInfo
            {
                UpdateAvailable = false,
                CurrentVersion = "1.0.0",
                LatestVersion = "1.0.0",
                ReleaseNotes = "Initial release",
                StandardsUpdateAvailable = !_lastStandardsSync.HasValue || (DateTime.UtcNow - _lastStandardsSync.Value).TotalDays > 7,
                LastStandardsSync = _lastStandardsSync
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to check for updates");
            // The fallback result leaves every other field at its default.
            return new UpdateInfo { CurrentVersion = "1.0.0" };
        }
    }

    public async Task<object> SyncStandardsDatabaseAsync()
    {
        try
        {
            _logger.LogInformation("Starting standards database synchronisation...");
            await Task.Delay(2000); // Simulate local sync
            // Stored only after the delay completes, so an exception before this point leaves the
            // previous timestamp in place.
            _lastStandardsSync = DateTime.UtcNow;
            // The country list and the total are fixed values in the returned object, not counted
            // from any database.
            return new { success = true, message = "Standards database synchronised successfully", timestamp = _lastStandardsSync, countries = new[] { "UK", "SG", "MY", "JP", "TH", "CN", "BN" }, total = 342 };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to sync standards database");
            return new { success = false, message = ex.Message };
        }
    }
}

/// <summary>
/// Keeps the active licence in memory; it starts as a 30-day single-user trial and is replaced
/// whenever ValidateAsync accepts a key.
/// </summary>
public class LicenceService : ILicenceService
{
    private LicenceInfo _currentLicence;
    private readonly ILogger<LicenceService> _logger;

    public LicenceService(ILogger<LicenceService> logger)
    {
        _logger = logger;
        // Trial expiry is measured from when the singleton is first constructed and is recomputed
        // on every process start.
        _currentLicence = new LicenceInfo
        {
            LicenceType = "Trial",
            MaxUsers = 1,
            ExpiryDate = DateTime.UtcNow.AddDays(30),
            IsValid = true,
            EnabledModules = new List<string> { "Compliance", "CostRisk", "BIMViewer", "Reporting" },
            EnabledCountries = new List<string> { "UK", "SG", "MY", "JP", "TH", "CN", "BN" }
        };
    }

    public async Task<object> ValidateAsync(string? key)
    {
        try
        {
            await Task.Delay(500);
            // Null or empty keys are rejected before any prefix check, leaving the current licence
            // unchanged.
            if (string.IsNullOrEmpty(key))
            {
                return new { success = false, message = "Please enter a licence key" };
            }

            // Acceptance depends only on the prefix, matched case-sensitively with the current
            // culture; EVNONEX-PRO-anything yields Professional with 10 users, expiring one year
            // from now.
            if (key.StartsWith("EVNONEX-PRO-"))
            {
                _currentLicence = new LicenceInfo
                {
                    LicenceKey = key,
                    LicenceType = "Professional",
                    MaxUsers = 10,
                    ExpiryDate = DateTime.UtcNow.AddYears(1),
                    IsValid = true,
                    EnabledModules = new List<string> { "Compliance", "CostRisk", "BIMViewer", "Reporting", "AIInsights" },
                    EnabledCountries = new List<string> { "UK", "SG", "MY", "JP", "TH", "CN", "BN" }
                };
                return new { success = true, message = "Professional licence activated", licence = _currentLicence };
            }

            if (key.StartsWith("EVNONEX-ENT-"))
            {
                _currentLicence = new LicenceInfo
                {
                    LicenceKey = key,
                    LicenceType = "Enterprise",
                    MaxUsers = 999,
                    ExpiryDate = DateTime.UtcNow.AddYears(1),
                    IsValid = true,
                    EnabledModules = new List<string> { "Compliance", "CostRisk", "BIMViewer", "Reporting", "AIInsights", "API", "CustomStandards", "WhiteLabel" },
                    EnabledCountries = new List<string> { "UK", "SG", "MY", "JP", "TH", "CN", "BN" }
                };
                return new { success = true, message = "Enterprise licence activated", licence = _currentLicence };
            }

            // Rejected keys leave the previous licence in place, so an active Professional or
            // Enterprise licence survives a failed attempt.
            return new { success = false, message = "Invalid licence key" };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Licence validation failed");
            return new { success = false, message = "Licence validation error" };
        }
    }

    /// <summary>
    /// Returns the stored object itself; a later successful validation swaps in a new object, which
    /// callers see only by calling again.
    /// </summary>
    public LicenceInfo GetCurrentLicence() => _currentLicence;
}

public class ExportService : IExportService
{
    private readonly ILogger<ExportService> _logger;

    public ExportService(ILogger<ExportService> logger)
    {
        _logger = logger;
    }

    public async Task<string> ExportComplianceReportAsync(string reportId, string format)
    {
        var outputDir = GetOutputDirectory();
        // The timestamp goes down to milliseconds, so two exports in the same second still get
        // different names; format is used unchanged as the extension.
        var fileName = $"EVNONEX_Compliance_Report_{DateTime.Now:yyyyMMdd_HHmmssfff}.{format}";
        var filePath = Path.Combine(outputDir, fileName);

        await Task.Delay(1000); // Simulate export
        // Writes one plain-text line whatever the extension, overwriting any existing file of the
        // same name.
        await File.WriteAllTextAsync(filePath, $"Compliance Report {reportId} - Generated by EVNONEX BIM AI");
        
        _logger.LogInformation("Compliance report exported: {Path}", filePath);
        return filePath;
    }

    public async Task<string> ExportCostReportAsync(string reportId, string format)
    {
        var outputDir = GetOutputDirectory();
        var fileName = $"EVNONEX_Cost_Analysis_{DateTime.Now:yyyyMMdd_HHmmssfff}.{format}";
        var filePath = Path.Combine(outputDir, fileName);

        await Task.Delay(1000);
        await File.WriteAllTextAsync(filePath, $"Cost Analysis Report {reportId} - Generated by EVNONEX BIM AI");
        
        _logger.LogInformation("Cost report exported: {Path}", filePath);
        return filePath;
    }

    public async Task<string> ExportToPDFAsync(string dataType, string id)
    {
        // Only "cost" selects the cost report; any other dataType, including null, exports the
        // compliance report.
        return dataType == "cost" ? await ExportCostReportAsync(id, "pdf") : await ExportComplianceReportAsync(id, "pdf");
    }

    public async Task<string> ExportToExcelAsync(string dataType, string id)
    {
        // Unlike the PDF and Word paths, the default here is the cost report: only "compliance"
        // gives the compliance export.
        return dataType == "compliance" ? await ExportComplianceReportAsync(id, "xlsx") : await ExportCostReportAsync(id, "xlsx");
    }

    public async Task<string> ExportToWordAsync(string dataType, string id)
    {
        return dataType == "cost" ? await ExportCostReportAsync(id, "docx") : await ExportComplianceReportAsync(id, "docx");
    }

    private string GetOutputDirectory()
    {
        // Rebuilt under the user's Documents folder on every call; CreateDirectory does nothing if
        // it already exists.
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EVNONEX BIM AI", "Exports");
        Directory.CreateDirectory(dir);
        return dir;
    }
}

/// <summary>
/// Sends each notification only to the logger, tagged [NOTIFICATION]; no UI is shown.
/// </summary>
public class NotificationService : INotificationService
{
    private readonly ILogger<NotificationService> _logger;

    public NotificationService(ILogger<NotificationService> logger)
    {
        _logger = logger;
    }

    public void ShowInfo(string title, string message)
    {
        _logger.LogInformation("[NOTIFICATION] {Title}: {Message}", title, message);
    }

    public void ShowWarning(string title, string message)
    {
        _logger.LogWarning("[NOTIFICATION] {Title}: {Message}", title, message);
    }

    public void ShowError(string title, string message)
    {
        _logger.LogError("[NOTIFICATION] {Title}: {Message}", title, message);
    }

    public void ShowSuccess(string title, string message)
    {
        // Success uses the same Information level and format as ShowInfo, so the two cannot be
        // told apart in the log.
        _logger.LogInformation("[NOTIFICATION] {Title}: {Message}", title, message);
    }
}
