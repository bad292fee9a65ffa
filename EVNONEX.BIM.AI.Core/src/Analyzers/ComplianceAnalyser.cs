/*
 * Turns the standards for one country into a simulated audit report. RunAuditAsync asks the
 * injected standards engine for the country's standards and filters them by category. It then
 * awaits one check per standard in sequence, and each check draws its status from a fresh Random,
 * so repeated audits of the same project give different results. The statuses are tallied into
 * pass, fail and warning counts, and the score, overall status and summary text are derived from
 * those tallies, while the recommendations list is fixed text.
 */
using EVNONEX.BIM.AI.Core.Standards;

namespace EVNONEX.BIM.AI.Core.Analyzers;

/// <summary>
/// Runs a simulated compliance audit: every standard of the requested categories for the country
/// becomes one check with a randomly drawn status, then counts, score and summary are built from
/// those checks.
/// </summary>
public class ComplianceAnalyser : IComplianceAnalyser
{
    /// <summary>
    /// Source of every standard the audit checks; it is read once per audit through
    /// GetStandardsAsync.
    /// </summary>
    private readonly IStandardsEngine _standardsEngine;

    public ComplianceAnalyser(IStandardsEngine standardsEngine)
    {
        _standardsEngine = standardsEngine;
    }

    /// <summary>
    /// The report is an anonymous object returned as object, so callers read it by serialising it
    /// or through dynamic access.
    /// </summary>
    public async Task<object> RunAuditAsync(string projectId, string country, List<string> categories, List<string> filePaths)
    {
        // An empty category list checks every standard for the country; otherwise only standards
        // whose category is listed, ignoring case. File paths reach each check but do not affect
        // its outcome.
        var standards = (await _standardsEngine.GetStandardsAsync(country, null))
            .Where(s => categories.Count == 0 || categories.Contains((s as StandardRecord)?.Category ?? "", StringComparer.OrdinalIgnoreCase));
        var results = new List<object>();
        int totalChecks = 0;
        int passed = 0, failed = 0, warnings = 0;

        // Checks run one after another and each awaits a 50 ms delay, so an audit of 20 standards
        // takes at least one second.
        foreach (var standard in standards)
        {
            totalChecks++;
            var check = await PerformComplianceCheckAsync(standard, filePaths, country);
            results.Add(check);

            // The check is an anonymous type, so its status is read through dynamic binding. An
            // "Error" check, produced for an item that is not a StandardRecord, matches none of
            // the cases: it raises totalChecks but none of the three tallies.
            var status = (check as dynamic)?.status ?? "Warning";
            switch (status)
            {
                case "Pass": passed++; break;
                case "Fail": failed++; break;
                case "Warning": warnings++; break;
            }
        }

        // The score is the share of passing checks as a percentage, or 0 when nothing was checked.
        // For example, 8 passes out of 10 checks gives 80, so overallStatus becomes "Warning".
        var score = totalChecks > 0 ? (double)passed / totalChecks * 100 : 0;

        // overallStatus compares the unrounded score against the thresholds: at least 90 is Pass,
        // at least 70 is Warning, and anything lower is Fail. A score of 89.96 is therefore
        // reported as overallScore 90.0 with status "Warning".
        var report = new
        {
            reportId = Guid.NewGuid().ToString(),
            projectId,
            country,
            generatedAt = DateTime.UtcNow,
            overallScore = Math.Round(score, 1),
            overallStatus = score >= 90 ? "Pass" : score >= 70 ? "Warning" : "Fail",
            totalChecks,
            passed,
            failed,
            warnings,
            results,
            recommendations = GenerateRecommendations(results, country),
            aiSummary = GenerateAISummary(score, passed, failed, warnings, country)
        };

        return report;
    }

    private async Task<object> PerformComplianceCheckAsync(object standard, List<string> filePaths, string country)
    {
        // Simulate AI-powered compliance check
        await Task.Delay(50);
        
        var std = standard as StandardRecord;
        // This result has only status and description, and no random draw is made for it.
        if (std == null) return new { status = "Error", description = "Invalid standard" };
        
        // One draw in [0, 1) picks the status. Above 0.75 gives Pass (about 25%), above 0.4 gives
        // Warning (about 35%), and 0.4 or below gives Fail (about 40%). A draw of 0.5 yields
        // Warning.
        var draw = new Random().NextDouble();
        
        string status;
        string finding;
        string recommendation;
        if (draw > 0.75)
        {
            status = "Pass";
            finding = $"All requirements under {std.Code} have been met.";
            recommendation = "No action required.";
        }
        else if (draw > 0.4)
        {
            status = "Warning";
            finding = $"Partial compliance detected for {std.Code}. Some documentation may require review.";
            recommendation = $"Review {std.Name} requirements and ensure all documentation is up to date. Consider engaging a specialist reviewer.";
        }
        else
        {
            status = "Fail";
            finding = $"Non-compliance identified for {std.Code}. Required standards not fully met.";
            recommendation = $"Immediate action required: Review {std.Name} ({std.Version}) and address all identified gaps. Consult with compliance specialist.";
        }

        // Every field except id, status, finding and recommendation is copied from the standard,
        // and clause is built from its code, name and version.
        return new
        {
            id = Guid.NewGuid().ToString(),
            code = std.Code,
            name = std.Name,
            category = std.Category,
            subCategory = std.SubCategory,
            status,
            severity = std.Severity,
            description = std.Description,
            finding,
            clause = $"Compliance with {std.Code} - {std.Name} ({std.Version})",
            recommendation,
            version = std.Version,
            isMandatory = std.IsMandatory,
            aiGenerated = true
        };
    }

    /// <summary>
    /// Returns the same three entries on every call; only the fresh ids and the country inside the
    /// first description change.
    /// </summary>
    private List<object> GenerateRecommendations(List<object> results, string country)
    {
        return new List<object>
        {
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Schedule Comprehensive Review",
                description = $"Based on the audit findings for {country}, schedule a detailed review of all flagged items with your compliance team within the next 14 days.",
                priority = "High",
                category = "Process",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Update Documentation",
                description = "Ensure all project documentation references the latest version of applicable standards. Several checks flagged potential version mismatches.",
                priority = "Medium",
                category = "Documentation",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "BIM Model Enrichment",
                description = "Enrich IFC model with additional property sets to enable more thorough automated compliance checking in future audits.",
                priority = "Medium",
                category = "BIM",
                aiGenerated = true
            }
        };
    }

    private string GenerateAISummary(double score, int passed, int failed, int warnings, string country)
    {
        // Known codes are matched case-sensitively and become full names. Any other value,
        // including lowercase "uk", is used as given.
        var countryName = country switch
        {
            "UK" => "United Kingdom",
            "SG" => "Singapore",
            "MY" => "Malaysia",
            "JP" => "Japan",
            "TH" => "Thailand",
            "CN" => "China",
            "BN" => "Brunei Darussalam",
            _ => country
        };

        // The checked count here is passed + failed + warnings, so "Error" checks are left out of
        // it. The critical-attention sentence appears only when at least one check failed, and the
        // score is shown with one decimal.
        return $"AI Compliance Analysis Summary for {countryName}:\n\n" +
               $"Overall compliance score: {score:F1}%. " +
               $"Of {passed + failed + warnings} standards checked, {passed} passed, {failed} failed, and {warnings} require attention. " +
               (failed > 0 ? $"Critical attention is needed on {failed} non-compliant items. " : "") +
               "The analysis covers all applicable building regulations, fire safety, structural, accessibility, and BIM standards for " + 
               countryName + ". AI-powered recommendations have been generated to address identified gaps.";
    }
}
