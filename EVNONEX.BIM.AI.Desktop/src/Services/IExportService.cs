/*
 * Declares five asynchronous exports, each completing with a string; the two report exports take a
 * format argument, while the other three take a data type and id instead.
 */
using System.Threading.Tasks;

namespace EVNONEX.BIM.AI.Desktop.Services
{
    public interface IExportService
    {
        Task<string> ExportComplianceReportAsync(string reportId, string format);
        Task<string> ExportCostReportAsync(string reportId, string format);
        Task<string> ExportToPDFAsync(string dataType, string id);
        Task<string> ExportToExcelAsync(string dataType, string id);
        Task<string> ExportToWordAsync(string dataType, string id);
    }
}
