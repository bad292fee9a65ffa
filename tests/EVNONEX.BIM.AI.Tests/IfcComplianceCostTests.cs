/*
 * Drives the IFC, compliance, cost and document-AI actions through the shared bridge and checks
 * the JSON replies against the harbour.ifc sample and small IFC files written during the test.
 * Most assertions read the reply's data object. Failures show up either as success false with a
 * message, or as an error string inside data, depending on the action. Because the fixture is
 * shared, audit reports stored here stay in the same database the other test class uses.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace EVNONEX.BIM.AI.Tests;

[Collection("bridge")]
public class IfcComplianceCostTests
{
    private static readonly string Harbour = BridgeFixture.DataFile("harbour.ifc");
    private readonly BridgeFixture _f;

    public IfcComplianceCostTests(BridgeFixture fixture) => _f = fixture;

    /// <summary>
    /// Keeps every issue's code in report order, with null for an issue without a code; comparing
    /// the whole list makes order and duplicates count, as UK yields "Classification" twice.
    /// </summary>
    private static List<string?> Codes(JToken validation) =>
        validation["issues"]!.Select(i => (string?)i["code"]).ToList();

    [Fact]
    public async Task ParseReadsNamesMaterialsStoreysAndCounts()
    {
        var data = (await _f.Send("ifc:parse", new { filePath = Harbour }))["data"]!;
        Assert.Equal("Harbour Tower", (string)data["projectName"]!);
        Assert.Equal("IFC4", (string)data["ifcSchemaVersion"]!);
        Assert.Equal(new[] { "Concrete" }, data["materials"]!.Values<string>());
        Assert.Equal(new[] { "Level 01", "Level 02" }, data["storeys"]!.Select(s => (string)s["name"]!));
        // Level 01 holds three contained elements and Level 02 none, as the sample's containment
        // relations place them.
        Assert.Equal(new[] { 3, 0 }, data["storeys"]!.Select(s => (int)s["elementCount"]!));
        Assert.Equal(2, (int)data["entities"]!["walls"]!);
        Assert.Equal(5, (int)data["entities"]!["total"]!);

        // A missing file is answered with success false and message "File not found" rather than a
        // thrown error.
        var missing = await _f.Send("ifc:parse", new { filePath = Path.Combine(_f.Home, "missing.ifc") });
        Assert.False((bool)missing["success"]!);
        Assert.Equal("File not found", (string)missing["message"]!);

        // The relation contains wall #12 in storey #10 only. Expected counts 0 and 1 show that
        // storey #1 gets no credit, although "#1" is a prefix of "#10".
        var prefixed = _f.WriteFile("storeys.ifc",
            "ISO-10303-21;\nHEADER;\nENDSEC;\nDATA;\n#1=IFCBUILDINGSTOREY('1',$,'A',$,$,$,$,$,.ELEMENT.,0.);\n" +
            "#10=IFCBUILDINGSTOREY('2',$,'B',$,$,$,$,$,.ELEMENT.,0.);\n#12=IFCWALL('3',$,'W',$,$,$,$,$,$);\n" +
            "#13=IFCRELCONTAINEDINSPATIALSTRUCTURE('4',$,$,$,(#12),#10);\nENDSEC;\n");
        var storeys = (await _f.Send("ifc:parse", new { filePath = prefixed }))["data"]!["storeys"]!;
        Assert.Equal(new[] { 0, 1 }, storeys.Select(s => (int)s["elementCount"]!));
    }

    [Fact]
    public async Task ValidateReportsTheModelsGapsPerCountry()
    {
        var uk = (await _f.Send("ifc:validate", new { filePath = Harbour, country = "UK" }))["data"]!;
        Assert.True((bool)uk["isValid"]!);
        Assert.Equal(25.0, (double)uk["propertySetCoverage"]!);
        // The model is valid yet still has four issues, so isValid does not require an empty issue
        // list.
        Assert.Equal(new[] { "Property Sets", "Fire Safety", "Classification", "Classification" }, Codes(uk));

        var jp = (await _f.Send("ifc:validate", new { filePath = Harbour, country = "JP" }))["data"]!;
        Assert.Equal("MLIT", Codes(jp).Last());
        var sg = (await _f.Send("ifc:validate", new { filePath = Harbour, country = "SG" }))["data"]!;
        // The sample raises no Schema issue for SG, while the bare file below, which has no
        // FILE_SCHEMA header, does.
        Assert.DoesNotContain("Schema", Codes(sg));

        var bare = _f.WriteFile("bare.ifc",
            "ISO-10303-21;\nHEADER;\nENDSEC;\nDATA;\n#1=IFCWALL('1',$,'W',$,$,$,$,$,$);\n" +
            "#2=IFCPROPERTYSINGLEVALUE('FireRating',$,IFCLABEL('60'),$);\nENDSEC;\n");
        var invalid = (await _f.Send("ifc:validate", new { filePath = bare, country = "sg" }))["data"]!;
        // Eight issues but errorCount 2: only some issues count as errors, and two errors are
        // enough to make isValid false.
        Assert.False((bool)invalid["isValid"]!);
        Assert.Equal(2, (int)invalid["errorCount"]!);
        Assert.Equal(new[] { "FILE_SCHEMA", "IFCPROJECT", "IFCBUILDING", "IFCBUILDINGSTOREY", "Property Sets", "Classification", "Materials", "Schema" }, Codes(invalid));
    }

    [Fact]
    public async Task ExtractDataGivesEachDataType()
    {
        // Returns the reply's data for one dataType on the sample file.
        async Task<JToken> Extract(string dataType) =>
            (await _f.Send("ifc:extract-data", new { filePath = Harbour, dataType }))["data"]!;

        var quantities = await Extract("quantities");
        Assert.Equal(2, (int)quantities["data"]!.Single(q => (string)q["type"]! == "IFCWALL")["count"]!);

        var materials = await Extract("materials");
        Assert.Equal("Concrete", (string)materials["data"]!.Single()["name"]!);

        var space = (await Extract("spaces"))["data"]!.Single();
        Assert.Equal("101", (string)space["name"]!);
        Assert.Equal("Open Plan Office", (string)space["longName"]!);

        var properties = await Extract("properties");
        Assert.Equal("Pset_WallCommon", (string)properties["groups"]!.Single()["group"]!);

        var all = await Extract("all");
        Assert.Equal("all", (string)all["category"]!);
        // Requests "Quantities" with a capital letter and still gets category "all", so dataType
        // matching is case-sensitive and unknown values fall back to everything.
        Assert.Equal(16, (int)all["totalEntities"]!);
        Assert.Equal("all", (string)(await Extract("Quantities"))["category"]!);
    }

    [Fact]
    public async Task AuditCountsAddUpAndItsReportIsStored()
    {
        var standards = (await _f.Send("compliance:get-standards", new { country = "UK" }))["data"]!;
        Assert.Contains(standards, s => (string)s["Code"]! == "UK-BR-B");
        // The category filter "bim level 2" is given in lower case and matches exactly one UK
        // standard, so the match ignores case.
        Assert.Single((await _f.Send("compliance:get-standards", new { country = "UK", category = "bim level 2" }))["data"]!);

        var audit = (await _f.Send("compliance:run-audit", new { projectId = "p1", country = "UK" }))["data"]!;
        var total = (int)audit["totalChecks"]!;
        // One check per standard: the audit's totalChecks equals the number of UK standards listed
        // above.
        Assert.Equal(standards.Count(), total);
        Assert.Equal(total, (int)audit["passed"]! + (int)audit["failed"]! + (int)audit["warnings"]!);
        var score = (double)audit["overallScore"]!;
        // The score is the passed percentage rounded to one decimal. For example, 17 of 20 passed
        // gives 85.0, which lies between 70 and 90 and so means "Warning".
        Assert.Equal(Math.Round(100.0 * (int)audit["passed"]! / total, 1), score);
        Assert.Equal(score >= 90 ? "Pass" : score >= 70 ? "Warning" : "Fail", (string)audit["overallStatus"]!);

        var report = await _f.Send("compliance:get-report", new { reportId = (string)audit["reportId"]! });
        Assert.Equal(total, (int)report["data"]!["totalChecks"]!);

        var unknown = await _f.Send("compliance:get-report", new { reportId = "no-such-report" });
        Assert.False((bool)unknown["success"]!);
        Assert.Equal("Not found", (string)unknown["message"]!);

        // A categories list limits the audit to the standards in that category; here only
        // UK-BIM-L2 remains.
        var bim = (await _f.Send("compliance:run-audit", new { projectId = "p1", country = "UK", categories = new[] { "BIM Level 2" } }))["data"]!;
        Assert.Equal("UK-BIM-L2", (string)bim["results"]!.Single()["code"]!);

        // An unknown country has no standards to check, and the audit then reports Fail.
        var empty = (await _f.Send("compliance:run-audit", new { projectId = "p2", country = "XX" }))["data"]!;
        Assert.Equal("Fail", (string)empty["overallStatus"]!);
    }

    [Fact]
    public async Task CostVarianceSetsTheRiskLevel()
    {
        // The variances are 120,000 (12%), 60,000 (6%) and 50,000 (5%) on a 1,000,000 budget,
        // giving High, Medium and Low. So the Medium threshold lies above 5%, and the High
        // threshold lies above 6% and at or below 12%.
        foreach (var (spent, level) in new[] { (1120000, "High"), (1060000, "Medium"), (1050000, "Low") })
        {
            var analysis = (await _f.Send("cost:analyse", new
            {
                projectId = "p1",
                country = "UK",
                costData = new { totalBudget = 1000000, actualSpent = spent, floorArea = 500, projectType = "Commercial" }
            }))["data"]!;
            Assert.Equal(spent - 1000000d, (double)analysis["metrics"]!["variance"]!);
            Assert.Equal(level, (string)analysis["metrics"]!["riskLevel"]!);
            // costPerSqm stays 2000 while actualSpent changes, so it is totalBudget over
            // floorArea: 1,000,000 / 500.
            Assert.Equal(2000d, (double)analysis["metrics"]!["costPerSqm"]!);
            Assert.Equal("Below market average", (string)analysis["benchmarkComparison"]!["position"]!);
            var month = analysis["forecasts"]![0]!;
            // The first forecast must be strictly bracketed, with worstCase above forecastedCost
            // and forecastedCost above bestCase.
            Assert.True((double)month["worstCase"]! > (double)month["forecastedCost"]! && (double)month["forecastedCost"]! > (double)month["bestCase"]!);
        }
    }

    [Fact]
    public async Task RiskAssessmentAndBenchmarks()
    {
        var risks = (await _f.Send("cost:risk-assessment", new { projectId = "p1", country = "MY" }))["data"]!;
        Assert.Equal(6, (int)risks["totalRisks"]!);
        // The third risk's description names the country code it was asked about.
        Assert.Contains("MY", (string)risks["risks"]![2]!["description"]!);

        var benchmark = (await _f.Send("cost:get-benchmarks", new { country = "SG", projectType = "Residential" }))["data"]!;
        Assert.Equal("SGD", (string)benchmark["currency"]!);
        Assert.Equal(5500d, (double)benchmark["midRange"]!);

        // A missing benchmark comes back as an error string inside data, not as a failed reply.
        var lacking = (await _f.Send("cost:get-benchmarks", new { country = "TH", projectType = "Industrial" }))["data"]!;
        Assert.Equal("No benchmarks available for Industrial in TH", (string)lacking["error"]!);
    }

    [Fact]
    public async Task DocumentAIAnalysesPredictsSuggestsAndClassifies()
    {
        var analysis = (await _f.Send("ai:analyse-document", new { filePath = Harbour, type = "compliance" }))["data"]!;
        // The .ifc file is classed as "BIM Model", and the key topics include BIM Coordination.
        Assert.Equal("BIM Model", (string)analysis["category"]!);
        Assert.Contains("BIM Coordination", analysis["metadata"]!["keyTopics"]!.Values<string>());

        var predicted = (await _f.Send("ai:predict-risks", new { projectId = "p1" }))["data"]!["predictedRisks"]!;
        var probabilities = predicted.Select(r => (double)r["probability"]!).ToList();
        Assert.Equal(5, probabilities.Count);
        // There are exactly five predicted risks, ordered from highest probability to lowest.
        Assert.Equal(probabilities.OrderByDescending(p => p), probabilities);

        var suggestions = (await _f.Send("ai:suggest-compliance", new { projectId = "p1", country = "JP" }))["data"]!;
        Assert.Equal(5, (int)suggestions["autoFixSuggestions"]!);
        Assert.Equal("+15% compliance score", (string)suggestions["totalPotentialScoreImpact"]!);

        var files = new[] { "fire_spec_report.pdf", "cost_plan.xlsx", "method.docx", "tower.ifc", "site.jpg", "notes.zip" };
        // Each file is categorised from its name and extension; a .zip matches nothing and falls
        // to "Other".
        var categorised = (await _f.Send("ai:auto-categorise", new { filePaths = files }))["data"]!;
        Assert.Equal(
            new[] { "Specification", "Cost Data", "Method Statement", "BIM Model", "Photograph", "Other" },
            categorised["categorisedFiles"]!.Select(c => (string)c["suggestedCategory"]!));

        var missing = (await _f.Send("ai:analyse-document", new { filePath = Path.Combine(_f.Home, "none.pdf") }))["data"]!;
        // Unlike ifc:parse, a missing file here is reported as an error inside data.
        Assert.Equal("File not found", (string)missing["error"]!);
    }
}
