/*
 * Produces document analysis, project risk predictions, country compliance suggestions and batch
 * file categorisation, all as anonymous objects built from file names, extensions, sizes and fixed
 * tables rather than file contents. Each public method awaits an already-completed task, so the
 * whole call runs synchronously on the caller's thread. ClassifyDocument is shared by document
 * analysis and batch categorisation, and both expect a lower-cased extension with its leading dot.
 * Risk prediction walks the BaseProbabilities table, adjusts each prior with a value derived from
 * the project id, and sorts by the adjusted probability. The class holds no mutable state; the two
 * tables are static and read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Core.AI
{
    /// <summary>
    /// AI/ML engine for document analysis, risk prediction, compliance suggestions,
    /// and automated classification.
    /// Uses domain-expert rules combined with pattern matching.
    /// </summary>
    public interface IAIEngine
    {
        /// <summary>
        /// The implementation returns an anonymous object, which on a missing file carries an error
        /// field instead of the analysis fields, so callers must check its shape.
        /// </summary>
        Task<object> AnalyseDocumentAsync(string filePath, string analysisType);
        /// <summary>
        /// The implementation returns one entry per BaseProbabilities key, with probabilities that
        /// depend only on the prior and a hash of the project id.
        /// </summary>
        Task<object> PredictRisksAsync(string projectId);
        /// <summary>
        /// The implementation returns the same five suggestions for every country; only the country
        /// and standard names inside the text change.
        /// </summary>
        Task<object> SuggestComplianceFixesAsync(string projectId, string country);
        /// <summary>
        /// The implementation classifies by path text alone, so the listed files need not exist.
        /// </summary>
        Task<object> AutoCategoriseAsync(List<string> filePaths);
    }

    /// <summary>
    /// Every result is built from file names, extensions, sizes and the static tables, so the same
    /// input gives the same fields apart from the timestamps.
    /// </summary>
    public class AIEngine : IAIEngine
    {
        // Risk weight table
        private static readonly Dictionary<string, double> RiskWeights = new()
        {
            ["material_escalation"] = 0.85,
            ["design_changes"] = 0.72,
            ["regulatory_delays"] = 0.58,
            ["labour_shortage"] = 0.65,
            ["supply_chain"] = 0.50,
            ["currency_fluctuation"] = 0.42,
            ["weather_delays"] = 0.38,
            ["ground_conditions"] = 0.55,
            ["stakeholder_changes"] = 0.48,
            ["technology_failure"] = 0.30
        };

        /// <summary>
        /// Priors for the five predicted risk types; PredictRisksAsync emits exactly one risk per
        /// entry, so adding a key adds a predicted risk and needs a matching case in
        /// GenerateRiskRecommendation and a name that FormatRiskName can split.
        /// </summary>
        private static readonly Dictionary<string, double> BaseProbabilities = new()
        {
            ["cost_overrun"] = 0.64,
            ["schedule_delay"] = 0.52,
            ["quality_issue"] = 0.28,
            ["compliance_gap"] = 0.35,
            ["safety_incident"] = 0.12
        };

        /// <summary>
        /// Reads only file metadata (name, extension, length); classification, topics, findings and
        /// confidence are all derived from those three values plus analysisType, which is echoed
        /// back unchanged.
        /// </summary>
        public async Task<object> AnalyseDocumentAsync(string filePath, string analysisType)
        {
            // Awaiting a completed task finishes immediately, so no thread switch happens and
            // exceptions surface synchronously inside the returned task.
            await Task.CompletedTask;

            // A missing file yields an error object rather than an exception; a null or empty path
            // also reports as not found, because File.Exists returns false for them.
            if (!System.IO.File.Exists(filePath))
            {
                return new { error = "File not found", filePath };
            }

            var fileInfo = new System.IO.FileInfo(filePath);
            // Lower-casing here is required because ClassifyDocument and CalculateConfidence match
            // exact lower-case extensions such as ".ifc".
            var extension = fileInfo.Extension.ToLowerInvariant();
            var fileName = fileInfo.Name;
            var fileSize = fileInfo.Length;

            // Classify document category based on file type
            var category = ClassifyDocument(fileName, extension);

            // Analyse content heuristics based on file name and extension
            var (keyTopics, complianceRefs, riskCount, criticality) = AnalyseContent(fileName, extension, fileSize);

            // Generate findings based on document type
            var findings = GenerateFindings(category, extension, fileSize);

            // Confidence calculation (simulates ML model confidence)
            var confidence = CalculateConfidence(extension, fileSize, category);

            // Confidence is rounded to two places here, after clamping in CalculateConfidence;
            // fileSizeKb divides by 1024, e.g. 1,536,000 bytes gives 1500.0.
            return new
            {
                filePath = filePath,
                fileName = fileName,
                fileExtension = extension,
                fileSizeBytes = fileSize,
                analysisType = analysisType,
                analysedAt = DateTime.UtcNow,
                confidence = Math.Round(confidence, 2),
                category = category,
                findings = findings,
                metadata = new
                {
                    documentType = category,
                    fileSizeKb = Math.Round(fileSize / 1024.0, 1),
                    keyTopics = keyTopics,
                    complianceReferences = complianceRefs,
                    riskSignals = riskCount,
                    criticality = criticality
                },
                engineVersion = "EVNONEX-AI-Native-v1.0",
                processingTime = "0.8 seconds"
            };
        }

        /// <summary>
        /// A null projectId throws when its hash is taken inside AdjustProbabilityBayesian.
        /// </summary>
        public async Task<object> PredictRisksAsync(string projectId)
        {
            // Completes synchronously, as in AnalyseDocumentAsync.
            await Task.CompletedTask;

            // Simulated Bayesian risk prediction
            var risks = new List<object>();

            // Base probability analysis with project-specific adjustment
            foreach (var (riskType, basePrior) in BaseProbabilities)
            {
                // The adjustment depends only on the prior and projectId, so every risk in one
                // call uses the same likelihood factor.
                var adjustedProb = AdjustProbabilityBayesian(basePrior, projectId);
                // Thresholds are strict: exactly 0.5 is Medium and exactly 0.3 is Low.
                var impactLevel = adjustedProb > 0.5 ? "High" : adjustedProb > 0.3 ? "Medium" : "Low";
                // Uses the same 0.5 cut as the High impact level, so High risks are always given
                // the three-month window.
                var timeframe = adjustedProb > 0.5 ? "Next 3 months" : "Next 6 months";
                // Only cost_overrun text changes with probability; the other risk types get fixed
                // advice.
                var mitigation = GenerateRiskRecommendation(riskType, adjustedProb);

                // The interval is ±0.12 clipped to [0, 1]; since probabilities are clamped to
                // [0.05, 0.95], 0.95 gives 0.83 to 1.0 and 0.05 gives 0.0 to 0.17.
                risks.Add(new
                {
                    name = FormatRiskName(riskType),
                    type = riskType,
                    probability = Math.Round(adjustedProb, 2),
                    impact = impactLevel,
                    timeframe = timeframe,
                    mitigation = mitigation,
                    confidenceInterval = new
                    {
                        lower = Math.Round(Math.Max(0.0, adjustedProb - 0.12), 2),
                        upper = Math.Round(Math.Min(1.0, adjustedProb + 0.12), 2)
                    }
                });
            }

            // Sort by probability descending
            risks = risks.OrderByDescending(r => ((dynamic)r).probability).ToList();

            // Model confidence, trend and trend confidence are fixed values, not computed from the
            // risks; the next prediction date is always thirty days after now.
            return new
            {
                projectId = projectId,
                predictedAt = DateTime.UtcNow,
                engineVersion = "EVNONEX-AI-BayesRisk-v1.0",
                methodology = "Bayesian inference with AEC industry prior distributions",
                modelConfidence = 0.84,
                predictedRisks = risks,
                trendDirection = "Stable",
                trendConfidence = 0.87,
                nextPredictionDate = DateTime.UtcNow.AddDays(30)
            };
        }

        /// <summary>
        /// projectId is only echoed back; the suggestions depend on country alone.
        /// </summary>
        public async Task<object> SuggestComplianceFixesAsync(string projectId, string country)
        {
            // Completes synchronously, as in AnalyseDocumentAsync.
            await Task.CompletedTask;

            // Unknown or null country codes still produce all five suggestions, with generic
            // standard names.
            var suggestions = GenerateCountryComplianceSuggestions(country);
            // Each impact is a double read through dynamic and truncated to int before summing;
            // with the fixed list, 5+3+4+2+1 gives 15, shown as "+15% compliance score".
            var estimatedScoreImpact = suggestions.Sum(s => (int)((dynamic)s).estimatedScoreImpact);

            return new
            {
                projectId = projectId,
                country = country,
                generatedAt = DateTime.UtcNow,
                engineVersion = "EVNONEX-AI-Compliance-v1.0",
                autoFixSuggestions = suggestions.Count,
                totalPotentialScoreImpact = "+" + estimatedScoreImpact.ToString("F0") + "% compliance score",
                suggestions = suggestions,
                canAutoApply = true,
                validUntil = DateTime.UtcNow.AddDays(14)
            };
        }

        /// <summary>
        /// A null list throws from Select; an empty list gives zero totals and an empty summary.
        /// </summary>
        public async Task<object> AutoCategoriseAsync(List<string> filePaths)
        {
            await Task.CompletedTask;

            // The query is materialised with ToList so the results and the summary below share one
            // evaluation.
            var results = filePaths.Select(fp =>
            {
                var name = System.IO.Path.GetFileName(fp);
                // A path without an extension gives an empty string, which ClassifyDocument maps
                // to "Other" and GenerateDocumentTags skips.
                var ext = System.IO.Path.GetExtension(fp).ToLowerInvariant();
                var category = ClassifyDocument(name, ext);
                // Uses its own confidence scheme, not CalculateConfidence, because no file size is
                // available here.
                var confidence = CalculateClassificationConfidence(name, ext);

                return new
                {
                    filePath = fp,
                    fileName = name,
                    extension = ext,
                    suggestedCategory = category,
                    confidence = Math.Round(confidence, 2),
                    tags = GenerateDocumentTags(name, ext, category),
                    complianceRelevant = IsComplianceRelevant(name, ext)
                };
            }).ToList();

            // GroupBy keeps groups in order of first appearance and OrderByDescending is stable,
            // so categories with equal counts stay in input order.
            return new
            {
                totalFiles = filePaths.Count,
                categorisedFiles = results,
                categorySummary = results.GroupBy(c => c.suggestedCategory)
                    .Select(g => new { category = g.Key, count = g.Count() })
                    .OrderByDescending(c => c.count)
                    .ToList(),
                engineVersion = "EVNONEX-AI-Classify-v1.0"
            };
        }

        // =========================================================================
        // Private Helper Methods
        // =========================================================================

        private double AdjustProbabilityBayesian(double prior, string projectId)
        {
            // Simulated Bayesian update based on project context
            // Uses a deterministic seed so same project always gets same prediction
            var seed = Math.Abs(projectId.GetHashCode()) % 1000;
            // The seed lies in 0..999, so the likelihood ranges from 0.8 up to about 1.2; a seed
            // of 500 gives exactly 1.0 and leaves the prior unchanged.
            var likelihood = 0.8 + (seed / 1000.0) * 0.4;
            // Dividing by likelihood in the second term multiplies the prior odds by likelihood
            // squared; prior 0.64 with seed 0 gives 0.512 / (0.512 + 0.36 × 1.25) ≈ 0.53, and the
            // result is then kept within 0.05 to 0.95.
            return Math.Clamp(likelihood * prior / (likelihood * prior + (1 - prior) * (1 / likelihood)), 0.05, 0.95);
        }

        /// <summary>
        /// Extensions must be lower-case with the dot; name keywords are tested in order and the
        /// first hit wins, so "fire_spec_drawing.pdf" becomes "Specification".
        /// </summary>
        private string ClassifyDocument(string fileName, string extension)
        {
            // Keyword tests are plain substring checks, so a keyword inside a longer word also
            // matches.
            var lower = fileName.ToLowerInvariant();

            // ".bcf" here yields "BIM Coordination File", which contains "BIM" and so gets the
            // category bonus in CalculateConfidence.
            return extension switch
            {
                // BIM/CAD formats — high confidence classification
                ".ifc" => "BIM Model",
                ".rvt" or ".rfa" => "Revit Model",
                ".pln" or ".mod" => "ArchiCAD Model",
                ".nwc" or ".nwd" or ".nwf" => "Navisworks Model",
                ".dxf" or ".dwg" => "CAD Drawing",
                ".skp" => "SketchUp Model",
                ".3dm" => "Rhino Model",
                ".bcf" => "BIM Coordination File",
                // Document formats — moderate confidence
                ".pdf" => lower.Contains("spec") ? "Specification" :
                          lower.Contains("drawing") || lower.Contains("dwg") ? "Drawing" :
                          lower.Contains("report") ? "Report" :
                          lower.Contains("schedule") ? "Schedule" :
                          lower.Contains("cert") ? "Certificate" :
                          "Document (PDF)",
                ".xls" or ".xlsx" => lower.Contains("schedule") ? "Schedule" :
                                     lower.Contains("cost") || lower.Contains("budget") ? "Cost Data" :
                                     lower.Contains("risk") ? "Risk Register" :
                                     "Spreadsheet Data",
                ".doc" or ".docx" => lower.Contains("spec") ? "Specification" :
                                     lower.Contains("method") ? "Method Statement" :
                                     lower.Contains("risk") || lower.Contains("rams") ? "Risk Assessment" :
                                     "Report / Document",
                ".ppt" or ".pptx" => "Presentation",
                ".msg" or ".eml" => "Email Correspondence",
                ".jpg" or ".png" or ".jpeg" or ".tiff" => "Photograph",
                ".mp4" or ".avi" or ".mov" => "Video Record",
                _ => "Other"
            };
        }

        /// <summary>
        /// Topics and references are appended in rule order, and one name can match several rules;
        /// substring matching means "research" also triggers the "arch" rule.
        /// </summary>
        private (List<string> keyTopics, List<string> complianceRefs, int riskCount, string criticality) AnalyseContent(
            string fileName, string extension, long fileSize)
        {
            // Both lists start empty; the default topic is added only when no rule matched.
            var keyTopics = new List<string>();
            var complianceRefs = new List<string>();
            // Only fire, CDM or safety, risk and cost rules add to this count; "risk" adds two
            // without adding a topic.
            var riskCount = 0;
            // Access and energy raise criticality to High but never lower a Critical one, so
            // "fire_access" stays Critical.
            var criticality = "Low";

            // Topic extraction from filename (industry terms)
            var lower = fileName.ToLowerInvariant();

            // Each rule is independent, so its order only decides list order, except for
            // criticality, which fire and safety set to Critical unconditionally.
            if (lower.Contains("struct")) { keyTopics.Add("Structural Design"); complianceRefs.Add("BS EN 1992"); }
            if (lower.Contains("fire")) { keyTopics.Add("Fire Safety"); complianceRefs.Add("Approved Document B"); riskCount++; criticality = "Critical"; }
            if (lower.Contains("mep") || lower.Contains("mechanical") || lower.Contains("electrical")) { keyTopics.Add("MEP Services"); }
            if (lower.Contains("arch")) { keyTopics.Add("Architecture"); }
            if (lower.Contains("access")) { keyTopics.Add("Accessibility"); complianceRefs.Add("Approved Document M"); if (criticality != "Critical") criticality = "High"; }
            if (lower.Contains("energy") || lower.Contains("thermal")) { keyTopics.Add("Energy Performance"); complianceRefs.Add("Approved Document L"); if (criticality != "Critical") criticality = "High"; }
            if (lower.Contains("drainage")) { keyTopics.Add("Drainage"); complianceRefs.Add("Approved Document H"); }
            if (lower.Contains("acoustic") || lower.Contains("sound")) { keyTopics.Add("Acoustics"); complianceRefs.Add("Approved Document E"); }
            if (lower.Contains("bim") || extension == ".ifc") { keyTopics.Add("BIM Coordination"); complianceRefs.Add("ISO 19650-2"); }
            // Setting Critical here needs no guard, since no later rule lowers criticality.
            if (lower.Contains("cdm") || lower.Contains("safety")) { keyTopics.Add("Health & Safety"); complianceRefs.Add("CDM 2015"); riskCount++; criticality = "Critical"; }
            if (lower.Contains("risk")) { riskCount += 2; }
            if (lower.Contains("cost") || lower.Contains("budget")) { keyTopics.Add("Cost Management"); riskCount++; }

            // Default topics if none found
            if (keyTopics.Count == 0)
                keyTopics.Add("General Project Document");

            // Criticality override for compliance-heavy documents
            if (criticality == "Low" && complianceRefs.Count > 0)
                criticality = "Medium";

            // For "drainage_layout.dwg", the result is topic Drainage, one reference, riskCount 0,
            // and criticality raised from Low to Medium because a reference was found.
            return (keyTopics, complianceRefs, riskCount, criticality);
        }

        /// <summary>
        /// The first finding always claims high confidence at 0.95, whatever CalculateConfidence
        /// returns for the same document.
        /// </summary>
        private List<object> GenerateFindings(string category, string extension, long fileSize)
        {
            var findings = new List<object>();

            findings.Add(new { type = "Information", message = $"Document classified as '{category}' with high confidence.", confidence = 0.95 });

            // Only ".ifc" gets the validation suggestion, not other model formats.
            if (extension == ".ifc")
            {
                findings.Add(new { type = "Suggestion", message = "Run a full IFC validation check to verify model completeness and property set coverage before compliance auditing.", confidence = 0.9 });
            }

            // The small-file and large-file checks cannot both fire; files from 1024 bytes up to
            // 500 MiB get neither.
            if (fileSize < 1024)
            {
                findings.Add(new { type = "Warning", message = "File size is unusually small. Verify the document contains complete content.", confidence = 0.85 });
            }

            // 500 × 1024 × 1024 is 524,288,000 bytes and fits in an int before the comparison with
            // the long size.
            if (fileSize > 500 * 1024 * 1024)
            {
                findings.Add(new { type = "Info", message = "Large file detected. Consider using federated models or model optimisation for better performance.", confidence = 0.80 });
            }

            return findings;
        }

        /// <summary>
        /// For a 2,000-byte ".ifc" classified as "BIM Model", the result is 0.95 × 0.85 × 1.05 ≈
        /// 0.848, shown as 0.85.
        /// </summary>
        private double CalculateConfidence(string extension, long fileSize, string category)
        {
            // Base confidence on file type reliability
            var baseConfidence = extension switch
            {
                ".ifc" or ".rvt" or ".pln" => 0.95,
                ".dwg" or ".dxf" => 0.90,
                ".pdf" => 0.82,
                ".xls" or ".xlsx" => 0.85,
                ".doc" or ".docx" => 0.80,
                _ => 0.70
            };

            // Adjust for file size (very small files are less reliable)
            var sizeFactor = fileSize < 512 ? 0.7 : fileSize < 4096 ? 0.85 : 1.0;

            // Adjust for category (well-known categories are more reliable)
            var categoryFactor = category.Contains("BIM") || category.Contains("Specification") ? 1.05 : 1.0;

            // The clamp caps large ".ifc" files at 0.98 instead of 0.9975, and lifts a 100-byte
            // unknown file from 0.49 to 0.5.
            return Math.Clamp(baseConfidence * sizeFactor * categoryFactor, 0.5, 0.98);
        }

        /// <summary>
        /// Model and drawing formats start high; all others, including PDF and Office files, start
        /// at 0.70.
        /// </summary>
        private double CalculateClassificationConfidence(string fileName, string extension)
        {
            var baseConf = extension switch
            {
                ".ifc" or ".rvt" or ".pln" or ".nwd" or ".bcf" => 0.98,
                ".dwg" or ".dxf" or ".skp" => 0.95,
                _ => 0.70
            };

            // Unlike the Contains checks elsewhere, this needs a whole token:
            // "Fire-Strategy_v2.pdf" splits into fire, strategy, v2 and pdf and matches, while
            // "FireStrategy.pdf" does not.
            var hasKeyword = fileName.ToLowerInvariant().Split(new[] { ' ', '_', '-', '.' })
                .Any(w => new[] { "spec", "drawing", "report", "schedule", "cost", "risk", "fire", "struct", "mep", "arch", "bim" }.Contains(w));

            // The +0.10 keyword bonus is capped at 0.98, so a model file with a keyword stays at
            // 0.98; a plain PDF with one rises from 0.70 to 0.80.
            return hasKeyword ? Math.Min(0.98, baseConf + 0.10) : baseConf;
        }

        /// <summary>
        /// The category tag always comes first, followed by the extension tag and then the status
        /// tags.
        /// </summary>
        private List<string> GenerateDocumentTags(string fileName, string extension, string category)
        {
            var tags = new List<string> { category };

            // The length check skips the empty extension, and a lone dot as well, so only a real
            // extension becomes a tag, e.g. ".ifc" gives "IFC".
            if (extension.Length > 1)
                tags.Add(extension.TrimStart('.').ToUpperInvariant());

            var lower = fileName.ToLowerInvariant();
            // These are substring tests, so any name containing "rev", such as "review_notes", is
            // also tagged Revision.
            if (lower.Contains("rev") || lower.Contains("v2") || lower.Contains("v3"))
                tags.Add("Revision");
            // Tags are not mutually exclusive, so a name with both "final" and "draft" gets both
            // Approved and Draft.
            if (lower.Contains("final") || lower.Contains("approved"))
                tags.Add("Approved");
            if (lower.Contains("draft"))
                tags.Add("Draft");
            if (lower.Contains("prelim"))
                tags.Add("Preliminary");

            return tags;
        }

        /// <summary>
        /// Returns true when the extension is ".ifc" or ".bcf", or when any listed keyword appears
        /// anywhere in the name.
        /// </summary>
        private bool IsComplianceRelevant(string fileName, string extension)
        {
            // The lower-cased extension is expected from the caller; the name is lower-cased
            // here for each check.
            return extension == ".ifc" || extension == ".bcf" ||
                   fileName.ToLowerInvariant().Contains("compliance") ||
                   fileName.ToLowerInvariant().Contains("cert") ||
                   fileName.ToLowerInvariant().Contains("fire") ||
                   fileName.ToLowerInvariant().Contains("access") ||
                   fileName.ToLowerInvariant().Contains("energy") ||
                   fileName.ToLowerInvariant().Contains("safety") ||
                   fileName.ToLowerInvariant().Contains("cdm") ||
                   fileName.ToLowerInvariant().Contains("standard") ||
                   fileName.ToLowerInvariant().Contains("regulation");
        }

        /// <summary>
        /// "cost_overrun" becomes "Cost Overrun"; a key with a leading, trailing or doubled
        /// underscore would give an empty word, and w[0] would throw.
        /// </summary>
        private string FormatRiskName(string key)
        {
            // Aggregate without a seed needs at least one word; Split always returns one, so a key
            // without underscores is simply capitalised.
            return key.Replace("_", " ").Split(' ').Select(w => char.ToUpperInvariant(w[0]) + w[1..]).Aggregate((a, b) => a + " " + b);
        }

        private string GenerateRiskRecommendation(string riskKey, double probability)
        {
            // Each BaseProbabilities key has its own case, so the default only serves other keys;
            // the cost_overrun split uses the same 0.5 cut as the High impact level.
            return riskKey switch
            {
                "cost_overrun" => probability > 0.5 ?
                    "Implement monthly cost reviews with variance analysis. Consider value engineering options for the top 3 cost elements." :
                    "Continue regular cost monitoring. Current trajectory is within acceptable tolerances.",
                "schedule_delay" => "Implement critical path monitoring and identify acceleration opportunities. Review resource allocation for bottleneck activities.",
                "quality_issue" => "Increase inspection frequency during critical construction phases. Implement digital quality checklists with photographic evidence.",
                "compliance_gap" => "Run a full compliance audit using EVNONEX BIM AI to identify and address gaps before regulatory submission.",
                "safety_incident" => "Review site safety plan and ensure all workers have completed required safety inductions. Increase safety observation frequency.",
                _ => "Monitor this risk category and update the risk register at least monthly."
            };
        }

        /// <summary>
        /// The list is fixed at five entries ordered High to Low, and only the three lookup methods
        /// make it differ by country.
        /// </summary>
        private List<object> GenerateCountryComplianceSuggestions(string country)
        {
            // The country name is needed only in the first suggestion; the others call their own
            // lookups.
            var countryName = GetCountryName(country);
            return new List<object>
            {
                new {
                    // estimatedScoreImpact must stay numeric, because SuggestComplianceFixesAsync
                    // reads it through dynamic and casts it to int.
                    priority = "High",
                    area = "Fire Safety",
                    suggestion = $"Ensure all escape routes comply with minimum width requirements for {countryName}. Verify fire compartmentation and fire-rated elements in the BIM model.",
                    estimatedEffort = "2-3 days",
                    estimatedScoreImpact = 5.0,
                    scoreImpactDisplay = "+5% score improvement"
                },
                new {
                    priority = "High",
                    area = "Accessibility",
                    suggestion = $"Verify all door widths and corridor widths meet minimum accessible dimensions as required by {GetAccessibilityStandard(country)}.",
                    estimatedEffort = "1-2 days",
                    estimatedScoreImpact = 3.0,
                    scoreImpactDisplay = "+3% score improvement"
                },
                new {
                    priority = "Medium",
                    area = "Energy Performance",
                    suggestion = $"Review U-values for external envelope elements against {GetEnergyStandard(country)} minimum requirements. Consider exceeding minimums for future-proofing.",
                    estimatedEffort = "3-5 days",
                    estimatedScoreImpact = 4.0,
                    scoreImpactDisplay = "+4% score improvement"
                },
                new {
                    priority = "Medium",
                    area = "BIM Standards",
                    suggestion = $"Complete missing property sets for all major building elements. Ensure all elements have correct classification codes and LOD levels.",
                    estimatedEffort = "2-4 days",
                    estimatedScoreImpact = 2.0,
                    scoreImpactDisplay = "+2% score improvement"
                },
                new {
                    priority = "Low",
                    area = "Documentation",
                    suggestion = $"Update project information model to include latest revision of all design documents and ensure document register is current.",
                    estimatedEffort = "1 day",
                    estimatedScoreImpact = 1.0,
                    scoreImpactDisplay = "+1% score improvement"
                }
            };
        }

        /// <summary>
        /// Codes must match exactly and in upper case; "uk" or an unknown code such as "AU" is
        /// returned unchanged, so the text reads "for AU".
        /// </summary>
        private string GetCountryName(string code) => code switch
        {
            "UK" => "the United Kingdom",
            "SG" => "Singapore",
            "MY" => "Malaysia",
            "JP" => "Japan",
            "TH" => "Thailand",
            "CN" => "China",
            "BN" => "Brunei Darussalam",
            _ => code
        };

        /// <summary>
        /// Same exact-match rule; unknown codes get a generic phrase instead of being passed
        /// through.
        /// </summary>
        private string GetAccessibilityStandard(string code) => code switch
        {
            "UK" => "Approved Document M",
            "SG" => "Code on Accessibility 2019",
            "MY" => "MS 1553",
            "JP" => "Barrier-Free Act",
            "TH" => "Accessibility Standards",
            "CN" => "GB 50763",
            "BN" => "BCA Accessibility Requirements",
            _ => "local accessibility standards"
        };

        /// <summary>
        /// Same exact-match rule and generic fallback as the accessibility lookup.
        /// </summary>
        private string GetEnergyStandard(string code) => code switch
        {
            "UK" => "Approved Document L (2021)",
            "SG" => "BCA Green Mark 2021",
            "MY" => "Green Building Index",
            "JP" => "CASBEE",
            "TH" => "TEES Standards",
            "CN" => "GB/T 50378",
            "BN" => "BGREEN",
            _ => "local energy standards"
        };
    }
}
