/*
 * Contract for saving untyped cost analyses and fetching them by id or project.
 */
namespace EVNONEX.BIM.AI.Data.Repositories;

public interface ICostAnalysisRepository
{
    Task SaveAsync(object analysis);
    Task<object?> GetByIdAsync(string id);
    Task<List<object>> GetByProjectIdAsync(string projectId);
}
