/*
 * Sends report events for applied templates, inspections, firmware upgrades and inspection
 * incidents, one method per info type; each returns a Task with no result.
 */
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IReportingService
    {
        Task SendTemplateAppliedEvent(AppliedTemplateInfo appliedEventInfo);

        Task SendInspectionEvent(InspectionInfo readerInfo);

        Task SendFirmwareUpgradeEvent(FirmwareUpgradeInfo upgradeInfo);

        Task SendInspectionIncidentEventAsync(InspectionIncidentInfo incidentInfo);

    }
}
