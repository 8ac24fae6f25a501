// Short examples of the libraries that no program here calls, one per part, each written as a caller
// of the library writes it: it takes its input from the command line or a file beside the program,
// does the part's main job and prints the result (or the exception it ends in).
//   Libraries.exe <example> [input...]   runs one example
//   Libraries.exe                        runs each line of examples.txt beside the program
// A card (or SAM, or reader with its card) is the card stand-in of stubs/Card with one of its
// settings files; the SDI data store is the stand-in of stubs/DataStore. A part that opens a PC/SC
// reader itself does so through winscard: on Mono the PC/SC stand-in of stubs/Card (libwinscard.so
// beside the program), whose readers are those of winscard.json there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Card;
using DataStore;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.FileReaders;
using QuaroFen.OSDP;
using QuaroFen.PAC.Formats.CDF;
using QuaroFen.SDI.WebServices.Helpers;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.CardEdge.DESfire;
using QuaroFen.Smartcard.CardEdge.Mifare;
using QuaroFen.Smartcard.CardEdge.Picopass;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Media;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x21;
using QuaroFen.Smartcard.Reader.OK5x27;
using QuaroFen.UniversalEncoder;
using QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer;
using QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer;
using QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer;
using QuaroFen.UniversalEncoder.Stubs.MifareProgrammer;
using QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer;
using QuaroFen.UniversalEncoder.Stubs.SeosProgrammer;
using BaseProgrammer = QuaroFen.UniversalEncoder.Stubs.BaseProgrammer.BaseProgrammer;

namespace Libraries
{
    public static class Program
    {
        private static readonly Dictionary<string, Action<string[]>> Examples = new Dictionary<string, Action<string[]>>
        {
            { "osdp", OsdpExample },
            { "media", MediaExample },
            { "configcard", ConfigCardExample },
            { "encoder", EncoderExample },
            { "firmware", FirmwareExample },
            { "cdf", CdfExample },
            { "datastore", DataStoreExample },
            { "desfire", DESfireExample },
            { "mifare", MifareExample },
            { "picopass", PicopassExample },
            { "discovery", DiscoveryExample },
            { "pcsc", PcscExample },
            { "tcl", TclExample },
            { "rc632", Rc632Example },
            { "ok5x27", Ok5x27Example },
            { "programmer", ProgrammerExample },
            { "desfireprogrammer", DESFireProgrammerExample },
            { "legacyprogrammer", LegacyProgrammerExample },
            { "mifareprogrammer", MifareProgrammerExample },
            { "picopassprogrammer", PicopassProgrammerExample },
            { "seosprogrammer", SeosProgrammerExample },
        };

        public static int Main(string[] args)
        {
            if (args.Length > 0)
                return Run(args);
            foreach (string line in File.ReadAllLines(Beside("examples.txt")).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                Console.WriteLine("> " + line);
                Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return 0;
        }

        /// <summary>Runs one example; the exception it ends in is printed as its result.</summary>
        private static int Run(string[] args)
        {
            Action<string[]> example;
            if (!Examples.TryGetValue(args[0], out example))
            {
                Console.WriteLine("examples: " + string.Join(", ", Examples.Keys));
                return 2;
            }
            try
            {
                example(args.Skip(1).ToArray());
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }

        /// <summary>A file named on the command line: as given, else the one beside the program.</summary>
        private static string Beside(string file)
        {
            return File.Exists(file) ? file : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        // 001 OSDP: osdp <command.xml> <address> <reply>. The buzzer command described in the file,
        // framed for the reader at the address, and the reader's reply frame (hex) decoded.
        private static void OsdpExample(string[] args)
        {
            BuzzerControlCommand command = BuzzerControlCommand.FromXml(File.ReadAllText(Beside(args[0])));
            command.Address = byte.Parse(args[1]);
            command.SQN = 1;
            Console.WriteLine("command: " + Util.ByteArrayToHexString(command.GetMessage()));
            OSDPMessage reply = OSDPDecoder.Decode(args[2]);
            Console.WriteLine("reply: " + reply + " from address " + (reply.Address & 0x7F));
        }

        // 004 media: media <serial number> <purse>. A CEPAS card's purse record (hex) taken apart.
        private static void MediaExample(string[] args)
        {
            CepasMediaCard card = new CepasMediaCard(new PICCInfo { Protocol = RF_Protocol.ISO14443_B, SerialNumber = args[0] });
            card.SetData(Util.HexStringToByteArray(args[1]));
            Console.WriteLine("card " + card.SerialNumber + ": purse version " + card.Version
                + ", CAN " + Util.ByteArrayToHexString(card.CAN) + ", CSN " + Util.ByteArrayToHexString(card.CSN));
        }

        // 005 config card programmer: configcard <sam.json> <master key>. The version of the config
        // card's applet.
        private static void ConfigCardExample(string[] args)
        {
            using (ConfigCardProgrammer programmer = Open(args, sam => new ConfigCardProgrammer(sam)))
            {
                programmer.SelectConfigCard();
                Console.WriteLine("config card applet " + programmer.GetAppletVersion());
            }
        }

        // 016 universal encoder: encoder. The version of the Artemis SAM in the OMNIKEY 5427 reader.
        private static void EncoderExample(string[] args)
        {
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher())
                Console.WriteLine("SAM version " + dispatcher.GetVersion().ToString("X8"));
        }

        // 017 file readers: firmware <file>. The length-prefixed records of a firmware file.
        private static void FirmwareExample(string[] args)
        {
            foreach (string record in new FirmwareFileReader().Read(Beside(args[0])))
                Console.WriteLine("record " + record);
        }

        // 018 PAC formats: cdf <format.cdf> <field>=<value>... The bits a card format (CDF file)
        // gives to the field values.
        private static void CdfExample(string[] args)
        {
            CdfBasedPacsGenerator generator = new CdfBasedPacsGenerator(Beside(args[0]));
            foreach (string field in args.Skip(1))
                generator.AddValue(field.Split('=')[0], ulong.Parse(field.Split('=')[1]));
            Console.WriteLine("programming data " + generator.GetProgrammingData());
        }

        // 020 SDI web services: datastore <port> <identifier> <category> <text>. The text stored in
        // the SDI data store under the identifier and read back; the data store stand-in listens on
        // the port of this machine.
        private static void DataStoreExample(string[] args)
        {
            using (new DataStoreServer(int.Parse(args[0])).Start())
            using (DataStoreService store = new DataStoreService("http://127.0.0.1:" + args[0] + "/manufacturing/proxy/datastore_1_0"))
            {
                store.Put(args[1], args[2], "example", Encoding.UTF8.GetBytes(args[3]));
                Console.WriteLine(args[1] + " (" + args[2] + "): " + Encoding.UTF8.GetString(store.Get(args[1], args[2])));
            }
        }

        // 022 DESfire: desfire <card.json>. The applications of a DESfire card (AID, ISO file ID,
        // DF name) and its free memory.
        private static void DESfireExample(string[] args)
        {
            using (ITransmit card = new CardStandIn(Beside(args[0])))
            using (DESfire10 desfire = new DESfire10(card, new DESfireSoftCryptoProvider()))
            {
                List<DESfireDFName> applications;
                desfire.GetDFNames(out applications);
                foreach (DESfireDFName application in applications)
                    Console.WriteLine("application " + application.AID + ", file " + application.FID + ", name " + application.Name);
                Console.WriteLine("free memory " + desfire.FreeMemory + " bytes");
            }
        }

        // 023 MIFARE: mifare <sector0.txt> <aid>. The application directory (MAD) in the blocks of
        // sector 0 (one hex block a line): its version and the sectors of the application.
        private static void MifareExample(string[] args)
        {
            List<byte[]> blocks = File.ReadAllLines(Beside(args[0])).Select(Util.HexStringToByteArray).ToList();
            MADReader mad = new MADReader(0, blocks);
            Console.WriteLine(mad.Version + ": application " + args[1] + " in sectors "
                + string.Join(", ", mad.GetSectorNumbers(Convert.ToInt32(args[1], 16))));
        }

        // 024 Picopass: picopass <card.json> <block>. A block of a Picopass card, over ISO 15693.
        private static void PicopassExample(string[] args)
        {
            CardStandIn card = new CardStandIn(Beside(args[0]));
            using (Picopass picopass = new Picopass(card, RF_Protocol.ISO15693))
            {
                string block;
                picopass.ReadBlock(ushort.Parse(args[1]), out block);
                Console.WriteLine("block " + args[1] + ": " + block);
            }
        }

        // 027 discovery: discovery <card.json>. The ISO 14443-A card in the reader's field.
        private static void DiscoveryExample(string[] args)
        {
            CardStandIn card = new CardStandIn(Beside(args[0]));
            PICCInfo picc = PiccFinderFactory.Create(RF_Protocol.HIDRF_PROTOCOL_ISO14443A, card).RunAnticollision();
            Console.Write(picc == null ? "no card\n" : picc + "ATS: " + picc.ATS + "\n");
        }

        // 029 PC/SC: pcsc <seconds>. The cards put into and taken out of the PC/SC readers while the
        // seconds run.
        private static void PcscExample(string[] args)
        {
            using (SystemEventMonitoring monitor = new SystemEventMonitoring())
            {
                monitor.CardInserted += (reader, atr) => Console.WriteLine("card in " + reader + ", ATR " + atr);
                monitor.CardRemoved += reader => Console.WriteLine("card out of " + reader);
                monitor.Start();
                Thread.Sleep(1000 * int.Parse(args[0]));
            }
        }

        // 030 reader: tcl <card.json> <ats> <apdu>. A command APDU exchanged with an ISO 14443-4 card
        // through the block protocol.
        private static void TclExample(string[] args)
        {
            CardStandIn card = new CardStandIn(Beside(args[0]));
            TCL tcl = new TCL(card, RF_Protocol.HIDRF_PROTOCOL_ISO14443A, Util.HexStringToByteArray(args[1]));
            byte[] command = Util.HexStringToByteArray(args[2]);
            byte[] response = new byte[256];
            ushort length;
            RF_RxStatus status = tcl.Transmit(command, (ushort)command.Length, response, out length);
            string answer = Util.ByteArrayToHexString(response, 0, length);
            Console.WriteLine(status != RF_RxStatus.OK ? "RF " + status : "response " + answer + ": " + new StatusWord(answer).Name);
        }

        // 036 OK5x21: rc632 <reader name>. The RC632 front end of an OK5x21 PC/SC reader.
        private static void Rc632Example(string[] args)
        {
            string name = string.Join(" ", args);
            RC632 rc632 = RC632.GetRC632Reader(name);
            if (rc632 == null)
            {
                Console.WriteLine("no RC632 reader named " + name);
                return;
            }
            // The front end leaves its reader connection to the caller.
            using (PCSC pcsc = rc632.PCSC)
            using (rc632)
                Console.WriteLine("RC632 front end of " + rc632.ReaderName + ", test mode " + (rc632.IsTestModeActivated ? "on" : "off"));
        }

        // 037 OK5x27: ok5x27 <reader.json> <frame>. A frame sent to the card on an OK5x27 reader
        // through the reader's Apollo RF front end, and the card's answer.
        private static void Ok5x27Example(string[] args)
        {
            CardStandIn reader = new CardStandIn(Beside(args[0]));
            using (ApolloRF rf = new ApolloRF(reader))
            {
                rf.SetProtocol(RF_Protocol.RF_ISO_14443_A_ONLY);
                byte[] frame = Util.HexStringToByteArray(args[1]);
                byte[] answer = new byte[256];
                ushort length;
                byte bits;
                RF_RxStatus status;
                uint time;
                rf.Transceive(frame, (ushort)frame.Length, 0, RF_Flags.TX_CRC | RF_Flags.RX_CRC, answer, out length, out bits, out status, 5000, 0, out time);
                Console.WriteLine(status != RF_RxStatus.OK ? "RF " + status : "answer " + Util.ByteArrayToHexString(answer, 0, length));
            }
        }

        // The encoder programmers (005, 039-044) work through an Artemis SAM, over the secure channel
        // opened with the caller's master key: <example> <sam.json> <master key> [input...].
        private static T Open<T>(string[] args, Func<ArtemisSam, T> programmer) where T : BaseProgrammer
        {
            T opened = programmer(new ArtemisSam(new CardStandIn(Beside(args[0]))));
            opened.SecureChannelMasterKey = args[1];
            opened.StartSecureSession();
            return opened;
        }

        // 039 base programmer: programmer <sam.json> <master key>. The card the SAM finds in its field.
        private static void ProgrammerExample(string[] args)
        {
            BaseProgrammer programmer = Open(args, sam => new SeosProgrammer(sam));
            CardInfo card = programmer.ScanFieldForCard(FrameProtocol.EnumType.iso14443A);
            Console.WriteLine("card " + Util.ByteArrayToHexString(card.Csn));
            programmer.CloseSecureSession();
        }

        // 040 DESFire programmer: desfireprogrammer <sam.json> <master key>. The UID of the DESFire
        // card and its free memory.
        private static void DESFireProgrammerExample(string[] args)
        {
            using (DESFireProgrammer programmer = Open(args, sam => new DESFireProgrammer(sam)))
                Console.WriteLine("card " + programmer.GetUid() + ", free memory " + programmer.FreeMem() + " bytes");
        }

        // 041 legacy config card: legacyprogrammer <sam.json> <master key> <key OID>. Mutual
        // authentication with the config card's key.
        private static void LegacyProgrammerExample(string[] args)
        {
            using (LegacyConfigCardProgrammer programmer = Open(args, sam => new LegacyConfigCardProgrammer(sam)))
            {
                programmer.Authenticate(args[2]);
                Console.WriteLine("authenticated with key " + args[2]);
            }
        }

        // 042 MIFARE programmer: mifareprogrammer <sam.json> <master key>. Whether the card holds the
        // genuine application, and in which sector.
        private static void MifareProgrammerExample(string[] args)
        {
            using (MifareProgrammer programmer = Open(args, sam => new MifareProgrammer(sam)))
            {
                int sector;
                bool isMad;
                bool genuine = programmer.IsGenuineELBETOCard(out sector, out isMad);
                Console.WriteLine("genuine " + genuine + ", sector " + sector + ", in the MAD " + isMad);
            }
        }

        // 043 Picopass programmer: picopassprogrammer <sam.json> <master key> <key OID>. Whether the
        // card holds the genuine configuration.
        private static void PicopassProgrammerExample(string[] args)
        {
            using (PicopassProgrammer programmer = Open(args, sam => new PicopassProgrammer(sam)))
                Console.WriteLine("genuine " + programmer.IsGenuineELBETOCard(args[2]));
        }

        // 044 Seos programmer: seosprogrammer <sam.json> <master key> <tag>. A data object of the
        // Seos card.
        private static void SeosProgrammerExample(string[] args)
        {
            using (SeosProgrammer programmer = Open(args, sam => new SeosProgrammer(sam)))
                Console.WriteLine("data object " + args[2] + ": " + programmer.GetData(args[2], 256));
        }
    }
}
