/*
 * Holds a parsed STEP file: its schema version and its entities keyed by int, each with a type,
 * parameter text and raw line.
 */
namespace EVNONEX.BIM.AI.Core.Parsers;

public class STEPParseResult
{
    public string SchemaVersion { get; set; } = "";
    public Dictionary<int, STEPEntity> Entities { get; set; } = new();
}

public class STEPEntity
{
    public int Id { get; set; }
    public string EntityType { get; set; } = "";
    public string Parameters { get; set; } = "";
    public string RawLine { get; set; } = "";
}
