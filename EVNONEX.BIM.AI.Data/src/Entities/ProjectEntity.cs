/*
 * Maps a building project to the Projects table and is the parent that audits, cost analyses,
 * defects, documents and engine results point at through their ProjectId. Most text fields are
 * length-capped and default to a fixed value or an empty string; numeric sizes and dates are
 * nullable so they can stay unknown. A lock flag with a stored PIN hash sits alongside the
 * descriptive fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EVNONEX.BIM.AI.Data.Entities;

[Table("Projects")]
public class ProjectEntity
{
    /// <summary>
    /// A new GUID string is assigned on construction; if this entity is passed to
    /// ProjectRepository.CreateAsync, the Id property is read first and becomes the file name.
    /// </summary>
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();

    [Required, MaxLength(200)]
    public string Name { get; set; } = "";

    [MaxLength(2000)]
    public string Description { get; set; } = "";

    /// <summary>
    /// Up to five characters, defaulting to UK; given to StandardsRepository, such a code is
    /// lower-cased to choose a file, so UK reads uk.json.
    /// </summary>
    [Required, MaxLength(5)]
    public string Country { get; set; } = "UK";

    [MaxLength(50)]
    public string ProjectType { get; set; } = "Commercial";

    [MaxLength(50)]
    public string FirmType { get; set; } = "Architecture";

    [MaxLength(10)]
    public string Currency { get; set; } = "GBP";

    [MaxLength(50)]
    public string ProjectNumber { get; set; } = "";

    [MaxLength(100)]
    public string ClientName { get; set; } = "";

    [MaxLength(200)]
    public string Location { get; set; } = "";

    [MaxLength(30)]
    public string Status { get; set; } = "Not Started";

    [MaxLength(30)]
    public string Phase { get; set; } = "Briefing";

    /// <summary>
    /// Nullable, so an unknown budget stays distinct from a budget of zero.
    /// </summary>
    public double? EstimatedBudget { get; set; }

    public double? FloorArea { get; set; }

    public int? NumberOfStoreys { get; set; }

    [MaxLength(20)]
    public string Priority { get; set; } = "Normal";

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    [MaxLength(20)]
    public string BIMLevel { get; set; } = "";

    [MaxLength(2000)]
    public string Notes { get; set; } = "";

    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Set only at construction; nothing in this class refreshes it when other properties change.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

    public bool IsLocked { get; set; } = false;

    /// <summary>
    /// Capped at 128 characters and empty by default, matching IsLocked starting as false.
    /// </summary>
    [MaxLength(128)]
    public string LockPinHash { get; set; } = "";

    // Navigation properties
    public virtual ICollection<ComplianceAuditEntity> ComplianceAudits { get; set; } = new List<ComplianceAuditEntity>();
    /// <summary>
    /// Each collection starts as an empty list, so code can add children or enumerate without a
    /// null check.
    /// </summary>
    public virtual ICollection<CostAnalysisEntity> CostAnalyses { get; set; } = new List<CostAnalysisEntity>();
    public virtual ICollection<DefectEntity> Defects { get; set; } = new List<DefectEntity>();
    public virtual ICollection<DocumentEntity> Documents { get; set; } = new List<DocumentEntity>();
    public virtual ICollection<EngineResultEntity> EngineResults { get; set; } = new List<EngineResultEntity>();
}
