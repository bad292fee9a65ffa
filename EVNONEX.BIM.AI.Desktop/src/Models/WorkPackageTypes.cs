/*
 * Lists the eleven work package type names and defines a record of how a partner performed on one
 * finished project: rating, on-time and on-budget flags, rework count and feedback.
 */
using System;

namespace EVNONEX.BIM.AI.Desktop.Models
{
    public static class WorkPackageTypes
    {
        public static readonly string[] All =
        {
            "BIM Modelling", "BIM Documentation", "Clash Coordination",
            "4D Planning", "5D Cost Modelling", "Visualisation",
            "Point Cloud Processing", "As-Built Survey",
            "QA/QC Review", "Standards Compliance Check",
            "Design Review"
        };
    }

    /// <summary>
    /// Partner performance history for quote pack enrichment
    /// </summary>
    public class PartnerPerformanceRecord
    {
        public string ProjectId { get; set; } = "";
        public string ProjectName { get; set; } = "";
        /// <summary>
        /// No scale is enforced here, so any double is accepted as a rating.
        /// </summary>
        public double Rating { get; set; }
        public bool OnTime { get; set; }
        public bool OnBudget { get; set; }
        public int ReworkCycles { get; set; }
        public string Feedback { get; set; } = "";
        /// <summary>
        /// Unlike WorkPackage.CompletedDate this is not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CompletedDate { get; set; }
    }
}
