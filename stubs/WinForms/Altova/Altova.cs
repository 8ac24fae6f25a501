// Stand-in for the Altova XML data-binding runtime used by generated schema types: the base of a
// generated type wraps the XML node it was built from, and a simple type's meta information wraps
// the type entry that the schema's binder holds at the type's index.
using System.Xml;

namespace Altova
{
    public class TypeInfoBinder
    {
        public TypeInfoBinder(Altova.Types.TypeInfo[] types)
        {
            Types = types;
        }

        public Altova.Types.TypeInfo[] Types { get; private set; }
    }
}

namespace Altova.Types
{
    public class TypeInfo
    {
        public TypeInfo(string localName)
        {
            LocalName = localName;
        }

        public string LocalName { get; private set; }
    }
}

namespace Altova.Xml
{
    public class TypeBase
    {
        public TypeBase(XmlNode init)
        {
            Node = init;
        }

        public XmlNode Node { get; private set; }
    }
}

namespace Altova.Xml.Meta
{
    public class SimpleType
    {
        public SimpleType(Altova.Types.TypeInfo typeInfo)
        {
            LocalName = typeInfo.LocalName;
        }

        public string LocalName { get; private set; }
    }
}
