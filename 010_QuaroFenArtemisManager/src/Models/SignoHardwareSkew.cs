/*
 * Plain mutable holder of hardware attributes (type, terminal, front and back panel colours, soft
 * charging, variant, DCID) that implements ISignoHardwareSkew through public fields.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Models
{
    public class SignoHardwareSkew : ISignoHardwareSkew
    {
        public SignoType signoType;
        public TerminalType terminalType;
        public PanelColor frontPanelColor;
        public PanelColor backPanelColor;
        public SoftCharging softCharging;
        public string variant;
        public string DCID;
    }
}
