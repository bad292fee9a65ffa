/*
 * Reads an IFC model stored as STEP text, collects the entity records from its DATA section into a
 * dictionary keyed by entity id, and turns that dictionary into three kinds of anonymous result: a
 * model summary, a list of validation issues, or one category of extracted data. Each public
 * method checks that the file exists and then calls ParseSTEPFileAsync, so every call reads the
 * file again and no state is kept between calls. SplitParameters and ExtractStringParam read
 * individual attribute values out of an entity's raw parameter text by position. The regexes and
 * the tracked-type set are static and read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Core.Parsers;

/// <summary>
/// Parser for IFC (Industry Foundation Classes) BIM files.
/// Implements IIFCParser using STEP (ISO 10303) format parsing.
/// </summary>
public class IFCParser : IIFCParser
{
    // Regex patterns for STEP entity parsing
    private static readonly Regex EntityPattern = new Regex(
        @"^#(\d+)\s*=\s*(\w+)\s*\((.*)\)\s*;",
        RegexOptions.Compiled);

    /// <summary>
    /// Matched against one trimmed physical line at a time, so the FILE_SCHEMA keyword and its
    /// first quoted schema name must be on the same line to be captured; group 1 is that name
    /// without quotes.
    /// </summary>
    private static readonly Regex HeaderPattern = new Regex(
        @"FILE_SCHEMA\s*\(\s*\(\s*'([^']+)'",
        RegexOptions.Compiled);

    private static readonly Regex StringPattern = new Regex(
        @"'([^']*)'",
        RegexOptions.Compiled);

    // Known IFC entity types we track for statistics
    private static readonly HashSet<string> TrackedElementTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "IFCWALL", "IFCWALLSTANDARDCASE", "IFCCURTAINWALL",
        "IFCDOOR", "IFCDOORSTANDARDCASE",
        "IFCWINDOW", "IFCWINDOWSTANDARDCASE",
        "IFCSLAB", "IFCSLABSTANDARDCASE",
        "IFCBEAM", "IFCBEAMSTANDARDCASE",
        "IFCCOLUMN", "IFCCOLUMNSTANDARDCASE",
        "IFCSTAIR", "IFCSTAIRFLIGHT",
        "IFCROOF", "IFCSPACE", "IFCRAILING",
        "IFCCOVERING", "IFCFURNISHINGELEMENT",
        "IFCBUILDINGSTOREY", "IFCBUILDING", "IFCSITE", "IFCPROJECT",
        "IFCPROPERTYSET", "IFCPROPERTYSINGLEVALUE", "IFCRELDEFINESBYPROPERTIES",
        "IFCMATERIAL", "IFCMATERIALLAYER", "IFCMATERIALLAYERSET",
        "IFCRELASSOCIATESMATERIAL", "IFCRELCONTAINEDINSPATIALSTRUCTURE",
        "IFCRELAGGREGATES", "IFCCLASSIFICATIONREFERENCE",
        "IFCQUANTITYAREA", "IFCQUANTITYLENGTH", "IFCQUANTITYVOLUME",
        "IFCQUANTITYWEIGHT", "IFCELEMENTQUANTITY"
    };

    /// <summary>
    /// Parses an IFC file and extracts all structural and non-structural element information.
    /// </summary>
    public async Task<object> ParseAsync(string filePath)
    {
        // A missing file gives an anonymous error object rather than an exception, so callers
        // receive an object in both cases and must inspect it.
        if (!File.Exists(filePath))
        {
            return new { error = "File not found", filePath };
        }

        // The FileInfo is created before parsing, and its Name and Length are read when the result
        // object is built.
        var fileInfo = new FileInfo(filePath);
        // The timer covers only the STEP read below; the counting and grouping that follow are not
        // included in parseTime.
        var parseStart = DateTime.UtcNow;

        // Parse the STEP file
        var parseResult = await ParseSTEPFileAsync(filePath).ConfigureAwait(false);

        // Held as fractional seconds and formatted with two decimals at the end, so 1.234 becomes
        // "1.23 seconds".
        var parseTime = (DateTime.UtcNow - parseStart).TotalSeconds;

        // Count entity types
        var wallCount = CountEntities(parseResult.Entities, "IFCWALL", "IFCWALLSTANDARDCASE", "IFCCURTAINWALL");
        // Each category count matches exact type names, so only the listed names are counted and a
        // subtype missing from a list is left out of that category.
        var doorCount = CountEntities(parseResult.Entities, "IFCDOOR", "IFCDOORSTANDARDCASE");
        var windowCount = CountEntities(parseResult.Entities, "IFCWINDOW", "IFCWINDOWSTANDARDCASE");
        var slabCount = CountEntities(parseResult.Entities, "IFCSLAB", "IFCSLABSTANDARDCASE");
        var beamCount = CountEntities(parseResult.Entities, "IFCBEAM", "IFCBEAMSTANDARDCASE");
        var columnCount = CountEntities(parseResult.Entities, "IFCCOLUMN", "IFCCOLUMNSTANDARDCASE");
        var spaceCount = CountEntities(parseResult.Entities, "IFCSPACE");
        // Stairs and their flights are counted together, so one IFCSTAIR with two IFCSTAIRFLIGHT
        // entities gives stairs = 3.
        var stairCount = CountEntities(parseResult.Entities, "IFCSTAIR", "IFCSTAIRFLIGHT");
        var roofCount = CountEntities(parseResult.Entities, "IFCROOF");
        var psetCount = CountEntities(parseResult.Entities, "IFCPROPERTYSET");
        var materialCount = CountEntities(parseResult.Entities, "IFCMATERIAL");

        // Build storeys list from parsed entities
        var storeys = parseResult.Entities
            .Where(e => e.Value.EntityType.Equals("IFCBUILDINGSTOREY", StringComparison.OrdinalIgnoreCase))
            .Select(e => new
            {
                name = ExtractStringParam(e.Value.Parameters, 2),
                type = "IfcBuildingStorey",
                elementCount = CountContainedElements(parseResult.Entities, e.Key)
            })
            .ToList();

        // Build materials list
        var materials = parseResult.Entities
            .Where(e => e.Value.EntityType.Equals("IFCMATERIAL", StringComparison.OrdinalIgnoreCase))
            .Select(e => ExtractStringParam(e.Value.Parameters, 0))
            .Where(n => !string.IsNullOrEmpty(n))
            .Distinct()
            .OrderBy(n => n)
            .ToList();

        // Build element counts from entity types
        var elementCounts = parseResult.Entities
            .GroupBy(e => e.Value.EntityType.ToUpperInvariant())
            .Where(g => TrackedElementTypes.Contains(g.Key))
            .OrderByDescending(g => g.Count())
            .ToDictionary(g => g.Key, g => g.Count());

        // Project name
        var projectEntity = parseResult.Entities.Values
            .FirstOrDefault(e => e.EntityType.Equals("IFCPROJECT", StringComparison.OrdinalIgnoreCase));
        // The name is the project's parameter at position 2, the Name of every IfcRoot entity.
        var projectName = projectEntity != null
            ? ExtractStringParam(projectEntity.Parameters, 2)
            : "Unknown Project";

        // Here total adds the nine element categories only, leaving out property sets and
        // materials. When no storey exists, a single "Default Storey" is reported whose
        // elementCount is the total number of parsed entities of every kind. isValid means only
        // that at least one entity was parsed.
        return new
        {
            filePath,
            fileName = fileInfo.Name,
            fileSize = fileInfo.Length,
            ifcSchemaVersion = parseResult.SchemaVersion,
            projectName,
            parsedAt = DateTime.UtcNow,
            elementCount = parseResult.Entities.Count,
            entities = new
            {
                walls = wallCount,
                doors = doorCount,
                windows = windowCount,
                slabs = slabCount,
                beams = beamCount,
                columns = columnCount,
                spaces = spaceCount,
                stairs = stairCount,
                roofs = roofCount,
                propertySets = psetCount,
                materials = materialCount,
                total = wallCount + doorCount + windowCount + slabCount +
                        beamCount + columnCount + spaceCount + stairCount + roofCount
            },
            storeys = storeys.Count > 0 ? (object)storeys : new[] { new { name = "Default Storey", type = "IfcBuildingStorey", elementCount = parseResult.Entities.Count } },
            elementCounts,
            materials,
            isValid = parseResult.Entities.Count > 0,
            parseTime = $"{parseTime:F2} seconds"
        };
    }

    /// <summary>
    /// Validates an IFC file against country-specific BIM standards and OpenBIM requirements.
    /// </summary>
    public async Task<object> ValidateAsync(string filePath, string? country)
    {
        // Same contract as ParseAsync: a missing file returns an error object and no issue list.
        if (!File.Exists(filePath))
        {
            return new { error = "File not found", filePath };
        }

        // The file is parsed again here, independently of any earlier ParseAsync call.
        var parseResult = await ParseSTEPFileAsync(filePath).ConfigureAwait(false);

        // Only Critical issues raise errorCount, and isValid in the result depends on errorCount
        // alone, so warnings and info items never make a model invalid.
        var issues = new List<object>();
        var errorCount = 0;
        var warningCount = 0;
        var infoCount = 0;

        // 1. Check schema declaration
        if (string.IsNullOrEmpty(parseResult.SchemaVersion))
        {
            // An empty or missing schema name counts as a Critical error; SchemaVersion stays null
            // when no header line matched HeaderPattern.
            issues.Add(new
            {
                severity = "Critical",
                code = "FILE_SCHEMA",
                message = "IFC schema version not detected in file header",
                resolution = "Ensure the IFC file has a valid FILE_SCHEMA declaration (IFC2X3 or IFC4)"
            });
            errorCount++;
        }

        // 2. Check for IfcProject
        var hasProject = parseResult.Entities.Values.Any(e =>
            e.EntityType.Equals("IFCPROJECT", StringComparison.OrdinalIgnoreCase));
        // Only the presence of an IfcProject is checked; a file with several IfcProject entities
        // passes this step.
        if (!hasProject)
        {
            issues.Add(new
            {
                severity = "Critical",
                code = "IFCPROJECT",
                message = "No IfcProject entity found. Every valid IFC model must have exactly one IfcProject.",
                resolution = "Add an IfcProject entity as the root of the spatial hierarchy"
            });
            errorCount++;
        }

        // 3. Check for IfcBuilding
        var hasBuilding = parseResult.Entities.Values.Any(e =>
            e.EntityType.Equals("IFCBUILDING", StringComparison.OrdinalIgnoreCase));
        // A missing IfcBuilding is a Warning, and it also sets structureComplete to false in the
        // result.
        if (!hasBuilding)
        {
            issues.Add(new
            {
                severity = "Warning",
                code = "IFCBUILDING",
                message = "No IfcBuilding entity found",
                resolution = "Add an IfcBuilding entity to define the building within the project"
            });
            warningCount++;
        }

        // 4. Check for building storeys
        var storeyCount = parseResult.Entities.Values.Count(e =>
            e.EntityType.Equals("IFCBUILDINGSTOREY", StringComparison.OrdinalIgnoreCase));
        // Storeys are only counted here; the count is never checked against buildings or project.
        if (storeyCount == 0)
        {
            issues.Add(new
            {
                severity = "Warning",
                code = "IFCBUILDINGSTOREY",
                message = "No building storeys defined",
                resolution = "Define IfcBuildingStorey entities for proper spatial structure"
            });
            warningCount++;
        }

        // 5. Check for property sets
        var allBuildingElements = parseResult.Entities.Values
            .Where(e => e.EntityType.StartsWith("IFCWALL", StringComparison.OrdinalIgnoreCase) ||
                        e.EntityType.StartsWith("IFCDOOR", StringComparison.OrdinalIgnoreCase) ||
                        e.EntityType.StartsWith("IFCWINDOW", StringComparison.OrdinalIgnoreCase) ||
                        e.EntityType.StartsWith("IFCSLAB", StringComparison.OrdinalIgnoreCase))
            .Count();

        // The element count above uses prefix matching, so every type name starting with IFCWALL,
        // IFCDOOR, IFCWINDOW or IFCSLAB counts, STANDARDCASE variants included. This line counts
        // property relation entities, not the elements they reach, so one relation that covers
        // many elements still adds only one.
        var rels = parseResult.Entities.Values.Where(e =>
            e.EntityType.Equals("IFCRELDEFINESBYPROPERTIES", StringComparison.OrdinalIgnoreCase)).Count();

        // Coverage is relations per element as a percentage, capped at 100: 40 elements with 10
        // relations gives 25%, which is below 50 and raises the warning. With no building elements
        // coverage is 0.0, so this warning is raised for such models as well.
        var psetCoverage = allBuildingElements > 0 ? Math.Min(100.0, (rels / (double)allBuildingElements) * 100.0) : 0.0;
        if (psetCoverage < 50.0)
        {
            issues.Add(new
            {
                severity = "Warning",
                code = "Property Sets",
                message = $"Only {psetCoverage:F0}% of elements have property sets assigned. Many compliance checks require property data.",
                resolution = "Enrich BIM model with property sets (Pset_WallCommon, Pset_DoorCommon, etc.) for all major elements"
            });
            warningCount++;
        }

        // 6. Check for FireRating
        var hasFireRating = false;
        // The search stops at the first single-value property whose raw text contains "FireRating"
        // anywhere, whether in its name or its value.
        foreach (var entity in parseResult.Entities.Values.Where(e =>
            e.EntityType.Equals("IFCPROPERTYSINGLEVALUE", StringComparison.OrdinalIgnoreCase)))
        {
            if (entity.RawLine.Contains("FireRating", StringComparison.OrdinalIgnoreCase))
            {
                hasFireRating = true;
                break;
            }
        }
        // The fire-rating warning is skipped for models with no walls, doors, windows or slabs.
        if (!hasFireRating && allBuildingElements > 0)
        {
            issues.Add(new
            {
                severity = "Warning",
                code = "Fire Safety",
                message = "No FireRating properties found in the model. Fire rating data is required for compliance auditing.",
                resolution = "Add FireRating property to Pset_WallCommon, Pset_DoorCommon for all fire-rated elements"
            });
            warningCount++;
        }

        // 7. Check for classification
        var hasClassification = parseResult.Entities.Values.Any(e =>
            e.EntityType.Equals("IFCCLASSIFICATIONREFERENCE", StringComparison.OrdinalIgnoreCase));
        // Any IfcClassificationReference satisfies this check, whatever classification system it
        // names.
        if (!hasClassification)
        {
            issues.Add(new
            {
                severity = "Info",
                code = "Classification",
                message = "No classification references found (Uniclass, OmniClass, etc.)",
                resolution = "Add IfcClassificationReference entities to classify elements according to the relevant national classification system"
            });
            infoCount++;
        }

        // 8. Check for materials
        var hasMaterials = parseResult.Entities.Values.Any(e =>
            e.EntityType.Equals("IFCRELASSOCIATESMATERIAL", StringComparison.OrdinalIgnoreCase));
        // Material assignment is inferred only from the presence of at least one
        // IFCRELASSOCIATESMATERIAL relation, and the check is skipped when the model has no
        // building elements.
        if (!hasMaterials && allBuildingElements > 0)
        {
            issues.Add(new
            {
                severity = "Info",
                code = "Materials",
                message = "No material assignments found in the model",
                resolution = "Assign materials to building elements for quantity take-off and cost analysis"
            });
            infoCount++;
        }

        // 9. Country-specific checks
        var countrySpecificIssues = ValidateCountrySpecific(parseResult, country);
        // Country issues are appended after the generic checks, so they come last in the issue
        // list.
        issues.AddRange(countrySpecificIssues);
        // Every country-specific issue adds to warningCount, whatever severity it carries,
        // including the Info item added for JP.
        warningCount += countrySpecificIssues.Count;

        // propertySetCoverage is rounded to one decimal here, while the warning message shows it
        // with no decimals.
        return new
        {
            filePath,
            country,
            validatedAt = DateTime.UtcNow,
            ifcSchemaVersion = parseResult.SchemaVersion,
            isValid = errorCount == 0,
            schemaSupported = !string.IsNullOrEmpty(parseResult.SchemaVersion),
            structureComplete = (hasProject && hasBuilding),
            propertySetCoverage = Math.Round(psetCoverage, 1),
            issueCount = issues.Count,
            errorCount,
            warningCount,
            infoCount,
            issues
        };
    }

    /// <summary>
    /// Extracts data from an IFC file, categorized by type: quantities, materials, spaces, properties, or all.
    /// </summary>
    public async Task<object> ExtractDataAsync(string filePath, string dataType)
    {
        // A missing file returns the same error object shape as the other public methods.
        if (!File.Exists(filePath))
        {
            return new { error = "File not found", filePath };
        }

        var parseResult = await ParseSTEPFileAsync(filePath).ConfigureAwait(false);

        // The category match is exact and case-sensitive, so "Quantities", an unknown value or
        // null falls through to the full summary.
        return dataType switch
        {
            "quantities" => ExtractQuantities(parseResult),
            "materials" => ExtractMaterials(parseResult),
            "spaces" => ExtractSpaces(parseResult),
            "properties" => ExtractProperties(parseResult),
            _ => ExtractAllData(parseResult)
        };
    }

    // ========== Private Methods ==========

    /// <summary>
    /// Parses a STEP (ISO 10303) file and returns structured entity data.
    /// </summary>
    private async Task<STEPParseResult> ParseSTEPFileAsync(string filePath)
    {
        // A fresh result for each call; entities are keyed by their STEP id.
        var result = new STEPParseResult();

        // The reader is disposed when the method returns, including when a parse exception leaves
        // it early.
        using var reader = new StreamReader(filePath);
        // False until a line reading exactly "DATA;" is seen; every line before that is treated as
        // header.
        var inDataSection = false;
        var lineBuilder = new StringBuilder();

        string? line;
        // Lines are read asynchronously one at a time, so the whole file is never held in memory
        // as a single string.
        while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
        {
            // Trimming makes the exact "DATA;" and "ENDSEC;" comparisons and the trailing ";" test
            // independent of indentation.
            var trimmed = line.Trim();

            if (!inDataSection)
            {
                // Every header line is tested; if several match, the last match decides
                // SchemaVersion.
                var headerMatch = HeaderPattern.Match(trimmed);
                if (headerMatch.Success)
                {
                    result.SchemaVersion = headerMatch.Groups[1].Value;
                }

                // Only an exact "DATA;" line switches state; the line itself is not parsed as an
                // entity.
                if (trimmed == "DATA;")
                {
                    inDataSection = true;
                }
                // Header lines never reach the entity logic below.
                continue;
            }

            // End of DATA section
            if (trimmed == "ENDSEC;")
                break;

            // Accumulate potentially multi-line entities
            lineBuilder.Append(trimmed);

            // A record is complete once a trimmed line ends with ";". Trimmed parts are joined
            // with no separator, so a record split over lines is rebuilt without the whitespace
            // that was at each break.
            if (trimmed.EndsWith(";"))
            {
                // The buffer is emptied before matching so the next record starts clean whether or
                // not this one matches.
                var entityLine = lineBuilder.ToString();
                lineBuilder.Clear();

                // EntityPattern needs the full "#id=TYPE(...);" shape from the start of the
                // record; records that do not match are dropped without any report.
                var match = EntityPattern.Match(entityLine);
                if (match.Success)
                {
                    // The id must fit in an int; a longer digit run makes int.Parse throw, and the
                    // exception ends the whole parse.
                    var id = int.Parse(match.Groups[1].Value);
                    // Types are stored upper-case, which the exact comparisons elsewhere depend
                    // on, for example in ExtractQuantities.
                    var type = match.Groups[2].Value.ToUpperInvariant();
                    var parameters = match.Groups[3].Value;

                    // A repeated id overwrites the earlier entity, so the last record with that id
                    // wins.
                    result.Entities[id] = new STEPEntity
                    {
                        Id = id,
                        EntityType = type,
                        Parameters = parameters,
                        RawLine = entityLine
                    };
                }
            }
        }

        // If the file has no DATA line, the result has no entities and possibly a schema version.
        return result;
    }

    /// <summary>
    /// Extracts quantity take-off data from parsed IFC entities.
    /// Returns element counts organized by type.
    /// </summary>
    private object ExtractQuantities(STEPParseResult parseResult)
    {
        // One entry per element category that has at least one instance.
        var quantities = new List<object>();

        // Group entities by type for quantity take-off
        var entityTypeMap = new Dictionary<string, (int Count, string Description)>
        {
            // Keys are base type names; STANDARDCASE variants are folded into them below.
            ["IFCWALL"] = (0, "Walls"),
            ["IFCDOOR"] = (0, "Doors"),
            ["IFCWINDOW"] = (0, "Windows"),
            ["IFCSLAB"] = (0, "Slabs"),
            ["IFCBEAM"] = (0, "Beams"),
            ["IFCCOLUMN"] = (0, "Columns"),
            ["IFCSTAIR"] = (0, "Stairs"),
            ["IFCROOF"] = (0, "Roofs"),
            ["IFCSPACE"] = (0, "Spaces"),
            ["IFCRAILING"] = (0, "Railings")
        };

        foreach (var entity in parseResult.Entities.Values)
        {
            // Removing "STANDARDCASE" maps IFCWALLSTANDARDCASE to IFCWALL, so 3 IFCWALL plus 2
            // IFCWALLSTANDARDCASE give Walls = 5. Types absent from the map, such as
            // IFCCURTAINWALL or IFCSTAIRFLIGHT, are not counted here.
            var typeKey = entity.EntityType.Replace("STANDARDCASE", "");
            if (entityTypeMap.ContainsKey(typeKey))
            {
                // The tuple is a value, so the count is updated by reading the entry and writing a
                // new tuple back.
                var current = entityTypeMap[typeKey];
                entityTypeMap[typeKey] = (current.Count + 1, current.Description);
            }
        }

        // Categories with zero instances are left out, and the rest are listed from the largest
        // count to the smallest.
        foreach (var kvp in entityTypeMap.Where(kvp => kvp.Value.Count > 0)
            .OrderByDescending(kvp => kvp.Value.Count))
        {
            // Every quantity is a plain count with the unit "nr"; no area, length or volume is
            // read.
            quantities.Add(new
            {
                description = kvp.Value.Description,
                type = kvp.Key,
                count = kvp.Value.Count,
                unit = "nr"
            });
        }

        return new
        {
            category = "quantities",
            extractedAt = DateTime.UtcNow,
            data = quantities
        };
    }

    /// <summary>
    /// Extracts material entities from parsed IFC entities.
    /// </summary>
    private object ExtractMaterials(STEPParseResult parseResult)
    {
        // Material names come from parameter position 0. Unlike ParseAsync, duplicates are kept
        // here, each with its own entity id, and unnamed materials are dropped.
        var materials = parseResult.Entities.Values
            .Where(e => e.EntityType.Equals("IFCMATERIAL", StringComparison.OrdinalIgnoreCase))
            .Select(e => new
            {
                name = ExtractStringParam(e.Parameters, 0),
                id = e.Id
            })
            .Where(m => !string.IsNullOrEmpty(m.name))
            .ToList();

        return new
        {
            category = "materials",
            extractedAt = DateTime.UtcNow,
            count = materials.Count,
            data = materials
        };
    }

    /// <summary>
    /// Extracts space (room) data from IFC entities.
    /// </summary>
    private object ExtractSpaces(STEPParseResult parseResult)
    {
        // Name is read at position 2 and LongName at position 7; spaces with empty names are still
        // listed.
        var spaces = parseResult.Entities.Values
            .Where(e => e.EntityType.Equals("IFCSPACE", StringComparison.OrdinalIgnoreCase))
            .Select(e => new
            {
                name = ExtractStringParam(e.Parameters, 2),
                longName = ExtractStringParam(e.Parameters, 7),
                id = e.Id
            })
            .ToList();

        return new
        {
            category = "spaces",
            extractedAt = DateTime.UtcNow,
            count = spaces.Count,
            data = spaces
        };
    }

    /// <summary>
    /// Extracts property set data from IFC entities.
    /// </summary>
    private object ExtractProperties(STEPParseResult parseResult)
    {
        // Property sets are grouped by the name at position 2, so several sets with the same name
        // become one group with a count; unnamed sets are dropped.
        var propertyGroups = parseResult.Entities.Values
            .Where(e => e.EntityType.Equals("IFCPROPERTYSET", StringComparison.OrdinalIgnoreCase))
            .Select(e => new
            {
                name = ExtractStringParam(e.Parameters, 2),
                id = e.Id
            })
            .Where(p => !string.IsNullOrEmpty(p.name))
            .GroupBy(p => p.name)
            .Select(g => new { group = g.Key, count = g.Count() })
            .OrderByDescending(p => p.count)
            .ToList();

        // The total is the sum of group counts, so it equals the number of named property sets.
        return new
        {
            category = "properties",
            extractedAt = DateTime.UtcNow,
            count = propertyGroups.Sum(p => p.count),
            groups = propertyGroups
        };
    }

    /// <summary>
    /// Extracts all data from the model (summary).
    /// </summary>
    private object ExtractAllData(STEPParseResult parseResult)
    {
        // Types are already upper-case from parsing, so grouping needs no case folding; only the
        // 30 most frequent types are kept.
        var entityCounts = parseResult.Entities.Values
            .GroupBy(e => e.EntityType)
            .OrderByDescending(g => g.Count())
            .Take(30)
            .Select(g => new { type = g.Key, count = g.Count() });

        // totalEntities counts every entity, including those beyond the 30 listed types; the lazy
        // query is run by ToList here.
        return new
        {
            category = "all",
            extractedAt = DateTime.UtcNow,
            totalEntities = parseResult.Entities.Count,
            schemaVersion = parseResult.SchemaVersion,
            entityCounts = entityCounts.ToList()
        };
    }

    /// <summary>
    /// Performs country-specific BIM standard validation checks.
    /// </summary>
    private List<object> ValidateCountrySpecific(STEPParseResult parseResult, string? country)
    {
        // An empty list is returned for countries without specific rules.
        var issues = new List<object>();

        // A null country gives a null switch value, which matches no case, so no country issues
        // are added.
        switch (country?.ToUpperInvariant())
        {
            // The UK check looks for the word "Uniclass" anywhere in any entity's raw text, not
            // only in classification entities.
            case "UK":
                // UK BIM Framework: check for Uniclass classification
                var hasUniclass = parseResult.Entities.Values.Any(e =>
                    e.RawLine.Contains("Uniclass", StringComparison.OrdinalIgnoreCase));
                if (!hasUniclass)
                {
                    issues.Add(new
                    {
                        severity = "Warning",
                        code = "Classification",
                        message = "No Uniclass classification detected. UK BIM Framework requires Uniclass 2015 classification.",
                        resolution = "Apply Uniclass 2015 classification codes to all building elements"
                    });
                }
                break;

            // Only a known, non-null schema version is checked, so a file with no detected schema
            // gets no SG issue here.
            case "SG":
                // Singapore: BCA e-Submission — IFC2x3 or IFC4 required
                if (parseResult.SchemaVersion != null &&
                    !parseResult.SchemaVersion.Contains("IFC4", StringComparison.OrdinalIgnoreCase) &&
                    !parseResult.SchemaVersion.Contains("IFC2X3", StringComparison.OrdinalIgnoreCase))
                {
                    issues.Add(new
                    {
                        severity = "Warning",
                        code = "Schema",
                        message = "BCA e-Submission requires IFC2x3 or IFC4 format",
                        resolution = "Export the model in IFC2x3 or IFC4 format for BCA compliance"
                    });
                }
                break;

            // For JP a reminder is always added, whatever the model contains.
            case "JP":
                // Japan: MLIT BIM Guidelines — LOD requirements
                issues.Add(new
                {
                    severity = "Info",
                    code = "MLIT",
                    message = "Verify model complies with MLIT BIM Guidelines for LOD requirements",
                    resolution = "Check element LOD against MLIT BIM/CIM standards for the current project phase"
                });
                break;
        }

        return issues;
    }

    /// <summary>
    /// Counts entities of the specified IFC types.
    /// </summary>
    private static int CountEntities(Dictionary<int, STEPEntity> entities, params string[] typeNames)
    {
        // Entity type names must equal one of the given names exactly, ignoring case; an entity is
        // counted once even if its name appears twice in the list.
        return entities.Values.Count(e =>
            typeNames.Any(t => e.EntityType.Equals(t, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Counts the elements contained within a specific IfcBuildingStorey.
    /// </summary>
    private static int CountContainedElements(Dictionary<int, STEPEntity> entities, int storeyId)
    {
        // Each containment relation whose RelatingStructure (position 5) is the storey adds the
        // elements listed in its RelatedElements (position 4).
        return entities.Values
            .Where(e => e.EntityType.Equals("IFCRELCONTAINEDINSPATIALSTRUCTURE", StringComparison.OrdinalIgnoreCase))
            .Select(e => SplitParameters(e.Parameters))
            .Where(p => p.Count > 5 && p[5] == $"#{storeyId}")
            .Sum(p => p[4].Count(c => c == '#'));
    }

    /// <summary>
    /// Extracts a string parameter value at the specified parameter index from STEP entity parameters.
    /// The index counts parameter positions, so in "'a',$,'b'" index 1 is the unset $ and gives "".
    /// </summary>
    private static string ExtractStringParam(string parameters, int index)
    {
        // Any exception during splitting is caught and turned into an empty string, so callers
        // never see a failure.
        try
        {
            // Split by top-level commas and extract the nth parameter
            var parts = SplitParameters(parameters);
            // A position past the last parameter gives "", just as a missing value does.
            if (index < parts.Count)
            {
                // Trim('\'') removes every leading and trailing apostrophe, so "'Level 1'" becomes
                // "Level 1"; a value that is not a string, such as "#12", is returned as it is.
                var part = parts[index].Trim().Trim('\'');
                // The STEP unset marker $ and the derived marker * both give an empty string.
                return part == "$" || part == "*" ? "" : part;
            }
        }
        catch
        {
            // Return empty on parse failure
        }
        return "";
    }

    /// <summary>
    /// Splits STEP parameters by comma, respecting quoted strings and nested parentheses.
    /// </summary>
    private static List<string> SplitParameters(string parameters)
    {
        // Each entry is one top-level parameter, trimmed and still in its raw STEP form.
        var result = new List<string>();
        // Parenthesis depth; a comma splits only at depth 0, so "'a',(#1,#2),$" gives "'a'",
        // "(#1,#2)" and "$".
        var depth = 0;
        var current = new StringBuilder();
        var inQuotes = false;

        for (int i = 0; i < parameters.Length; i++)
        {
            var c = parameters[i];

            // A quote toggles quoted mode unless the previous buffered character is a backslash;
            // the quote itself is kept in the part.
            if (c == '\'' && (current.Length == 0 || current[current.Length - 1] != '\\'))
            {
                inQuotes = !inQuotes;
                current.Append(c);
                continue;
            }

            // Inside quotes, commas and parentheses are copied without affecting the split or the
            // depth.
            if (inQuotes)
            {
                current.Append(c);
                continue;
            }

            switch (c)
            {
                case '(':
                    depth++;
                    current.Append(c);
                    break;
                case ')':
                    depth--;
                    current.Append(c);
                    break;
                // A top-level comma closes the current part even when it is empty, so ",," yields
                // an empty entry between them.
                case ',' when depth == 0:
                    result.Add(current.ToString().Trim());
                    current.Clear();
                    break;
                default:
                    current.Append(c);
                    break;
            }
        }

        // The last part is added only if it has content, so an empty input gives an empty list and
        // a trailing comma adds no final empty entry.
        if (current.Length > 0)
            result.Add(current.ToString().Trim());

        return result;
    }
}
