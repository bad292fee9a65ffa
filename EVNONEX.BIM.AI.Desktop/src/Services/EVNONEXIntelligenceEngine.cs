/*
 * Reads a document from disk, pulls keywords, numbers and named values out of its text, and turns
 * them into a project profile that includes rule-based guesses about project type, structure, use
 * class and BIM level. AnalyseDocumentAsync reads and limits the text, sends it through the NLP
 * processor, and fills a JObject from those results and the private Guess helpers. SearchAsync
 * tokenises a query, looks it up in the knowledge graph for a country and has the content
 * generator write the answer. The two Generate methods pass straight to the content generator. The
 * three helper objects are created once in the constructor and shared by every call.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;

namespace EVNONEX.BIM.AI.Desktop.Services
{
    /// <summary>
    /// Local document intelligence engine: document analysis, keyword and
    /// entity extraction, content generation and regulation search.
    /// No API key required; all processing is done locally.
    /// </summary>
    public class EVNONEXIntelligenceEngine : IJZWIntelligence, IAIServiceCloud
    {
        /// <summary>
        /// The logger and the three helpers are set only in the constructor, and every public
        /// method reuses these same instances.
        /// </summary>
        private readonly ILogger<EVNONEXIntelligenceEngine> _logger;
        private readonly KnowledgeGraph _knowledge;
        private readonly NLPProcessor _nlp;
        private readonly ContentGenerator _content;

        /// <summary>
        /// Builds the knowledge graph, NLP processor and content generator, then logs how many
        /// knowledge entries the graph holds.
        /// </summary>
        public EVNONEXIntelligenceEngine(ILogger<EVNONEXIntelligenceEngine> logger)
        {
            _logger = logger;
            _knowledge = new KnowledgeGraph();
            _nlp = new NLPProcessor();
            _content = new ContentGenerator();
            _logger.LogInformation("EVNONEX Intelligence Engine v1.0 initialised ({Count} knowledge entries)", 
                _knowledge.EntryCount);
        }

        /// <summary>
        /// The engine needs no connection or key, so both availability checks always report true
        /// and SetApiKey discards its argument.
        /// </summary>
        public bool IsAvailable() => true;
        public Task<bool> IsAvailableAsync() => Task.FromResult(true);
        public void SetApiKey(string apiKey) { /* No-op — local engine */ }
        /// <summary>
        /// Interface entry points that only forward to AnalyseDocumentAsync and SearchAsync with
        /// the same arguments.
        /// </summary>
        public Task<object> AnalyseUploadedDocumentAsync(string filePath, string country, string firmType) 
            => AnalyseDocumentAsync(filePath, country, firmType);
        public Task<object> IntelligentSearchAsync(string query, string country, string language) 
            => SearchAsync(query, country, language);

        /// <summary>
        /// Analyse a document and extract project information.
        /// Text files and IFC headers are read; other files are described by name and size.
        /// </summary>
        public async Task<object> AnalyseDocumentAsync(string filePath, string country, string firmType)
        {
            // A missing or unreadable file returns success = false and no data. Every other path
            // returns success = true.
            if (!File.Exists(filePath))
                return new { success = false, error = "File not found" };

            // The extension is lowercased so that ".IFC" and ".ifc" take the same branch below.
            var fileName = Path.GetFileName(filePath);
            var ext = Path.GetExtension(filePath).ToLowerInvariant();

            // Extract text content
            string content = "";
            try
            {
                switch (ext)
                {
                    // These plain-text formats are read whole; the 20,000 character limit is
                    // applied only after reading.
                    case ".txt" or ".csv" or ".json" or ".xml":
                        content = await File.ReadAllTextAsync(filePath);
                        break;
                    case ".ifc":
                        // Read IFC header and first entities
                        using (var reader = new StreamReader(filePath))
                        {
                            var sb = new StringBuilder();
                            int lines = 0;
                            // IFC files are read line by line and stop after 500 lines, so a
                            // 10,000-line model contributes only its first 500 lines.
                            while (lines < 500 && !reader.EndOfStream)
                            {
                                sb.AppendLine(await reader.ReadLineAsync());
                                lines++;
                            }
                            content = sb.ToString();
                        }
                        break;
                    default:
                        // Other formats are described by file name and size
                        content = $"[Binary: {fileName}, {(new FileInfo(filePath).Length / 1024)}KB]";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only failures while reading are caught here; an exception from the extraction or
                // guessing steps below leaves the method.
                return new { success = false, error = $"Error reading: {ex.Message}" };
            }

            // Truncate for analysis
            if (content.Length > 20000)
                content = content.Substring(0, 20000);

            // Extract keywords and entities
            var keywords = _nlp.ExtractKeywords(content);
            // Missing keys in these dictionaries give null through GetValueOrDefault, which the ??
            // fallbacks below turn into an empty string or a guessed name.
            var numbers = _nlp.ExtractNumbers(content);
            // Entity keys project, client, location and city fill fixed fields, and all other keys
            // go to additionalFields. The notes field capitalises the first letter of each of the
            // first ten keywords, so it relies on no keyword being an empty string.
            var entities = _nlp.ExtractEntities(content);

            // Build recommendations based on content
            var result = new JObject
            {
                ["projectName"] = entities.GetValueOrDefault("project") ?? GuessProjectName(fileName, content),
                ["description"] = GenerateDescription(fileName, ext, keywords, country),
                ["projectType"] = GuessProjectType(keywords, content),
                ["clientName"] = entities.GetValueOrDefault("client") ?? "",
                ["location"] = entities.GetValueOrDefault("location") ?? "",
                ["city"] = entities.GetValueOrDefault("city") ?? "",
                ["floorArea"] = numbers.GetValueOrDefault("area") ?? "",
                ["numberOfStoreys"] = numbers.GetValueOrDefault("storeys") ?? "",
                ["estimatedBudget"] = numbers.GetValueOrDefault("budget") ?? "",
                ["structuralSystem"] = GuessStructuralSystem(keywords, content),
                ["buildingUseClass"] = GuessBuildingUse(keywords),
                ["bimLevel"] = GuessBIMLevel(content),
                ["notes"] = string.Join(". ", keywords.Take(10).Select(k => char.ToUpper(k[0]) + k.Substring(1))),
                ["additionalFields"] = JArray.FromObject(ExtractAdditionalFields(content, keywords, entities))
            };

            // firmType is lowercased here, so it must not be null. An exception here is also not
            // caught.
            result["summary"] = $"Analysis of {fileName}: {(ext == ".ifc" ? "IFC BIM model" : "project document")} " +
                               $"containing {keywords.Count} key terms relevant to {country} {firmType.ToLower()} projects.";

            // The result object carries the analysed JObject under data.
            return new { success = true, data = result, message = $"EVNONEX Intelligence Engine analysed {fileName}" };
        }

        /// <summary>
        /// Intelligent search for building regulations and standards.
        /// </summary>
        public async Task<object> SearchAsync(string query, string country, string language)
        {
            // No asynchronous work happens here; this await only lets the method keep its async
            // signature, and the body runs synchronously.
            await Task.CompletedTask;

            // Tokenise the query
            var tokens = _nlp.Tokenise(query);

            // Search knowledge graph
            var results = _knowledge.Search(tokens, country);

            // Generate AI answer using the content generator
            var answer = _content.GenerateSearchAnswer(query, results, country, language);

            // matches is the count of knowledge graph results that were passed to the answer
            // generator.
            return new
            {
                success = true,
                query = query,
                country = country,
                language = language,
                answer = answer,
                matches = results.Count,
                provider = "EVNONEX Intelligence Engine v1.0 (Local)",
                timestamp = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Generate professional document content.
        /// </summary>
        public async Task<object> GenerateContentAsync(string prompt, string language, string contentType)
        {
            // The content generator does all the work synchronously; the await only satisfies the
            // async signature.
            await Task.CompletedTask;

            var content = _content.Generate(prompt, language, contentType);

            return new
            {
                success = true,
                content = content,
                language = language,
                contentType = contentType,
                timestamp = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Generate narrative text for reports.
        /// </summary>
        public async Task<object> GenerateReportNarrativeAsync(string reportType, object data, string language, string country)
        {
            await Task.CompletedTask;

            // The report data is serialised to a JSON string before the generator sees it.
            var jsonData = JsonConvert.SerializeObject(data);

            var narrative = _content.GenerateReportNarrative(reportType, jsonData, language, country);

            return new
            {
                success = true,
                narrative = narrative,
                reportType = reportType,
                language = language,
                country = country,
                timestamp = DateTime.UtcNow
            };
        }

        // ═══════════════ PRIVATE HELPER METHODS ═══════════════

        private string GuessProjectName(string fileName, string content)
        {
            // Extract from filename
            var name = Path.GetFileNameWithoutExtension(fileName);
            // Remove version numbers and file-type words
            name = Regex.Replace(name, @"[_\-\.]+", " ").Trim();
            // Separators become spaces and type words are removed. For example,
            // "Office_Tower-v2_final.ifc" becomes "Office Tower v2 final" and then "Office Tower".
            // Removal can leave double inner spaces, as in "tower_v2_block", which becomes "tower
            // block".
            name = Regex.Replace(name, @"\b(ifc|dwg|rvt|model|final|draft|v\d+)\b", "", RegexOptions.IgnoreCase).Trim();
            
            // A name made up only of removed words, such as "model_final.ifc", ends up empty and
            // falls through to "Untitled Project".
            if (!string.IsNullOrEmpty(name))
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(name.ToLower());

            return "Untitled Project";
        }

        private string GenerateDescription(string fileName, string ext, List<string> keywords, string country)
        {
            // The pdf and docx labels only change the wording, because those formats were read as
            // a placeholder string with no text.
            var typeDesc = ext switch
            {
                ".ifc" => "BIM model",
                ".pdf" => "document",
                ".xlsx" or ".xls" => "spreadsheet",
                ".docx" or ".doc" => "document",
                _ => "file"
            };

            // This takes up to five keywords; an empty list gives "Key areas: .".
            var topKeywords = string.Join(", ", keywords.Take(5));
            
            return $"Project {typeDesc} from {fileName}. Key areas: {topKeywords}. Country context: {country}.";
        }

        private string GuessProjectType(List<string> keywords, string content)
        {
            var lower = content.ToLowerInvariant();
            
            // The checks run in order and the first match wins, so keywords containing both
            // "housing" and "office" give Residential. Contains is ordinal and case-sensitive, so
            // only lowercase keyword text matches, and substrings count, so "railing" matches
            // "rail".
            if (keywords.Any(k => k.Contains("resid") || k.Contains("hous") || k.Contains("flat") || k.Contains("apart")))
                return "Residential";
            if (keywords.Any(k => k.Contains("office") || k.Contains("commercial") || k.Contains("retail")))
                return "Commercial";
            if (keywords.Any(k => k.Contains("industr") || k.Contains("warehouse") || k.Contains("factory")))
                return "Industrial";
            if (keywords.Any(k => k.Contains("hospital") || k.Contains("clinic") || k.Contains("health")))
                return "Healthcare";
            if (keywords.Any(k => k.Contains("school") || k.Contains("university") || k.Contains("education")))
                return "Education";
            if (keywords.Any(k => k.Contains("bridge") || k.Contains("road") || k.Contains("tunnel") || k.Contains("rail")))
                return "Infrastructure";
            if (keywords.Any(k => k.Contains("hotel") || k.Contains("resort")))
                return "Hospitality";
            // Mixed-Use is tested against the raw text and needs both words to appear anywhere in
            // it, not next to each other.
            if (lower.Contains("mixed") && lower.Contains("use"))
                return "Mixed-Use";
            
            // When nothing matches, the method falls back to Commercial.
            return "Commercial";
        }

        private string GuessStructuralSystem(List<string> keywords, string content)
        {
            var lower = content.ToLowerInvariant();
            // The first matching phrase wins, so text that mentions both "steel frame" and
            // "reinforced concrete" gives Steel Frame.
            if (lower.Contains("steel frame") || lower.Contains("structural steel")) return "Steel Frame";
            if (lower.Contains("reinforced concrete") || lower.Contains("rc frame")) return "Reinforced Concrete";
            if (lower.Contains("timber frame") || lower.Contains("mass timber") || lower.Contains("clt")) return "Timber Frame";
            if (lower.Contains("precast")) return "Precast Concrete";
            if (lower.Contains("masonry") || lower.Contains("load bearing")) return "Load-Bearing Masonry";
            return "";
        }

        private string GuessBuildingUse(List<string> keywords)
        {
            // Short codes are matched as substrings of keywords, and the first hit in the order
            // A1, B1, C3, D1 decides the result. If nothing matches, the result is an empty
            // string.
            if (keywords.Any(k => k.Contains("a1") || k.Contains("shop"))) return "A1 - Retail";
            if (keywords.Any(k => k.Contains("b1") || k.Contains("office"))) return "B1 - Office";
            if (keywords.Any(k => k.Contains("c3") || k.Contains("dwelling"))) return "C3 - Dwelling";
            if (keywords.Any(k => k.Contains("d1") || k.Contains("education"))) return "D1 - Education";
            return "";
        }

        private string GuessBIMLevel(string content)
        {
            var lower = content.ToLowerInvariant();
            // Higher levels are checked first, so text that mentions "ifc4" and "level 2" gives
            // Level 3. Substring matching means "level 12" also counts as "level 1".
            if (lower.Contains("level 3") || lower.Contains("bim 3") || lower.Contains("ifc4")) return "Level 3";
            if (lower.Contains("level 2") || lower.Contains("bim 2") || lower.Contains("iso 19650")) return "Level 2";
            if (lower.Contains("level 1") || lower.Contains("bim 1")) return "Level 1";
            return "";
        }

        private List<object> ExtractAdditionalFields(string content, List<string> keywords, Dictionary<string, string> entities)
        {
            var fields = new List<object>();
            
            // The four entity keys already mapped to fixed fields are skipped, so each remaining
            // entity appears once as a name and value pair.
            foreach (var e in entities.Where(e => !new[] { "project", "client", "location", "city" }.Contains(e.Key)))
            {
                // The key's first letter is capitalised, so "architect" becomes "Architect"; an
                // empty key would throw here.
                fields.Add(new { name = char.ToUpper(e.Key[0]) + e.Key.Substring(1), value = e.Value });
            }

            return fields;
        }
    }
}
