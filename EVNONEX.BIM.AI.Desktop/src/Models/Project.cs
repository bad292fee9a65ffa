/*
 * Fixed lists of allowed names for project status, project phase, firm type and project type, each
 * exposed as a static All array for pickers and validation.
 */
namespace EVNONEX.BIM.AI.Desktop.Models
{
    public static class ProjectStatuses
    {
        /// <summary>
        /// readonly fixes only the array reference, so the elements can still be reassigned; "Not
        /// Started" here matches the default Status of a WorkPackage.
        /// </summary>
        public static readonly string[] All =
        {
            "Not Started", "In Progress", "On Hold",
            "Under Review", "Completed", "Archived",
            "Overdue", "Cancelled"
        };
    }

    public static class ProjectPhases
    {
        /// <summary>
        /// Eight phases run from Briefing to End of Life, and array order is the only ordering
        /// these strings carry.
        /// </summary>
        public static readonly string[] All =
        {
            "Briefing", "Concept Design", "Developed Design",
            "Technical Design", "Construction", "Handover",
            "In Use", "End of Life"
        };
    }

    public static class FirmTypes
    {
        /// <summary>
        /// Twelve firm types, kept in the order a list would display them.
        /// </summary>
        public static readonly string[] All =
        {
            "Architecture",
            "Civil Engineering",
            "Structural Engineering",
            "MEP Engineering",
            "Construction",
            "BIM Coordination",
            "Building Drafting",
            "Multi-Discipline",
            "Quantity Surveying",
            "Interior Design",
            "Landscape Architecture",
            "Project Management"
        };
    }

    public static class ProjectTypes
    {
        /// <summary>
        /// Fifteen project types, matched as exact strings wherever they are compared.
        /// </summary>
        public static readonly string[] All =
        {
            "Residential", "Commercial", "Industrial", "Infrastructure",
            "Mixed-Use", "Healthcare", "Education", "Hospitality",
            "Retail", "Transport", "Leisure", "Religious",
            "Government", "Data Centre", "Refurbishment"
        };
    }
}
