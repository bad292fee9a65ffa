/*
 * One row of the Standards table, keyed by its code, describing a standard's name, country,
 * category, version and whether it is mandatory.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EVNONEX.BIM.AI.Data.Entities;

[Table("Standards")]
public class StandardEntity
{
    /// <summary>
    /// The code is the primary key, so two standards cannot share a code; unlike the other entities
    /// no GUID is generated and it defaults to empty.
    /// </summary>
    [Key, MaxLength(30)]
    public string Code { get; set; } = "";

    [MaxLength(200)]
    public string Name { get; set; } = "";

    [MaxLength(5)]
    public string Country { get; set; } = "ALL";

    [MaxLength(30)]
    public string Category { get; set; } = "";

    [Column(TypeName = "TEXT")]
    public string Description { get; set; } = "";

    public bool IsMandatory { get; set; } = true;

    [MaxLength(30)]
    public string Version { get; set; } = "";

    public DateTime LastUpdated { get; set; } = DateTime.UtcNow;
}
