/*
 * Produces cost and risk reports for a building project from a static table of construction
 * benchmarks, keyed by country code and then project type, each giving low, mid and high costs per
 * square metre in local currency. AnalyseCostsAsync reads budget, spend, floor area and type from
 * JSON, derives variance and cost per square metre, and compares the latter with the chosen
 * benchmark. It then attaches a fixed-share breakdown, a twelve-month forecast and an insights
 * text from the private helpers. AssessRisksAsync returns a fixed register of six risks, and
 * GetBenchmarksAsync exposes one benchmark row.
 */
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Core.Analyzers;

public class CostRiskAnalyser : ICostRiskAnalyser
{
    /// <summary>
    /// Lookups use the default case-sensitive comparer, so "uk" or "residential" miss. Not every
    /// country has every type: only UK lists Infrastructure, and TH and BN have no Industrial row.
    /// Figures are in each country's own currency, so they cannot be compared across countries
    /// directly.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, CostBenchmark>> Benchmarks = new()
    {
        ["UK"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 1800, MidRange = 2800, HighRange = 4500, Currency = "GBP", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 2200, MidRange = 3500, HighRange = 6000, Currency = "GBP", Unit = "per m²" },
            ["Industrial"] = new CostBenchmark { LowRange = 800, MidRange = 1500, HighRange = 2800, Currency = "GBP", Unit = "per m²" },
            ["Infrastructure"] = new CostBenchmark { LowRange = 3000, MidRange = 5000, HighRange = 12000, Currency = "GBP", Unit = "per m²" }
        },
        ["SG"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 3500, MidRange = 5500, HighRange = 9000, Currency = "SGD", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 4000, MidRange = 6500, HighRange = 12000, Currency = "SGD", Unit = "per m²" },
            ["Industrial"] = new CostBenchmark { LowRange = 2000, MidRange = 3500, HighRange = 5500, Currency = "SGD", Unit = "per m²" }
        },
        ["MY"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 2000, MidRange = 3500, HighRange = 7000, Currency = "MYR", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 3000, MidRange = 5000, HighRange = 10000, Currency = "MYR", Unit = "per m²" },
            ["Industrial"] = new CostBenchmark { LowRange = 1500, MidRange = 2800, HighRange = 5000, Currency = "MYR", Unit = "per m²" }
        },
        ["JP"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 250000, MidRange = 400000, HighRange = 700000, Currency = "JPY", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 350000, MidRange = 550000, HighRange = 1000000, Currency = "JPY", Unit = "per m²" },
            ["Industrial"] = new CostBenchmark { LowRange = 150000, MidRange = 280000, HighRange = 500000, Currency = "JPY", Unit = "per m²" }
        },
        ["TH"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 15000, MidRange = 30000, HighRange = 60000, Currency = "THB", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 25000, MidRange = 45000, HighRange = 80000, Currency = "THB", Unit = "per m²" }
        },
        ["CN"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 4000, MidRange = 8000, HighRange = 15000, Currency = "CNY", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 6000, MidRange = 12000, HighRange = 25000, Currency = "CNY", Unit = "per m²" },
            ["Industrial"] = new CostBenchmark { LowRange = 3000, MidRange = 5500, HighRange = 10000, Currency = "CNY", Unit = "per m²" }
        },
        ["BN"] = new()
        {
            ["Residential"] = new CostBenchmark { LowRange = 1500, MidRange = 2800, HighRange = 5000, Currency = "BND", Unit = "per m²" },
            ["Commercial"] = new CostBenchmark { LowRange = 2500, MidRange = 4000, HighRange = 7000, Currency = "BND", Unit = "per m²" }
        }
    };

    public async Task<object> AnalyseCostsAsync(string projectId, string country, JObject costData)
    {
        await Task.Delay(200); // Simulate AI processing

        // Missing keys fall back to defaults: a budget of 1,000,000, nothing spent, 500 m² and the
        // Commercial type. With all defaults, costPerSqm is 1,000,000 / 500 = 2,000.
        var totalBudget = costData["totalBudget"]?.Value<double>() ?? 1000000;
        var actualSpent = costData["actualSpent"]?.Value<double>() ?? 0;
        var floorArea = costData["floorArea"]?.Value<double>() ?? 500;
        var projectType = costData["projectType"]?.Value<string>() ?? "Commercial";

        // Calculate cost metrics
        var variance = actualSpent - totalBudget;
        // Variance is positive when spending exceeds the budget. For example, a budget of
        // 1,000,000 and spend of 1,080,000 give a variance of 80,000 and 8%, so riskLevel is
        // "Medium". Any underspend gives a negative percentage and "Low", and a budget of zero or
        // less sets the percentage to 0.
        var variancePercent = totalBudget > 0 ? (variance / totalBudget * 100) : 0;
        // Cost per square metre comes from the budget, not the spend, so it does not change as
        // spending changes. A floor area of zero or less makes it 0, which lands in "Below market
        // average" for every table row.
        var costPerSqm = floorArea > 0 ? totalBudget / floorArea : 0;
        
        // Get benchmark
        var countryBenchmarks = Benchmarks.GetValueOrDefault(country) ?? Benchmarks["UK"];
        // An unknown project type falls back to the first entry the country's dictionary
        // enumerates, while benchmarkComparison still reports the requested type.
        var benchmark = countryBenchmarks.GetValueOrDefault(projectType) ?? countryBenchmarks.Values.First();

        // In metrics, contingency is 10% of the budget, matching the breakdown's Contingency row;
        // forecastedFinal is budget × 1.05 whatever has been spent, and aiConfidenceScore is a
        // constant 85. The position is tested from the top down (above HighRange, above MidRange,
        // above LowRange, otherwise below), so a value exactly on a bound falls into the lower
        // band. For UK Commercial, 2,000 per m² is under the LowRange of 2,200, which gives "Below
        // market average" and a variance of 2,000 − 3,500 = −1,500.
        var analysis = new
        {
            analysisId = Guid.NewGuid().ToString(),
            projectId,
            country,
            currency = benchmark.Currency,
            analysedAt = DateTime.UtcNow,
            metrics = new
            {
                totalBudget,
                actualSpent,
                variance,
                variancePercent = Math.Round(variancePercent, 2),
                contingency = totalBudget * 0.1,
                contingencyPercent = 10.0,
                costPerSqm = Math.Round(costPerSqm, 2),
                forecastedFinal = Math.Round(totalBudget * 1.05, 2),
                aiConfidenceScore = 85.0,
                riskLevel = variancePercent > 10 ? "High" : variancePercent > 5 ? "Medium" : "Low"
            },
            breakdown = GenerateCostBreakdown(totalBudget, benchmark.Currency),
            benchmarkComparison = new
            {
                country,
                projectType,
                benchmark = benchmark.MidRange,
                costPerUnit = Math.Round(costPerSqm, 2),
                variance = Math.Round(costPerSqm - benchmark.MidRange, 2),
                position = costPerSqm > benchmark.HighRange ? "Above market high range" :
                           costPerSqm > benchmark.MidRange ? "Above national average" :
                           costPerSqm > benchmark.LowRange ? "Within normal range" : "Below market average"
            },
            forecasts = GenerateForecasts(totalBudget),
            insights = GenerateCostInsights(totalBudget, actualSpent, costPerSqm, benchmark, country)
        };

        return analysis;
    }

    /// <summary>
    /// The six risks, their scores and their costs are literals. The country appears only in the
    /// regulatory description and the summary.
    /// </summary>
    public async Task<object> AssessRisksAsync(string projectId, string country)
    {
        await Task.Delay(150);

        var risks = new List<object>
        {
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Material Cost Escalation",
                description = "Risk of construction material price increases beyond budgeted contingency",
                category = "Financial",
                probability = "High",
                impact = "High",
                riskScore = 8.5,
                estimatedCost = 150000,
                mitigation = "Lock in material prices through early procurement contracts. Consider forward purchasing agreements for steel and cement.",
                status = "Open",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Design Change Orders",
                description = "Potential for client-initiated design changes affecting cost and programme",
                category = "Design",
                probability = "Medium",
                impact = "High",
                riskScore = 7.0,
                estimatedCost = 200000,
                mitigation = "Implement rigorous change control process. Ensure all design changes go through formal impact assessment before approval.",
                status = "Open",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Regulatory Compliance Delays",
                description = $"Potential delays from evolving {country} regulatory requirements",
                category = "Regulatory",
                probability = "Medium",
                impact = "Medium",
                riskScore = 5.5,
                estimatedCost = 80000,
                mitigation = "Engage early with local regulatory authorities. Maintain up-to-date knowledge of regulatory changes through EVNONEX BIM AI auto-update.",
                status = "Open",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Labour Shortage",
                description = "Risk of skilled labour unavailability affecting project programme",
                category = "Resource",
                probability = "Medium",
                impact = "High",
                riskScore = 6.5,
                estimatedCost = 120000,
                mitigation = "Secure key subcontractor agreements early. Consider modular/prefabricated construction methods to reduce on-site labour dependency.",
                status = "Open",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Supply Chain Disruption",
                description = "Potential disruption to material supply chains affecting delivery",
                category = "Supply Chain",
                probability = "Low",
                impact = "High",
                riskScore = 5.0,
                estimatedCost = 100000,
                mitigation = "Diversify supply sources. Maintain buffer stock for critical materials. Identify alternative suppliers in advance.",
                status = "Open",
                aiGenerated = true
            },
            new
            {
                id = Guid.NewGuid().ToString(),
                title = "Currency Exchange Fluctuation",
                description = "Risk from currency movement affecting imported material costs",
                category = "Financial",
                probability = "Medium",
                impact = "Medium",
                riskScore = 4.5,
                estimatedCost = 60000,
                mitigation = "Consider hedging strategies for significant foreign currency exposures. Price contracts in local currency where possible.",
                status = "Open",
                aiGenerated = true
            }
        };

        // The high, medium and low counts are literals, not computed from the list. totalExposure
        // equals the sum of the six estimatedCost values (150,000 + 200,000 + 80,000 + 120,000 +
        // 100,000 + 60,000 = 710,000), and the same figure is written into aiSummary, so editing a
        // risk means updating all three by hand.
        return new
        {
            projectId,
            country,
            assessedAt = DateTime.UtcNow,
            totalRisks = risks.Count,
            highRisks = 2,
            mediumRisks = 3,
            lowRisks = 1,
            totalExposure = 710000,
            risks,
            aiSummary = $"AI Risk Assessment identified {risks.Count} potential risks for this {country} project. Total financial exposure estimated at the equivalent of 710,000 in local currency. Key concerns: material cost escalation and design change orders represent the highest risk areas. Proactive mitigation strategies have been recommended for each identified risk."
        };
    }

    public async Task<object> GetBenchmarksAsync(string country, string projectType)
    {
        await Task.Delay(100);

        // An unknown country falls back to the UK table, so "FR" with "Residential" returns UK
        // figures in GBP labelled "FR".
        var countryBenchmarks = Benchmarks.GetValueOrDefault(country) ?? Benchmarks["UK"];
        var benchmark = countryBenchmarks.GetValueOrDefault(projectType);

        // Unlike AnalyseCostsAsync, a missing project type is not replaced by another row. Callers
        // receive an object carrying only an error string and must check for that shape.
        if (benchmark == null)
        {
            return new { error = $"No benchmarks available for {projectType} in {country}" };
        }

        // lastUpdated is recomputed on every call as 30 days before now, and source names the
        // requested country code even when UK figures were used.
        return new
        {
            country,
            projectType,
            currency = benchmark.Currency,
            lowRange = benchmark.LowRange,
            midRange = benchmark.MidRange,
            highRange = benchmark.HighRange,
            unit = benchmark.Unit,
            lastUpdated = DateTime.UtcNow.AddDays(-30),
            source = "EVNONEX BIM AI Market Intelligence - " + country
        };
    }

    /// <summary>
    /// Eight fixed shares of the budget that sum to 100% (8 + 18 + 15 + 12 + 22 + 10 + 5 + 10),
    /// each with a fixed status. With a budget of 1,000,000, MEP Services is 220,000 and
    /// Contingency is 100,000. The insights text quotes the 22% share and these statuses, so
    /// changing a row means changing that text too.
    /// </summary>
    private List<object> GenerateCostBreakdown(double totalBudget, string currency)
    {
        return new List<object>
        {
            new { category = "Substructure", description = "Foundations", amount = totalBudget * 0.08, percentage = 8.0, status = "OnTrack" },
            new { category = "Superstructure", description = "Frame & Upper Floors", amount = totalBudget * 0.18, percentage = 18.0, status = "OnTrack" },
            new { category = "Envelope", description = "External Walls & Roof", amount = totalBudget * 0.15, percentage = 15.0, status = "AtRisk" },
            new { category = "Internal Finishes", description = "Walls, Floors, Ceilings", amount = totalBudget * 0.12, percentage = 12.0, status = "OnTrack" },
            new { category = "MEP Services", description = "Mechanical, Electrical, Plumbing", amount = totalBudget * 0.22, percentage = 22.0, status = "OnTrack" },
            new { category = "Preliminaries", description = "Site Setup & Management", amount = totalBudget * 0.10, percentage = 10.0, status = "OnTrack" },
            new { category = "External Works", description = "Landscaping & Services", amount = totalBudget * 0.05, percentage = 5.0, status = "UnderBudget" },
            new { category = "Contingency", description = "Design & Construction Risk", amount = totalBudget * 0.10, percentage = 10.0, status = "OnTrack" }
        };
    }

    private List<object> GenerateForecasts(double totalBudget)
    {
        var forecasts = new List<object>();
        // All twelve dates are offsets from one clock reading. AddMonths clamps to the last day of
        // a shorter month, so a start on the 31st can land on the 30th or earlier.
        var baseDate = DateTime.UtcNow;

        // Month i forecasts the budget times (1 + 0.004·i), so month 12 is +4.8%, the figure
        // quoted in the insights text. "worstCase" sits 3% above the forecast and "bestCase" 2%
        // below it, each as a share of the budget.
        for (int i = 1; i <= 12; i++)
        {
            var multiplier = 1 + (i * 0.004);
            // Confidence falls 2.5 points a month, from 92.5 at month 1 to 65 at month 12, so the
            // floor of 60 is not reached within the loop. At month 6 the multiplier is 1.024, so a
            // budget of 1,000,000 gives a forecast of 1,024,000, a worst case of 1,054,000 and a
            // best case of 1,004,000.
            forecasts.Add(new
            {
                date = baseDate.AddMonths(i),
                forecastedCost = Math.Round(totalBudget * multiplier, 2),
                worstCase = Math.Round(totalBudget * (multiplier + 0.03), 2),
                bestCase = Math.Round(totalBudget * (multiplier - 0.02), 2),
                confidence = Math.Max(60, 95 - (i * 2.5))
            });
        }

        return forecasts;
    }

    /// <summary>
    /// The text depends on costPerSqm, the benchmark and the country. It says "above" when the cost
    /// per m² exceeds MidRange and "within" otherwise, including costs below LowRange. The unit
    /// follows a slash, so the text reads like "2000 GBP/per m²", and the four bullets are fixed.
    /// </summary>
    private string GenerateCostInsights(double budget, double actual, double costPerSqm, CostBenchmark benchmark, string country)
    {
        return $"AI Cost Analysis Insights:\n\n" +
               $"Your project cost of {costPerSqm:F0} {benchmark.Currency}/{benchmark.Unit} is " +
               (costPerSqm > benchmark.MidRange ? "above" : "within") +
               $" the national average of {benchmark.MidRange:F0} {benchmark.Currency}/{benchmark.Unit} for {country}.\n\n" +
               "Key insights:\n" +
               "- MEP services represent the largest cost element at 22% of budget\n" +
               "- Envelope works are flagged as at-risk due to material cost pressures\n" +
               "- External works are tracking under budget, providing potential contingency relief\n" +
               "- 12-month cost forecast suggests a potential 4.8% increase above current estimates";
    }
}

/// <summary>
/// One benchmark row. AnalyseCostsAsync treats values above HighRange, MidRange and LowRange as
/// successively lower bands, and Currency and Unit default to GBP and per m².
/// </summary>
public class CostBenchmark
{
    public double LowRange { get; set; }
    public double MidRange { get; set; }
    public double HighRange { get; set; }
    public string Currency { get; set; } = "GBP";
    public string Unit { get; set; } = "per m²";
}
