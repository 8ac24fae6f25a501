using System.Collections.Generic;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Reads the assemblies of a dedicated assemblies file (the Assemblies/assembly nodes that
    /// XmlAssemblyReader reads) in the order the file lists them.
    /// </summary>
    public class AssemblyConfigReader
    {
        public IEnumerable<AssemblyInfo> Parse(string assemblyFile)
        {
            var assemblies = new List<AssemblyInfo>();

            foreach (AssemblyConfigurationItem item in new XmlAssemblyReader().Read(assemblyFile))
                assemblies.Add(item.Assembly);

            return assemblies;
        }
    }
}
