/*
 * Routes JSON requests from the WebView2 frontend to the backend services and returns one uniform
 * JSON reply. HandleMessageAsync parses each message, reads its action and payload, and dispatches
 * to a private handler for that action. Each handler reads payload fields with fallback defaults,
 * awaits the injected services or repositories, and wraps the outcome through Resp. Project
 * locking is kept as IsLocked and LockPin values on the stored project: LockProject sets them,
 * UnlockProject clears them, and UpdateProject never copies them from a payload. The cloud search
 * and analysis handlers compute a local result first and return it when the cloud service is
 * unavailable or fails.
 */
using EVNONEX.BIM.AI.Core.Analyzers;
using EVNONEX.BIM.AI.Core.Parsers;
using EVNONEX.BIM.AI.Core.Standards;
using EVNONEX.BIM.AI.Core.AI;
using EVNONEX.BIM.AI.Core.Projects;
using EVNONEX.BIM.AI.Desktop.Models;
using EVNONEX.BIM.AI.Desktop.Services;
using EVNONEX.BIM.AI.Data.Repositories;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace EVNONEX.BIM.AI.Desktop.Bridge;

/// <summary>
/// JavaScript bridge — connects the frontend app to the .NET backend.
/// All frontend API calls go through this class via WebView2.
/// </summary>
[ClassInterface(ClassInterfaceType.AutoDual)]
[ComVisible(true)]
public class JsBridge
{
    /// <summary>
    /// Services used by the handlers. _aiEngine serves the ai:* actions. _localAI serves local-ai:*
    /// and supplies the fallback results for the cloud-ai search and analysis actions.
    /// </summary>
    private readonly IComplianceAnalyser _complianceAnalyser;
    private readonly ICostRiskAnalyser _costRiskAnalyser;
    private readonly IStandardsEngine _standardsEngine;
    private readonly IAIEngine _aiEngine;
    private readonly IIFCParser _ifcParser;
    private readonly ILocalisationService _localisation;
    private readonly IAutoUpdateService _autoUpdate;
    private readonly ILicenceService _licence;
    private readonly IExportService _exportService;
    private readonly IAIServiceCloud _cloudAI;
    private readonly IJZWIntelligence _localAI;
    private readonly IProjectRepository _projectRepo;
    private readonly IComplianceReportRepository _complianceRepo;
    private readonly ICostAnalysisRepository _costRepo;
    private readonly ILogger<JsBridge> _logger;

    /// <summary>
    /// Stores each injected dependency as given; nothing is validated or called here.
    /// </summary>
    public JsBridge(
        IComplianceAnalyser complianceAnalyser,
        ICostRiskAnalyser costRiskAnalyser,
        IStandardsEngine standardsEngine,
        IAIEngine aiEngine,
        IIFCParser ifcParser,
        ILocalisationService localisation,
        IAutoUpdateService autoUpdate,
        ILicenceService licence,
        IExportService exportService,
        IAIServiceCloud cloudAI,
        IJZWIntelligence localAI,
        IProjectRepository projectRepo,
        IComplianceReportRepository complianceRepo,
        ICostAnalysisRepository costRepo,
        ILogger<JsBridge> logger)
    {
        _complianceAnalyser = complianceAnalyser;
        _costRiskAnalyser = costRiskAnalyser;
        _standardsEngine = standardsEngine;
        _aiEngine = aiEngine;
        _ifcParser = ifcParser;
        _localisation = localisation;
        _autoUpdate = autoUpdate;
        _licence = licence;
        _exportService = exportService;
        _cloudAI = cloudAI;
        _localAI = localAI;
        _projectRepo = projectRepo;
        _complianceRepo = complianceRepo;
        _costRepo = costRepo;
        _logger = logger;
    }

    // Generic bridge handler — receives JSON messages from the frontend
    public async Task<string> HandleMessageAsync(string messageJson)
    {
        // Every failure below lands in the catch, including malformed JSON and exceptions thrown
        // by any handler or service. It comes back as a success=false reply with the exception
        // message, so the frontend always receives a JSON string.
        try
        {
            var message = JObject.Parse(messageJson);
            // A message with no action key gets the empty string and falls to the default arm,
            // which replies "Unknown action: ".
            var action = message["action"]?.ToString() ?? "";
            // A missing payload, or one that is not a JSON object (for example an array), is
            // replaced by an empty object. Handlers then see every field as absent and use their
            // defaults.
            var payload = message["payload"] as JObject ?? new JObject();

            // The synchronous handlers (settings, licence info, system, cloud-ai:set-key) are
            // called without await. Every arm yields the same Resp-formatted string.
            return action switch
            {
                // Project Management
                "project:create" => await CreateProject(payload),
                "project:list" => await ListProjects(),
                "project:get" => await GetProject(payload),
                "project:delete" => await DeleteProject(payload),
                "project:update" => await UpdateProject(payload),
                "project:lock" => await LockProject(payload),
                "project:unlock" => await UnlockProject(payload),
                "project:check-lock" => await CheckProjectLock(payload),

                // IFC Parser
                "ifc:parse" => await ParseIFC(payload),
                "ifc:validate" => await ValidateIFC(payload),
                "ifc:extract-data" => await ExtractIFCData(payload),

                // Compliance & BCA
                "compliance:run-audit" => await RunComplianceAudit(payload),
                "compliance:get-standards" => await GetStandards(payload),
                "compliance:get-report" => await GetComplianceReport(payload),

                // Cost & Risk
                "cost:analyse" => await RunCostAnalysis(payload),
                "cost:risk-assessment" => await RunRiskAssessment(payload),
                "cost:get-benchmarks" => await GetCostBenchmarks(payload),

                // AI (local offline)
                "ai:analyse-document" => await AIAnalyseDocument(payload),
                "ai:predict-risks" => await AIPredictRisks(payload),
                "ai:suggest-compliance" => await AISuggestCompliance(payload),
                "ai:auto-categorise" => await AIAutoCategorise(payload),

                // Cloud AI
                "cloud-ai:analyse-upload" => await CloudAnalyseUpload(payload),
                "cloud-ai:search" => await CloudSearch(payload),
                "cloud-ai:generate" => await CloudGenerate(payload),
                "cloud-ai:report-narrative" => await CloudReportNarrative(payload),
                "cloud-ai:set-key" => SetCloudAIKey(payload),
                "cloud-ai:check" => await CheckCloudAI(),

                // Local AI (offline, no API key needed)
                "local-ai:search" => await LocalSearch(payload),
                "local-ai:analyse" => await LocalAnalyse(payload),
                "local-ai:generate" => await LocalGenerate(payload),

                // Localisation
                "settings:get-languages" => GetSupportedLanguages(),
                "settings:set-language" => SetLanguage(payload),
                "settings:get-country-standards" => await GetCountryStandards(payload),
                "settings:get-translations" => GetTranslations(payload),

                // Licence
                "licence:validate" => await ValidateLicence(payload),
                "licence:get-info" => GetLicenceInfo(),

                // Updates
                "update:check" => await CheckForUpdates(),
                "update:sync-standards" => await SyncStandards(),

                // Export
                "export:pdf" => await ExportToPDF(payload),
                "export:excel" => await ExportToExcel(payload),
                "export:word" => await ExportToWord(payload),

                // System
                "system:get-app-info" => GetAppInfo(),
                "system:check-network" => CheckNetwork(),
                "system:open-folder" => OpenFolder(payload),

                _ => Resp(false, $"Unknown action: {action}")
            };
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, but only its message is sent back to the
            // frontend.
            _logger.LogError(ex, "Bridge error");
            return Resp(false, ex.Message);
        }
    }

    #region Project Management
    /// <summary>
    /// Builds a new project with a fresh GUID id and uses the listed default for each text field
    /// whose key is absent. It then parses the numeric and date fields separately and persists the
    /// project. CreatedAt and UpdatedAt both take the current UTC time.
    /// </summary>
    private async Task<string> CreateProject(JObject payload)
    {
        var project = new ProjectModel
        {
            Id = Guid.NewGuid().ToString(),
            Name = payload["name"]?.ToString() ?? "Untitled Project",
            Description = payload["description"]?.ToString() ?? "",
            Country = payload["country"]?.ToString() ?? "UK",
            ProjectType = payload["projectType"]?.ToString() ?? "Building",
            FirmType = payload["firmType"]?.ToString() ?? "Architecture",
            Currency = payload["currency"]?.ToString() ?? "GBP",
            ClientName = payload["clientName"]?.ToString() ?? "",
            ClientContact = payload["clientContact"]?.ToString() ?? "",
            ProjectNumber = payload["projectNumber"]?.ToString() ?? "",
            ProjectReference = payload["projectReference"]?.ToString() ?? "",
            Location = payload["location"]?.ToString() ?? "",
            Address = payload["address"]?.ToString() ?? "",
            City = payload["city"]?.ToString() ?? "",
            PostalCode = payload["postalCode"]?.ToString() ?? "",
            Status = payload["status"]?.ToString() ?? "Not Started",
            Phase = payload["phase"]?.ToString() ?? "Briefing",
            Priority = payload["priority"]?.ToString() ?? "Normal",
            Notes = payload["notes"]?.ToString() ?? "",
            BIMLevel = payload["bimLevel"]?.ToString() ?? "",
            ClassificationSystem = payload["classificationSystem"]?.ToString() ?? "",
            CDEPlatform = payload["cdePlatform"]?.ToString() ?? "",
            LODRequirement = payload["lodRequirement"]?.ToString() ?? "",
            BuildingUseClass = payload["buildingUseClass"]?.ToString() ?? "",
            PlanningReference = payload["planningReference"]?.ToString() ?? "",
            StructuralSystem = payload["structuralSystem"]?.ToString() ?? "",
            FoundationType = payload["foundationType"]?.ToString() ?? "",
            ContractType = payload["contractType"]?.ToString() ?? "",
            ProcurementRoute = payload["procurementRoute"]?.ToString() ?? "",
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow
        };

        // Parse numeric fields
        var budgetStr = payload["estimatedBudget"]?.ToString() ?? payload["budget"]?.ToString() ?? "";
        // estimatedBudget is preferred over budget by key presence alone. If estimatedBudget
        // exists but does not parse, budget is not tried and EstimatedBudget keeps the model's
        // default. Parsing uses the current culture, so under en-GB {"budget":"1,500"} yields
        // 1500.
        if (double.TryParse(budgetStr, out var budget)) project.EstimatedBudget = budget;

        var areaStr = payload["floorArea"]?.ToString() ?? "";
        // A floor area that fails to parse is skipped, not rejected, so the create still succeeds.
        if (double.TryParse(areaStr, out var area)) project.FloorArea = area;

        var storeysStr = payload["numberOfStoreys"]?.ToString() ?? "";
        // Storeys must be a whole number: "3" sets 3, while "3.5" fails int.TryParse and leaves
        // the field unset.
        if (int.TryParse(storeysStr, out var storeys)) project.NumberOfStoreys = storeys;

        // Parse date fields
        var startStr = payload["startDate"]?.ToString() ?? "";
        // Dates are parsed with the current culture. An empty or unparseable string leaves
        // StartDate or EndDate at the model's default.
        if (DateTime.TryParse(startStr, out var startDate)) project.StartDate = startDate;

        var endStr = payload["endDate"]?.ToString() ?? "";
        if (DateTime.TryParse(endStr, out var endDate)) project.EndDate = endDate;

        // The project is saved before the success reply is built. A repository exception therefore
        // reaches the catch in HandleMessageAsync, and no "Project created" reply is sent.
        await _projectRepo.CreateAsync(project);
        _logger.LogInformation("Project created: {Name} ({Id})", project.Name, project.Id);
        return Resp(true, "Project created", project);
    }

    /// <summary>
    /// Returns whatever the repository lists, serialized inside the standard reply.
    /// </summary>
    private async Task<string> ListProjects()
    {
        var projects = await _projectRepo.GetAllAsync();
        return Resp(true, "OK", projects);
    }

    private async Task<string> GetProject(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        var project = await _projectRepo.GetByIdAsync(id);
        // An unknown or empty id gives a success=false "Not found" reply rather than an exception.
        return project != null ? Resp(true, "OK", project) : Resp(false, "Not found");
    }

    /// <summary>
    /// Replies success whenever DeleteAsync completes without throwing. The project is not looked
    /// up first, so an unknown id still gets "Project deleted".
    /// </summary>
    private async Task<string> DeleteProject(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        await _projectRepo.DeleteAsync(id);
        return Resp(true, "Project deleted");
    }

    /// <summary>
    /// Merges the payload onto the stored project as a JSON object and saves the merged object back
    /// through the repository.
    /// </summary>
    private async Task<string> UpdateProject(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        var project = await _projectRepo.GetByIdAsync(id);
        if (project == null) return Resp(false, "Not found");

        // The repository may return a JObject or a typed model. A typed model is converted with
        // JObject.FromObject so both can be edited by property name.
        var jObj = project as JObject ?? JObject.FromObject(project);
        // Keys are copied verbatim, and JObject property names are case-sensitive. A payload key
        // replaces an existing property only when its casing matches exactly; any other key is
        // added as a new property.
        foreach (var prop in payload.Properties())
        {
            // id and Id are skipped so the record's identity cannot change. IsLocked and LockPin
            // are skipped in any casing, so the lock state changes only through LockProject and
            // UnlockProject.
            if (prop.Name != "id" && prop.Name != "Id"
                && !string.Equals(prop.Name, "IsLocked", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(prop.Name, "LockPin", StringComparison.OrdinalIgnoreCase))
                jObj[prop.Name] = prop.Value;
        }
        // Set after the copy loop, so any UpdatedAt in the payload is always overwritten; it is
        // stored as an ISO 8601 round-trip string.
        jObj["UpdatedAt"] = DateTime.UtcNow.ToString("o");
        await _projectRepo.UpdateAsync(jObj);
        // The frontend receives the merged object that was just saved, not a fresh read from the
        // repository.
        return Resp(true, "Project updated", jObj);
    }

    /// <summary>
    /// Sets IsLocked and stores the supplied PIN on the project. It refuses short PINs, unknown
    /// projects and projects that are already locked.
    /// </summary>
    private async Task<string> LockProject(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        var pin = payload["pin"]?.ToString() ?? "";
        // The length check runs before the lookup, so "123" is rejected even for a missing
        // project, while "1234" passes.
        if (string.IsNullOrEmpty(pin) || pin.Length < 4) return Resp(false, "PIN must be at least 4 characters");
        var project = await _projectRepo.GetByIdAsync(id);
        if (project == null) return Resp(false, "Not found");
        var jObj = project as JObject ?? JObject.FromObject(project);
        // A locked project keeps its PIN until project:unlock is given that PIN.
        if (jObj["IsLocked"]?.Value<bool>() ?? false) return Resp(false, "Project is already locked");
        jObj["IsLocked"] = true;
        // The PIN is stored exactly as supplied; UnlockProject compares against this stored value.
        jObj["LockPin"] = pin;
        await _projectRepo.UpdateAsync(jObj);
        return Resp(true, "Project locked");
    }

    /// <summary>
    /// Clears the lock only when the supplied PIN equals the stored one; an absent pin is treated
    /// as the empty string.
    /// </summary>
    private async Task<string> UnlockProject(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        var pin = payload["pin"]?.ToString() ?? "";
        var project = await _projectRepo.GetByIdAsync(id);
        if (project == null) return Resp(false, "Not found");
        var jObj = project as JObject ?? JObject.FromObject(project);
        var storedPin = jObj["LockPin"]?.ToString() ?? "";
        if (!PinMatches(storedPin, pin)) return Resp(false, "Incorrect PIN");
        // Both fields are reset together, so a later LockProject sees an unlocked project with no
        // PIN.
        jObj["IsLocked"] = false;
        jObj["LockPin"] = "";
        await _projectRepo.UpdateAsync(jObj);
        return Resp(true, "Project unlocked");
    }

    /// <summary>
    /// Compares the UTF-8 bytes with CryptographicOperations.FixedTimeEquals, whose running time
    /// does not depend on where matching bytes differ. Inputs of different lengths return false.
    /// </summary>
    private static bool PinMatches(string storedPin, string suppliedPin)
    {
        return CryptographicOperations.FixedTimeEquals(
            Encoding.UTF8.GetBytes(storedPin),
            Encoding.UTF8.GetBytes(suppliedPin));
    }

    /// <summary>
    /// Reports only the isLocked flag, never the PIN. A project with no IsLocked value counts as
    /// unlocked.
    /// </summary>
    private async Task<string> CheckProjectLock(JObject payload)
    {
        var id = payload["id"]?.ToString() ?? "";
        var project = await _projectRepo.GetByIdAsync(id);
        if (project == null) return Resp(false, "Not found");
        var jObj = project as JObject ?? JObject.FromObject(project);
        var isLocked = jObj["IsLocked"]?.Value<bool>() ?? false;
        return Resp(true, "OK", new { isLocked });
    }
    #endregion

    #region IFC Parser
    /// <summary>
    /// Checks that the file exists before parsing; a missing file gets "File not found" and the
    /// parser is never called.
    /// </summary>
    private async Task<string> ParseIFC(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        if (!File.Exists(filePath)) return Resp(false, "File not found");

        var result = await _ifcParser.ParseAsync(filePath);
        return Resp(true, "OK", result);
    }

    private async Task<string> ValidateIFC(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        // The path goes to the parser as given, with UK as the default country.
        var result = await _ifcParser.ValidateAsync(filePath, country);
        return Resp(true, "OK", result);
    }

    private async Task<string> ExtractIFCData(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        var dataType = payload["dataType"]?.ToString() ?? "all";
        // dataType defaults to "all" when absent; which values are accepted is decided by the
        // parser.
        var result = await _ifcParser.ExtractDataAsync(filePath, dataType);
        return Resp(true, "OK", result);
    }
    #endregion

    #region Compliance
    /// <summary>
    /// Runs the audit, saves the result through the compliance repository, then replies with it. If
    /// saving throws, the caller gets an error reply even though the audit itself completed.
    /// </summary>
    private async Task<string> RunComplianceAudit(JObject payload)
    {
        var projectId = payload["projectId"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        // Absent categories or filePaths become empty lists before the audit runs.
        var categories = payload["categories"]?.ToObject<List<string>>() ?? new List<string>();
        var filePaths = payload["filePaths"]?.ToObject<List<string>>() ?? new List<string>();

        var result = await _complianceAnalyser.RunAuditAsync(projectId, country, categories, filePaths);
        await _complianceRepo.SaveAsync(result);
        return Resp(true, "Audit complete", result);
    }

    private async Task<string> GetStandards(JObject payload)
    {
        var country = payload["country"]?.ToString() ?? "UK";
        // Unlike the other fields, category has no default and is passed as null when absent.
        var category = payload["category"]?.ToString();
        var standards = await _standardsEngine.GetStandardsAsync(country, category);
        return Resp(true, "OK", standards);
    }

    private async Task<string> GetComplianceReport(JObject payload)
    {
        var reportId = payload["reportId"]?.ToString() ?? "";
        var report = await _complianceRepo.GetByIdAsync(reportId);
        return report != null ? Resp(true, "OK", report) : Resp(false, "Not found");
    }
    #endregion

    #region Cost & Risk
    /// <summary>
    /// Cost analyses are persisted through the cost repository before the reply. RunRiskAssessment
    /// below returns its result without saving it.
    /// </summary>
    private async Task<string> RunCostAnalysis(JObject payload)
    {
        var projectId = payload["projectId"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        // A costData value that is not a JSON object is replaced by an empty object.
        var costData = payload["costData"] as JObject ?? new JObject();
        var result = await _costRiskAnalyser.AnalyseCostsAsync(projectId, country, costData);
        await _costRepo.SaveAsync(result);
        return Resp(true, "OK", result);
    }

    private async Task<string> RunRiskAssessment(JObject payload)
    {
        var projectId = payload["projectId"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var result = await _costRiskAnalyser.AssessRisksAsync(projectId, country);
        return Resp(true, "OK", result);
    }

    private async Task<string> GetCostBenchmarks(JObject payload)
    {
        var country = payload["country"]?.ToString() ?? "UK";
        var projectType = payload["projectType"]?.ToString() ?? "Building";
        // Benchmarks default to UK and Building when either key is absent.
        var benchmarks = await _costRiskAnalyser.GetBenchmarksAsync(country, projectType);
        return Resp(true, "OK", benchmarks);
    }
    #endregion

    #region AI (legacy local)
    /// <summary>
    /// Handles the ai:* actions through _aiEngine, which is separate from the _localAI used by
    /// local-ai:* and by the cloud fallbacks.
    /// </summary>
    private async Task<string> AIAnalyseDocument(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        var type = payload["type"]?.ToString() ?? "general";
        var result = await _aiEngine.AnalyseDocumentAsync(filePath, type);
        return Resp(true, "OK", result);
    }

    private async Task<string> AIPredictRisks(JObject payload)
    {
        var projectId = payload["projectId"]?.ToString() ?? "";
        var result = await _aiEngine.PredictRisksAsync(projectId);
        return Resp(true, "OK", result);
    }

    private async Task<string> AISuggestCompliance(JObject payload)
    {
        var projectId = payload["projectId"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var result = await _aiEngine.SuggestComplianceFixesAsync(projectId, country);
        return Resp(true, "OK", result);
    }

    private async Task<string> AIAutoCategorise(JObject payload)
    {
        // An absent filePaths value becomes an empty list before categorising.
        var filePaths = payload["filePaths"]?.ToObject<List<string>>() ?? new List<string>();
        var result = await _aiEngine.AutoCategoriseAsync(filePaths);
        return Resp(true, "OK", result);
    }
    #endregion

    #region Localisation
    /// <summary>
    /// Localisation calls are synchronous and pass straight through to the localisation service.
    /// </summary>
    private string GetSupportedLanguages()
    {
        return Resp(true, "OK", _localisation.GetSupportedLanguages());
    }

    private string SetLanguage(JObject payload)
    {
        // Language defaults to en-GB when absent. The reply is OK without reporting whether the
        // service accepted the code.
        var lang = payload["language"]?.ToString() ?? "en-GB";
        _localisation.SetLanguage(lang);
        return Resp(true, "OK");
    }

    private async Task<string> GetCountryStandards(JObject payload)
    {
        // Country summaries come from the standards engine, not the localisation service, even
        // though the action is grouped under settings.
        var country = payload["country"]?.ToString() ?? "UK";
        var summary = await _standardsEngine.GetCountryStandardsSummaryAsync(country);
        return Resp(true, "OK", summary);
    }

    private string GetTranslations(JObject payload)
    {
        var lang = payload["language"]?.ToString() ?? "en-GB";
        var translations = _localisation.GetTranslations(lang);
        return Resp(true, "OK", translations);
    }
    #endregion

    #region Licence
    /// <summary>
    /// Replies success=true whenever validation completes; whether the key is valid is carried in
    /// the returned data.
    /// </summary>
    private async Task<string> ValidateLicence(JObject payload)
    {
        var key = payload["key"]?.ToString() ?? "";
        var result = await _licence.ValidateAsync(key);
        return Resp(true, "OK", result);
    }

    private string GetLicenceInfo()
    {
        return Resp(true, "OK", _licence.GetCurrentLicence());
    }
    #endregion

    #region Updates
    /// <summary>
    /// Both update actions reply success whenever the service call completes; the actual outcome is
    /// in the returned data.
    /// </summary>
    private async Task<string> CheckForUpdates()
    {
        var update = await _autoUpdate.CheckForUpdatesAsync();
        return Resp(true, "OK", update);
    }

    private async Task<string> SyncStandards()
    {
        var result = await _autoUpdate.SyncStandardsDatabaseAsync();
        return Resp(true, "OK", result);
    }
    #endregion

    #region Export
    /// <summary>
    /// Each export replies with only the file path produced by the export service, wrapped as {
    /// path }. Absent type and id become empty strings.
    /// </summary>
    private async Task<string> ExportToPDF(JObject payload)
    {
        var type = payload["type"]?.ToString() ?? "";
        var id = payload["id"]?.ToString() ?? "";
        var path = await _exportService.ExportToPDFAsync(type, id);
        return Resp(true, "OK", new { path });
    }

    private async Task<string> ExportToExcel(JObject payload)
    {
        var type = payload["type"]?.ToString() ?? "";
        var id = payload["id"]?.ToString() ?? "";
        var path = await _exportService.ExportToExcelAsync(type, id);
        return Resp(true, "OK", new { path });
    }

    private async Task<string> ExportToWord(JObject payload)
    {
        var type = payload["type"]?.ToString() ?? "";
        var id = payload["id"]?.ToString() ?? "";
        var path = await _exportService.ExportToWordAsync(type, id);
        return Resp(true, "OK", new { path });
    }
    #endregion

    #region System
    /// <summary>
    /// Returns fixed application metadata plus the data and export folder paths. These paths are
    /// built from the user's local application data and documents folders, and are only named here,
    /// not created.
    /// </summary>
    private string GetAppInfo()
    {
        // Seven country codes; UK, the default for every country field in this class, is among
        // them.
        var supportedCountries = new[] { "UK", "SG", "MY", "JP", "TH", "CN", "BN" };
        return Resp(true, "OK", new
        {
            appName = "EVNONEX BIM AI",
            version = "2.0.0",
            company = "SELSARA Technologies",
            copyright = "Copyright 2026 SELSARA Technologies",
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EVNONEX-BIM-AI"),
            exportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EVNONEX BIM AI", "Exports"),
            supportedCountries
        });
    }

    /// <summary>
    /// Treats any HTTP response as online, whatever its status code, since the response is not
    /// inspected. A timeout after three seconds or any other exception means offline. Both outcomes
    /// are success=true replies, and the request is waited on synchronously.
    /// </summary>
    private string CheckNetwork()
    {
        try
        {
            using var client = new System.Net.Http.HttpClient();
            client.Timeout = TimeSpan.FromSeconds(3);
            var response = client.GetAsync("https://www.google.com").Result;
            return Resp(true, "Online", new { online = true });
        }
        catch
        {
            return Resp(true, "Offline", new { online = false });
        }
    }

    /// <summary>
    /// Creates the folder if it does not exist, then asks explorer.exe to open it. An exception in
    /// either step becomes a failure reply carrying its message.
    /// </summary>
    private string OpenFolder(JObject payload)
    {
        var path = payload["path"]?.ToString() ?? "";
        if (string.IsNullOrEmpty(path)) return Resp(false, "No path specified");
        try
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            System.Diagnostics.Process.Start("explorer.exe", path);
            return Resp(true, "Opened");
        }
        catch (Exception ex)
        {
            return Resp(false, "Failed to open folder: " + ex.Message);
        }
    }
    #endregion

    #region Local AI
    /// <summary>
    /// Local AI actions need no API key and go straight to _localAI, with UK and en-GB as defaults.
    /// </summary>
    private async Task<string> LocalSearch(JObject payload)
    {
        var query = payload["query"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var language = payload["language"]?.ToString() ?? "en-GB";
        var result = await _localAI.SearchAsync(query, country, language);
        return Resp(true, "OK", result);
    }

    private async Task<string> LocalAnalyse(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var firmType = payload["firmType"]?.ToString() ?? "Architecture";
        var result = await _localAI.AnalyseDocumentAsync(filePath, country, firmType);
        return Resp(true, "OK", result);
    }

    private async Task<string> LocalGenerate(JObject payload)
    {
        var prompt = payload["prompt"]?.ToString() ?? "";
        var language = payload["language"]?.ToString() ?? "en-GB";
        // contentType defaults to "description", the same default CloudGenerate uses.
        var contentType = payload["contentType"]?.ToString() ?? "description";
        var result = await _localAI.GenerateContentAsync(prompt, language, contentType);
        return Resp(true, "OK", result);
    }
    #endregion

    #region Cloud AI
    /// <summary>
    /// Returns the cloud analysis when the cloud service reports itself available and the call
    /// succeeds; otherwise it returns the local analysis. The local analysis is computed first on
    /// every call, even when it is then discarded.
    /// </summary>
    private async Task<string> CloudAnalyseUpload(JObject payload)
    {
        var filePath = payload["filePath"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var firmType = payload["firmType"]?.ToString() ?? "Architecture";

        // Always get local analysis as baseline (works offline)
        var localResult = await _localAI.AnalyseDocumentAsync(filePath, country, firmType);

        // Attempt cloud enhancement if available
        try
        {
            // Availability is checked on every request. An exception from the check or the cloud
            // call is swallowed so the local result is returned instead. An exception from the
            // local analysis above happens outside this try and fails the whole request.
            if (await _cloudAI.IsAvailableAsync())
            {
                var cloudResult = await _cloudAI.AnalyseUploadedDocumentAsync(filePath, country, firmType);
                return Resp(true, "OK", cloudResult);
            }
        }
        catch
        {
            // Fall through to local result
        }

        return Resp(true, "OK", localResult);
    }

    /// <summary>
    /// Follows the same local-first, cloud-if-available pattern as CloudAnalyseUpload, applied to
    /// search.
    /// </summary>
    private async Task<string> CloudSearch(JObject payload)
    {
        var query = payload["query"]?.ToString() ?? "";
        var country = payload["country"]?.ToString() ?? "UK";
        var language = payload["language"]?.ToString() ?? "en-GB";

        // Always get local search results as baseline
        var localResult = await _localAI.SearchAsync(query, country, language);

        // Attempt cloud enhancement if available
        try
        {
            if (await _cloudAI.IsAvailableAsync())
            {
                var cloudResult = await _cloudAI.IntelligentSearchAsync(query, country, language);
                return Resp(true, "OK", cloudResult);
            }
        }
        catch
        {
            // Fall through to local result
        }

        return Resp(true, "OK", localResult);
    }

    /// <summary>
    /// No availability check or local fallback here. If the cloud service fails, the exception
    /// reaches HandleMessageAsync and the frontend gets success=false.
    /// </summary>
    private async Task<string> CloudGenerate(JObject payload)
    {
        var prompt = payload["prompt"]?.ToString() ?? "";
        var language = payload["language"]?.ToString() ?? "en-GB";
        var contentType = payload["contentType"]?.ToString() ?? "description";
        var result = await _cloudAI.GenerateContentAsync(prompt, language, contentType);
        return Resp(true, "OK", result);
    }

    /// <summary>
    /// A data value that is not a JSON object becomes an empty object. As in CloudGenerate,
    /// failures are not caught here.
    /// </summary>
    private async Task<string> CloudReportNarrative(JObject payload)
    {
        var reportType = payload["reportType"]?.ToString() ?? "compliance";
        var language = payload["language"]?.ToString() ?? "en-GB";
        var country = payload["country"]?.ToString() ?? "UK";
        var data = payload["data"] as JObject ?? new JObject();
        var result = await _cloudAI.GenerateReportNarrativeAsync(reportType, data, language, country);
        return Resp(true, "OK", result);
    }

    /// <summary>
    /// An absent or empty key is rejected before reaching the cloud service; any non-empty string
    /// is passed to SetApiKey.
    /// </summary>
    private string SetCloudAIKey(JObject payload)
    {
        var key = payload["key"]?.ToString() ?? "";
        if (string.IsNullOrEmpty(key))
            return Resp(false, "Please provide an API key");
        _cloudAI.SetApiKey(key);
        return Resp(true, "API key saved");
    }

    /// <summary>
    /// The provider field in the reply is a fixed label; it does not come from the cloud service.
    /// </summary>
    private async Task<string> CheckCloudAI()
    {
        var available = await _cloudAI.IsAvailableAsync();
        return Resp(true, "OK", new { available, provider = "Claude API" });
    }
    #endregion

    /// <summary>
    /// Builds the envelope every handler returns: success, message, data (serialized as null when
    /// omitted) and the current UTC timestamp. Property names are lower-case because Json.NET keeps
    /// anonymous-type member names as written.
    /// </summary>
    private static string Resp(bool success, string message, object? data = null)
    {
        return JsonConvert.SerializeObject(new
        {
            success,
            message,
            data,
            timestamp = DateTime.UtcNow
        });
    }
}
