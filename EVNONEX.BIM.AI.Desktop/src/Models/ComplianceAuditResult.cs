/*
 * Holds the summary of one compliance audit for a project and country: an overall status and score
 * plus counts of passed, failed and warning checks.
 */
using System;

namespace EVNONEX.BIM.AI.Desktop.Models
{
    public class ComplianceAuditResult
    {
        /// <summary>
        /// Each new instance gets its own GUID string, and AuditDate takes the UTC time at
        /// construction unless a caller overwrites them.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string ProjectId { get; set; } = "";
        public string Country { get; set; } = "";
        public DateTime AuditDate { get; set; } = DateTime.UtcNow;
        public string OverallStatus { get; set; } = "Pending";
        public double OverallScore { get; set; }
        public int TotalChecks { get; set; }
        public int PassedChecks { get; set; }
        public int FailedChecks { get; set; }
        public int WarningChecks { get; set; }
    }
}
