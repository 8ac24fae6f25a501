/*
 * Restricts a NodeManager to a fixed list of six node ids set in the constructor, and reports
 * those ids, or their display names from GetNameFromNode, in that order.
 */
using System.Collections.Generic;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class ExpansionModuleNodeManager : NodeManager
    {
        private List<NodeID.EnumType> nodesOnExpansion;

        public ExpansionModuleNodeManager()
        {
            nodesOnExpansion = new List<NodeID.EnumType>();
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdBioMetricInterface);
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdMagStripeInterface);
            // The null node id is listed too, so it appears among the display names.
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdNull);
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdPrimaryContactInterface);
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdSideCarModule);
            nodesOnExpansion.Add(NodeID.EnumType.ipcNodeIdTempSensorInterface);
        }

        /// <summary>
        /// Names follow the list order, one per node.
        /// </summary>
        public override List<string> GetAllNodeDisplayNames()
        {
            var list = new List<string>();
            foreach (var item in nodesOnExpansion)
            {
                list.Add(GetNameFromNode(item));
            }

            return list;
        }

        public override List<NodeID.EnumType> GetAllNodes()
        {
            // Returns the internal list itself, so changes made by a caller alter what both
            // methods report.
            return nodesOnExpansion;
        }
    }
}
