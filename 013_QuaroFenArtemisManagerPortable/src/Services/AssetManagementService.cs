/*
 * Loads firmware images and assembly packages from XML files in a PCLStorage folder and turns them
 * into lists of byte-array records to send to a device. Each public reader opens one file by name
 * and parses it with LINQ to XML inside a thread-pool task. Most readers take a two-byte
 * FirmwareVersion through GetVersionFromHexString. Records are then built in one of three ways:
 * NordicFwReader slices a hex FirmwareData blob; the SAM and dispatcher readers convert each
 * Record element; the smart-module reader rebuilds the whole image and re-chunks it into write
 * commands. The assembly readers instead return one AssetAssemblyInfo per Assembly element. The
 * only shared state is the folder passed to the constructor, so the methods can be called in any
 * order.
 */
using QuaroFen.ArtemisManager.Abstractions;
using QuaroFen.ArtemisManager.BleModule;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Services;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Threading.Tasks;
using Plugin.CommunicationChannel;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1.Messaging.Artemis.Extensions;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    using Models = QuaroFen.ArtemisManager.Models;
    using FileAccess = PCLStorage.FileAccess;

    /// <summary>
    /// Keeps no per-call state, so each read method opens and parses its file again and nothing
    /// read earlier is cached.
    /// </summary>
    public class AssetManagementService : Interfaces.IAssetManagementService
    {
        /// <summary>
        /// Folder that every file name is resolved against; assigned only in the constructor and
        /// read by all reader methods.
        /// </summary>
        private IFolder folder;

        /// <summary>
        /// The folder is stored as given and not checked here, so a bad folder only shows up when a
        /// reader opens a file.
        /// </summary>
        public AssetManagementService(IFolder folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Replaces every space with a hyphen and leaves other characters alone, so "my fw.xml"
        /// becomes "my-fw.xml"; a null name throws on Replace.
        /// </summary>
        static string NormalizeFileName(string name)
        {
            name = name.Replace(' ', '-');
            return name;
        }

        /// <summary>
        /// Chooses one of two fixed DFU file names by isRF52. It returns an info with ChipType,
        /// version and records when the firmware header is accepted, or null when ReadHeader
        /// reports false.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicFirmwareInfoAsync(bool isRF52)
        {
            // Task.Run with an async lambda unwraps the inner task, so file opening, XML parsing
            // and record slicing run off the caller's thread and the awaited result is the
            // lambda's own return value.
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
           {
               string filenameHex = isRF52 ? "nordic-rf52-dfu.xml" : "nordic-dfu.xml";

               IFile datafile = await folder.GetFileAsync(filenameHex);

               // Disposing the StreamReader at the end of the using block also disposes the stream
               // from OpenAsync, including on the early return inside the block.
               using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
               {
                   var xFwDfu = XDocument.Load(sri);

                   Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();

                   // Each lookup takes the first matching element anywhere in the document. When
                   // the element is absent, FirstOrDefault yields null and reading Value throws,
                   // so ChipType, FirmwareVersion and FirmwareData must all be present.
                   info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                   var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                   info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);


                   // FirmwareData is a single hex string; it is decoded to bytes and handed to
                   // NordicFwReader with a null second argument, and the reader then supplies the
                   // records.
                   var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                   // ReadHeader has to succeed before ReadData is called; when it returns false,
                   // control falls through to return null and Records is never set.
                   if (reader.ReadHeader())
                   {
                       info.Records = new List<byte[]>();
                       //Read the first record to be sent
                       byte[] record = reader.ReadData();
                       // ReadData returns null to mark the end, and every non-null record is kept
                       // in the order read; firmware with no data after the header gives an empty
                       // but non-null Records list.
                       while (record != null)
                       {
                           info.Records.Add(record);

                           record = reader.ReadData();
                       }

                       return info;
                   }
               }

               // Reached only when the header check fails.
               return null;
           });
        }

       

        /// <summary>
        /// Same steps as ReadNordicFirmwareInfoAsync(bool), but one fixed bootloader file name is
        /// used for both values of isRF52.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicBootloaderInfoAsync(bool isRF52)
        {
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
            {

                string filenameHex = "Raptor_nordic-dfu_bootloader.xml";

                IFile datafile = await folder.GetFileAsync(filenameHex);


                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xFwDfu = XDocument.Load(sri);

                    Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();
                    info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                    var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                    // As in the firmware reader, a rejected header yields null rather than a
                    // partly filled info.
                    if (reader.ReadHeader())
                    {
                        info.Records = new List<byte[]>();

                        //Read the first record to be sent
                        byte[] record = reader.ReadData();
                        while (record != null)
                        {
                            info.Records.Add(record);

                            record = reader.ReadData();
                        }

                        return info;
                    }
                    
                }

                return null;
            });
        }

        /// <summary>
        /// Reads SAM firmware from one fixed file and converts each Record element into a byte
        /// record whose shape depends on the transport.
        /// </summary>
        public async Task<Models.SamFirmwareInfo> ReadArtemisSamFirmwareAsync(DeviceCommunicationType deviceCommunicationType ,bool isLegacySam)
        {
            return await Task.Run<Models.SamFirmwareInfo>(async () =>
            {
                // The returned info is not null once the file has been parsed; a file without
                // Record elements gives an empty Records list.
                Models.SamFirmwareInfo info = new Models.SamFirmwareInfo();

                List<byte[]> firmwareRecords = new List<byte[]>();

                string filenameSam = "Bootload-ArtemisSam_for_snmploader.snmp.xml"; 

                IFile datafile = await folder.GetFileAsync(filenameSam);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xSAM = XDocument.Load(sri);
                    var firmwareVersion = xSAM.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    // total is the zero-based index of the current record. count is the number of
                    // Record elements, found by a separate pass before the loop so the last record
                    // can be recognised.
                    int total = 0;
                    int count = xSAM.Descendants(XName.Get("Record")).Count();
                    foreach (var item in xSAM.Descendants(XName.Get("Record")))
                    {
                        string record = item.Value.Trim();

                        // For BLE, every record gets a two-byte trailer. With count 3, indexes 0
                        // and 1 end in 9000 and index 2 (count - 1) ends in 9200; with count 1,
                        // the only record gets 9200.
                        if (deviceCommunicationType == DeviceCommunicationType.BLE)
                        {
                            //The last record needs to be sent with a special sw
                            if (total == count - 1) 
                            {
                                record = record + "9200";
                            }
                            else
                            {
                                record = record + "9000";
                            }

                            // The trailer is appended to the hex text before decoding, so each BLE
                            // record is two bytes longer than its Record text alone would decode
                            // to.
                            firmwareRecords.Add(Util.HexStringToByteArray(record));
                        }
                        else
                        {
                            //wrap the record first
                            record = "445844000000" + ASN1Util.BuildOctectString(record);
                            // Other transports get no trailer. The record text is passed through
                            // ASN1Util.BuildOctectString and then prefixed with a fixed six-byte
                            // hex header before it is decoded.
                            firmwareRecords.Add(Util.HexStringToByteArray(record));
                        }
                        
                        // total advances in both branches, although only the BLE branch reads it.
                        total++;
                    }
                }

                // Records is assigned after the using block has closed the file, and the list
                // keeps the file's Record order.
                info.Records = firmwareRecords;


                return info;
            });
        }

        /// <summary>
        /// Identical to ReadNordicFirmwareInfoAsync(bool) except that the file name is one fixed
        /// name regardless of isRF52.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicFirmwareInfoAsync_90010(bool isRF52)
        {
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
            {
                string filenameHex = "Raptor_R9.0.0.14_RaptorCoreProject-NRF52-8ae0638ce24a-PROD-030E.xml";

                IFile datafile = await folder.GetFileAsync(filenameHex);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xFwDfu = XDocument.Load(sri);

                    Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();

                    info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                    var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);


                    var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                    if (reader.ReadHeader())
                    {
                        info.Records = new List<byte[]>();
                        //Read the first record to be sent
                        byte[] record = reader.ReadData();
                        while (record != null)
                        {
                            info.Records.Add(record);

                            record = reader.ReadData();
                        }

                        return info;
                    }
                }



                return null;
            });
        }

        /// <summary>
        /// Same parsing as the other Nordic readers, but the caller supplies the file name and it
        /// reaches GetFileAsync unchanged, so spaces are not replaced.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicFirmwareInfoAsync(bool isRF52, string filename)
        {
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
            {
                string filenameHex = filename;
                IFile datafile = await folder.GetFileAsync(filenameHex);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xFwDfu = XDocument.Load(sri);

                    Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();

                    info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                    var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);


                    var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                    if (reader.ReadHeader())
                    {
                        info.Records = new List<byte[]>();
                        //Read the first record to be sent
                        byte[] record = reader.ReadData();
                        while (record != null)
                        {
                            info.Records.Add(record);

                            record = reader.ReadData();
                        }

                        return info;
                    }
                }



                return null;
            });
        }

        /// <summary>
        /// Bootloader reader for a second fixed file name; it follows the same
        /// null-on-rejected-header rule.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicBootloaderInfoAsync_90010(bool isRF52)
        {
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
            {

                string filenameHex = "Raptor_R9.0.0.14_RaptorCoreProject_Loader-NRF52-8ae0638ce24a-PROD-030E.xml";

                IFile datafile = await folder.GetFileAsync(filenameHex);


                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xFwDfu = XDocument.Load(sri);

                    Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();
                    info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                    var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                    if (reader.ReadHeader())
                    {
                        info.Records = new List<byte[]>();

                        //Read the first record to be sent
                        byte[] record = reader.ReadData();
                        while (record != null)
                        {
                            info.Records.Add(record);

                            record = reader.ReadData();
                        }

                        return info;
                    }
                }

                return null;
            });
        }

        /// <summary>
        /// Its body matches the Nordic firmware reader that takes a file name, so the two differ
        /// only in which file the caller passes.
        /// </summary>
        public async Task<Models.NordicFirmwareInfo> ReadNordicBootloaderInfoAsync(bool isRF52, string filename)
        {
            return await Task.Run<Models.NordicFirmwareInfo>(async () =>
            {
                string filenameHex = filename;

                IFile datafile = await folder.GetFileAsync(filenameHex);


                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xFwDfu = XDocument.Load(sri);

                    Models.NordicFirmwareInfo info = new Models.NordicFirmwareInfo();
                    info.ChipType = xFwDfu.Descendants(XName.Get("ChipType")).FirstOrDefault().Value.Trim();
                    var firmwareVersion = xFwDfu.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    var reader = new NordicFwReader(Util.HexStringToByteArray(xFwDfu.Descendants(XName.Get("FirmwareData")).FirstOrDefault().Value.Trim()), null);

                    if (reader.ReadHeader())
                    {
                        info.Records = new List<byte[]>();
                        //Read the first record to be sent
                        byte[] record = reader.ReadData();
                        while (record != null)
                        {
                            info.Records.Add(record);

                            record = reader.ReadData();
                        }

                        return info;
                    }
                }

                return null;
            });
        }


        /// <summary>
        /// Converts records exactly as ReadArtemisSamFirmwareAsync(DeviceCommunicationType, bool)
        /// does, but reads a different fixed file.
        /// </summary>
        public async Task<Models.SamFirmwareInfo> ReadArtemisSamFirmwareAsync_90010(DeviceCommunicationType deviceCommunicationType, bool isLegacySam)
        {
            return await Task.Run<Models.SamFirmwareInfo>(async () =>
            {
                Models.SamFirmwareInfo info = new Models.SamFirmwareInfo();

                List<byte[]> firmwareRecords = new List<byte[]>();

                string filenameSam = "Raptor_R9.0.0.14_Bootload-RaptorST33_ArtemisSam_for_snmploader-8ae0638ce24a-PROD-030E.snmp.xml";

                IFile datafile = await folder.GetFileAsync(filenameSam);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xSAM = XDocument.Load(sri);
                    var firmwareVersion = xSAM.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    int total = 0;
                    int count = xSAM.Descendants(XName.Get("Record")).Count();
                    foreach (var item in xSAM.Descendants(XName.Get("Record")))
                    {
                        string record = item.Value.Trim();


                        if (deviceCommunicationType == DeviceCommunicationType.BLE)
                        {
                            //The last record needs to be sent with a special sw
                            if (total == count - 1)
                            {
                                record = record + "9200";
                            }
                            else
                            {
                                record = record + "9000";
                            }

                            firmwareRecords.Add(Util.HexStringToByteArray(record));

                        }
                        else
                        {
                            //wrap the record first
                            record = "445844000000" + ASN1Util.BuildOctectString(record);
                            firmwareRecords.Add(Util.HexStringToByteArray(record));
                        }

                        total++;
                    }
                }

                info.Records = firmwareRecords;


                return info;
            });
        }

        /// <summary>
        /// Like the other SAM readers, but the file comes from isLegacySam: true reads
        /// firmwareFileLegacy and false reads firmwareFileNonLegacy, each used as given.
        /// </summary>
        public async Task<Models.SamFirmwareInfo> ReadArtemisSamFirmwareAsync(DeviceCommunicationType deviceCommunicationType, bool isLegacySam, string firmwareFileLegacy, string firmwareFileNonLegacy)
        {
            return await Task.Run<Models.SamFirmwareInfo>(async () =>
            {
                Models.SamFirmwareInfo info = new Models.SamFirmwareInfo();

                var firmwareRecords = new List<byte[]>();

                string filenameSam = isLegacySam ? firmwareFileLegacy : firmwareFileNonLegacy;  

                IFile datafile = await folder.GetFileAsync(filenameSam);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xSAM = XDocument.Load(sri);
                    var firmwareVersion = xSAM.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    int total = 0;
                    int count = xSAM.Descendants(XName.Get("Record")).Count();
                    foreach (var item in xSAM.Descendants(XName.Get("Record")))
                    {
                        string record = item.Value.Trim();


                        if (deviceCommunicationType == DeviceCommunicationType.BLE)
                        {
                            //The last record needs to be sent with a special sw
                            if (total == count - 1)
                            {
                                record = record + "9200";
                            }
                            else
                            {
                                record = record + "9000";
                            }

                            firmwareRecords.Add(Util.HexStringToByteArray(record));

                        }
                        else
                        {
                            //wrap the record first
                            record = "445844000000" + ASN1Util.BuildOctectString(record);
                            firmwareRecords.Add(Util.HexStringToByteArray(record));
                        }

                        total++;
                    }
                }

                info.Records = firmwareRecords;


                return info;
            });
        }

        /// <summary>
        /// Decodes the hex version text and uses only its first two bytes as major and minor, so
        /// "0A03" becomes 10.3 and any further bytes are ignored. Text that decodes to fewer than
        /// two bytes makes the indexing throw.
        /// </summary>
        private static Version GetVersionFromHexString(string firmwareVersion)
        {
            byte[] version = Util.HexStringToByteArray(firmwareVersion);

            return new Version(version[0],version[1]);
        }

        /// <summary>
        /// Reads dispatcher firmware from a fixed file in which each Record is hex text. Two bytes
        /// are cut from each end of every record; BLE records are then decoded further and given a
        /// trailer.
        /// </summary>
        public async Task<Models.DispatcherFirmwareInfo> ReadArtemisDipatcherFirmwareAsync(DeviceCommunicationType deviceCommunicationType)
        {
            return await Task.Run<Models.DispatcherFirmwareInfo>(async () =>
            {
                Models.DispatcherFirmwareInfo info = new Models.DispatcherFirmwareInfo();

                List<byte[]> firmwareRecords = new List<byte[]>();

                string filenameArtemis = "ArtemisCoreProject.serial.xml";

                IFile datafile = await folder.GetFileAsync(filenameArtemis);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xArtemis = XDocument.Load(sri);
                    var firmwareVersion = xArtemis.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    int recordNumber = 1;
                    foreach (var item in xArtemis.Descendants(XName.Get("Record")))
                    {
                        string apduCommand = item.Value.Trim();
                        recordNumber++;

                        if (deviceCommunicationType == DeviceCommunicationType.BLE)
                        {
                            // Substring(4, Length - 8) drops four hex characters, that is two
                            // bytes, from each end. A 20-character record keeps characters 4 to
                            // 15, twelve characters or six bytes; text shorter than eight
                            // characters makes Substring throw.
                            apduCommand = apduCommand.Substring(4, apduCommand.Length - 8);
                            // The remaining hex is decoded as a Payload by MessageBuilder, and
                            // only CoreCommand.CoreCommandProcessFirmwareData is kept.
                            var message = MessageBuilder.Create().Decode<Payload>(apduCommand);

                            var messageData = message.CoreCommand.CoreCommandProcessFirmwareData;

                            // The record is the firmware data followed by two bytes that
                            // Util.SetUInt16 writes at index messageData.Length with 0x9000. For
                            // 100 data bytes the record is 102 bytes long, with the trailer at
                            // indexes 100 and 101.
                            byte[] record = new byte[messageData.Length + 2];
                            Array.Copy(messageData, 0, record, 0, messageData.Length);
                            Util.SetUInt16(record, messageData.Length, 0x9000);

                            firmwareRecords.Add(record);
                        }
                        else 
                        {
                            // Non-BLE transports get the stripped bytes as they are, without
                            // decoding or a trailer.
                            apduCommand = apduCommand.Substring(4, apduCommand.Length - 8);
                            firmwareRecords.Add(Util.HexStringToByteArray(apduCommand));
                        }
                    }

                    
                }
                // The list keeps file order and is attached only after the file has been closed.
                info.Records = firmwareRecords;

                return info;
            });
        }

      

        

        /// <summary>
        /// Joins the firmware data from every Record into one image, then re-splits it into write
        /// commands for the BLE module: an init-write record first, then one record per chunk of up
        /// to 256 bytes. useNewWriteAPI picks the write command form, and isUsingUart is passed
        /// through to the message builder.
        /// </summary>
        public async Task<Models.SmartModuleFirmwareInfo> ReadSmartModuleFirmwareAsync(bool useNewWriteAPI, bool isUsingUart)
        {
            return await Task.Run<Models.SmartModuleFirmwareInfo>(async () =>
            {
                Models.SmartModuleFirmwareInfo info = new Models.SmartModuleFirmwareInfo();

                List<byte[]> firmwareRecords = new List<byte[]>();

                // completeFw gathers the data of all records in file order, so the chunk
                // boundaries below follow the joined image rather than the original records.
                List<byte> completeFw = new List<byte>();

                string filenameSmartModule = "ArtemisSmartModule.serial.xml";

                IFile datafile = await folder.GetFileAsync(filenameSmartModule);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xModule = XDocument.Load(sri);
                    var firmwareVersion = xModule.Descendants(XName.Get("FirmwareVersion")).FirstOrDefault().Value.Trim();
                    info.FirmwareVersion = GetVersionFromHexString(firmwareVersion);

                    int recordNumber = 1;
                    foreach (var item in xModule.Descendants(XName.Get("Record")))
                    {
                        string apduCommand = item.Value.Trim();
                        recordNumber++;

                        // Same trimming as in the dispatcher reader: two bytes off each end, then
                        // decode and keep only the firmware data.
                        apduCommand = apduCommand.Substring(4, apduCommand.Length - 8);
                        var message = MessageBuilder.Create().Decode<Payload>(apduCommand);

                        var messageData = message.CoreCommand.CoreCommandProcessFirmwareData;

                        completeFw.AddRange(messageData);

                    }
                }

                //Prepare the firmware WRITE operations
                Payload message1 = new Payload();
                message1.BleModuleCommand = new BLEModuleCommand();
                message1.BleModuleCommand.BleModuleCommandInitWrite = new NoArgument();
                // The init-write command is added before any data chunk, so Records[0] is this
                // message even when the image is empty and the loop never runs.
                firmwareRecords.Add(ReaderConnectorService.BuildMessageForExternalDevices(message1, NodeID.EnumType.CryptographicCoprocessor2, ModuleI2CAddress.EnumType.AddrArtemisBleModule, isUsingUart));

                //Create a chunks of 256 bytes
                byte[] fw = completeFw.ToArray();
                // fwPage sets the chunk size of 256; it is replaced by a shorter padded array only
                // for the last chunk.
                byte[] fwPage = new byte[256];

                // j is the position of the next unsent byte and advances by the real firmware
                // bytes in each chunk. For 600 bytes, the chunks at j = 0 and 256 carry 256 bytes
                // each; at 512, 88 remain, padded to 96, and j ends at 600.
                for (int j = 0; j < fw.Length;)
                {
                    int offset = 0;
                    // The test is strictly greater, so a remainder of exactly 256 takes the else
                    // branch; 256 is already a multiple of 16, so that chunk stays 256 bytes.
                    if (fw.Length - j > fwPage.Length)
                    {
                        offset = fwPage.Length;
                    }
                    else 
                    {
                        // The remaining length is rounded up to the next multiple of 16: 88
                        // becomes 96, 40 becomes 48, and 32 stays 32.
                        offset = fw.Length - j;

                        //Cypress flash writes only support data lengths of 16, 32 and 64 bytes
                        while ((offset % 16) != 0)
                        {
                            offset++;
                        }

                        // The last chunk gets its own buffer of the padded length, and every byte
                        // past the real data stays 0xff.
                        fwPage = new byte[offset];

                        for (int p = 0; p < fwPage.Length; p++)
                        {
                            fwPage[p] = 0xff;
                        }

                        // offset goes back to the real remaining count, so Array.Copy reads only
                        // existing bytes and j lands exactly on fw.Length, which ends the loop;
                        // the padded tail keeps its 0xff fill.
                        offset = fw.Length - j;
                    }

                    // For full chunks this overwrites all 256 bytes of the same fwPage array that
                    // the previous chunk used.
                    Array.Copy(fw, j, fwPage, 0, offset);

                    //Create an APDU command with the firmware piece

                    Payload message = new Payload();
                    message.BleModuleCommand = new BLEModuleCommand();
                    // The new API sends WriteData2 with a four-byte WriteOffset filled from j by
                    // Util.SetUInt32, plus the page. The old API sends only the page as
                    // WriteDataReducedChecks, with no offset field.
                    if (useNewWriteAPI)
                    {
                        message.BleModuleCommand.BleModuleCommandWriteData2 = new BLEModuleCommandWriteData2();
                        message.BleModuleCommand.BleModuleCommandWriteData2.WriteOffset = new byte[4];
                        Util.SetUInt32(message.BleModuleCommand.BleModuleCommandWriteData2.WriteOffset, ((uint)j));
                        message.BleModuleCommand.BleModuleCommandWriteData2.WriteData = fwPage;
                    }

                    else
                    {
                        message.BleModuleCommand.BleModuleCommandWriteDataReducedChecks = fwPage;
                    }
                    // Each chunk is wrapped for the same node and module address as the init-write
                    // record, so the records can be sent in list order.
                    firmwareRecords.Add(ReaderConnectorService.BuildMessageForExternalDevices(message, NodeID.EnumType.CryptographicCoprocessor2, ModuleI2CAddress.EnumType.AddrArtemisBleModule, isUsingUart));

                    j += offset;
                }



                // Records holds the init-write record plus one record per chunk, so a 600-byte
                // image gives 1 + 3 = 4 records.
                info.Records = firmwareRecords;

                return info;
            });
        }

        /// <summary>
        /// Builds one AssetAssemblyInfo per Assembly element anywhere in the file, in document
        /// order. Each assembly generates its own records from packetSize once all its fields, Hive
        /// included, have been set.
        /// </summary>
        public async Task<List<Models.AssetAssemblyInfo>> ReadAggregatedAssembliesAsync(string aggregatedAssembliesFileName, int packetSize)
        {
            return await Task.Run<List<Models.AssetAssemblyInfo>>(async () =>
            {
                List<Models.AssetAssemblyInfo> assemblies = new List<Models.AssetAssemblyInfo>();

                IFile datafile = await folder.GetFileAsync(aggregatedAssembliesFileName);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xModule = XDocument.Load(sri);

                    foreach (var item in xModule.Descendants(XName.Get("Assembly")))
                    {
                        var assembly = new Models.AssetAssemblyInfo();

                        // Name, Version, EncodedName and KeyReferenceOid are required: Attribute
                        // returns null when one is missing and reading Value then throws.
                        // CheckSum, PublicKeyToken and AppDomain are optional, and their
                        // properties stay untouched when absent.
                        assembly.AssemblyName = item.Attribute(XName.Get("Name")).Value.Trim();
                        // System.Version parsing needs two to four dot-separated numbers, such as
                        // "1.2.3"; text like "1" throws.
                        assembly.Version =  new Version(item.Attribute(XName.Get("Version")).Value.Trim());
                        assembly.HiveCode = item.Attribute(XName.Get("EncodedName")).Value.Trim();

                        if (item.Attribute(XName.Get("CheckSum")) != null)
                        {
                            assembly.CheckSumAsString = item.Attribute(XName.Get("CheckSum")).Value.Trim();
                        }

                        if (item.Attribute(XName.Get("PublicKeyToken")) != null)
                        {
                            assembly.PublicKeyToken = item.Attribute(XName.Get("PublicKeyToken")).Value.Trim();
                        }

                        if (item.Attribute(XName.Get("AppDomain")) != null)
                        {
                            assembly.AppDomainName = item.Attribute(XName.Get("AppDomain")).Value.Trim();
                            // Both sides are lowercased, so "System_App" and "SYSTEM_APP" both
                            // give System, while any other domain name, including an empty one,
                            // gives User.
                            if (assembly.AppDomainName.ToLower() == "system_app".ToLower())
                            {
                                assembly.Type = Models.AssemblyType.System;
                            }
                            else 
                            {
                                assembly.Type = Models.AssemblyType.User;
                            }
                        }
                        else
                        {
                            //This assumption is made for versions older than 9.2
                            assembly.Type = Models.AssemblyType.System;
                        }

                        

                        assembly.KeyReferenceOid = item.Attribute(XName.Get("KeyReferenceOid")).Value.Trim();

                        List<string> dependsOn = new List<string>();
                        foreach (var dependencyItem in item.Descendants(XName.Get("Dependency")))
                        {
                            string name = dependencyItem.Attribute(XName.Get("Name")).Value.Trim();
                            string version = dependencyItem.Attribute(XName.Get("Version")).Value.Trim();
                            dependsOn.Add(String.Format("{0},{1}",name,version));
                        }

                        assembly.DependsOnList = dependsOn.ToArray();

                        // Only the first Hive element under the assembly is used; its text is
                        // Base64, and invalid Base64 makes Convert.FromBase64String throw.
                        var hiveItem = item.Descendants(XName.Get("Hive")).FirstOrDefault().Value.Trim();
                        assembly.Hive = Convert.FromBase64String(hiveItem);

                        // Called last, after Hive and the other fields are filled, with the
                        // caller's packetSize.
                        assembly.GenerateAssemblyRecords(packetSize);
                        assemblies.Add(assembly);
                    }
                }

                // A file without Assembly elements returns an empty list rather than null.
                return assemblies;
            });
        }

        /// <summary>
        /// Same parsing as ReadAggregatedAssembliesAsync, attribute for attribute, including the
        /// System default when AppDomain is absent and record generation as the last step.
        /// </summary>
        public async Task<List<Models.AssetAssemblyInfo>> ReadAggregatedAssembliesAsync_90011(string aggregatedAssembliesFileName, int packetSize)
        {
            return await Task.Run<List<Models.AssetAssemblyInfo>>(async () =>
            {
                List<Models.AssetAssemblyInfo> assemblies = new List<Models.AssetAssemblyInfo>();

                IFile datafile = await folder.GetFileAsync(aggregatedAssembliesFileName);

                using (StreamReader sri = new StreamReader(await datafile.OpenAsync(FileAccess.Read)))
                {
                    var xModule = XDocument.Load(sri);

                    foreach (var item in xModule.Descendants(XName.Get("Assembly")))
                    {
                        var assembly = new Models.AssetAssemblyInfo();

                        assembly.AssemblyName = item.Attribute(XName.Get("Name")).Value.Trim();
                        assembly.Version = new Version(item.Attribute(XName.Get("Version")).Value.Trim());
                        assembly.HiveCode = item.Attribute(XName.Get("EncodedName")).Value.Trim();

                        if (item.Attribute(XName.Get("CheckSum")) != null)
                        {
                            assembly.CheckSumAsString = item.Attribute(XName.Get("CheckSum")).Value.Trim();
                        }

                        if (item.Attribute(XName.Get("PublicKeyToken")) != null)
                        {
                            assembly.PublicKeyToken = item.Attribute(XName.Get("PublicKeyToken")).Value.Trim();
                        }

                        if (item.Attribute(XName.Get("AppDomain")) != null)
                        {
                            assembly.AppDomainName = item.Attribute(XName.Get("AppDomain")).Value.Trim();
                            if (assembly.AppDomainName.ToLower() == "system_app".ToLower())
                            {
                                assembly.Type = Models.AssemblyType.System;
                            }
                            else
                            {
                                assembly.Type = Models.AssemblyType.User;
                            }
                        }
                        else
                        {
                            //This assumption is made for versions older than 9.2
                            assembly.Type = Models.AssemblyType.System;
                        }



                        assembly.KeyReferenceOid = item.Attribute(XName.Get("KeyReferenceOid")).Value.Trim();

                        List<string> dependsOn = new List<string>();
                        foreach (var dependencyItem in item.Descendants(XName.Get("Dependency")))
                        {
                            string name = dependencyItem.Attribute(XName.Get("Name")).Value.Trim();
                            string version = dependencyItem.Attribute(XName.Get("Version")).Value.Trim();
                            dependsOn.Add(String.Format("{0},{1}", name, version));
                        }

                        assembly.DependsOnList = dependsOn.ToArray();

                        var hiveItem = item.Descendants(XName.Get("Hive")).FirstOrDefault().Value.Trim();
                        assembly.Hive = Convert.FromBase64String(hiveItem);

                        assembly.GenerateAssemblyRecords(packetSize);
                        assemblies.Add(assembly);
                    }
                }

                return assemblies;
            });
        }
    }
}
