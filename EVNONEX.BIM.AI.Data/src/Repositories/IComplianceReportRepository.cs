/*
 * Contract for saving compliance reports as untyped objects and fetching them by id or project.
 */
namespace EVNONEX.BIM.AI.Data.Repositories;

public interface IComplianceReportRepository
{
    Task SaveAsync(object report);
    Task<object?> GetByIdAsync(string id);
    Task<List<object>> GetByProjectIdAsync(string projectId);
}
