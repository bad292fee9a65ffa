/*
 * Exercises project CRUD and PIN locking, then the local and cloud AI actions, through the shared
 * bridge, and finally calls NLPProcessor directly without the bridge. Each project test works on a
 * project it creates itself through CreateProject, which sends figures as strings; the stored
 * project shows them as numbers. The analyse test feeds values read from a brief back into
 * project:create to check that the two actions agree on number formats.
 */
using EVNONEX.BIM.AI.Desktop.Services;
using Xunit;

namespace EVNONEX.BIM.AI.Tests;

[Collection("bridge")]
public class ProjectAndIntelligenceTests
{
    private readonly BridgeFixture _f;

    public ProjectAndIntelligenceTests(BridgeFixture fixture) => _f = fixture;

    private async Task<string> CreateProject(string name)
    {
        // Budget and storeys are sent as strings; the get below returns them as 45000000 and 24,
        // so create parses them.
        var reply = await _f.Send("project:create", new { name, country = "SG", estimatedBudget = "45000000", numberOfStoreys = "24" });
        Assert.True((bool)reply["success"]!);
        return (string)reply["data"]!["Id"]!;
    }

    [Fact]
    public async Task CreateListGetUpdateAndDeleteAProject()
    {
        var id = await CreateProject("Harbour Tower");

        var stored = (await _f.Send("project:get", new { id }))["data"]!;
        Assert.Equal("Harbour Tower", (string)stored["Name"]!);
        Assert.Equal(45000000d, (double)stored["EstimatedBudget"]!);
        Assert.Equal(24, (int)stored["NumberOfStoreys"]!);

        var list = (await _f.Send("project:list"))["data"]!;
        Assert.Contains(list, p => (string)p["Id"]! == id);

        // IsLocked is sent through update but does not appear on the project afterwards, so only
        // project:lock can lock a project.
        var updated = await _f.Send("project:update", new { id, Name = "Harbour Tower II", IsLocked = true });
        Assert.True((bool)updated["success"]!);
        stored = (await _f.Send("project:get", new { id }))["data"]!;
        Assert.Equal("Harbour Tower II", (string)stored["Name"]!);
        Assert.Null(stored["IsLocked"]);

        Assert.True((bool)(await _f.Send("project:delete", new { id }))["success"]!);
        var gone = await _f.Send("project:get", new { id });
        Assert.False((bool)gone["success"]!);
        Assert.Equal("Not found", (string)gone["message"]!);
    }

    [Fact]
    public async Task LockCheckAndUnlockAProjectWithItsPin()
    {
        var id = await CreateProject("Locked Tower");

        // A PIN shorter than four characters is refused before any lock is set.
        var shortPin = await _f.Send("project:lock", new { id, pin = "123" });
        Assert.Equal("PIN must be at least 4 characters", (string)shortPin["message"]!);

        Assert.Equal("Project locked", (string)(await _f.Send("project:lock", new { id, pin = "1234" }))["message"]!);
        Assert.True((bool)(await _f.Send("project:check-lock", new { id }))["data"]!["isLocked"]!);

        var wrong = await _f.Send("project:unlock", new { id, pin = "9999" });
        Assert.False((bool)wrong["success"]!);
        Assert.Equal("Incorrect PIN", (string)wrong["message"]!);

        // A second lock is refused and its PIN does not unlock; only the first PIN, "1234", does.
        var relock = await _f.Send("project:lock", new { id, pin = "5678" });
        Assert.Equal("Project is already locked", (string)relock["message"]!);
        Assert.False((bool)(await _f.Send("project:unlock", new { id, pin = "5678" }))["success"]!);

        Assert.Equal("Project unlocked", (string)(await _f.Send("project:unlock", new { id, pin = "1234" }))["message"]!);
        Assert.False((bool)(await _f.Send("project:check-lock", new { id }))["data"]!["isLocked"]!);
    }

    [Fact]
    public async Task ProjectActionsOnAnUnknownIdAnswerNotFound()
    {
        foreach (var action in new[] { "project:update", "project:lock", "project:unlock", "project:check-lock" })
        {
            // A valid PIN is sent as well, so the only reason for failure is the unknown id.
            var reply = await _f.Send(action, new { id = "no-such-project", pin = "1234" });
            Assert.False((bool)reply["success"]!);
            Assert.Equal("Not found", (string)reply["message"]!);
        }
    }

    [Fact]
    public async Task LocalAnalyseReadsTheProjectBrief()
    {
        var reply = await _f.Send("local-ai:analyse", new { filePath = BridgeFixture.DataFile("brief.txt"), country = "SG" });
        var data = reply["data"]!["data"]!;
        Assert.Equal("Harbour Tower", (string)data["projectName"]!);
        Assert.Equal("Marina Holdings Ltd", (string)data["clientName"]!);
        Assert.Equal("Singapore", (string)data["city"]!);
        Assert.Equal("12 Marina Boulevard", (string)data["location"]!);
        // Figures come back as plain strings: "12500" from the area, "24" from the storeys and
        // "45000000" from the budget. A label without a fixed key, such as Architect, goes to
        // additionalFields.
        Assert.Equal("12500", (string)data["floorArea"]!);
        Assert.Equal("24", (string)data["numberOfStoreys"]!);
        Assert.Equal("45000000", (string)data["estimatedBudget"]!);
        Assert.Contains(data["additionalFields"]!, f => (string)f["name"]! == "Architect" && (string)f["value"]! == "Lim & Partners");

        // What the analysis reads back is what project:create parses.
        var created = await _f.Send("project:create", new
        {
            name = (string)data["projectName"]!,
            floorArea = (string)data["floorArea"]!,
            numberOfStoreys = (string)data["numberOfStoreys"]!,
            estimatedBudget = (string)data["estimatedBudget"]!
        });
        Assert.Equal(12500d, (double)created["data"]!["FloorArea"]!);
        Assert.Equal(45000000d, (double)created["data"]!["EstimatedBudget"]!);

        var missing = await _f.Send("local-ai:analyse", new { filePath = Path.Combine(_f.Home, "missing.txt") });
        // For a missing file, success false sits inside data; the outer reply is not checked here.
        Assert.False((bool)missing["data"]!["success"]!);
    }

    [Fact]
    public async Task LocalSearchFindsTheRegulationAndAnEmptyQueryFindsNothing()
    {
        var reply = await _f.Send("local-ai:search", new { query = "What are the fire escape widths?", country = "UK" });
        // The query reduces to the tokens fire, escape and widths, which match at least one UK
        // regulation named in the answer.
        Assert.True((int)reply["data"]!["matches"]! > 0);
        Assert.StartsWith("Based on your search", (string)reply["data"]!["answer"]!);
        Assert.Contains("Approved Document B - Fire Safety", (string)reply["data"]!["answer"]!);

        var stopWordsOnly = await _f.Send("local-ai:search", new { query = "what are the", country = "UK" });
        // Every word is a stop word, so no tokens remain and nothing matches.
        Assert.Equal(0, (int)stopWordsOnly["data"]!["matches"]!);
    }

    [Fact]
    public async Task LocalGenerateLabelsTheContentByLanguage()
    {
        var english = await _f.Send("local-ai:generate", new { prompt = "Scope of works" });
        // With no language, the content is the prompt itself; with ms-MY, something is placed
        // before a blank line and then the prompt.
        Assert.Equal("Scope of works", (string)english["data"]!["content"]!);
        var malay = await _f.Send("local-ai:generate", new { prompt = "Skop kerja", language = "ms-MY" });
        Assert.EndsWith("\n\nSkop kerja", (string)malay["data"]!["content"]!);
    }

    [Fact]
    public async Task CloudActionsRunOnTheLocalEngine()
    {
        // An empty key is refused; after a key is saved, the cloud check reports the service as
        // available.
        Assert.Equal("Please provide an API key", (string)(await _f.Send("cloud-ai:set-key", new { key = "" }))["message"]!);
        Assert.Equal("API key saved", (string)(await _f.Send("cloud-ai:set-key", new { key = "sk-test" }))["message"]!);
        Assert.True((bool)(await _f.Send("cloud-ai:check"))["data"]!["available"]!);

        var upload = await _f.Send("cloud-ai:analyse-upload", new { filePath = BridgeFixture.DataFile("brief.txt") });
        // The cloud actions give the same results as the local ones: the brief's project name,
        // search matches and an echoed prompt.
        Assert.Equal("Harbour Tower", (string)upload["data"]!["data"]!["projectName"]!);

        var search = await _f.Send("cloud-ai:search", new { query = "sprinkler", country = "UK" });
        Assert.True((int)search["data"]!["matches"]! > 0);

        var generated = await _f.Send("cloud-ai:generate", new { prompt = "Design statement" });
        Assert.Equal("Design statement", (string)generated["data"]!["content"]!);

        var narrative = await _f.Send("cloud-ai:report-narrative", new { reportType = "cost", country = "JP", data = new { score = 80 } });
        Assert.Contains("for a project in Japan", (string)narrative["data"]!["narrative"]!);
    }

    [Fact]
    public void NlpTokensKeepMeaningfulWordsOnce()
    {
        var nlp = new NLPProcessor();
        // "Fire" appears twice but is kept once, "self-closing" stays one token, "FD30" is
        // lower-cased and "a" is dropped as a one-letter word. The last query is all stop words
        // plus "a", so nothing is left.
        Assert.Equal(new[] { "fire", "escape", "widths" }, nlp.Tokenise("What are the fire escape widths?"));
        Assert.Equal(new[] { "fire", "self-closing", "doors", "fd30" }, nlp.Tokenise("Fire: self-closing doors, fire FD30 a doors"));
        Assert.Empty(nlp.Tokenise("is it the a?"));
    }

    [Fact]
    public void NlpKeywordsRankByFrequencyWithoutNumbers()
    {
        var nlp = new NLPProcessor();
        // steel appears 3 times, frame 2 and tower 1. "2024" and "12" are dropped as plain
        // numbers, and "of" and "an" as stop words. Thirty distinct words, each seen once, are
        // capped at 20.
        Assert.Equal(new[] { "steel", "frame", "tower" }, nlp.ExtractKeywords("Tower frame, steel frame, steel steel 2024 of 12 an"));
        var many = string.Join(" ", Enumerable.Range(0, 30).Select(i => "word" + (char)('a' + i % 26) + i));
        Assert.Equal(20, nlp.ExtractKeywords(many).Count);
    }

    [Fact]
    public void NlpNumbersReadAreaStoreysAndBudget()
    {
        var nlp = new NLPProcessor();
        // "1,250.5 sqm" gives 1250.5 with the comma removed, and "RM 12.5m" gives 12.5 × 1,000,000
        // = 12500000.
        var found = nlp.ExtractNumbers("1,250.5 sqm over 8 floors, RM 12.5m total");
        Assert.Equal("1250.5", found["area"]);
        Assert.Equal("8", found["storeys"]);
        Assert.Equal("12500000", found["budget"]);

        Assert.Equal("3000000", nlp.ExtractNumbers("Budget: 3,000,000")["budget"]);
        // "square metres", "levels" and "£2.1 million" are the long forms; 2.1 × 1,000,000 =
        // 2100000.
        found = nlp.ExtractNumbers("2500 square metres across 3 levels, £2.1 million");
        Assert.Equal("2500", found["area"]);
        Assert.Equal("3", found["storeys"]);
        Assert.Equal("2100000", found["budget"]);
        // None of these match: "metres" has no square unit, "level" is singular and "firm" is not
        // a currency or budget word.
        Assert.Empty(nlp.ExtractNumbers("a firm 20 metres away on level ground"));
    }

    [Fact]
    public void NlpEntitiesMapLabelsAndKeepTheFirst()
    {
        var nlp = new NLPProcessor();
        // "Project Name" maps to project, and its value is trimmed. Address claims location before
        // Site does. Only the first Client is kept. The two-word label "Floor area" is dropped,
        // and so is "Empty:" for having no value. That leaves five keys.
        var entities = nlp.ExtractEntities("Project Name:  Quay House \nAddress: 1 Quay Street\r\nSite: ignored\nCity: Leeds\nClient: First\nClient: Second\nFloor area: 200\nEmpty:\nArchitect: AB Studio");
        Assert.Equal("Quay House", entities["project"]);
        Assert.Equal("1 Quay Street", entities["location"]);
        Assert.Equal("Leeds", entities["city"]);
        Assert.Equal("First", entities["client"]);
        Assert.Equal("AB Studio", entities["architect"]);
        Assert.Equal(5, entities.Count);
    }
}
