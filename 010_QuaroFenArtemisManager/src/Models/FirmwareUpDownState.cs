/*
 * Carries a single flag marking a firmware change as a downgrade.
 */
namespace QuaroFen.ArtemisManager.Models
{
    public class FirmwareUpDownState
    {
        public bool IsDowngradeFirmware { get; set; }
    }
}
