/*
 * Holds one JSON result of a named engine run for a project, with its run time and a staleness
 * flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("EngineResults")]
public class EngineResultEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [Required, MaxLength(30)] public string EngineName { get; set; } = "";
    [Column(TypeName = "TEXT")] public string ResultJson { get; set; } = "{}";
    public DateTime RunDate { get; set; } = DateTime.UtcNow;
    /// <summary>
    /// Defaults to false when a row is constructed.
    /// </summary>
    public bool IsStale { get; set; }

    [ForeignKey("ProjectId")]
    public virtual ProjectEntity? Project { get; set; }
}
