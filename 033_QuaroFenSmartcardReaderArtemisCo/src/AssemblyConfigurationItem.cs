/*
 * Carries an AssemblyInfo reference through a plain get and set property; the constructor passes
 * no OID or value of its own.
 */
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;


namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class AssemblyConfigurationItem : ConfigurationItem
    {
        AssemblyInfo assembly;

        public AssemblyConfigurationItem()
        {
        }

        public AssemblyInfo Assembly
        {
            get { return assembly; }
            set { assembly = value; }
        }
    }
}
