/*
 * Declares asynchronous key validation with an untyped result, and a synchronous lookup of the
 * current licence.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using EVNONEX.BIM.AI.Desktop.Models;

namespace EVNONEX.BIM.AI.Desktop.Services
{
    public interface ILicenceService
    {
        Task<object> ValidateAsync(string key);
        LicenceInfo GetCurrentLicence();
    }
}
