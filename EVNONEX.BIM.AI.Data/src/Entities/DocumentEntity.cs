/*
 * One file record for a project in the Documents table: name, type, size and path, plus a text
 * preview, an analysis held as JSON and a count of extracted fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("Documents")]
public class DocumentEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [MaxLength(255)] public string FileName { get; set; } = "";
    [MaxLength(50)] public string FileType { get; set; } = "";
    public long FileSize { get; set; }
    [MaxLength(500)] public string FilePath { get; set; } = "";
    public DateTime UploadDate { get; set; } = DateTime.UtcNow;
    [Column(TypeName = "TEXT")] public string ExtractedTextPreview { get; set; } = "";
    /// <summary>
    /// Defaults to an empty JSON object, where the list-valued JSON columns of other entities
    /// default to an empty array.
    /// </summary>
    [Column(TypeName = "TEXT")] public string AIAnalysisJson { get; set; } = "{}";

    public int ExtractedFieldCount { get; set; }

    [ForeignKey("ProjectId")]
    public virtual ProjectEntity? Project { get; set; }
}
