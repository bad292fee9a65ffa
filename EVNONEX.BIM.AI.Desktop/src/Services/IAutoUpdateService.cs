/*
 * Declares update checking and standards database synchronisation used by the bridge.
 */
using EVNONEX.BIM.AI.Desktop.Models;

namespace EVNONEX.BIM.AI.Desktop.Services;

public interface IAutoUpdateService
{
    Task<UpdateInfo> CheckForUpdatesAsync();
    Task<object> SyncStandardsDatabaseAsync();
}
