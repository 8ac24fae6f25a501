using System.Collections.Generic;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Lists the message nodes and converts between nodes, display names and header bytes.
    /// </summary>
    public interface INodeManager
    {
        List<NodeID.EnumType> GetAllNodes();

        List<string> GetAllNodeDisplayNames();

        string GetNameFromNode(NodeID.EnumType node);

        NodeID.EnumType GetNodeFromName(string nodeName);

        string GetNameFromByte(byte node);
    }
}
