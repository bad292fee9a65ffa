/*
 * Contract for creating, listing, fetching, updating and deleting untyped project objects by
 * string id.
 */
namespace EVNONEX.BIM.AI.Data.Repositories;

public interface IProjectRepository
{
    Task CreateAsync(object project);
    Task<List<object>> GetAllAsync();
    Task<object?> GetByIdAsync(string id);
    Task UpdateAsync(object project);
    Task DeleteAsync(string id);
}
