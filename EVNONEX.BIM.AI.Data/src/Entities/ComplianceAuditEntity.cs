/*
 * Maps one compliance audit of a project to the ComplianceAudits table, keeping summary score and
 * check counts as columns and the detailed results and recommendations as raw JSON text. ProjectId
 * is required and is the foreign key behind the Project navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("ComplianceAudits")]
public class ComplianceAuditEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [Required, MaxLength(5)] public string Country { get; set; } = "UK";
    [MaxLength(20)] public string OverallStatus { get; set; } = "Pending";
    public double OverallScore { get; set; }
    public int TotalChecks { get; set; }
    public int PassedChecks { get; set; }
    public int FailedChecks { get; set; }
    public int WarningChecks { get; set; }
    /// <summary>
    /// An unbounded TEXT column that defaults to an empty JSON array rather than null, so a reader
    /// can always parse it.
    /// </summary>
    [Column(TypeName = "TEXT")] public string ResultsJson { get; set; } = "[]";
    [Column(TypeName = "TEXT")] public string RecommendationsJson { get; set; } = "[]";
    [Column(TypeName = "TEXT")] public string AISummary { get; set; } = "";
    public DateTime AuditDate { get; set; } = DateTime.UtcNow;

    [ForeignKey("ProjectId")]
    public virtual ProjectEntity? Project { get; set; }
}
