/*
 * Contract for reading, or wholly replacing, the list of standards held for one country.
 */
namespace EVNONEX.BIM.AI.Data.Repositories;

public interface IStandardsRepository
{
    Task<List<object>> GetByCountryAsync(string country);
    Task SaveAsync(string country, List<object> standards);
}
