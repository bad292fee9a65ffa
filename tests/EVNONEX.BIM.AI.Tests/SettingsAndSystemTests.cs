/*
 * xUnit tests that drive the desktop bridge through a shared fixture: each test sends an action
 * name, with an optional anonymous-object payload, via _f.Send and checks the JSON reply's
 * success, message or data fields. Some tests also check side effects outside the reply, such as
 * the localisation service resolved from the fixture's services, files written under the fixture's
 * Home folder, and a folder created on disk. Some tests change state that later tests can see,
 * such as the current language, the standards sync and the process PATH.
 */
using EVNONEX.BIM.AI.Desktop.Services;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EVNONEX.BIM.AI.Tests;

/// <summary>
/// Tests in the "bridge" collection share one BridgeFixture, and xUnit does not run tests of the
/// same collection in parallel.
/// </summary>
[Collection("bridge")]
public class SettingsAndSystemTests
{
    private readonly BridgeFixture _f;

    public SettingsAndSystemTests(BridgeFixture fixture) => _f = fixture;

    [Fact]
    public async Task LanguagesAndTranslations()
    {
        var languages = (await _f.Send("settings:get-languages"))["data"]!;
        Assert.Equal(7, languages.Count());

        // The change is read back from ILocalisationService rather than from the reply, then set
        // back to en-GB so the shared fixture is left in English.
        await _f.Send("settings:set-language", new { language = "ja-JP" });
        Assert.Equal("ja-JP", _f.Services.GetRequiredService<ILocalisationService>().GetCurrentLanguage());
        await _f.Send("settings:set-language", new { language = "en-GB" });

        // Asks for the th-TH table but expects the English text "Dashboard" for this key.
        var thai = (await _f.Send("settings:get-translations", new { language = "th-TH" }))["data"]!;
        Assert.Equal("Dashboard", (string)thai["nav.dashboard"]!);
    }

    [Fact]
    public async Task CountryStandardsSummary()
    {
        // The lower-case code "bn" is accepted and comes back as "BN", with 3 of its 4 standards
        // mandatory.
        var bn = (await _f.Send("settings:get-country-standards", new { country = "bn" }))["data"]!;
        Assert.Equal("BN", (string)bn["Country"]!);
        Assert.Equal(4, (int)bn["TotalStandards"]!);
        Assert.Equal(3, (int)bn["MandatoryCount"]!);

        // An unknown country still returns a data object, carrying an Error field instead of the
        // summary.
        var unknown = (await _f.Send("settings:get-country-standards", new { country = "XX" }))["data"]!;
        Assert.Equal("Country not found", (string)unknown["Error"]!);
    }

    [Fact]
    public async Task LicenceStaysTrialAndRefusesKeys()
    {
        // An empty key and a non-empty key are both refused but with different messages, and the
        // licence still reports Trial with one user afterwards.
        var empty = (await _f.Send("licence:validate", new { key = "" }))["data"]!;
        Assert.False((bool)empty["success"]!);
        Assert.Equal("Please enter a licence key", (string)empty["message"]!);

        var refused = (await _f.Send("licence:validate", new { key = "ABCD-1234" }))["data"]!;
        Assert.False((bool)refused["success"]!);
        Assert.Equal("Invalid licence key", (string)refused["message"]!);

        var info = (await _f.Send("licence:get-info"))["data"]!;
        Assert.Equal("Trial", (string)info["LicenceType"]!);
        Assert.Equal(1, (int)info["MaxUsers"]!);
    }

    [Fact]
    public async Task UpdateCheckAndStandardsSync()
    {
        var before = (await _f.Send("update:check"))["data"]!;
        Assert.False((bool)before["UpdateAvailable"]!);
        Assert.Equal("1.0.0", (string)before["CurrentVersion"]!);

        // The sync must report 342 standards, after which the second check shows no standards
        // update and a non-null LastStandardsSync.
        var sync = (await _f.Send("update:sync-standards"))["data"]!;
        Assert.True((bool)sync["success"]!);
        Assert.Equal(342, (int)sync["total"]!);

        var after = (await _f.Send("update:check"))["data"]!;
        Assert.False((bool)after["StandardsUpdateAvailable"]!);
        Assert.NotEqual(JTokenType.Null, after["LastStandardsSync"]!.Type);
    }

    [Fact]
    public async Task ExportsWriteFilesWithTheirExtensions()
    {
        foreach (var (action, extension) in new[] { ("export:pdf", ".pdf"), ("export:excel", ".xlsx"), ("export:word", ".docx") })
        {
            // The same compliance report id goes to all three exporters, and each file must carry
            // the matching extension, sit under Home/Documents/EVNONEX BIM AI/Exports and contain
            // the id when read as text.
            var path = (string)(await _f.Send(action, new { type = "compliance", id = "r1" }))["data"]!["path"]!;
            Assert.Equal(extension, Path.GetExtension(path));
            Assert.StartsWith(Path.Combine(_f.Home, "Documents", "EVNONEX BIM AI", "Exports"), path);
            Assert.Contains("r1", File.ReadAllText(path));
        }

        // A cost export produces different content, starting with a "Cost Analysis Report" heading
        // and the id.
        var cost = (string)(await _f.Send("export:pdf", new { type = "cost", id = "c1" }))["data"]!["path"]!;
        Assert.StartsWith("Cost Analysis Report c1", File.ReadAllText(cost));
    }

    [Fact]
    public async Task AppInfoAndNetworkCheck()
    {
        var info = (await _f.Send("system:get-app-info"))["data"]!;
        Assert.Equal("EVNONEX BIM AI", (string)info["appName"]!);
        Assert.Equal(7, info["supportedCountries"]!.Count());

        var network = await _f.Send("system:check-network");
        Assert.True((bool)network["success"]!);
        // The message must match the online flag, so the test passes whether the machine is online
        // or offline.
        Assert.Equal((bool)network["data"]!["online"]! ? "Online" : "Offline", (string)network["message"]!);
    }

    [Fact]
    public async Task OpenFolderCreatesTheFolderAndStartsExplorer()
    {
        // Walks up from the test output directory to the first ancestor that holds a "stubs"
        // folder.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent!;
        var path = Environment.GetEnvironmentVariable("PATH");
        // Puts that stubs folder first on PATH, so a program the bridge starts by name is found
        // there first.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(root.FullName, "stubs") + Path.PathSeparator + path);

        var folder = Path.Combine(_f.Home, "Opened Folder");
        var reply = await _f.Send("system:open-folder", new { path = folder });
        Assert.Equal("Opened", (string)reply["message"]!);
        Assert.True(Directory.Exists(folder));

        // An empty path is answered with a message instead of opening anything.
        Assert.Equal("No path specified", (string)(await _f.Send("system:open-folder", new { path = "" }))["message"]!);
    }

    [Fact]
    public async Task UnknownActionsAndBadJsonFail()
    {
        var unknown = await _f.Send("project:explode");
        Assert.False((bool)unknown["success"]!);
        Assert.Equal("Unknown action: project:explode", (string)unknown["message"]!);

        // The raw text goes straight to HandleMessageAsync, bypassing Send, and the reply must
        // still parse as JSON with success false.
        var notJson = JObject.Parse(await _f.Bridge.HandleMessageAsync("this is not json"));
        Assert.False((bool)notJson["success"]!);
    }
}
