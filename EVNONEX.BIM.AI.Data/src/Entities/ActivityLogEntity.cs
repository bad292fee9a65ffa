/*
 * One ActivityLog row: a short type tag and message tied to a project id, keyed by a new GUID
 * string, timestamped in UTC at construction.
 */
using System.ComponentModel.DataAnnotations;
namespace EVNONEX.BIM.AI.Data.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("ActivityLog")]
public class ActivityLogEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();

    [MaxLength(30)]
    public string Type { get; set; } = "";

    [MaxLength(500)]
    public string Message { get; set; } = "";

    [MaxLength(50)]
    public string ProjectId { get; set; } = "";

    public DateTime Timestamp { get; set; } = DateTime.UtcNow;
}
