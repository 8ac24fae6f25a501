/*
 * Builds the reader configuration items for a mobile-access feature, centred on the
 * data-models-versus-protocols table held at OID 030107015F, and reads that table back from a
 * reader. Settings come from code or from a ConfigurationItemInfo whose JSON properties hold the
 * flags and per-protocol ConfigurationItems, and ToConfigurationTemplateItemInfo writes them back
 * out. On the write path, GetReaderConfigurationItems takes the table the reader reported (or a
 * built-in default), edits it by core board revision and these settings, and encodes it as one
 * item. The two DESFire sub-configurations add their items when the SAM firmware version is at
 * least SIGNO_SP2_VERSION. On the read path, OIDsToRead lists the OIDs with the table first, and
 * the overload taking current OID values decodes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Core;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Plugin.AppInsights.Abstractions;

using CoreBoardRevType = QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType;
using ProtocolType = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class ELBETOMobileAccessConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Holds the table item decoded by the read overload; once it is set, that overload returns
        /// an empty list, so each instance decodes only once.
        /// </summary>
        private IReaderConfigurationItem cfgItem;
		/// <summary>
		/// Every build method and OIDsToRead delegate to these two sub-configurations; only the
		/// parameterless and ConfigurationItemInfo constructors create them.
		/// </summary>
		private readonly DESFireSIOConfiguration _dESFireSIOConfiguration;
		private readonly DESFireProximityCheckConfiguration _dESFireProximityCheckConfiguration;
		public DESFireSIOConfiguration desfireSIOConfiguration { get { return _dESFireSIOConfiguration; } }
		public DESFireProximityCheckConfiguration desfireProximityCheckConfiguration { get { return _dESFireProximityCheckConfiguration; } }

		/// <summary>
		/// The table's OID, used both as the first OID to read and as the OID of the written table
		/// item.
		/// </summary>
		private const string DATAMODELS_VS_PROTOCOL_TABLE_OID_R8 = "030107015F";
        /// <summary>
        /// Encoded default tables in hex: the first is used when the reader reported no table and
        /// for board revision Val6, the second for any other revision or a null board info.
        /// </summary>
        private const string DATAMODELS_VS_PROTOCOL_TABLE_OID_SEEXPRESS_R9_VALUE = "15024C87F761000007070885B392BC0000070708020A0000000100000004030000000000000004030000000200000004030000001500000004034C87F761000007070885B392BC00000707080000000A000000040887554C40000207020887554C40000207060887554C400002070108";
        private const string DATAMODELS_VS_PROTOCOL_TABLE_OID_SE_R8_VALUE = "15024C87F761000007070885B392BC000007070802070000000100000004030000000000000004030000000200000004030000001500000004034C87F761000007070885B392BC00000707080000000A0000000408";
        /// <summary>
        /// Values that OverwriteBuildReaderConfigurationItemList writes to OIDs 0301070140 and
        /// 030107017C when the reader's table has no matching DESFire data model on iso14443A.
        /// </summary>
        private const string DESFIRE_EV3__DEFAULT_OID_VALUE = "53494FD3494FD27600008501000000000000000000000701040F020000F484E3";
        private const string DESFIRE_PROXIMITYCHECK_DEFAULT_OID_VALUE = "00000001";

		/// <summary>
		/// Two-byte value written as hex to OID 030107020F00 each time the DESFire items are built
		/// in full.
		/// </summary>
		public static readonly byte[] DESFIRE_SIO_FILE_SETTINGS_OID_VALUE = { 0x00, 0xff};

        /// <summary>
        /// Deserialized settings; the read overload stores the decoded table into
        /// Props.dataModelsAndProtocolsTable, so Props must exist before it runs; only the
        /// parameterless and ConfigurationItemInfo constructors create it.
        /// </summary>
        public ELBETOMobileAccessConfiguration.Properties Props { get; private set; }
        /// <summary>
        /// The last table built by GetReaderConfigurationItems; ToConfigurationTemplateItemInfo
        /// copies it into Properties, where it is not serialized.
        /// </summary>
        public DataModelsAndProtocolsTable dataModelsAndProtocolsTable { get; set; }
        public bool iCLASSKeySetVersion { get; set; }
        public bool IsBLEEnabled { get; set; }
        public bool IsMifareDesfireEnabled { get; set; }
        public Priority Priority { get; set; }
        /// <summary>
        /// Only matters for board revision Val8, where Express takes the same editing path as Val6
        /// and Val7 and any other value applies the ConfigurationItems selections.
        /// </summary>
        public SignoType SignoReaderType { get; set; }
		/// <summary>
		/// Per-protocol, per-hivecode selections that drive UpdateDataModelProtocolValues and
		/// RequiredAssemblies; both enumerate it without a null check.
		/// </summary>
		public List<ConfigurationItem> ConfigurationItems { get; set; }

        /// <summary>
        /// The mobile-access key references the reader holds; null when none were read.
        /// </summary>
        public List<CustomerReference> KeyReferences { get; set; }

		/// <summary>
		/// Chains to the bool constructor for the key-set flag and Normal reader type, then creates
		/// the collections, Props and both sub-configurations; IsBLEEnabled stays false.
		/// </summary>
		public ELBETOMobileAccessConfiguration() : this(true)
        {
            iCLASSKeySetVersion = true;
			ConfigurationItems = new List<ConfigurationItem>();
            Props = new Properties();
			this._dESFireSIOConfiguration = new DESFireSIOConfiguration();
			this._dESFireProximityCheckConfiguration = new DESFireProximityCheckConfiguration();
        }

        /// <summary>
        /// Sets only the key-set flag and the Normal reader type; the parameterless constructor
        /// builds on it and creates everything else.
        /// </summary>
        public ELBETOMobileAccessConfiguration(bool isBleEnabled)
        {
            iCLASSKeySetVersion = true;
            SignoReaderType = SignoType.Normal;
        }

        /// <summary>
        /// Chains to the parameterless constructor so every member is created before the BLE flag
        /// and key references are stored.
        /// </summary>
        public ELBETOMobileAccessConfiguration(bool isBleEnabled, List<CustomerReference> keyReferences) : this()
        {
            IsBLEEnabled = isBleEnabled;
            KeyReferences = keyReferences;
        }

		/// <summary>
		/// Restores a saved template: Newtonsoft's ToObject maps the JSON onto Properties, the
		/// flags are copied, and each sub-configuration is created with its own enabled flag.
		/// </summary>
		public ELBETOMobileAccessConfiguration(ConfigurationItemInfo itemInfo)
		{
			// Config ELBETOMobileAccess
			var properties = itemInfo.Properties.ToObject<ELBETOMobileAccessConfiguration.Properties>();
			IsBLEEnabled = properties.IsBLEEnabled;
			iCLASSKeySetVersion = properties.iCLASSKeySetVersion;
			IsMifareDesfireEnabled = properties.IsMifareDesfireEnabled;
			Priority = properties.Priority;
			SignoReaderType = properties.SignoReaderType;
			Props = properties;

			// A template without ConfigurationItems gets an empty list, because later loops and
			// Any calls enumerate it directly.
			if (properties.ConfigurationItems == null)
			{
				ConfigurationItems = new List<ConfigurationItem>();
			}
			else
			{
				ConfigurationItems = properties.ConfigurationItems;
			}

			_dESFireSIOConfiguration = new DESFireSIOConfiguration(properties.IsDESFireEV3Enabled);
			_dESFireProximityCheckConfiguration = new DESFireProximityCheckConfiguration(properties.IsDESFireProximityCheckEnabled);
		}

        /// <summary>
        /// SE-Express only supports the setting of OID 030107015F
        /// </summary>
        public bool SkipReading { get { return true; } }

        /// <summary>
        /// Builds DataModelsAndProtocolTable from 030107015F OID.
        /// </summary>
        /// <returns></returns>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
			// Expects currentOidValues in OIDsToRead order, so index 0 is taken as the table; the
			// remaining values are split by exact OID and handed to the sub-configurations.
			List<IReaderConfigurationItem> configurationItems = new List<IReaderConfigurationItem>();

			// Null or empty input, or a second call on the same instance, returns an empty list.
			if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                // Any exception while parsing is caught, and the list is returned holding whatever
                // was added before the failure.
                try
                {
                    Props.dataModelsAndProtocolsTable = new DataModelsAndProtocolsTable(Util.HexStringToByteArray(currentOidValues[0].Value));
					// Stores the raw bytes on readerInfo so that later
					// GetDataModelsAndProtocolsTable and isDesfireSIOEnabled calls parse the table
					// the reader reported.
					readerInfo.DataModelVsProtocolTable_R8 = Util.HexStringToByteArray(currentOidValues[0].Value);
                    // This item's value is the re-encoded table as a binary string, while the
                    // write path uses EncodeString.
                    cfgItem = new GenericConfigurationItem(DATAMODELS_VS_PROTOCOL_TABLE_OID_R8, Util.ByteArrayToBinaryString(Props.dataModelsAndProtocolsTable.Encode()), "");
					configurationItems.Add(cfgItem);
					// The DESFire OIDs are only decoded when the reader returned more than the
					// table value.
					if (currentOidValues.Count > 1)
                    {
						// FindAll keeps exact OID matches only; a missing OID gives the
						// sub-configuration an empty list.
						configurationItems.AddRange(_dESFireSIOConfiguration.BuildReaderConfigurationItemList(readerInfo, currentOidValues.FindAll(o => o.OID == "0301070140"), overwrite));
						configurationItems.AddRange(_dESFireProximityCheckConfiguration.BuildReaderConfigurationItemList(readerInfo, currentOidValues.FindAll(o => o.OID == "030107017C"), overwrite));
					}

                }
                catch (Exception)
                {
                }
            }

			return configurationItems;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
			// Puts the edited table item first; for new enough SAM firmware it then adds SIO
			// items, proximity-check items and the file-settings item, in that order. CompareTo at
			// zero means an equal version also qualifies.
			List<IReaderConfigurationItem> configurationItems = GetReaderConfigurationItems(readerInfo);

			if (readerInfo.FirmwareInfo.Sam.Version.CompareTo(Versions.SIGNO_SP2_VERSION) >= 0)
			{
				List<IReaderConfigurationItem> desconfigurationItems = _dESFireSIOConfiguration.BuildReaderConfigurationItemList(readerInfo);
				configurationItems.AddRange(desconfigurationItems);

				List<IReaderConfigurationItem> poscconfigurationItems = _dESFireProximityCheckConfiguration.BuildReaderConfigurationItemList(readerInfo);
				configurationItems.AddRange(poscconfigurationItems);

				// Written whenever the DESFire items above are added, with the two-byte constant
				// converted to a hex string.
				GenericConfigurationItem objDettingGenericConfigurationItem = new GenericConfigurationItem("030107020F00", Util.ByteArrayToHexString(DESFIRE_SIO_FILE_SETTINGS_OID_VALUE), "");
				configurationItems.Add(objDettingGenericConfigurationItem);
			}

			return configurationItems;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // Same table item as BuildReaderConfigurationItemList; for new enough firmware, the
            // DESFire items depend on whether the reader's table already has a DESFire data model.
            List<IReaderConfigurationItem> configurationItems = GetReaderConfigurationItems(readerInfo);

			if (readerInfo.FirmwareInfo.Sam.Version.CompareTo(Versions.SIGNO_SP2_VERSION) >= 0)
			{
				// The check parses the table again from readerInfo, so it sees what the reader
				// reported and not the edits just made.
				if (isDesfireSIOEnabled(readerInfo))
				{
					List<IReaderConfigurationItem> desconfigurationItems = _dESFireSIOConfiguration.BuildReaderConfigurationItemList(readerInfo);
					configurationItems.AddRange(desconfigurationItems);

                    List<IReaderConfigurationItem> poscconfigurationItems = _dESFireProximityCheckConfiguration.BuildReaderConfigurationItemList(readerInfo);
                    configurationItems.AddRange(poscconfigurationItems);

					GenericConfigurationItem objDettingGenericConfigurationItem = new GenericConfigurationItem("030107020F00", Util.ByteArrayToHexString(DESFIRE_SIO_FILE_SETTINGS_OID_VALUE), "");
					configurationItems.Add(objDettingGenericConfigurationItem);

				}
				else
				{
					//Set default SIO values to overwrite 
					IReaderConfigurationItem DESoidValue = new GenericConfigurationItem("0301070140", DESFIRE_EV3__DEFAULT_OID_VALUE, "");
					// Without a DESFire data model, both OIDs get the fixed defaults and no
					// file-settings item is added.
					IReaderConfigurationItem DESposIDW = new GenericConfigurationItem("030107017C", DESFIRE_PROXIMITYCHECK_DEFAULT_OID_VALUE, "");

					configurationItems.AddRange(new List<IReaderConfigurationItem>() { DESoidValue, DESposIDW });

				}

			}

            return configurationItems;
        }

		/// <summary>
		/// True only when an iso14443A entry exists and HasDESFireDatamodel matches hivecode
		/// 1283979105 with a second argument of 1 or 0; a table without iso14443A gives false.
		/// </summary>
		private bool isDesfireSIOEnabled(ReaderInfo readerInfo)
		{
			DataModelsAndProtocolsTable objDataModelsAndProtocolsTable = GetDataModelsAndProtocolsTable(readerInfo);

			ProtocolEntry objProtocolEntry = GetProtocolEntry(objDataModelsAndProtocolsTable, ProtocolType.iso14443A);

			return objProtocolEntry != null && (objProtocolEntry.HasDESFireDatamodel(1283979105, 1) || objProtocolEntry.HasDESFireDatamodel(1283979105, 0));
		}

		/// <summary>
		/// Central edit of the table. Board revisions Val1 to Val5, and Val8 when not Express,
		/// apply the ConfigurationItems selections. Val6, Val7 and Val8 Express only set the CSN
		/// entries and the priority of hivecode 1283979105. Any other revision leaves the table
		/// unchanged but still encodes it.
		/// </summary>
		private List<IReaderConfigurationItem> GetReaderConfigurationItems(ReaderInfo readerInfo)
        {
            List<IReaderConfigurationItem> configurationItems = new List<IReaderConfigurationItem>();

			var dataModelsAndProtocolsTable = GetDataModelsAndProtocolsTable(readerInfo);

            // Looked up once before the switch; only the Val6, Val7 and Val8 Express branches use
            // it.
            ProtocolEntry iso14443AProtocolEntry = GetProtocolEntry(dataModelsAndProtocolsTable, ProtocolType.iso14443A);

            switch (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value)
            {
				case CoreBoardRevType.Val1:
				case CoreBoardRevType.Val2:
				case CoreBoardRevType.Val3:
				case CoreBoardRevType.Val4:
				case CoreBoardRevType.Val5:
					UpdateDataModelProtocolValues(dataModelsAndProtocolsTable);
					break;
				case CoreBoardRevType.Val6:
                case CoreBoardRevType.Val7:
                    UpdateMifareDesfire(iso14443AProtocolEntry, dataModelsAndProtocolsTable);
					UpdateSeosSecureObject(iso14443AProtocolEntry, dataModelsAndProtocolsTable);
					break;
				case CoreBoardRevType.Val8:
					if (SignoReaderType == SignoType.Express)
					{
						UpdateMifareDesfire(iso14443AProtocolEntry, dataModelsAndProtocolsTable);
						UpdateSeosSecureObject(iso14443AProtocolEntry, dataModelsAndProtocolsTable);
					}
					else
					{

						UpdateDataModelProtocolValues(dataModelsAndProtocolsTable);
					}
					break;
			}

			// Kept so ToConfigurationTemplateItemInfo can copy the most recently built table.
			this.dataModelsAndProtocolsTable = dataModelsAndProtocolsTable;

            // The whole edited table goes out as a single item under the table OID.
            configurationItems.Add(new GenericConfigurationItem(DATAMODELS_VS_PROTOCOL_TABLE_OID_R8, dataModelsAndProtocolsTable.EncodeString(), ""));

            return configurationItems;
        }

		/// <summary>
		/// For each ConfigurationItem it finds or adds the protocol entry, strips certain
		/// hivecodes, then inserts or removes the item's own entry. Example: a selected iso14443A
		/// item with HiveCode 2270514240 and CardType 1 removes any (2270514240, 1) entry, then
		/// inserts (2270514240, 0, 7, 1, 8) with companions of card types 6 and 2.
		/// </summary>
		private void UpdateDataModelProtocolValues(DataModelsAndProtocolsTable dataModelsAndProtocolsTable)
		{
			// An empty list leaves the table exactly as read.
			if (ConfigurationItems.Count > 0)
			{
				foreach (ConfigurationItem objectData in ConfigurationItems)
				{
					ProtocolEntry objProtocolEntry = GetProtocolEntry(dataModelsAndProtocolsTable, objectData.DataModelProtocol);

					if (objProtocolEntry == null)
					{
						// A protocol missing from the table is added so the selection can be
						// applied to it.
						objProtocolEntry = dataModelsAndProtocolsTable.Add(objectData.DataModelProtocol);
					}

					//Remove old values
					if (objProtocolEntry != null)
					{
						// Strips, per protocol: on iso15693 every 2270514240 entry, on ISO14443_B
						// only the 2270514240 entry with cardType 0, and on iso14443A every
						// 4054970180 entry, before the item's own entry is applied.
						for (Int32 intIndex = 0; intIndex < objProtocolEntry.DataModels.Count; intIndex++)
						{
							if ((objProtocolEntry.Protocol == ProtocolType.iso15693 && objProtocolEntry.DataModels[intIndex].hivecode == 2270514240)
                                   || (objProtocolEntry.Protocol == ProtocolType.ISO14443_B && objProtocolEntry.DataModels[intIndex].hivecode == 2270514240 && objProtocolEntry.DataModels[intIndex].cardType == 0)
                                   || (objProtocolEntry.Protocol == ProtocolType.iso14443A && objProtocolEntry.DataModels[intIndex].hivecode == 4054970180))
							{
								dataModelsAndProtocolsTable.RemoveDataModel(objProtocolEntry.Protocol, objProtocolEntry.DataModels[intIndex].hivecode, objProtocolEntry.DataModels[intIndex].cardType);
							}
						}
					}

					// Selected items replace their own entry; unselected ones only remove it.
					if (objectData.Selected)
					{
						if (objProtocolEntry != null)
						{
							// Built per protocol and hivecode, then passed to InsertDataModel with
							// the item's new entry, after the old entry with the same protocol,
							// hivecode and card type is removed. Protocols not in the switch pass
							// an empty list.
							List<DataModelEntry> seosSecureObjectDataModelEntries = new List<DataModelEntry>();

							switch (objProtocolEntry.Protocol)
							{
								case ProtocolType.iso14443A:
									// Hivecode 1476770464 gets all eight entries; the branches
									// below pass shorter tails of that list.
									if (objectData.HiveCode == 1476770464)
									{
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2808669720, 0, 7, 7, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 7, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 1, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 6, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 2, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(3098945879, 0, 7, 1, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
									}
									else if (objectData.HiveCode == 1283979105)
									{
										// For hivecode 1283979105 each card type drops the head of
										// the previous list: type 7 gives six entries, type 1
										// five, type 6 four, and any other type three.
										if (objectData.CardType == 7)
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 1, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 6, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 2, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(3098945879, 0, 7, 1, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
										}
										else if (objectData.CardType == 1)
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 6, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 2, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(3098945879, 0, 7, 1, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
										}
										else if (objectData.CardType == 6)
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(1283979105, 0, 7, 2, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(3098945879, 0, 7, 1, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
										}
										else
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(3098945879, 0, 7, 1, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
										}
									}
									else if (objectData.HiveCode == 3098945879)
									{
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 1, 8));
									}
									else if (objectData.HiveCode == 2270514240)
									{
										// Card type 1 gives two entries, type 6 gives one, and any
										// other card type an empty list.
										if (objectData.CardType == 1)
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 6, 8));
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 2, 8));
										}
										else if (objectData.CardType == 6)
										{
											seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 2, 8));
										}
									}

									break;
								// On iso15693, 1283979105 gets two entries and 1673300735 gets
								// one; other hivecodes get none.
								case ProtocolType.iso15693:
									if (objectData.HiveCode == 1283979105)
									{
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(1673300735, 0, 7, 3, 8));
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 3, 8));
									}
									else if (objectData.HiveCode == 1673300735)
									{
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2270514240, 0, 7, 3, 8));
									}
									break;
								// On ble, only hivecode 1283979105 gets an entry.
								case ProtocolType.ble:
									if (objectData.HiveCode == 1283979105)
									{
										seosSecureObjectDataModelEntries.Add(new DataModelEntry(2243138236, 0, 7, 7, 8));
									}
									break;
							}

							//Remove DataModelEntry with the same values
							dataModelsAndProtocolsTable.RemoveDataModel(objectData.DataModelProtocol, objectData.HiveCode, objectData.CardType);

							//Insert DataModelEntry with new values
							dataModelsAndProtocolsTable.InsertDataModel(objectData.DataModelProtocol, new DataModelEntry(objectData.HiveCode, 0, 7, objectData.CardType, 8), seosSecureObjectDataModelEntries);

						}

					}
					else
					{
						// Removes the exact protocol, hivecode and card type; a missing entry
						// leaves the table as it is.
						dataModelsAndProtocolsTable.RemoveDataModel(objectData.DataModelProtocol, objectData.HiveCode, objectData.CardType);
					}
				}
			}

		}

		/// <summary>
		/// When enabled, it adds the three CSN entries if no 2270514240 model with argument 0
		/// exists, and otherwise updates their priority; when disabled, it removes them.
		/// </summary>
		private void UpdateMifareDesfire(ProtocolEntry iso14443AProtocolEntry, DataModelsAndProtocolsTable dataModelsAndProtocolsTableValue)
        {
            if (IsMifareDesfireEnabled)
            {
                if (!iso14443AProtocolEntry.HasDatamodel(2270514240, 0))
                {
                    AddCSNDataModel(dataModelsAndProtocolsTableValue, Priority);
                }
				else
				{
					UpdateCSNDataModel(dataModelsAndProtocolsTableValue, Priority);
				}
            }
            else
            {
                RemoveCSNDataModel(dataModelsAndProtocolsTableValue);
            }

		}

		/// <summary>
		/// Priority is 1280 under UIDPriority and 0 otherwise, the opposite of the CSN entries.
		/// Example: UIDPriority gives 1283979105 priority 1280 and the CSN entries 0.
		/// </summary>
		private void UpdateSeosSecureObject(ProtocolEntry iso14443AProtocolEntry, DataModelsAndProtocolsTable dataModelsAndProtocolsTableValue)
		{
			dataModelsAndProtocolsTableValue.UpdateDataModel(ProtocolType.iso14443A, 1283979105, (uint)(Priority == Priority.UIDPriority ? 1280 : 0));
		}

        /// <summary>
        /// Inserts the CSN datamodel entries into <paramref name="dataModelsAndProtocolsTableValue"/>.
        /// </summary>
        /// <param name="dataModelsAndProtocolsTableValue">DataModelsAndProtocolsTable value to add the data model entries.</param>
        /// <param name="priority">Used to set the priority of the CSN dataModel entries.</param>
        private void AddCSNDataModel(DataModelsAndProtocolsTable dataModelsAndProtocolsTableValue, Priority priority)
        {
            // SeosPriority maps to 1280 and any other priority to 0; the three entries differ only
            // in card type: 2, 6, then 1.
            uint mifareDesfirePriority = (uint)(priority == Priority.SeosPriority ? 1280 : 0);
            dataModelsAndProtocolsTableValue.AddDataModel(ProtocolType.iso14443A, new DataModelEntry(2270514240, mifareDesfirePriority, 7, 2, 8));
			dataModelsAndProtocolsTableValue.AddDataModel(ProtocolType.iso14443A, new DataModelEntry(2270514240, mifareDesfirePriority, 7, 6, 8));
			dataModelsAndProtocolsTableValue.AddDataModel(ProtocolType.iso14443A, new DataModelEntry(2270514240, mifareDesfirePriority, 7, 1, 8));
        }

        /// <summary>
        /// Removes the CSN datamodel entries from <paramref name="dataModelsAndProtocolsTableValue"/>.
        /// </summary>
        /// <param name="dataModelsAndProtocolsTableValue">DataModelsAndProtocolsTable value to remove the data model entries from.</param>
        private void RemoveCSNDataModel(DataModelsAndProtocolsTable dataModelsAndProtocolsTableValue)
        {
			// Removes hivecode 2270514240 from iso14443A with card type 256, the value passed here
			// as it stands.
			dataModelsAndProtocolsTableValue.RemoveDataModel(ProtocolType.iso14443A, 2270514240, 256);
        }

		/// <summary>
		/// Updates the CSN datamodel entries in <paramref name="dataModelsAndProtocolsTableValue"/>.
		/// </summary>
		/// <param name="dataModelsAndProtocolsTableValue">DataModelsAndProtocolsTable value to update the data model entries.</param>
		private void UpdateCSNDataModel(DataModelsAndProtocolsTable dataModelsAndProtocolsTableValue, Priority priority)
		{
			// Uses the same mapping as AddCSNDataModel, so a priority change gives the same result
			// whether the entries were just added or already existed.
			uint mifareDesfirePriority = (uint)(priority == Priority.SeosPriority ? 1280 : 0);
			dataModelsAndProtocolsTableValue.UpdateDataModel(ProtocolType.iso14443A, 2270514240, mifareDesfirePriority);
		}

		/// <summary>
		/// Uses the bytes the reader reported when present; otherwise it uses the first default
		/// table, whatever the board revision.
		/// </summary>
		public DataModelsAndProtocolsTable GetDataModelsAndProtocolsTable(ReaderInfo readerInfo)
		{
			if (readerInfo.DataModelVsProtocolTable_R8 == null)
			{
				return new DataModelsAndProtocolsTable(Util.HexStringToByteArray(DATAMODELS_VS_PROTOCOL_TABLE_OID_SEEXPRESS_R9_VALUE));
			}
			else
			{
				return new DataModelsAndProtocolsTable(readerInfo.DataModelVsProtocolTable_R8);
			}
		}

        /// <summary>
        /// Board revision Val6 gets the first default table; every other revision, and a null board
        /// info, gets the second.
        /// </summary>
        public DataModelsAndProtocolsTable GetDefaultDataModelsAndProtocolsTable(Asn1.Messaging.Artemis.CoreBoardInfo coreBoardInfo)
        {
            if (coreBoardInfo != null)
            {
                if (coreBoardInfo.BoardRev.Value == CoreBoardRevType.Val6)
                {
                    return new DataModelsAndProtocolsTable(Util.HexStringToByteArray(DATAMODELS_VS_PROTOCOL_TABLE_OID_SEEXPRESS_R9_VALUE));
                }
                else
                {
                    return new DataModelsAndProtocolsTable(Util.HexStringToByteArray(DATAMODELS_VS_PROTOCOL_TABLE_OID_SE_R8_VALUE));
                }
            }
            else
            {
                return new DataModelsAndProtocolsTable(Util.HexStringToByteArray(DATAMODELS_VS_PROTOCOL_TABLE_OID_SE_R8_VALUE));
            }
        }

        /// <summary>
        /// Returns the first entry with this hivecode whose card type equals Cardtype or is 0, so
        /// order matters. Example: entries (H, 6) then (H, 0) with Cardtype 1 return (H, 0).
        /// Returns null when nothing matches.
        /// </summary>
        public DataModelEntry GetDataModel(ProtocolEntry entry, uint hivecode, uint Cardtype)
        {
            for (int i = 0; i < entry.DataModels.Count; i++)
            {
                if (entry.DataModels[i].hivecode == hivecode)
                {
                    if (entry.DataModels[i].cardType == Cardtype || entry.DataModels[i].cardType == 0)
                    {
                        return entry.DataModels[i];
                    }
                }
            }

            return null;
        }

        public ProtocolEntry GetProtocolEntry(DataModelsAndProtocolsTable dataModel, ProtocolType protocolType)
        {
            // List.Find returns the first entry with this protocol, or null when the table has
            // none.
            return dataModel.Table.Find(pe => pe.Protocol == protocolType);
        }

		/// <summary>
		/// List of OID numbers, in order of priority.
		/// </summary>
		/// <returns></returns>
		public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            // The table OID must stay first, because the read overload decodes index 0 as the
            // table.
            List<string> oidNumbers = new List<string>();

            oidNumbers.Add(DATAMODELS_VS_PROTOCOL_TABLE_OID_R8);
			oidNumbers.AddRange(_dESFireSIOConfiguration.OIDsToRead(readerInfo));
			oidNumbers.AddRange(_dESFireProximityCheckConfiguration.OIDsToRead(readerInfo));

			return oidNumbers;
        }

		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var itemInfo = new ConfigurationItemInfo();

			itemInfo.Id = this.Id;
			itemInfo.Description = AppResources.ELBETOMobileAccess;

			// Built fresh from the current properties rather than reusing Props, so changes made
			// after construction are saved.
			var properties = new ELBETOMobileAccessConfiguration.Properties()
			{
				IsBLEEnabled = this.IsBLEEnabled,
				IsMifareDesfireEnabled = this.IsMifareDesfireEnabled,
				Priority = this.Priority,
				ConfigurationItems = this.ConfigurationItems,
				iCLASSKeySetVersion = this.iCLASSKeySetVersion,
				dataModelsAndProtocolsTable = this.dataModelsAndProtocolsTable,
				SignoReaderType = this.SignoReaderType,
			};

			// The DESFire flags come from the sub-configurations' own Props, since this class
			// keeps no copy of them.
			properties.IsDESFireEV3Enabled = _dESFireSIOConfiguration.Props.IsEnabled;
			properties.IsDESFireProximityCheckEnabled = _dESFireProximityCheckConfiguration.Props.IsEnabled;

			// FromObject follows the OptIn attribute, so only members marked JsonProperty reach
			// the template.
			itemInfo.Properties = JObject.FromObject(properties);

			return itemInfo;
		}

		/// <summary>
		/// A fixed Id stamped on every template item this class produces.
		/// </summary>
		public string Id => "f503e1c9-f72c-4ab4-b02b-40a4c41f6bee";

		public List<string> RequiredAssemblies
		{
			get
			{
				// The else-if chain adds at most one name, from the first matching condition.
				// Example: selected ISO14443_B and felica items give only cepasapp.
				var assemblies = new List<string>();

				if (ConfigurationItems.Any(Configuration => Configuration.Selected && Configuration.DataModelProtocol == ProtocolType.ISO14443_B))
				{
					assemblies.Add("cepasapp");
				}
				else if (ConfigurationItems.Any(Configuration => Configuration.Selected && Configuration.DataModelProtocol == ProtocolType.felica))
				{
					assemblies.Add("quarofen.artemis.reader.cardedge.felica");
				}
					else if (ConfigurationItems.Any(Configuration => Configuration.Selected && Configuration.DataModelProtocol == ProtocolType.iso14443A
						&& Configuration.HiveCode == 3098945879))
				{
					assemblies.Add("DESFireLynxCredentials");
				}

				return assemblies;
			}
		}

		/// <summary>
		/// OptIn serializes only members marked JsonProperty, so dataModelsAndProtocolsTable is
		/// left out and starts null in a restored configuration.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Properties
		{
			[JsonProperty]
			public bool IsBLEEnabled { get; set; }

			[JsonProperty]
			public bool IsMifareDesfireEnabled { get; set; }

			[JsonProperty]
			public Priority Priority { get; set; }

			[JsonProperty]
			public List<ConfigurationItem> ConfigurationItems { get; set; }

			public DataModelsAndProtocolsTable dataModelsAndProtocolsTable { get; set; }

			[JsonProperty]
			public bool iCLASSKeySetVersion { get; set; }

			[JsonProperty]
			public Boolean IsDESFireEV3Enabled { get; set; }

			[JsonProperty]
			public Boolean IsDESFireProximityCheckEnabled { get; set; }

			[JsonProperty]
			public SignoType SignoReaderType { get; set; }
		}
    }
}
