namespace EVNONEX.BIM.AI.Core.Standards;

/// <summary>
/// One standard in the catalogue; the audit turns each record into one check.
/// </summary>
public class StandardRecord
{
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string Category { get; set; } = "";
    public string SubCategory { get; set; } = "";
    public string Description { get; set; } = "";
    public bool IsMandatory { get; set; }
    public string Severity { get; set; } = "";
    public string Version { get; set; } = "";
    public List<string> ApplicableProjectTypes { get; set; } = new();
    public DateTime LastUpdated { get; set; }
}
