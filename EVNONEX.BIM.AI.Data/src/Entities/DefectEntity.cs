/*
 * One defect row in the Defects table, tied to a required ProjectId that also serves as the
 * Project foreign key, with length-capped text fields and defaults of Minor and Open.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("Defects")]
public class DefectEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [MaxLength(50)] public string Category { get; set; } = "";
    [MaxLength(500)] public string Description { get; set; } = "";
    [MaxLength(20)] public string Severity { get; set; } = "Minor";
    [MaxLength(20)] public string Status { get; set; } = "Open";
    [MaxLength(100)] public string AssignedTo { get; set; } = "";
    [MaxLength(200)] public string Location { get; set; } = "";
    public DateTime ReportedDate { get; set; } = DateTime.UtcNow;
    /// <summary>
    /// Nullable, so a defect can exist with no resolution date; the ReportedDate is set at
    /// construction.
    /// </summary>
    public DateTime? ResolvedDate { get; set; }

    [ForeignKey("ProjectId")]
    public virtual ProjectEntity? Project { get; set; }
}
