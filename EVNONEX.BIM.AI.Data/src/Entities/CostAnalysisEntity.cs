/*
 * Maps one cost analysis of a project to the CostAnalyses table: budget, predicted final cost and
 * cost per square metre as numbers, with breakdown, forecasts and insights as text. ProjectId is
 * required and is the Project foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace EVNONEX.BIM.AI.Data.Entities;

[Table("CostAnalyses")]
public class CostAnalysisEntity
{
    [Key]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required] public string ProjectId { get; set; } = "";
    [Required, MaxLength(5)] public string Country { get; set; } = "UK";
    [MaxLength(10)] public string Currency { get; set; } = "GBP";
    public double TotalBudget { get; set; }
    public double PredictedFinal { get; set; }
    public double CostPerSqm { get; set; }
    [MaxLength(20)] public string RiskRating { get; set; } = "Medium";
    /// <summary>
    /// Raw JSON text that defaults to an empty array, so an unfilled analysis still parses as a
    /// list.
    /// </summary>
    [Column(TypeName = "TEXT")] public string BreakdownJson { get; set; } = "[]";
    [Column(TypeName = "TEXT")] public string ForecastsJson { get; set; } = "[]";
    [Column(TypeName = "TEXT")] public string AIInsights { get; set; } = "";
    public DateTime AnalysisDate { get; set; } = DateTime.UtcNow;

    [ForeignKey("ProjectId")]
    public virtual ProjectEntity? Project { get; set; }
}
