/*
 * Converts between NodeID.EnumType members, their ASN.1 tag bytes and display names, where a
 * display name is the member name with "ipcNodeId" removed and split at camel-case boundaries.
 */
using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using org.bn.attributes;
using org.bn.attributes.constraint;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.per;
using org.bn.metadata;
using org.bn.types;

using System;
using System.Collections.Generic;
using QuaroFen;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class NodeManager : INodeManager
    {
        public NodeManager()
        {

        }

        public virtual List<NodeID.EnumType> GetAllNodes()
        {
            List<NodeID.EnumType> nodes = new List<NodeID.EnumType>();
            // Enum.GetValues returns members sorted by underlying value, not in declaration order.
            Array names = Enum.GetValues(typeof(NodeID.EnumType));
            for (int i = 0; i < names.Length; i++)
            {
                nodes.Add((NodeID.EnumType)names.GetValue(i));
            }
            return nodes;
        }

        public virtual List<string> GetAllNodeDisplayNames()
        {
            List<string> nodeNames = new List<string>();
            foreach (NodeID.EnumType node in GetAllNodes())
            {
                nodeNames.Add(GetNameFromNode(node));
            }
            return nodeNames;
        }

        public string GetNameFromNode(NodeID.EnumType node)
        {
            return CamelCaseSplit.SplitToName(node.ToString().Replace("ipcNodeId", string.Empty));
        }

        public NodeID.EnumType GetNodeFromName(string nodeName)
        {
            Guard.Against<ArgumentException>(string.IsNullOrEmpty(nodeName), "Node name can not be null or empty.");
            // Reverses GetNameFromNode: spaces are dropped and the prefix is restored, so "Direct
            // Access I2CA" becomes "ipcNodeIdDirectAccessI2CA". Parsing ignores case and throws
            // ArgumentException for an unknown name.
            nodeName = nodeName.Replace(" ", string.Empty);
            if (!nodeName.Contains("ipcNodeId"))
            {
                nodeName = "ipcNodeId" + nodeName;
            }
            return (NodeID.EnumType)Enum.Parse(typeof(NodeID.EnumType), nodeName, true);
        }

        public string GetNameFromByte(byte node)
        {
            // The byte is matched against each member's ASN.1 tag rather than its numeric value,
            // and an unmatched tag throws ArgumentException.
            return GetNameFromNode(MessageBuilder.GetEnumFromTag<NodeID.EnumType>(node));
        }
    }
}
