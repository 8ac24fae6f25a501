/*
 * A configuration item that passes an OID, value and description to the base class and also holds
 * target board, CPU and type fields. Those fields start at their defaults and change only through
 * their setters.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Asn1.Messaging.Artemis;

    public class DefaultSettingConfigurationItem
        : ConfigurationItem
    {
        CoreBoardType.EnumType m_targetBoard;
        CoreCPUType.EnumType m_targetCpu;
        string m_targetType;

        public DefaultSettingConfigurationItem(string oid, string value, string description)
            : base(oid, value, description) { }

        public CoreBoardType.EnumType TargetBoard { get { return m_targetBoard; } set { m_targetBoard = value; } }

        public CoreCPUType.EnumType TargetCpu { get { return m_targetCpu; } set { m_targetCpu = value; } }

        public string TargetType { get { return m_targetType; } set { m_targetType = value; } }
    }
}
