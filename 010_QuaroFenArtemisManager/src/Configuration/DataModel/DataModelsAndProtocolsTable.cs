using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.ArtemisManager.Configuration.DataModel
{
    /// <summary>
    /// Represents the table associating protocols and datamodels
    /// </summary>
    public class DataModelsAndProtocolsTable
    {
		/// <summary>
		/// Constructor for this entry
		/// </summary>
		public DataModelsAndProtocolsTable(byte[] encodedTable)
        {
            // The list from Parse is kept as is. Every edit below changes it in place, and Encode
            // writes it back.
            this.table = ProtocolEntry.Parse(encodedTable);
        }

        /// <summary>
        /// Stores the table associating protocols and datamodels
        /// </summary>
        private readonly List<ProtocolEntry> table;

        /// <summary>
        /// Returns the stored DataModel and Protocol matching table.
        /// </summary>
        public List<ProtocolEntry> Table { get { return table; } }

        /// <summary>
        /// Adds the data model to the list of data models supported by a particular protocol.
        /// If the protocol is not present, it is added.
        /// </summary>
        public void AddDataModel(FrameProtocol.EnumType targetProtocol, DataModelEntry dm)
        {
			// If the protocol is missing, GetProtocol creates it and appends it.
			ProtocolEntry targetEntry = GetProtocol(targetProtocol);

			// A USB wildcard entry (card type 0) for this hive code replaces the three specific
			// card-type entries listed below, so the wildcard and the specific entries are never
			// both present.
			if (targetProtocol == FrameProtocol.EnumType.USB && dm.hivecode == Hivecode.ELBETO_PROX_40B_AA1_D && dm.cardType == 0)
			{
				DataModelEntry prox_37Entry = targetEntry.DataModels.FirstOrDefault(x => x.hivecode == Hivecode.ELBETO_PROX_40B_AA1_D && x.cardType == (uint)DataModelCardType.ELBETO_CORPORATE_1000);
				if (prox_37Entry != null)
				{
					targetEntry.DataModels.Remove(prox_37Entry);
				}

				DataModelEntry prox_26Entry = targetEntry.DataModels.FirstOrDefault(x => x.hivecode == Hivecode.ELBETO_PROX_40B_AA1_D && x.cardType == (uint)DataModelCardType.ELBETO_26PROX);
				if (prox_26Entry != null)
				{
					targetEntry.DataModels.Remove(prox_26Entry);
				}

				DataModelEntry prox_39Entry = targetEntry.DataModels.FirstOrDefault(x => x.hivecode == Hivecode.ELBETO_PROX_40B_AA1_D && x.cardType == (uint)DataModelCardType.ELBETO_CORPORATE_1000_48);
				if (prox_39Entry != null)
				{
					targetEntry.DataModels.Remove(prox_39Entry);
				}

				// The wildcard is appended after the specific entries are removed, so it goes to
				// the end of the list.
				targetEntry.DataModels.Add(dm);
			}
			else
			{
				targetEntry.DataModels.Add(dm);
			}
        }


		/// <summary>
		/// Inserts a datamodel in a position prior to some datamodel
		/// </summary>
		/// <returns><c>true</c>, if data model was inserted, <c>false</c> otherwise.</returns>
		public bool InsertDataModel(FrameProtocol.EnumType targetProtocol, DataModelEntry dm, uint insertBefore)
		{
			ProtocolEntry targetEntry = GetProtocol(targetProtocol);
			var index = -1;

			// Look for the datamodel to insert before
			for (int i = 0; i < targetEntry.DataModels.Count; i++)
			{
				// Only the hive code is compared, so the new entry goes before the first entry
				// with that code, whatever its card type.
				if (targetEntry.DataModels[i].hivecode == insertBefore)
				{
					index = i;
					// It was found. Insert datamodel to be added
					targetEntry.DataModels.Insert(index, dm);
					return true;
				}
			}

			//Reference datamodel not found, so add it to the end
			if (index == -1)
			{
				// When the reference is absent, the entry is appended. This overload therefore
				// returns true in every case.
				targetEntry.DataModels.Insert(targetEntry.DataModels.Count, dm);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Inserts a datamodel in a position prior to some datamodel in the list
		/// </summary>
		/// <returns><c>true</c>, if data model was inserted, <c>false</c> otherwise.</returns>
		public bool InsertDataModel(FrameProtocol.EnumType targetProtocol, DataModelEntry dm, List<DataModelEntry> datamodelorderList)
		{
			ProtocolEntry targetEntry = GetProtocol(targetProtocol);
			var index = -1;
			// The reference list is tried in order, and the first reference found in the table
			// decides the position. Earlier references take priority over later ones.
			if (datamodelorderList.Count > 0)
			{
				// Look for the first datamodel of the list to insert before
				for (int j = 0; j < datamodelorderList.Count; j++)
				{
					for (int i = 0; i < targetEntry.DataModels.Count; i++)
					{
						if (targetEntry.DataModels[i].hivecode == datamodelorderList[j].hivecode)
						{
							// maintains additional check for MIFARE Hivecode.
							if (dm.hivecode == Hivecode.MIFARE_CORP && dm.cardType != (uint)DataModelCardType.DESFIRE && datamodelorderList[j].hivecode == Hivecode.MIFARE_CORP)
							{
								// A MIFARE_CORP entry that is not DESFire must line up with the
								// exact card type of the reference. Otherwise it could land before
								// the wrong MIFARE_CORP variant.
								if (targetEntry.DataModels[i].cardType == datamodelorderList[j].cardType)
								{
									// It was found. Insert datamodel to be added
									index = i;
									targetEntry.DataModels.Insert(index, dm);
									return true;
								}
							}
							else
							{
								// It was found. Insert datamodel to be added
								index = i;
								targetEntry.DataModels.Insert(index, dm);
								return true;
							}
						}
					}
				}
			}
			//Reference datamodels not found, so add it to the end
			if (index == -1)
			{
				// As with the other overload, an entry with no reference found is appended, so the
				// result is always true.
				targetEntry.DataModels.Insert(targetEntry.DataModels.Count, dm);
				return true;
			}
			return false;
		}

		public bool InsertDataModelFirst(FrameProtocol.EnumType targetProtocol, DataModelEntry dm)
		{
			ProtocolEntry targetEntry = GetProtocol(targetProtocol);
			// The new entry goes to the front, which gives it first priority in decode order.
			targetEntry.DataModels.Insert(0, dm);
			return true;
		}

		/// <summary>
		/// Removes a protocol from the list of supported protocols if it exists
		/// </summary>
		public void Remove(FrameProtocol.EnumType targetProtocol)
        {
            // USB is a fixed protocol: it cannot be removed, added or inserted by position.
            if (targetProtocol == FrameProtocol.EnumType.USB)
            {
                throw new InvalidOperationException();
            }
            // Only the first tuple for the protocol is removed.
            ProtocolEntry existing = table.FirstOrDefault(p => p.Protocol == targetProtocol);
            if (existing != null)
            {
                table.Remove(existing);
            }
        }

        /// <summary>
        /// Adds a protocol to the list of supported protocols
        /// </summary>
        public ProtocolEntry Add(FrameProtocol.EnumType targetProtocol)
        {
            if (targetProtocol == FrameProtocol.EnumType.USB)
            {
                throw new InvalidOperationException();
            }

            // No check is made for an existing tuple, so calling Add twice creates duplicates.
            ProtocolEntry entry = new ProtocolEntry
            {
                Protocol = targetProtocol
            };

            table.Add(entry);
            return entry;
        }



        /// <summary>
        /// Inserts a protocol at a given position of the list of supported protocols
        /// </summary>
        public ProtocolEntry Insert(int position, FrameProtocol.EnumType targetProtocol)
        {
            if (targetProtocol == FrameProtocol.EnumType.USB)
            {
                throw new InvalidOperationException();
            }

            ProtocolEntry entry = new ProtocolEntry
            {
                Protocol = targetProtocol
            };

            // position must be within 0..Count, or List.Insert throws.
            table.Insert(position, entry);
            return entry;
        }


        /// <summary>
        /// Removes a datamodel from the list supported by a protocol if it exists
        /// </summary>
        public void RemoveDataModel(FrameProtocol.EnumType targetProtocol, DataModelEntry dm)
        {
            //Silently discards removals from non-existing protocols
            ProtocolEntry existing = table.FirstOrDefault(p => p.Protocol == targetProtocol);
            if (existing != null)
            {
                // The match uses DataModelEntry.Equals, so only the hive code and card type need
                // to match. The first match is removed.
                existing.DataModels.Remove(dm);
            }
        }

		/// <summary>
		/// Removes the matching datamodels from the table of a protocol
		/// </summary>
		/// <param name="targetProtocol"></param>
		/// <param name="HivCode"></param>
		/// <param name="cardType"></param>
		public void RemoveDataModel(FrameProtocol.EnumType targetProtocol, uint HivCode, uint cardType = 0x100)
		{
			// This throws if the protocol is absent, unlike the other RemoveDataModel overload.
			List<DataModelEntry> existingDataModels = table.FirstOrDefault(p => p.Protocol == targetProtocol).DataModels;
			// The loop runs backwards so removing an entry does not skip the next one.
			for (int i = existingDataModels.Count - 1; i >= 0; i--)
			{
				// The default 0x100 lies outside any byte card type, so it means "remove every
				// entry with this hive code".
				if (cardType < 0x100)
				{
					if (existingDataModels[i].hivecode == HivCode && existingDataModels[i].cardType == cardType)
						existingDataModels.Remove(existingDataModels[i]);
					//Handle Desfire which is removed as a set of datamodels and not individually
					else if (existingDataModels[i].hivecode == HivCode && existingDataModels[i].cardType == 0)
					{
						// Removing one card type from a USB MIFARE_CORP wildcard splits it: the
						// wildcard is dropped and the remaining card types are reinserted as
						// separate entries.
						if (targetProtocol == FrameProtocol.EnumType.USB && HivCode == Hivecode.MIFARE_CORP)
						{
							existingDataModels.Remove(existingDataModels[i]);

							if (cardType == (uint)DataModelCardType.MIFARE)
							{
								// Each reinserted entry is placed before the first existing
								// reference in its list, and the lists shrink as the entries get
								// later. This keeps the split entries in the order they are
								// inserted here.
								InsertDataModel(
									targetProtocol,
									new DataModelEntry(HivCode, cardType: (uint)DataModelCardType.ILLEGAL),
									new List<DataModelEntry>
									{
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.MIFARE_PLUS_S),
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.DESFIRE),
										new DataModelEntry(Hivecode.MIFARE_32B_S, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_32B_A, cardType: (uint)DataModelCardType.ILLEGAL),
										new DataModelEntry(Hivecode.ELBETO_PROX_40B_AA1_D, cardType: (uint)DataModelCardType.MIFARE),
									}
								);

								InsertDataModel(
									targetProtocol,
									new DataModelEntry(HivCode, cardType: (uint)DataModelCardType.MIFARE_PLUS_S),
									new List<DataModelEntry>
									{
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.DESFIRE),
										new DataModelEntry(Hivecode.MIFARE_32B_S, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_32B_A, cardType: (uint)DataModelCardType.ILLEGAL),
										new DataModelEntry(Hivecode.ELBETO_PROX_40B_AA1_D, cardType: (uint)DataModelCardType.MIFARE),
									}
								);

								InsertDataModel(
									targetProtocol,
									new DataModelEntry(HivCode, cardType: (uint)DataModelCardType.DESFIRE),
									new List<DataModelEntry>
									{
										new DataModelEntry(Hivecode.MIFARE_32B_S, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_32B_A, cardType: (uint)DataModelCardType.ILLEGAL),
										new DataModelEntry(Hivecode.ELBETO_PROX_40B_AA1_D, cardType: (uint)DataModelCardType.MIFARE),
									}
								);
							}
							else if (cardType == (uint)DataModelCardType.DESFIRE || cardType == (uint)DataModelCardType.MIFARE_PLUS_S)
							{
								// This branch covers removing DESFire or MIFARE_PLUS_S. The
								// entries reinserted here are ILLEGAL and MIFARE card
								// types, each placed ahead of the remaining references.
								InsertDataModel(
									targetProtocol,
									new DataModelEntry(HivCode, cardType: (uint)DataModelCardType.ILLEGAL),
									new List<DataModelEntry>
									{
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.MIFARE_PLUS_S),
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.DESFIRE),
										new DataModelEntry(Hivecode.MIFARE_32B_S, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_32B_A, cardType: (uint)DataModelCardType.ILLEGAL),
										new DataModelEntry(Hivecode.ELBETO_PROX_40B_AA1_D, cardType: (uint)DataModelCardType.MIFARE),
									}
								);

								InsertDataModel(
									targetProtocol,
									new DataModelEntry(HivCode, cardType: (uint)DataModelCardType.MIFARE),
									new List<DataModelEntry>
									{
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.MIFARE_PLUS_S),
										new DataModelEntry(Hivecode.MIFARE_CORP, cardType: (uint)DataModelCardType.DESFIRE),
										new DataModelEntry(Hivecode.MIFARE_32B_S, cardType: (uint)DataModelCardType.MIFARE),
										new DataModelEntry(Hivecode.MIFARE_32B_A, cardType: (uint)DataModelCardType.ILLEGAL),
										new DataModelEntry(Hivecode.ELBETO_PROX_40B_AA1_D, cardType: (uint)DataModelCardType.MIFARE),
									}
								);
							}
						}
						else if (targetProtocol == FrameProtocol.EnumType.iso15693 && HivCode == Hivecode.SRX04_1_UID)
						{
							// An ISO15693 wildcard for this hive code is dropped without being
							// replaced.
							existingDataModels.Remove(existingDataModels[i]);
						}
					}
				}
				else if (existingDataModels[i].hivecode == HivCode)
				{
					existingDataModels.Remove(existingDataModels[i]);
				}
			}
		}

		/// <summary>
		/// Encodes the table in ASN1 format 
		/// </summary>
		/// <returns>The encoded table.</returns>
		public byte[] Encode()
        {
            List<byte> encodedList = new List<byte>();

            foreach (var protocol in this.table)
            {
                // Protocols with no data models are skipped, so an empty tuple made by GetProtocol
                // does not reach the encoded table.
                if (protocol.DataModels.Any())
                {
                    encodedList.Add((byte)MessageBuilder.GetEnumTag(protocol.Protocol));
                    encodedList.Add((byte)protocol.DataModels.Count);

                    foreach (var dmentry in protocol.DataModels)
                    {
                        encodedList.AddRange(dmentry.Encoded);
                    }
                }
            }

            return encodedList.ToArray();
        }

        public string EncodeString()
        {
            // This is the hex form of Encode, and it can be parsed again by the constructor after
            // hex decoding.
            return Util.ByteArrayToHexString(this.Encode());
        }

        /// <summary>
        /// Retrieves the protocol tuple if it exists, or creates a new one otherwise
        /// </summary>
        private ProtocolEntry GetProtocol(FrameProtocol.EnumType targetProtocol)
        {
            // Every DataModel method that adds or inserts entries relies on this to create a
            // missing protocol, and it appends that protocol at the end of the table.
            ProtocolEntry target = table.FirstOrDefault(p => p.Protocol == targetProtocol);

            if (target == null)
            {
                target = new ProtocolEntry { Protocol = targetProtocol };
                table.Add(target);
            }

            return target;
        }

        internal void UpdateDataModel(FrameProtocol.EnumType targetProtocol, uint Hivecode, uint delay)
        {
            // This throws if the protocol is absent. It updates every entry with the hive code,
            // whatever its card type.
            List<DataModelEntry> dataModelEntry = table.FirstOrDefault(p => p.Protocol == targetProtocol).DataModels;
            for (int i = 0; i < dataModelEntry.Count; i++)
            {
                if (dataModelEntry[i].hivecode == Hivecode)
                {
                    if (dataModelEntry[i].delay != delay)
                    {
                        dataModelEntry[i].delay = delay;
                    }
                }
            }
        }
    }
}
