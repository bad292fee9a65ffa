/*
 * Declares two tables: Partners, for people with a company, skills, an integer rating and an
 * availability status; and WorkPackages, for costed, scoped units of project work with an optional
 * deadline.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("Partners")]
public class PartnerEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [MaxLength(100)] public string Name { get; set; } = "";
    [MaxLength(100)] public string Company { get; set; } = "";
    [MaxLength(200)] public string Email { get; set; } = "";
    [MaxLength(200)] public string Skills { get; set; } = "";
    /// <summary>
    /// Starts at 3 for a new partner; no range is enforced on this column.
    /// </summary>
    public int Rating { get; set; } = 3;
    [MaxLength(20)] public string Status { get; set; } = "Available";
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}

/// <summary>
/// Carries a required ProjectId but has no ForeignKey attribute or navigation property, so the link
/// to a project is held as a plain value.
/// </summary>
[Table("WorkPackages")]
public class WorkPackageEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [MaxLength(100)] public string Name { get; set; } = "";
    [MaxLength(50)] public string Type { get; set; } = "";
    [MaxLength(100)] public string AssignedTo { get; set; } = "";
    [MaxLength(500)] public string Scope { get; set; } = "";
    public double EstimatedCost { get; set; }
    public DateTime? Deadline { get; set; }
    [MaxLength(20)] public string Status { get; set; } = "Not Started";
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}
