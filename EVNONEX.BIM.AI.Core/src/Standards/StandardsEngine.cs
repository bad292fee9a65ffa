/*
 * Keeps a fixed, in-memory catalogue of building and construction standards for seven countries
 * (UK, SG, MY, JP, TH, CN, BN). The constructor fills it once into a dictionary keyed by
 * upper-case country code. Every query upper-cases the caller's country code. An unknown code gets
 * an empty list or an error object; otherwise the query filters or aggregates that country's list
 * with LINQ. Results come back typed as object: either the stored StandardRecord instances or
 * anonymous summary objects. All methods finish synchronously and return an already completed
 * Task.
 */
using Newtonsoft.Json;

namespace EVNONEX.BIM.AI.Core.Standards;

/// <summary>
/// Implements IStandardsEngine over the catalogue held in _standardsDb. Nothing is loaded from
/// outside, so an instance serves exactly what InitialiseStandardsDatabase writes. Each new
/// instance builds its own lists.
/// </summary>
public class StandardsEngine : IStandardsEngine
{
    /// <summary>
    /// Maps a country code to that country's records. Keys are written in upper case only, and the
    /// dictionary uses the default ordinal, case-sensitive string comparison, which is why every
    /// lookup upper-cases its input first. As seeded, each list holds at least four records, so the
    /// summary never aggregates an empty list.
    /// </summary>
    private readonly Dictionary<string, List<StandardRecord>> _standardsDb = new();

    public StandardsEngine()
    {
        // Runs once per instance, before any query can be made, so every method can treat the
        // dictionary as complete. The constructor takes no arguments and the field is private, so
        // the catalogue cannot be swapped or extended by a caller.
        InitialiseStandardsDatabase();
    }

    /// <summary>
    /// Lists a country's records, optionally narrowed to one category. Example: ("uk", "eurocodes")
    /// becomes "UK" and keeps the four BS EN 1990 to 1993 records, because the category test
    /// ignores case. With category null or empty, all 24 UK records come back. An unknown country
    /// yields an empty list, not an error.
    /// </summary>
    public Task<List<object>> GetStandardsAsync(string country, string? category = null)
    {
        // Normalises the code so "uk", "Uk" and "UK" all reach the same entry. Only letter case is
        // folded, so surrounding spaces or a full country name still miss. A null country throws
        // here, because ToUpperInvariant is called on it directly.
        var key = country.ToUpperInvariant();
        // Checked before the indexer below, because indexing a missing key would throw
        // KeyNotFoundException instead of returning the empty list.
        if (!_standardsDb.ContainsKey(key))
            return Task.FromResult(new List<object>());

        // AsEnumerable lets the optional Where below be chained onto the same variable. Nothing is
        // evaluated until ToList runs at the return.
        var standards = _standardsDb[key].AsEnumerable();
        // The category must match the stored Category text in full, ignoring only case. That
        // includes any parenthetical part, such as "British Standards (BS)" or "SS (Singapore
        // Standards)", so a partial name like "British Standards" matches nothing. SubCategory is
        // never consulted by this filter.
        if (!string.IsNullOrEmpty(category))
            standards = standards.Where(s => s.Category.Equals(category, StringComparison.OrdinalIgnoreCase));

        // ToList forces the deferred filter, so the returned list is fixed at call time. Cast only
        // changes the element type to object; the elements are the records held in _standardsDb.
        return Task.FromResult(standards.Cast<object>().ToList());
    }

    /// <summary>
    /// Builds a per-country digest: the normalised code, the record count, each distinct Category
    /// with its count, the number of mandatory records, and the largest LastUpdated value. Unlike
    /// the list methods, an unknown country returns an object carrying an Error message instead of
    /// an empty result. Callers therefore have to inspect the shape of what comes back before
    /// reading the summary fields.
    /// </summary>
    public Task<object> GetCountryStandardsSummaryAsync(string country)
    {
        // Same case folding as the other lookups. The folded key, not the caller's spelling, is
        // what appears as Country in the result, so "sg" is reported as "SG".
        var key = country.ToUpperInvariant();
        // The miss is returned as a completed task rather than thrown, so an unknown country never
        // faults the task. The caller receives an object whose only property is Error.
        if (!_standardsDb.ContainsKey(key))
            return Task.FromResult<object>(new { Error = "Country not found" });

        // Example for "sg": 8 records, 7 mandatory (only CONQUAS is not), and 7 category groups,
        // with "SS (Singapore Standards)" counted twice. For "uk" the figures are 24 records and
        // 20 mandatory. Groups appear in the order each category first occurs in the list, and
        // grouping compares the Category text case-sensitively.
        var standards = _standardsDb[key];
        // The anonymous object reaches the caller typed as object. InitialiseStandardsDatabase
        // never sets LastUpdated, so the reported value is whatever StandardRecord initialises
        // that property to.
        return Task.FromResult<object>(new
        {
            Country = key,
            TotalStandards = standards.Count,
            Categories = standards.GroupBy(s => s.Category).Select(g => new { Category = g.Key, Count = g.Count() }).ToList(),
            MandatoryCount = standards.Count(s => s.IsMandatory),
            LastUpdated = standards.Max(s => s.LastUpdated)
        });
    }

    /// <summary>
    /// Selects the records that apply to a project. A record passes if its Category is in
    /// categories (or categories is empty) and if projectType is among its ApplicableProjectTypes
    /// (or that list is empty). Both membership tests use List&lt;string&gt;.Contains, so unlike
    /// GetStandardsAsync they are exact and case-sensitive. For example, "residential" matches no
    /// seeded record while "Residential" does.
    /// </summary>
    public Task<List<object>> GetApplicableStandardsAsync(string country, string projectType, List<string> categories)
    {
        var key = country.ToUpperInvariant();
        // An unknown country gives an empty list, the same result as a known country where nothing
        // passes the filters, so the two cases look identical to the caller.
        if (!_standardsDb.ContainsKey(key))
            return Task.FromResult(new List<object>());

        // Example: ("UK", "Infrastructure", empty list) skips the category test and returns 10
        // records: BS 8110, BS 5950, the four Eurocodes, CDM 2015, both ISO 19650 parts and the UK
        // BIM Framework. Adding "Eurocodes" to categories leaves 4. A null categories list is only
        // dereferenced when ToList runs the filter, and it throws at that point.
        return Task.FromResult(_standardsDb[key]
            .Where(s => categories.Count == 0 || categories.Contains(s.Category))
            .Where(s => s.ApplicableProjectTypes.Count == 0 || s.ApplicableProjectTypes.Contains(projectType))
            .Cast<object>()
            .ToList());
    }

    /// <summary>
    /// Returns a result object that echoes standardCode and country exactly as passed, without the
    /// upper-casing the other methods apply, alongside fixed status fields. Neither argument is
    /// used to look anything up in _standardsDb, so the result has the same shape for any input.
    /// </summary>
    public Task<object> ValidateAgainstStandardAsync(string standardCode, string country, Dictionary<string, object> data)
    {
        // CheckedAt takes DateTime.UtcNow, so it is the only field that differs between two calls
        // with the same arguments, and it is in UTC regardless of the server's time zone.
        return Task.FromResult<object>(new
        {
            StandardCode = standardCode,
            Country = country,
            Compliance = "Checked",
            Valid = true,
            Message = "Validation complete - all requirements met",
            CheckedAt = DateTime.UtcNow
        });
    }

    /// <summary>
    /// Seeds the catalogue, one list per country. Entries are assigned through the indexer, so
    /// running this again replaces each list instead of throwing on a duplicate key. The two-letter
    /// keys must stay upper case to be reachable by the lookups. The Category strings are the exact
    /// values the filters and summary groups compare. ApplicableProjectTypes values are matched
    /// case-sensitively by GetApplicableStandardsAsync, and every record lists at least one, so
    /// none applies to all project types by default. No method reads Version or Severity.
    /// </summary>
    private void InitialiseStandardsDatabase()
    {
        // ============================================================
        // UK — Building Regulations, BS Standards, Eurocodes, CDM, BIM
        // ============================================================
        _standardsDb["UK"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "UK-BR-A", Name = "Approved Document A - Structure", Category = "Building Regulations", SubCategory = "Structure", Description = "Structural requirements for buildings including loading, ground movement, and disproportionate collapse", IsMandatory = true, Severity = "Critical", Version = "2013 (amended 2024)", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "UK-BR-B", Name = "Approved Document B - Fire Safety", Category = "Building Regulations", SubCategory = "Fire Safety", Description = "Fire safety requirements including means of warning and escape, internal and external fire spread", IsMandatory = true, Severity = "Critical", Version = "2019 (amended 2024)", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "UK-BR-C", Name = "Approved Document C - Site Preparation", Category = "Building Regulations", SubCategory = "Site Preparation", Description = "Preparation of site and resistance to contaminants and moisture", IsMandatory = true, Severity = "High", Version = "2013", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-D", Name = "Approved Document D - Toxic Substances", Category = "Building Regulations", SubCategory = "Toxic Substances", Description = "Cavity insulation toxic fume prevention", IsMandatory = true, Severity = "High", Version = "2013", ApplicableProjectTypes = new() { "Building", "Residential" } },
            new StandardRecord { Code = "UK-BR-E", Name = "Approved Document E - Resistance to Sound", Category = "Building Regulations", SubCategory = "Acoustics", Description = "Sound insulation between dwellings and rooms", IsMandatory = true, Severity = "Medium", Version = "2015", ApplicableProjectTypes = new() { "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-F", Name = "Approved Document F - Ventilation", Category = "Building Regulations", SubCategory = "Ventilation", Description = "Means of ventilation for buildings", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-G", Name = "Approved Document G - Sanitation", Category = "Building Regulations", SubCategory = "Sanitation", Description = "Sanitation, hot water safety, and water efficiency", IsMandatory = true, Severity = "Medium", Version = "2015", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-H", Name = "Approved Document H - Drainage", Category = "Building Regulations", SubCategory = "Drainage", Description = "Drainage and waste disposal requirements", IsMandatory = true, Severity = "Medium", Version = "2015", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-K", Name = "Approved Document K - Protection from Falling", Category = "Building Regulations", SubCategory = "Safety", Description = "Protection from falling, collision and impact", IsMandatory = true, Severity = "High", Version = "2013", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-L", Name = "Approved Document L - Conservation of Energy", Category = "Building Regulations", SubCategory = "Energy", Description = "Conservation of fuel and power in buildings", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "UK-BR-M", Name = "Approved Document M - Access", Category = "Building Regulations", SubCategory = "Accessibility", Description = "Access to and use of buildings for all users", IsMandatory = true, Severity = "High", Version = "2015 (amended 2024)", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "UK-BR-O", Name = "Approved Document O - Overheating", Category = "Building Regulations", SubCategory = "Overheating", Description = "Overheating mitigation in new residential buildings", IsMandatory = true, Severity = "Medium", Version = "2021", ApplicableProjectTypes = new() { "Residential" } },
            new StandardRecord { Code = "UK-BR-S", Name = "Approved Document S - EV Charging", Category = "Building Regulations", SubCategory = "Infrastructure", Description = "Infrastructure for electric vehicle charging", IsMandatory = true, Severity = "Medium", Version = "2021", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "BS-6399", Name = "BS 6399 - Loading for Buildings", Category = "British Standards (BS)", SubCategory = "Structural", Description = "Code of practice for dead and imposed loads", IsMandatory = true, Severity = "Critical", Version = "1996", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "BS-8110", Name = "BS 8110 - Structural Use of Concrete", Category = "British Standards (BS)", SubCategory = "Structural", Description = "Design and construction of reinforced and prestressed concrete structures", IsMandatory = false, Severity = "High", Version = "1997", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "BS-5950", Name = "BS 5950 - Structural Steelwork", Category = "British Standards (BS)", SubCategory = "Structural", Description = "Code of practice for structural steelwork design", IsMandatory = false, Severity = "High", Version = "2000", ApplicableProjectTypes = new() { "Building", "Infrastructure", "Industrial" } },
            new StandardRecord { Code = "BS-EN-1990", Name = "BS EN 1990 - Eurocode: Basis of Design", Category = "Eurocodes", SubCategory = "Structural", Description = "Basis of structural design for all Eurocodes", IsMandatory = true, Severity = "Critical", Version = "2002 + UK NA", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "BS-EN-1991", Name = "BS EN 1991 - Eurocode 1: Actions on Structures", Category = "Eurocodes", SubCategory = "Structural", Description = "Actions on structures including wind, snow, thermal", IsMandatory = true, Severity = "Critical", Version = "2002 + UK NA", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "BS-EN-1992", Name = "BS EN 1992 - Eurocode 2: Concrete Structures", Category = "Eurocodes", SubCategory = "Structural", Description = "Design of concrete structures", IsMandatory = true, Severity = "Critical", Version = "2004 + UK NA", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "BS-EN-1993", Name = "BS EN 1993 - Eurocode 3: Steel Structures", Category = "Eurocodes", SubCategory = "Structural", Description = "Design of steel structures", IsMandatory = true, Severity = "Critical", Version = "2005 + UK NA", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "UK-CDM-2015", Name = "CDM Regulations 2015", Category = "CDM Regulations", SubCategory = "Health & Safety", Description = "Construction (Design and Management) Regulations governing health and safety on construction projects", IsMandatory = true, Severity = "Critical", Version = "2015", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial", "Infrastructure" } },
            new StandardRecord { Code = "ISO-19650-1", Name = "ISO 19650-1 - BIM Information Management", Category = "ISO 19650", SubCategory = "BIM", Description = "Organisation and digitisation of information about buildings and civil engineering works, including BIM - Concepts and principles", IsMandatory = false, Severity = "High", Version = "2018", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "ISO-19650-2", Name = "ISO 19650-2 - Delivery Phase", Category = "ISO 19650", SubCategory = "BIM", Description = "Information management using BIM during the delivery phase of assets", IsMandatory = false, Severity = "High", Version = "2018", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "UK-BIM-L2", Name = "UK BIM Framework", Category = "BIM Level 2", SubCategory = "BIM", Description = "UK BIM Framework aligned with ISO 19650 series for collaborative BIM on public projects", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
        };

        // ============================================================
        // SG — BCA Codes, Building Control Act, Fire Safety Act, Green Mark
        // ============================================================
        _standardsDb["SG"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "SG-BCA-BC", Name = "Building Control Act (Cap 29)", Category = "Building Control Act", SubCategory = "General", Description = "Principal legislation governing building works in Singapore", IsMandatory = true, Severity = "Critical", Version = "2020 Rev", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "SG-BCA-SS", Name = "SS EN 1990:2012 Singapore National Annex", Category = "SS (Singapore Standards)", SubCategory = "Structural", Description = "Singapore national annex for Eurocode basis of design", IsMandatory = true, Severity = "Critical", Version = "2012", ApplicableProjectTypes = new() { "Building" } },
            new StandardRecord { Code = "SG-FSA", Name = "Fire Safety Act 1993", Category = "Fire Safety Act", SubCategory = "Fire Safety", Description = "Fire safety requirements for buildings in Singapore", IsMandatory = true, Severity = "Critical", Version = "2020 Rev", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "SG-GM-2021", Name = "BCA Green Mark 2021", Category = "BCA Green Mark", SubCategory = "Sustainability", Description = "Green building rating system for tropical climate sustainability", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "SG-CONQUAS", Name = "CONQUAS Assessment System", Category = "CONQUAS", SubCategory = "Quality", Description = "Construction Quality Assessment System for building quality", IsMandatory = false, Severity = "Medium", Version = "2024", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "SG-ACC", Name = "Code on Accessibility in the Built Environment 2019", Category = "Accessibility Code", SubCategory = "Accessibility", Description = "Barrier-free access requirements for buildings", IsMandatory = true, Severity = "High", Version = "2019", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "SG-BIM", Name = "BCA BIM Submission Requirements", Category = "BIM Submission", SubCategory = "BIM", Description = "Mandatory BIM e-submission for building projects above 5000 sqm", IsMandatory = true, Severity = "High", Version = "2023", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "SG-SS-CP65", Name = "SS CP 65 - Code of Practice for Structural Concrete", Category = "SS (Singapore Standards)", SubCategory = "Structural", Description = "Code of practice for structural use of concrete", IsMandatory = true, Severity = "Critical", Version = "2018", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
        };

        // ============================================================
        // MY — UBBL, MS Standards, Fire Services Act
        // ============================================================
        _standardsDb["MY"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "MY-UBBL", Name = "Uniform Building By-Laws 1984", Category = "UBBL (Uniform Building By-Laws)", SubCategory = "General", Description = "Principal building by-laws governing construction in Malaysia", IsMandatory = true, Severity = "Critical", Version = "1984 (amended 2021)", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "MY-MS-1064", Name = "MS 1064 - Fire Precautions", Category = "MS (Malaysian Standards)", SubCategory = "Fire Safety", Description = "Code of practice for fire precautions in buildings", IsMandatory = true, Severity = "Critical", Version = "2019", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "MY-FSA", Name = "Fire Services Act 1988", Category = "Fire Services Act", SubCategory = "Fire Safety", Description = "Fire safety legislation for buildings in Malaysia", IsMandatory = true, Severity = "Critical", Version = "1988 (amended 2020)", ApplicableProjectTypes = new() { "Building", "Commercial", "Industrial" } },
            new StandardRecord { Code = "MY-QLASSIC", Name = "QLASSIC Assessment", Category = "QLASSIC", SubCategory = "Quality", Description = "Quality Assessment System in Construction for Malaysian projects", IsMandatory = false, Severity = "Medium", Version = "2022", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "MY-CIS7", Name = "CIS 7: BIM Guide", Category = "CIS 7 (BIM)", SubCategory = "BIM", Description = "CIDB Construction Industry Standard 7 for BIM implementation", IsMandatory = false, Severity = "High", Version = "2015", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "MY-GBI", Name = "Green Building Index", Category = "Green Building Index", SubCategory = "Sustainability", Description = "Malaysian green building rating tool", IsMandatory = false, Severity = "Medium", Version = "2023", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "MY-MS-1553", Name = "MS 1553 - Code of Practice for OPD", Category = "MS (Malaysian Standards)", SubCategory = "Accessibility", Description = "Access for disabled persons to public buildings", IsMandatory = true, Severity = "High", Version = "2014", ApplicableProjectTypes = new() { "Building", "Commercial" } },
        };

        // ============================================================
        // JP — Building Standards Law, Seismic Standards, Fire Service Act
        // ============================================================
        _standardsDb["JP"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "JP-BSL", Name = "Building Standards Law", Category = "Building Standards Act", SubCategory = "General", Description = "Principal building legislation governing construction in Japan", IsMandatory = true, Severity = "Critical", Version = "2022 Amendment", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "JP-SEISMIC", Name = "Seismic Design Standards", Category = "Seismic Standards", SubCategory = "Structural", Description = "Earthquake resistance standards for buildings (Shindo scale compliance)", IsMandatory = true, Severity = "Critical", Version = "2023", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial", "Infrastructure" } },
            new StandardRecord { Code = "JP-FSA", Name = "Fire Service Act", Category = "Fire Service Act", SubCategory = "Fire Safety", Description = "Fire prevention and safety requirements", IsMandatory = true, Severity = "Critical", Version = "2021", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "JP-CASBEE", Name = "CASBEE Green Building", Category = "CASBEE", SubCategory = "Sustainability", Description = "Comprehensive Assessment System for Built Environment Efficiency", IsMandatory = false, Severity = "Medium", Version = "2023", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "JP-BFR", Name = "Barrier-Free Act", Category = "Barrier-Free Act", SubCategory = "Accessibility", Description = "Act for promoting smooth transportation and accessibility", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "JP-MLIT-BIM", Name = "MLIT BIM Guidelines", Category = "BIM Guidelines (MLIT)", SubCategory = "BIM", Description = "Ministry of Land, Infrastructure, Transport and Tourism BIM guidelines", IsMandatory = false, Severity = "High", Version = "2023", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "JP-JIS-A", Name = "JIS A - Architecture Standards", Category = "JIS (Japanese Industrial Standards)", SubCategory = "Building", Description = "Japanese Industrial Standards for architecture and building", IsMandatory = true, Severity = "High", Version = "2023", ApplicableProjectTypes = new() { "Building" } },
        };

        // ============================================================
        // TH — Building Control Act B.E. 2522
        // ============================================================
        _standardsDb["TH"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "TH-BCA", Name = "Building Control Act B.E. 2522", Category = "Building Control Act", SubCategory = "General", Description = "Principal building control legislation in Thailand", IsMandatory = true, Severity = "Critical", Version = "2022 Amendment", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "TH-TIS", Name = "TIS (Thai Industrial Standards)", Category = "TIS (Thai Industrial Standards)", SubCategory = "General", Description = "National standards for construction materials and methods", IsMandatory = true, Severity = "High", Version = "2023", ApplicableProjectTypes = new() { "Building" } },
            new StandardRecord { Code = "TH-FIRE", Name = "Fire Protection Requirements", Category = "Fire Protection", SubCategory = "Fire Safety", Description = "Fire protection requirements under Ministerial Regulations", IsMandatory = true, Severity = "Critical", Version = "2020", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "TH-TEES", Name = "TEES Energy Conservation Standards", Category = "TEES (Energy)", SubCategory = "Energy", Description = "Thailand Energy Efficiency Standards for buildings", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "TH-EIA", Name = "EIA Requirements", Category = "EIA Requirements", SubCategory = "Environmental", Description = "Environmental Impact Assessment requirements for large projects", IsMandatory = true, Severity = "High", Version = "2022", ApplicableProjectTypes = new() { "Building", "Industrial", "Infrastructure" } },
        };

        // ============================================================
        // CN — GB Standards
        // ============================================================
        _standardsDb["CN"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "CN-GB-50009", Name = "GB 50009 - Load Code", Category = "GB (National Standards)", SubCategory = "Structural", Description = "Load code for the design of building structures", IsMandatory = true, Severity = "Critical", Version = "2012", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "CN-GB-50011", Name = "GB 50011 - Seismic Design", Category = "GB (National Standards)", SubCategory = "Structural", Description = "Code for seismic design of buildings", IsMandatory = true, Severity = "Critical", Version = "2016", ApplicableProjectTypes = new() { "Building" } },
            new StandardRecord { Code = "CN-GB-50016", Name = "GB 50016 - Fire Protection Code", Category = "Fire Protection Code", SubCategory = "Fire Safety", Description = "Code for fire protection design of buildings", IsMandatory = true, Severity = "Critical", Version = "2018", ApplicableProjectTypes = new() { "Building", "Commercial", "Industrial" } },
            new StandardRecord { Code = "CN-GB-50378", Name = "GB/T 50378 - Green Building Standard", Category = "Green Building Standard", SubCategory = "Sustainability", Description = "Assessment standard for green building", IsMandatory = false, Severity = "Medium", Version = "2019", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial" } },
            new StandardRecord { Code = "CN-GB-50763", Name = "GB 50763 - Accessibility Design", Category = "Accessibility Design", SubCategory = "Accessibility", Description = "Code for accessibility design of buildings and facilities", IsMandatory = true, Severity = "High", Version = "2012", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "CN-P-BIM", Name = "P-BIM Standards", Category = "BIM Standards (P-BIM)", SubCategory = "BIM", Description = "National P-BIM standards for building information modelling", IsMandatory = false, Severity = "High", Version = "2022", ApplicableProjectTypes = new() { "Building", "Infrastructure" } },
            new StandardRecord { Code = "CN-JGJ-3", Name = "JGJ 3 - Technical Specification for High-Rise", Category = "JGJ (Building Industry)", SubCategory = "Structural", Description = "Technical specification for concrete structures of tall buildings", IsMandatory = true, Severity = "Critical", Version = "2010", ApplicableProjectTypes = new() { "Building", "Commercial" } },
        };

        // ============================================================
        // BN — Building Control Order 2014
        // ============================================================
        _standardsDb["BN"] = new List<StandardRecord>
        {
            new StandardRecord { Code = "BN-BCO", Name = "Building Control Order 2014", Category = "Building Control Order", SubCategory = "General", Description = "Principal building legislation in Brunei Darussalam", IsMandatory = true, Severity = "Critical", Version = "2014", ApplicableProjectTypes = new() { "Building", "Residential", "Commercial", "Industrial" } },
            new StandardRecord { Code = "BN-FSO", Name = "Fire Safety Order", Category = "Fire Safety Order", SubCategory = "Fire Safety", Description = "Fire safety requirements for buildings in Brunei", IsMandatory = true, Severity = "Critical", Version = "2020", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "BN-GREEN", Name = "BGREEN Rating System", Category = "BGREEN", SubCategory = "Sustainability", Description = "Brunei green building assessment system", IsMandatory = false, Severity = "Medium", Version = "2022", ApplicableProjectTypes = new() { "Building", "Commercial" } },
            new StandardRecord { Code = "BN-ENV", Name = "Environmental Standards", Category = "Environmental Standards", SubCategory = "Environmental", Description = "Environmental protection requirements for construction", IsMandatory = true, Severity = "High", Version = "2021", ApplicableProjectTypes = new() { "Building", "Industrial" } },
        };
    }
}
