using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.ArtemisManager.Configuration.DataModel
{
    /// <summary>
    /// Represent a matching table element, associating a protocol with a number of datamodels it can use for decoding
    /// Only a subset of all configured datamodel is allowed for each protocol
    /// </summary>
    public class ProtocolEntry
    {
        /// <summary>
        /// This must match the 9-byte length that DataModelEntry.Parse requires.
        /// </summary>
        private const int DATAMODEL_SIZE = 9;

        /// <summary>
        /// Record with all the datamodels this protocol can use
        /// </summary>
        public List<DataModelEntry> DataModels { get; set; }


        /// <summary>
        /// Protocol identified in the entry
        /// </summary>
        public FrameProtocol.EnumType Protocol { get; set; }

        /// <summary>
        /// Constructor for a protocol
        /// </summary>
        public ProtocolEntry()
        {
            DataModels = new List<DataModelEntry>();
        }

        /// <summary>
        /// Defines if a hive code is supported under this protocol
        /// </summary>
        /// <param name="hivecode"></param>
        /// <returns></returns>
        public bool HasDatamodel(uint hivecode, uint CardType = 0)
        {
            // A cardType of 0 asks for an entry whose card type is exactly 0.
            return this.GetDataModelIndex(hivecode, CardType) != -1;
        }

        /// <summary>
        /// Attempts to find the data model index, if present, otherwise returns -1
        /// </summary>
        /// <param name="hivecode"></param>
        /// <returns></returns>
        public int GetDataModelIndex(uint hivecode, uint cardType=0)
        {
            for (int i = 0; i < DataModels.Count; i++)
            {
				// A non-zero card type also matches an entry stored with card type 0, which acts
				// as a wildcard. A zero card type matches only wildcard entries. The first match
				// in list order wins.
				if (cardType > 0)
                {

                    if (DataModels[i].hivecode == hivecode && (DataModels[i].cardType == cardType || DataModels[i].cardType == 0))
                    {
                        return i;
                    }
                }
                else
                {
                    if (DataModels[i].hivecode == hivecode && DataModels[i].cardType == cardType)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Check if a particular icode is part of this protocol. This is different from a value being known, since it implies 
        /// a positive match between the value, the protocol and the card type - as is defined for DESFire.
        /// </summary>
        /// <param name="hivecode"></param>
        /// <param name="CardType"></param>
        /// <returns>True if the datamodel is registered and has the appropriate card type.</returns>
        public bool HasDESFireDatamodel(uint hivecode, uint CardType = 0)
        {
            // This matches an exact card type or a wildcard (card type 0) entry for the same hive
            // code.
            for (int i = 0; i < DataModels.Count; i++)
            {

                    //If exact match, or if it's wildcard and our return is requesting all valid cards
                    if ((DataModels[i].hivecode == hivecode && DataModels[i].cardType == CardType) ||
                    (DataModels[i].hivecode == hivecode && DataModels[i].cardType == 0))
                        return true;

            }

            return false;
        }


        /// <summary>
        /// Built the encoded form for the ASN1.1 messages
        /// </summary>
        public byte[] Encode()
        {
            // A protocol with no data models encodes to nothing, so the reader never receives an
            // empty tuple.
            if (DataModels.Count == 0)
            {
                return new byte[0];
            }

            List<byte> encodedList = new List<byte>();
            // Layout: one tag byte, one count byte, then count × 9 data model bytes. The count is
            // truncated to a byte, so the list should hold no more than 255 entries.
            encodedList.Add((byte)MessageBuilder.GetEnumTag(Protocol));
            encodedList.Add((byte)DataModels.Count);

            DataModels.ForEach(model => encodedList.AddRange(model.Encoded));

            return encodedList.ToArray();
        }


        /// <summary>
        /// Parses the tuples of protocol entries, associating supported protocols and the supported datamodels for each
        /// and of them.
        /// </summary>
        public static List<ProtocolEntry> Parse(byte[] data)
        {
            List<ProtocolEntry> entryDMatrix = new List<ProtocolEntry>();
            // Each tuple is a protocol tag, a count byte, then count × 9 bytes. An empty input
            // gives an empty list.
            for (int pos = 0; pos < data.Length;)
            {
                var tupleentry = new ProtocolEntry();

                //Identify the protocol specified in this string
                tupleentry.Protocol = MessageBuilder.GetEnumFromTag<FrameProtocol.EnumType>(data[pos++]);

                //Determine the number of datamodels supported in this tuple
                int dmcount = data[pos++];

                //Validate available data
                if (data.Length < (pos + dmcount * DATAMODEL_SIZE))
                    throw new Exception("Invalid protocols configuration...");

                //Move over by the size of the datamodels
                for (int dm = 0; dm < dmcount; dm++)
                {
                    byte[] dmBytes = new byte[DATAMODEL_SIZE];
					Array.Copy(data, pos, dmBytes, 0, DATAMODEL_SIZE);
                        
					tupleentry.DataModels.Add(DataModelEntry.Parse(dmBytes));

					pos += DATAMODEL_SIZE;
				}

                entryDMatrix.Add(tupleentry);
            }

            return entryDMatrix;
        }
    }
}
