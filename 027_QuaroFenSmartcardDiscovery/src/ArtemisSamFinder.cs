/*
 * Scans the PC/SC readers for Artemis SAMs and reports which readers hold a SAM of the requested
 * CPU type. Find and FindAnyKnownState share one loop: they get the reader names, drop names that
 * validateConnection rejects for the type, and open a shared connection. They then call Identify,
 * which classifies the card from its ATR and, for some states, by sending APDUs. A connection that
 * throws PCSCException is retried once with TPT, and any other failure is logged at debug level
 * and the reader is skipped. Identify needs an already open PCSC object and does not close it; the
 * callers' using blocks do that.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Discovery
{
	/// <summary>
	/// Find Artemis SAM in a list of PC/SC readers
	/// </summary>
	public class ArtemisSamFinder
	{
		/// <summary>
		/// validateConnection compares reader names against this same literal, so WIN32 SAMs are
		/// only ever reported on this reader.
		/// </summary>
		public const string SIM_READER_NAME = "PCSC Virtual Reader 0";

		/// <summary>
		/// These three *_HIST_FIRST2BYTES values are the same numbers Identify switches on when it
		/// reads the first two historical bytes of the ATR.
		/// </summary>
		public const ushort MINILOADER_HIST_FIRST2BYTES = 19817;

		public const ushort SNMPLOADER_HIST_FIRST2BYTES = 21358;

		public const ushort ARTEMIS_HIST_FIRST2BYTES = 18290;

		/// <summary>
		/// Builds a SELECT-by-name command from CLA/INS/P1/P2 and the AID. Lc is the AID's hex
		/// length halved, printed as two hex digits, so a 16-character AID gives "08".
		/// </summary>
		private static string APDU_SELECT_ARTEMIS_SAM = "00A40400" + (AID.ArtemisSAM.Value.Length / 2).ToString("X2") + AID.ArtemisSAM.Value;

		/// <summary>
		/// Identify sends this only after the Artemis select succeeds; a one-byte reply is read as
		/// the SAM type.
		/// </summary>
		private static string APDU_GET_TYPE_VERSION = "F000000000";

		/// <summary>
		/// Identify sends this to cards in a loader state.
		/// </summary>
		private static string APDU_GET_TYPE = "F000000001";
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Find SAM in a list of PC/SC readers
		/// 
		/// A debug trace is produced into log4net for each found reader:
		/// - an info trace for found Artemis SAMs.
		/// - debug trace for other readers
		/// 
		/// This method may return readers connected to SIM cards although they won't respond.
		/// You can call Find(QuaroFen.Smartcard.Discovery.SAMType type) passing the type of Win32/SLE/ST/Unknown to filter
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static System.Collections.Generic.IEnumerable<string> Find(QuaroFen.Smartcard.Discovery.SAMType type)
		{
			// Every enumerated reader is tried in order. A reader is added only if it is
			// identified as ARTEMIS_SAM with the exact requested type.
			System.Collections.Generic.List<string> readerNameList = QuaroFen.Smartcard.PCSC.PCSC.GetReaderNameList(QuaroFen.Smartcard.PCSC.ReaderEnumerationMode.All);
			System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
			log.Debug("List of readers : " + readerNameList.Count);
			foreach (string readerName in readerNameList)
			{
				log.Debug(string.Concat(new object[]
				{
					"Checking '",
					readerName,
					"'..."
				}));
				if (!validateConnection(readerName, type))
				{
					log.Debug(readerName + " => not valid");
					continue;
				}

				try
				{
					// SPT is the default, and readers whose lower-cased name contains "omnikey"
					// start with TPT.
					QuaroFen.Smartcard.PCSC.ProtocolType protocol = QuaroFen.Smartcard.PCSC.ProtocolType.SPT;
					if (readerName.ToLower().Contains("omnikey"))
					{
						protocol = QuaroFen.Smartcard.PCSC.ProtocolType.TPT;
					}
					System.Console.WriteLine(protocol);
					using (QuaroFen.Smartcard.PCSC.PCSC pcsc = new QuaroFen.Smartcard.PCSC.PCSC(readerName, QuaroFen.Smartcard.PCSC.ShareMode.SHARED, protocol))
					{
						SAMStateType sAMStateType;
						SAMType sAMType;
						QuaroFen.Smartcard.Discovery.ArtemisSamFinder.Identify(pcsc, out sAMStateType, out sAMType);
						if (sAMStateType == SAMStateType.ARTEMIS_SAM && sAMType == type)
						{
							list2.Add(readerName);
						}
					}
				}
				catch (QuaroFen.Smartcard.PCSC.PCSCException)
				{
					// A PCSCException on the first attempt leads to one more connection attempt
					// with TPT, whatever protocol was tried first.
					try
					{
						QuaroFen.Smartcard.PCSC.PCSC pcsc;
						using (pcsc = new QuaroFen.Smartcard.PCSC.PCSC(readerName, QuaroFen.Smartcard.PCSC.ShareMode.SHARED, QuaroFen.Smartcard.PCSC.ProtocolType.TPT))
						{
							SAMStateType sAMStateType;
							SAMType sAMType;
							QuaroFen.Smartcard.Discovery.ArtemisSamFinder.Identify(pcsc, out sAMStateType, out sAMType);
							if (sAMStateType == SAMStateType.ARTEMIS_SAM && sAMType == type)
							{
								list2.Add(readerName);
							}
						}
					}
					catch (System.Exception ex)
					{
						log.Debug(string.Concat(new string[]
						{
							"Connection with reader '",
							readerName,
							"' failed. Perhaps there is no SAM in it? (",
							ex.Message
						}));
					}
				}
				catch (System.Exception ex)
				{
					// Failures other than PCSCException are only logged, so one bad reader does
					// not stop the scan of the others.
					log.Debug(string.Concat(new string[]
					{
						"Connection with reader '",
						readerName,
						"' failed. Perhaps there is no SAM in it? (",
						ex.Message
					}));
				}
			}
			// The result follows the enumeration order and is empty when no reader matches.
			return list2;
		}

		/// <summary>
		/// Find SAM in a list of PC/SC readers returning
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static IEnumerable<String> FindAnyKnownState(SAMType type, bool includeVirgin = false)
		{
			List<String> list = PCSC.PCSC.GetReaderNameList(ReaderEnumerationMode.All);
			List<String> Final_list = new List<string>();
			ArtemisSamFinder.log.Debug("List of readers : " + list.Count);
			foreach (String name in list)
			{
				ArtemisSamFinder.log.Debug("Checking '" + name + "'...");

				if (!ArtemisSamFinder.validateConnection(name, type))
				{
					ArtemisSamFinder.log.Debug(name + " => not valid");
					continue;
				}
				try
				{
					ProtocolType protocol = ProtocolType.SPT;
					if (name.ToLower().Contains("omnikey"))
					{
						protocol = ProtocolType.TPT;
					}
					using (PCSC.PCSC pcsc = new PCSC.PCSC(name, ShareMode.SHARED, protocol))
					{
						SAMStateType stat;
						SAMType sam_type;
						ArtemisSamFinder.Identify(pcsc, out stat, out sam_type);
						// Any state except Unknown_State is accepted if the type matches,
						// including loader states. Virgin cards are added only when includeVirgin
						// is true.
						if (stat != SAMStateType.Unknown_State)
							if (sam_type == type)
							{
								if (stat == SAMStateType.Virgin_State)
								{
									if (includeVirgin == true)
									{
										Final_list.Add(name);
									}
								}
								else
								{
									Final_list.Add(name);
								}
							}
					}
				}
				catch (PCSC.PCSCException)
				{
					try
					{
						// Same single TPT retry as in Find, applying the same state and virgin
						// filter.
						using (PCSC.PCSC pcsc = new PCSC.PCSC(name, ShareMode.SHARED, ProtocolType.TPT))
						{
							SAMStateType stat;
							SAMType sam_type;
							ArtemisSamFinder.Identify(pcsc, out stat, out sam_type);
							if (stat != SAMStateType.Unknown_State)
								if (sam_type == type)
								{
									if (stat == SAMStateType.Virgin_State)
									{
										if (includeVirgin == true)
										{
											Final_list.Add(name);
										}
									}
									else
									{
										Final_list.Add(name);
									}
								}
						}
					}
					catch (Exception ex)
					{
						ArtemisSamFinder.log.Debug("Connection with reader '" + name + "' failed. Perhaps there is no SAM in it? (" + ex.Message);
					}
				}
				catch (Exception ex)
				{
					ArtemisSamFinder.log.Debug("Connection with reader '" + name + "' failed. Perhaps there is no SAM in it? (" + ex.Message);
				}
			}
			return Final_list;
		}
		
		/// <summary>
		/// Identify SAMs
		/// </summary>
		/// <param name="pcsc">Paramters of the reader for identification</param>
		/// <param name="sam_state">State of the SAM</param>
		/// <param name="sam_cpu_type">Type of the SAM ST / SLE or Win 32</param>
		public static void Identify(PCSC.PCSC pcsc, out SAMStateType sam_state, out SAMType sam_cpu_type)
		{
			// These defaults are what the caller receives when no rule below matches or when a
			// command reply is not recognised.
			sam_state = SAMStateType.Unknown_State;
			sam_cpu_type = SAMType.Unknown_SAM;

			ATR atr = new ATR(QuaroFen.Util.HexStringToByteArray(pcsc.ATR));
			// The virgin ATRs are compared as whole ATR text before any byte parsing, so a virgin
			// card never receives an APDU here.
			if (atr.ToString() == AID.SLE88_Virgin_ATR)
			{
				sam_state = SAMStateType.Virgin_State;
				sam_cpu_type = SAMType.SLE88_SAM;
				return;
			}
			if (atr.ToString() == AID.ST33_Virgin_ATR)
			{
				sam_state = SAMStateType.Virgin_State;
				sam_cpu_type = SAMType.ST33_SAM;
				return;
			}
			if (atr.HistoricalBytes.Length >= 2)
			{
				// Reads a 16-bit value from offset 0 of the decoded historical bytes. A value
				// other than the three cases leaves the state Unknown_State.
				switch (QuaroFen.Util.GetUInt16(QuaroFen.Util.HexStringToByteArray(atr.HistoricalBytes), 0))
				{
					case 19817:
						sam_state = SAMStateType.MINILOADER;
						break;
					case 21358:
						sam_state = SAMStateType.SNMPLOADER;
						break;
					case 18290:
						sam_state = SAMStateType.ARTEMIS_SAM;
						break;
				}
			}
			else if (atr.HistoricalBytes.Length == 0
				&& atr.InterfaceBytes.Length / 2 == 9
				&& atr.HasTck)
			{
				// The interface bytes are held as hex text, so Length / 2 counts bytes. An ATR
				// with no historical bytes, exactly nine interface bytes and a TCK byte is also
				// treated as an Artemis SAM.
				sam_state = SAMStateType.ARTEMIS_SAM;
			}
			// Loader states learn the CPU type from GET_TYPE, while an Artemis SAM first needs the
			// select below.
			if (sam_state == SAMStateType.MINILOADER || sam_state == SAMStateType.SNMPLOADER)
			{
				string s;
				QuaroFen.Smartcard.Reader.StatusWord statusWord = new QuaroFen.Smartcard.Reader.StatusWord(pcsc.Transmit(QuaroFen.Smartcard.Discovery.ArtemisSamFinder.APDU_GET_TYPE, out s));
				// An empty reply means SLE88, whatever the status word is.
				if (s.Length == 0)
				{
					sam_cpu_type = SAMType.SLE88_SAM;
					return;
				}
				// 36864 is 0x9000, the ISO 7816 success status. The reply must be exactly one byte
				// (two hex characters), for example "02", which is cast to SAMType 2.
				if ((int)statusWord.SW == 36864 && s.Length == 2)
				{
					sam_cpu_type = (SAMType)byte.Parse(s, System.Globalization.NumberStyles.HexNumber);
					return;
				}
			}
			else
			{
				if (sam_state == SAMStateType.ARTEMIS_SAM)
				{
					string s2;
					QuaroFen.Smartcard.Reader.StatusWord statusWord2 = new QuaroFen.Smartcard.Reader.StatusWord(pcsc.Transmit(QuaroFen.Smartcard.Discovery.ArtemisSamFinder.APDU_SELECT_ARTEMIS_SAM, out s2));
					// If the select does not return 0x9000, the state stays ARTEMIS_SAM but the
					// type stays Unknown_SAM.
					if ((int)statusWord2.SW == 36864)
					{
						statusWord2 = new QuaroFen.Smartcard.Reader.StatusWord(pcsc.Transmit(QuaroFen.Smartcard.Discovery.ArtemisSamFinder.APDU_GET_TYPE_VERSION, out s2));
						// This status word in reply to GET_TYPE_VERSION is taken to mean an SLE88
						// SAM.
						if ((int)statusWord2.SW == 27270)
						{
							sam_cpu_type = SAMType.SLE88_SAM;
							return;
						}
						if ((int)statusWord2.SW == 36864 && s2.Length == 2)
						{
							// Any other status or reply length leaves sam_cpu_type as Unknown_SAM.
							sam_cpu_type = (SAMType)byte.Parse(s2, System.Globalization.NumberStyles.HexNumber);
						}
					}
				}
			}
		}

		/// <summary>
		/// Validate a connection to a device using its type 
		/// </summary>
		/// <param name="p"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		static bool validateConnection(string p, SAMType type)
		{
			// Decides from the name alone whether a reader is worth connecting to for the type.
			// WIN32 is allowed only on the virtual reader.
			if (type == SAMType.WIN32_SAM && p == "PCSC Virtual Reader 0")
				return true;

			if (type == SAMType.SLE88_SAM || type == SAMType.ST33_SAM)
			{
				if (p != "PCSC Virtual Reader 0")
				{
					// SLE88 and ST33 are allowed on every other reader except names containing
					// both of these substrings. Every other type gets false, so Find returns
					// nothing for it.
					if (p.ToLower().Contains("ehif_hide_gprox-i_omnnisk_3821")
						&& p.ToLower().Contains("mobile pos"))
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}
	}
}
