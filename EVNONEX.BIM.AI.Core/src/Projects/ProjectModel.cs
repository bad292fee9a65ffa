/*
 * Holds one project as flat properties: descriptive text fields that start as empty strings, so a
 * new instance has no null text, and optional figures and dates that stay null when unset.
 */
namespace EVNONEX.BIM.AI.Core.Projects;

/// <summary>
/// A project as the frontend creates it; the repository stores it as JSON under its Id.
/// </summary>
public class ProjectModel
{
    /// <summary>
    /// Empty until assigned; the tests take it from the project:create reply and use it as the key
    /// for get, update, lock and delete.
    /// </summary>
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string Country { get; set; } = "";
    public string ProjectType { get; set; } = "";
    public string FirmType { get; set; } = "";
    public string Currency { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string ClientContact { get; set; } = "";
    public string ProjectNumber { get; set; } = "";
    public string ProjectReference { get; set; } = "";
    public string Location { get; set; } = "";
    public string Address { get; set; } = "";
    public string City { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string Status { get; set; } = "";
    public string Phase { get; set; } = "";
    public string Priority { get; set; } = "";
    public string Notes { get; set; } = "";
    public string BIMLevel { get; set; } = "";
    public string ClassificationSystem { get; set; } = "";
    public string CDEPlatform { get; set; } = "";
    public string LODRequirement { get; set; } = "";
    public string BuildingUseClass { get; set; } = "";
    public string PlanningReference { get; set; } = "";
    public string StructuralSystem { get; set; } = "";
    public string FoundationType { get; set; } = "";
    public string ContractType { get; set; } = "";
    public string ProcurementRoute { get; set; } = "";
    /// <summary>
    /// Null when the payload gives no figure that parses.
    /// </summary>
    public double? EstimatedBudget { get; set; }
    /// <summary>
    /// Like EstimatedBudget, null means no figure; the tests send floor area and storeys as strings
    /// such as "12500" and "24" and read them back as 12500 and 24.
    /// </summary>
    public double? FloorArea { get; set; }
    public int? NumberOfStoreys { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// Not nullable, so an instance whose timestamps are never set holds DateTime.MinValue.
    /// </summary>
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
