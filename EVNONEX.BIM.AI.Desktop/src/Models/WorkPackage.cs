/*
 * Holds one work package within a project: what is to be done, who it is assigned to, its status
 * and dates, estimated against actual hours and cost, QA outcomes and rework, deliverables, and
 * any confidentiality limit or model subset it is restricted to.
 */
using System;
using System.Collections.Generic;

namespace EVNONEX.BIM.AI.Desktop.Models;

/// <summary>
/// Work packages allow firms to delegate discipline-specific work
/// to partner firms.
/// </summary>
public class WorkPackage
{
    /// <summary>
    /// Each new package gets a fresh GUID string; ProjectId starts empty and must be set to link it
    /// to a project.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string ProjectId { get; set; } = "";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public string PackageType { get; set; } = "Modelling";

    // Assignment
    public string AssignedTo { get; set; } = ""; // Firm or individual name
    public string AssignedTeam { get; set; } = "";
    public string AssignmentType { get; set; } = "Internal"; // Internal, Partner, Contractor

    // Status & Dates
    public string Status { get; set; } = "Not Started";
    /// <summary>
    /// The dates are nullable so an unstarted or open package can leave them unset; CompletedDate
    /// stays null until a caller records completion.
    /// </summary>
    public DateTime? StartDate { get; set; }
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedDate { get; set; }

    // Effort & Cost
    public double EstimatedHours { get; set; }
    /// <summary>
    /// Actuals sit beside the estimates so that variance is their difference, for example 40
    /// estimated against 52 actual hours gives 12 over.
    /// </summary>
    public double ActualHours { get; set; }
    public double EstimatedCost { get; set; }
    public double ActualCost { get; set; }
    /// <summary>
    /// All four hour and cost figures are plain doubles. Cost is read in this currency, which
    /// defaults to GBP as in the UK country entry, and no conversion happens here.
    /// </summary>
    public string Currency { get; set; } = "GBP";

    // Quality
    public int QAChecksPassed { get; set; }
    public int QAChecksFailed { get; set; }
    public int ReworkCycles { get; set; }
    /// <summary>
    /// Starts as an empty list, never null, so callers can add deliverables without a null check.
    /// </summary>
    public List<string> Deliverables { get; set; } = new();

    // Confidentiality
    public string ConfidentialityConstraint { get; set; } = "";
    public string ModelSubset { get; set; } = "";

    // Created
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    // Priority
    public string Priority { get; set; } = "Normal";
    public string Notes { get; set; } = "";
}
