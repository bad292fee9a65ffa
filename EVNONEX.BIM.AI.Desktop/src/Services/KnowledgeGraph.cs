/*
 * Keeps an in-memory catalogue of short building-code and standards summaries, each tagged with a
 * country code, and ranks them against a list of keywords. The KnowledgeGraph constructor fills
 * its private list once through BuildKnowledgeBase, which calls Add for every entry; Add turns a
 * comma-separated tag string into a trimmed list. Search scores each entry by where the keywords
 * occur (title, tags, content), adds a small bonus for the requested country or for cross-country
 * entries, drops entries with no keyword hit, and returns at most 15 entries, best first. The list
 * is written only by Add, which is called only while the constructor runs.
 */
using System.Linq;

namespace EVNONEX.BIM.AI.Desktop.Services;

/// <summary>
/// A plain data holder for one catalogue entry; every string starts as empty and Tags as an empty
/// list, so Search can lowercase and scan an entry without null checks.
/// </summary>
public class KnowledgeEntry
{
    /// <summary>
    /// Holds a short code such as "UK", "SG" or "JP", or "ALL" for entries that apply everywhere;
    /// Search compares it to the caller's country with exact, case-sensitive equality.
    /// </summary>
    public string Country { get; set; } = "";
    public string Title { get; set; } = "";
    public string Content { get; set; } = "";
    /// <summary>
    /// Unlike the title and content, tags count in Search only when a keyword equals a whole tag,
    /// ignoring case.
    /// </summary>
    public List<string> Tags { get; set; } = new();
    /// <summary>
    /// Stored as text such as "Critical", "High" or "Medium"; Search does not read it, so it has no
    /// effect on ranking.
    /// </summary>
    public string Severity { get; set; } = "";
}

internal class KnowledgeGraph
{
    /// <summary>
    /// Entries stay in the order they are added, which decides the order of equal-scoring results
    /// in Search.
    /// </summary>
    private readonly List<KnowledgeEntry> _entries = new();

    /// <summary>
    /// Each instance builds and owns its own copy of the full catalogue, so creating several
    /// instances repeats that work.
    /// </summary>
    public KnowledgeGraph()
    {
        BuildKnowledgeBase();
    }

    public int EntryCount => _entries.Count;

    /// <summary>
    /// Entries are scored per keyword: +3.0 if the title contains it, +2.5 if a tag equals it, +1.0
    /// if the content contains it. Then +0.5 is added for a matching country or +0.3 for "ALL".
    /// Example: keywords ["fire", "sprinkler"] with country "UK" give Approved Document B 3+2.5+1
    /// for "fire" and 2.5+1 for "sprinkler", which makes 10.0, plus 0.5 for "UK", for a total of
    /// 10.5. Entries from other countries are not excluded, only ranked lower.
    /// </summary>
    public List<KnowledgeEntry> Search(List<string> keywords, string country)
    {
        // Entries are paired with their scores so the ranking can be done once after the loop.
        var scored = new List<(KnowledgeEntry entry, double score)>();
        foreach (var e in _entries)
        {
            double score = 0;
            // Title and content are lowercased once per entry rather than once per keyword; the
            // keyword is lowercased to match, so these substring tests ignore case.
            var titleL = e.Title.ToLowerInvariant();
            var contentL = e.Content.ToLowerInvariant();

            // With an empty keyword list no entry can pass the threshold below, so the result is
            // empty. A duplicated keyword is scored once for each time it appears.
            foreach (var kw in keywords)
            {
                var kwl = kw.ToLowerInvariant();
                // This is a plain substring test, so a short keyword also scores when it sits
                // inside a longer word of the title. The content test below works the same way.
                if (titleL.Contains(kwl)) score += 3.0;
                // Any stops at the first equal tag, so a keyword adds 2.5 at most once per entry
                // even if the tag list repeated it.
                if (e.Tags.Any(t => t.Equals(kwl, StringComparison.OrdinalIgnoreCase))) score += 2.5;
                if (contentL.Contains(kwl)) score += 1.0;
            }
            // The "ALL" check comes first, so passing "ALL" as the country gives cross-country
            // entries 0.3 and no entry 0.5. Other entries from a non-matching country get no
            // bonus.
            if (e.Country == "ALL") score += 0.3;
            else if (e.Country == country) score += 0.5;
            // The largest country bonus is 0.5, so an entry needs at least one keyword hit to be
            // kept. The weakest kept score is a content-only hit: 1.0 for another country, 1.3 for
            // "ALL", 1.5 for the requested country.
            if (score > 0.5) scored.Add((e, score));
        }
        // OrderByDescending is a stable sort, so entries with equal scores keep their catalogue
        // order; Take caps the result at 15 entries.
        return scored.OrderByDescending(r => r.score).Take(15).Select(r => r.entry).ToList();
    }

    /// <summary>
    /// Lays out the whole catalogue as fixed data, grouped by country code, with each tag list
    /// written as one lowercase comma-separated string. Some topics appear twice under different
    /// codes or titles (ISO 19650 under "UK" and "ALL", and IFC under two "ALL" titles), so one
    /// search can return both copies.
    /// </summary>
    private void BuildKnowledgeBase()
    {
        // ==================== UK STANDARDS ====================

        Add("UK", "Approved Document B - Fire Safety",
            "Covers fire safety requirements for buildings in England and Wales. Part B1: Means of warning and escape. Part B2: Internal fire spread (linings). Part B3: Internal fire spread (structure). Part B4: External fire spread. Part B5: Access and facilities for the fire service. Minimum escape route widths: 1050mm for buildings with more than 50 occupants. Fire doors must achieve FD30 (30 minute) or FD60 (60 minute) rating. Sprinkler systems mandatory in residential buildings over 11 metres.",
            "fire,safety,escape,sprinkler,regulation,building", "Critical");

        // The tags include "door" and "width", so a keyword such as "width" earns the 2.5 tag
        // score here as well as any title or content hits.
        Add("UK", "Approved Document M - Access to Buildings",
            "Sets minimum standards for accessibility in buildings. Part M4(1): Visitable dwellings. Part M4(2): Accessible and adaptable dwellings. Part M4(3): Wheelchair user dwellings. Minimum door width 775mm clear opening (Part M compliant). Ramp gradient maximum 1:12 for lengths up to 2 metres. Level thresholds at main entrances. Lift provision required in buildings with more than one storey.",
            "accessibility,disabled,access,ramp,door,width,wheelchair", "High");

        // Tags like "u-value" keep their hyphen, so only the keyword "u-value" matches that tag
        // exactly; "value" alone can still match the content by substring.
        Add("UK", "Approved Document L - Conservation of Fuel and Power",
            "Energy performance requirements for new and existing buildings. Sets maximum U-values: walls 0.26 W/m2K, floors 0.18 W/m2K, roofs 0.16 W/m2K, windows 1.6 W/m2K. Air permeability target: 8 m3/hr/m2 at 50Pa. SAP calculations required for dwellings. SBEM calculations for non-domestic buildings.",
            "energy,insulation,u-value,thermal,sap,sbem", "High");

        Add("UK", "CDM Regulations 2015",
            "Construction (Design and Management) Regulations 2015 govern health and safety management on construction projects. Apply to all building and construction work in Great Britain. Duty holders: Client, Principal Designer, Principal Contractor, Designers, Contractors. Construction phase plan required for all projects. Pre-construction information must be provided. Health and safety file must be prepared for the client.",
            "cdm,safety,health,construction,principal,designer,contractor", "Critical");

        Add("UK", "BS EN 1992 Eurocode 2 - Design of Concrete Structures",
            "European standard for the design of concrete structures adopted as British Standard. Covers: basis of design, materials, durability, structural analysis, ultimate limit states, serviceability limit states, detailing. Concrete strength classes from C12/15 to C100/115. Cover requirements depend on exposure class. Maximum crack width typically 0.3mm for reinforced concrete.",
            "concrete,structural,eurocode,reinforcement,design,strength", "Critical");

        // This "UK" copy gets +0.5 in a UK search, while the "ALL" copy of the same standard
        // further down gets +0.3. The ALL copy has more tags (oir, air, eir), so the two can score
        // differently for the same keywords.
        Add("UK", "ISO 19650 - BIM Information Management",
            "International standard for managing information over the whole lifecycle of a built asset using BIM. Part 1: Concepts and principles. Part 2: Delivery phase. Part 3: Operational phase. Part 5: Security-minded approach. Defines: Organisation Information Requirements (OIR), Asset Information Requirements (AIR), Exchange Information Requirements (EIR). Common Data Environment (CDE) workflow: Work in Progress, Shared, Published, Archived.",
            "bim,information,management,cde,iso,19650,model", "High");

        Add("UK", "Building Safety Act 2022",
            "Landmark legislation following the Grenfell Tower fire. Establishes the Building Safety Regulator within HSE. Higher-risk buildings: residential buildings 18 metres or 7 storeys or more. Gateway system: Gateway 1 (planning), Gateway 2 (before construction), Gateway 3 (before occupation). Building Assessment Certificate required for occupation. Mandatory occurrence reporting system. Competence requirements for all duty holders.",
            "building,safety,act,grenfell,regulator,gateway,higher,risk", "Critical");

        Add("UK", "Health and Safety at Work Act 1974",
            "The primary piece of legislation covering occupational health and safety in Great Britain. Places duties on employers to ensure, so far as reasonably practicable, the health, safety and welfare at work of all employees. Section 2: General duties of employers to employees. Section 3: General duties to persons other than employees. Section 7: General duties of employees. Maximum penalties include unlimited fines and imprisonment.",
            "health,safety,work,act,employer,employee,duty", "Critical");

        // ==================== SINGAPORE STANDARDS ====================

        Add("SG", "Building Control Act (Chapter 29)",
            "Principal legislation governing building works in Singapore. Administered by the Building and Construction Authority (BCA). Requires building plan approval before construction. Structural plans must be endorsed by Professional Engineer. Temporary Occupation Permit (TOP) required before occupation. Certificate of Statutory Completion (CSC) issued upon completion.",
            "building,control,act,bca,singapore,approval,permit", "Critical");

        // The tag "bca" appears on several Singapore entries, so a "bca" keyword lifts each of
        // them by 2.5.
        Add("SG", "BCA Green Mark 2021",
            "Singapore's green building certification scheme for tropical climates. Five tiers: Certified, Gold, GoldPLUS, Platinum, Super Low Energy (SLE). Mandatory for new buildings with gross floor area of 2000 square metres or more. Assesses: energy efficiency, water efficiency, environmental protection, indoor environmental quality, and other green features. Climate-responsive design weighted heavily for tropical context.",
            "green,mark,bca,sustainable,energy,tropical,certification", "High");

        Add("SG", "Code on Accessibility 2019",
            "Singapore's code for barrier-free access. Mandatory for all new buildings and major retrofits. Accessible routes, ramps, lifts, toilets. Braille and tactile indicators required. Minimum corridor width 1500mm. Minimum door width 900mm. At least one accessible unit per 20 hotel rooms.",
            "accessibility,barrier,free,disabled,singapore,ramp,lift", "High");

        // ==================== MALAYSIA STANDARDS ====================

        Add("MY", "Uniform Building By-Laws 1984 (UBBL)",
            "Principal building by-laws for Malaysia under the Street, Drainage and Building Act 1974. Covers: space, light and ventilation requirements; fire safety; structural requirements; sanitary facilities; car parking; accessibility. Fire escape requirements: minimum 1050mm width for staircases. Plot ratio and setback requirements vary by local authority.",
            "ubbl,building,by-laws,malaysia,fire,structural,parking", "Critical");

        // A Malaysia search for "bim" or "lod" can rank this entry alongside the cross-country LOD
        // and IFC entries, which score the same keyword hits but get the smaller "ALL" bonus.
        Add("MY", "CIS 7: BIM Guide",
            "CIDB Construction Industry Standard 7 for BIM implementation in Malaysia. Defines BIM stages: pre-design, design, construction, post-construction. LOD requirements from LOD 100 to LOD 500. Model element table provided. BIM execution plan template. Clash detection workflow. Mandated for government projects above 100 million ringgit.",
            "bim,cis,cidb,malaysia,model,lod,clash", "High");

        Add("MY", "MS 1553 - Accessibility for Disabled Persons",
            "Malaysian Standard for access for disabled persons to public buildings. Minimum ramp gradient 1:12. Minimum door width 900mm. Accessible toilets required in public buildings. Tactile ground surface indicators at pedestrian crossings and platform edges. Parking: minimum one accessible bay per 50 spaces.",
            "accessibility,disabled,malaysia,ramp,toilet,parking", "High");

        // ==================== JAPAN STANDARDS ====================

        Add("JP", "Building Standards Law (Kenchiku Kijun Ho)",
            "Japan's principal building legislation. Covers: structural safety, fire prevention, hygiene, accessibility. Seismic design is central: buildings must withstand moderate earthquakes without damage and severe earthquakes without collapse. Shindo intensity scale used (0 to 7). New Earthquake Resistance Standards (Shin-Taishin) since 1981. Building confirmation (Kakunin) required before construction.",
            "building,standards,law,japan,seismic,earthquake,shindo", "Critical");

        // Seismic entries exist under both "JP" and "CN" with overlapping tags ("seismic",
        // "earthquake", "design"), so the country bonus is what separates them for those keywords.
        Add("JP", "Seismic Design Standards",
            "Japan has the world's most rigorous seismic design requirements. Route 1: Allowable stress design for small buildings. Route 2: Allowable stress + lateral load capacity for medium buildings. Route 3: Time-history response analysis for tall or complex buildings. Base shear coefficient: minimum 0.2 for standard soil. Seismic isolation and damping devices widely used. Response control design (Seishin Seigyo) for advanced structures.",
            "seismic,earthquake,design,japan,isolation,damping,shear", "Critical");

        Add("JP", "CASBEE - Comprehensive Assessment System for Built Environment Efficiency",
            "Japan's green building assessment system. Rates buildings on Built Environment Efficiency (BEE) ratio. Classes: C (poor), B-, B+, A, S (excellent). Assesses: energy efficiency, resource efficiency, local environment, indoor environment. Widely used for public buildings and commercial developments.",
            "casbee,green,building,japan,environment,efficiency,rating", "Medium");

        // ==================== THAILAND STANDARDS ====================

        Add("TH", "Building Control Act B.E. 2522",
            "Thailand's principal building control legislation enacted in 1979. Covers building permits, construction standards, occupancy requirements. Ministerial Regulations set specific requirements for different building types. Building permit required from local authority before construction. Buildings over 10,000 square metres require an EIA.",
            "building,control,act,thailand,permit,regulation", "Critical");

        // Several entries across countries share tags such as "concrete" and "steel", so keyword
        // hits alone do not keep results within one country.
        Add("TH", "Thai Industrial Standards (TIS)",
            "National standards issued by the Thai Industrial Standards Institute (TISI). TIS 1227: Steel for reinforced concrete. TIS 20: Portland cement. TIS 15: Concrete hollow blocks. TIS 528: Structural steel sections. Mandatory for construction materials used in Thailand.",
            "tis,industrial,standards,thailand,steel,concrete,cement", "High");

        // ==================== CHINA STANDARDS ====================

        Add("CN", "GB 50011 - Code for Seismic Design of Buildings",
            "China's mandatory national standard for earthquake-resistant design. Seismic fortification intensity from 6 to 9 degrees. Three-level seismic design philosophy: no damage in frequent earthquakes, repairable in moderate earthquakes, no collapse in rare earthquakes. Seismic design categories A through D. Response spectrum method and time-history analysis methods.",
            "seismic,earthquake,design,china,gb,50011,fortification", "Critical");

        // The content includes "fire-fighting", which the substring content test matches for the
        // keyword "fire", in addition to the "fire" tag.
        Add("CN", "GB 50016 - Code for Fire Protection Design of Buildings",
            "China's mandatory fire protection design code. Covers building classification, fire resistance rating, fire compartment size, safe evacuation, fire-fighting facilities. Maximum travel distance: 25 metres for high-rise buildings. Fire resistance ratings: Grade 1 (highest) to Grade 4. Automatic sprinkler systems required for buildings exceeding specified floor areas.",
            "fire,protection,design,china,gb,50016,sprinkler,evacuation", "Critical");

        // ==================== BRUNEI ====================

        Add("BN", "Building Control Order 2014",
            "Brunei's principal building legislation administered by the Building Control Authority. Requires submission of building plans and structural calculations. Compliance with approved plans mandatory. Certificate of Fitness for Occupation required before use. Covers structural integrity, fire safety, drainage, and environmental requirements.",
            "building,control,order,brunei,authority,approval,fitness", "Critical");

        // ==================== CROSS-COUNTRY ====================

        Add("ALL", "IFC - Industry Foundation Classes",
            "Open international standard for BIM data exchange (ISO 16739). IFC4 is the current version. Defines a standardised data model for buildings and infrastructure. Key entities: IfcProject, IfcSite, IfcBuilding, IfcBuildingStorey, IfcWall, IfcDoor, IfcWindow, IfcSlab, IfcBeam, IfcColumn, IfcSpace. Property sets (Pset) contain element attributes. Supported by all major BIM software.",
            "ifc,bim,data,exchange,model,open,standard,iso,16739", "High");

        // Cross-country entries like this one get only +0.3 from the country bonus, whatever
        // country the caller passes.
        Add("ALL", "Level of Development (LOD)",
            "LOD defines the degree of completeness of BIM elements. LOD 100: Conceptual (mass, area). LOD 200: Approximate geometry. LOD 300: Precise geometry, suitable for construction documents. LOD 350: With connections and interfaces. LOD 400: Fabrication-level detail. LOD 500: As-built verification. Higher LOD requires more modelling effort but provides greater accuracy for cost estimation and coordination.",
            "lod,level,development,detail,bim,modelling,geometry", "High");
       
		// Every ISO entry from here on carries the tags "iso" and "standard", and its title starts
		// with "ISO", so a keyword "iso" scores 3.0 + 2.5 + content hits on each of them.
		Add("ALL", "ISO 19650 - BIM Information Management",
					"International standard for managing information over the whole lifecycle of a built asset using BIM. Part 1: Concepts and principles. Part 2: Delivery phase. Part 3: Operational phase. Part 5: Security-minded approach. Defines OIR, AIR, EIR, BEP, MIDP, TIDP. Common Data Environment (CDE) workflow: Work in Progress, Shared, Published, Archived. Adopted by UK, Singapore, Malaysia, Japan.",
					"iso,19650,bim,information,management,cde,oir,air,eir,standard", "High");

				Add("ALL", "ISO 9001 - Quality Management Systems",
					"International standard for quality management systems (QMS). Applicable to construction, engineering, architecture. Requires documented procedures, internal audits, management review, corrective actions. Current version: ISO 9001:2015.",
					"iso,9001,quality,management,qms,certification,audit,standard", "High");

				Add("ALL", "ISO 14001 - Environmental Management Systems",
					"International standard for environmental management systems (EMS). Covers environmental policy, planning, implementation, checking, review. Current version: ISO 14001:2015.",
					"iso,14001,environmental,management,ems,green,sustainability,standard", "Medium");

				// Tagged "Critical" like several national safety laws; since Search ignores
				// Severity, this does not move it up in results.
				Add("ALL", "ISO 45001 - Occupational Health and Safety",
					"International standard for occupational health and safety management systems. Replaced OHSAS 18001. Requires hazard identification, risk assessment, worker participation. Current version: ISO 45001:2018.",
					"iso,45001,health,safety,occupational,ohsas,hazard,risk,standard", "Critical");

				Add("ALL", "ISO 12006-2 - Building Construction Classification",
					"Framework for classification systems in building and civil engineering. Basis for Uniclass (UK) and OmniClass (US).",
					"iso,12006,classification,uniclass,omniclass,building,standard", "Medium");

				// Overlaps the earlier "IFC - Industry Foundation Classes" entry; a keyword like
				// "ifc" can match both in title and tags.
				Add("ALL", "ISO 16739 - Industry Foundation Classes (IFC)",
					"Defines the IFC data schema for building and construction. IFC4 ADD2 TC1 is current. Over 900 entity types. Foundation of openBIM.",
					"iso,16739,ifc,data,schema,openbim,building,model,standard", "High");

				Add("ALL", "ISO 21500 - Project Management",
					"Guidance on project management. Covers integration, stakeholder, scope, resource, time, cost, risk, quality, procurement, communication management.",
					"iso,21500,project,management,scope,risk,cost,schedule,standard", "Medium");

				Add("ALL", "ISO 55000 - Asset Management",
					"Asset management systems standard. Covers policy, strategy, objectives, plans, and lifecycle management for built assets.",
					"iso,55000,asset,management,lifecycle,facilities,maintenance,standard", "Medium");

				Add("ALL", "ISO 23386 - BIM Data Dictionary",
					"Methodology to describe, author and maintain properties in interconnected data dictionaries for BIM.",
					"iso,23386,bim,data,dictionary,properties,definitions,standard", "Medium");

				// The last entry added, so among equal scores it sorts after every other entry.
				Add("ALL", "ISO 29481 - BIM Information Delivery Manual",
					"Methodology for defining information delivery specifications. Defines process maps and exchange requirements.",
					"iso,29481,idm,information,delivery,manual,exchange,standard", "Medium");
				
    }

    /// <summary>
    /// Splits the tag string on commas and trims each piece, but does not lowercase it; tag
    /// matching relies on the case-insensitive comparison in Search. An empty tag string yields one
    /// empty tag rather than none, and the other arguments are stored as given.
    /// </summary>
    private void Add(string country, string title, string content, string tags, string severity)
    {
        _entries.Add(new KnowledgeEntry
        {
            Country = country,
            Title = title,
            Content = content,
            Tags = tags.Split(',').Select(t => t.Trim()).ToList(),
            Severity = severity
        });
    }
}
