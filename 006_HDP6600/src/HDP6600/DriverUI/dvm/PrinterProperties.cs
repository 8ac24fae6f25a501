using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// Holds the driver's private settings together with the rip.ini, area and device configuration
    /// objects, and detects changes by comparing a hash of all of them against a saved baseline.
    /// </summary>
    public class PrinterProperties
    {
        #region Construction
        public PrinterProperties()
        {
            // One time allocations of dependent config objects
            RipConfig = new RipConfigParser();
            // These objects are created once here, so the getters can be read straight after
            // construction without null checks.
            DeviceConfig = new PrinterDeviceConfig();
            DefinedAreas = new PrinterDefinedArea();

            // Preset these properties to false for default
            EnableAreaResinActive   = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            EnableAreaResinKeepOut  = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            EnableAreaIccActive     = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            EnableAreaIccKeepOut    = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            EnableAreaInhibit       = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            EnableAreaHalfPanel     = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
            RotateImage180          = Enumerable.Repeat(false, DefinedAreas.MaxPageCount).Select(x => false).ToArray();
        }
        #endregion        
        #region Public Properties
        /// <summary>
        /// Check if the object has been modified since last snapshot
        /// Setting IsDirty(false) creates a new baseline for future change detection
        /// </summary>
        [IgnoreDataMember()]
        public bool IsDirty
        {
            // Before the first IsDirty = false no baseline exists, so the object reports clean.
            // GetHash returns an empty string when hashing fails, and that also differs from any
            // saved baseline.
            get { return !String.IsNullOrEmpty(_cleanHash) && GetHash() != _cleanHash; }
            // Setting true is ignored. Only false records a new baseline.
            set { if (!value) _cleanHash = GetHash(); }
        }
        /// <summary>
        /// Printer name as seen in printer view
        /// </summary>
        public string PrinterName
        {
            get;
            set;
        }
        /// <summary>
        /// Actual model name as seen from HDP6600SU
        /// </summary>
        public string ModelName
        {
            get;
            set;
        }
        /// <summary>
        /// rip.ini file propeties parser
        /// </summary>
        public RipConfigParser RipConfig
        {
            get;
            set;
        }
        /// <summary>
        /// Areas as defined in rip.ini file
        /// </summary>
        public PrinterDefinedArea DefinedAreas
        {
            get;
            set;
        }
        /// <summary>
        /// Printer Configuation, as set by HDP6600SU
        /// </summary>
        public PrinterDeviceConfig DeviceConfig
        {
            get;
            set;
        }
        /// <summary>
        /// Enable Automatic Parallel printing enhancement
        /// </summary>
        [Category("Private Devmode")]
        public bool AutoColor
        {
            get;
            set;
        }   
        /// <summary>
        /// Enable Split Panel printing enhancement
        /// </summary>
        [Category("Private Devmode")]
        public bool SplitRibbon
        {
            get;
            set;
        }
        /// <summary>
        /// Enable Flip non symmetrical images in landscape mode
        /// </summary>
        [Category("Private Devmode")]
        public bool MirrorImage
        {
            get;
            set;
        }
        /// <summary>
        /// Automatically print Landscape
        /// </summary>
        [Category("Private Devmode")]
        public bool PrintLandscape
        {
            get;
            set;
        }
        /// <summary>
        /// Automatically rotate the page by 180deg before printing
        /// </summary>
        [Category("Private Devmode")]
        public bool[] RotateImage180
        {
            get;
            set;
        }
        /// <summary>
        /// Allow customer to enable full image printing when applicable
        /// </summary>
        [Category("Private Devmode")]
        public bool FPanelNextPage
        {
            get;
            set;
        }
        /// <summary>
        /// Let the driver know, the loaded media has half panels (4 passes YMCK)
        /// </summary>
        [Category("Private Devmode")]
        public bool TextImageOnly
        {
            get;
            set;
        }
        /// <summary>
        /// Resin Active area selector (defaults full card)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaResinActive
        {
            get;
            set;
        }
        /// <summary>
        /// Resin Keep out (no printing) area selector (defaults none)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaResinKeepOut
        {
            get; 
            set;
        }
        /// <summary>
        /// Ink Active area selector (defaults full card)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaIccActive
        {
            get; 
            set;
        }
        /// <summary>
        /// Ink Keep out (no printing) area selector (defaults none)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaIccKeepOut
        {
            get;
            set;
        }
        /// <summary>
        /// Keep out area selector (defaults none)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaInhibit
        {
            get;
            set;
        }
        /// <summary>
        /// First panel or Second panel only (full panel on defaults)
        /// </summary>
        [Category("Private Devmode")]
        public bool[] EnableAreaHalfPanel
        {
            get;
            set;
        }
        /// <summary>
        /// Explicitly prevent printing failed access to config
        /// </summary>
        [Category("Private Devmode")]
        public bool DisablePrinting
        {
            get;
            set;
        }
        /// <summary>
        /// Allow calling driver (usually running with user permissions)
        /// to test if access to printer control is granted - not admin here means printing will fail
        /// </summary>
        public bool AdminAccess
        {
            // Opens the printer with PRINTER_ALL_ACCESS only to probe the rights. The handle is
            // closed at once, and any failure gives false.
            get
            {
                PRINTER_DEFAULTS _prtDef = new PRINTER_DEFAULTS();
                _prtDef.DesiredAccess = (int)PRINTER_ACCESS_MASK.PRINTER_ALL_ACCESS;

                IntPtr _hPrinter;
                // Determine if we can delete a printer.
                if (OpenPrinter(PrinterName, out _hPrinter, ref _prtDef) == 0)
                    System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                else
                {
                    ClosePrinter(_hPrinter);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Loads both cached objects from the spooler's per-printer data. A missing one keeps its
        /// current value and makes the result false, but the other one is still applied.
        /// </summary>
        public bool RestoreFromCache()
        {
            bool bResult = true;
            PrinterDefinedArea defArea = RestoreCachedObject(PrinterName, _RegValueDefinedAreas, typeof(PrinterDefinedArea)) as PrinterDefinedArea;
            if (defArea == null)
                bResult = false;
            else
                DefinedAreas = defArea;

            PrinterDeviceConfig devConfig = RestoreCachedObject(PrinterName, _RegValueDeviceConfig, typeof(PrinterDeviceConfig)) as PrinterDeviceConfig;
            if (devConfig == null)
                bResult = false;
            else
                DeviceConfig = devConfig;
            return bResult;
        }
        /// <summary>
        /// Writes both objects even if the first write fails. The result is true only when both
        /// succeed.
        /// </summary>
        public bool SaveToCache()
        {
            bool bResult = true;

            if (!CacheObjectInRegistry(PrinterName, _RegValueDefinedAreas, DefinedAreas))
                bResult = false;

            if (!CacheObjectInRegistry(PrinterName, _RegValueDeviceConfig, DeviceConfig))
                bResult = false;

            return bResult;
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Get hold of a cached (binary) object (created with CacheObjectInRegistry)
        /// </summary>
        /// <param name="strPrinterName">Printer name (as listed in Printer View)</param>
        /// <param name="strRegLabel">Cache value label in registry</param>
        /// <param name="type">Cache value type (class type of objec which was cached)</param>
        /// <returns>
        /// null if not found (or failed to retrieve)
        /// otherwise the object cached (will need to check type next)
        /// </returns>
        /// <remarks>
        /// Known Class Types/Labels include: 
        ///     PrinterDefinedArea / DefinedAreas
        ///     PrinterDeviceConfig / DeviceConfig
        /// </remarks>
        public static object RestoreCachedObject(string strPrinterName, string strRegLabel, Type type)
        {
            // Returns null when the printer cannot be opened, the value is missing, or the JSON
            // cannot be parsed. Exceptions are swallowed.
            object obj = null;
            uint _status = 0;
            IntPtr _hPrinter;
            PRINTER_DEFAULTS _prtDef = new PRINTER_DEFAULTS();
            // Reading needs only use access, whereas writing asks for all access.
            _prtDef.DesiredAccess = (int)PRINTER_ACCESS_MASK.PRINTER_ACCESS_USE;
            if (OpenPrinter(strPrinterName, out _hPrinter, ref _prtDef) == 0)
                return null;
            try
            {
                byte[] _buff = new byte[0];
                // The first call uses an empty buffer to learn the required size from
                // ERROR_MORE_DATA. The second call then fills a buffer of exactly that size.
                if (ERROR_MORE_DATA == (_status = GetPrinterData(_hPrinter, strRegLabel, out uint _type, _buff, (uint)_buff.Length, out uint _nNeeded)))
                {
                    _buff = new byte[_nNeeded];
                    _status = GetPrinterData(_hPrinter, strRegLabel, out _type, _buff, (uint)_buff.Length, out _nNeeded);
                }

                // A payload of 2 bytes or fewer is treated as empty, so nothing is deserialized.
                if (_status == ERROR_SUCCESS && _buff.Length > 2)
                {
                    using (MemoryStream memStream = new MemoryStream(_buff))
                    {
                        obj = (new DataContractJsonSerializer(type)).ReadObject(memStream);
                    }
                }
            }
            catch (Exception)
            {}
            finally
            {
                ClosePrinter(_hPrinter);
            }
            return obj;
        } 
        /// <summary>
        /// Cache a `serializable` object as (BIN) and assign to a spooler registry value/path
        /// </summary>
        /// <param name="strPrinterName">Printer name as seen in printer view</param>
        /// <param name="strRegLabel">Registry path label to locate cached object</param>
        /// <param name="obj">Object to cache, currently supported: PrinterDefinedArea, PrinterDeviceConfig</param>
        /// <returns></returns>
        public static bool CacheObjectInRegistry(string strPrinterName, string strRegLabel, object obj)
        {
            // Serializes obj to JSON with its runtime type and stores the bytes under strRegLabel
            // as REG_BINARY. Returns false if the printer cannot be opened, serialization throws,
            // or the spooler rejects the write.
            bool bResult = true;
            uint _status;
            const uint REG_BINARY = 3;
            IntPtr _hPrinter;
            PRINTER_DEFAULTS _prtDef = new PRINTER_DEFAULTS();
            _prtDef.DesiredAccess = (int)PRINTER_ACCESS_MASK.PRINTER_ALL_ACCESS;
            if (OpenPrinter(strPrinterName, out _hPrinter, ref _prtDef) == 0)
                return false;
            try
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    var _cacheSerializer = new DataContractJsonSerializer(obj.GetType());
                    _cacheSerializer.WriteObject(memStream, obj);
                    // ToArray copies only the written length, so no spare stream capacity is
                    // stored.
                    if ((_status = SetPrinterData(_hPrinter, strRegLabel, REG_BINARY, memStream.ToArray(), (uint)memStream.ToArray().Length)) != ERROR_SUCCESS)
                        bResult = false;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            finally
            {
                ClosePrinter(_hPrinter);
            }
            return bResult;
        }
        /// <summary>
        /// Cache a binary object as (BIN) and assign to a spooler registry value/path
        /// </summary>
        /// <param name="strPrinterName">Printer name as seen in printer view</param>
        /// <param name="strRegKey">Registry key under printer</param>
        /// <param name="strRegLabel">Registry path label to locate cached object</param>
        /// <param name="arCache">Binary Object to cache</param>
        /// <returns></returns>
        public static bool CacheBinaryInRegistry(string strPrinterName, string strRegKey, string strRegLabel, Byte[] arCache)
        {
            // Stores the raw bytes under a named subkey of the printer's data. A null arCache
            // throws inside the try block and yields false.
            bool bResult = true;
            uint _status;
            const uint REG_BINARY = 3;
            IntPtr _hPrinter;
            PRINTER_DEFAULTS _prtDef = new PRINTER_DEFAULTS();
            _prtDef.DesiredAccess = (int)PRINTER_ACCESS_MASK.PRINTER_ALL_ACCESS;
            if (OpenPrinter(strPrinterName, out _hPrinter, ref _prtDef) == 0)
                return false;
            try
            {
                if ((_status = SetPrinterDataEx(_hPrinter, strRegKey, strRegLabel, REG_BINARY, arCache, (uint)arCache.Length)) != ERROR_SUCCESS)
                    bResult = false;
            }
            catch (Exception)
            {
                bResult = false;
            }
            finally
            {
                ClosePrinter(_hPrinter);
            }
            return bResult;
        }
        #endregion
        #region Windows Printing Spooler API
        [Flags]
        private enum PRINTER_ACCESS_MASK : uint
        {
            /// <summary>
            /// Values mirror the Win32 spooler access rights. PRINTER_ALL_ACCESS combines the
            /// standard rights with administer and use.
            /// </summary>
            PRINTER_ACCESS_ADMINISTER  = 0x00000004,
            PRINTER_ACCESS_USE         = 0x00000008,
            PRINTER_ACCESS_MANAGE_LIMITED = 0x00000040,
            PRINTER_ALL_ACCESS         = 0x000F000C
        }
        /// <summary>
        /// Field order and types must match the native PRINTER_DEFAULTS layout for OpenPrinter.
        /// </summary>
        private struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            public int DesiredAccess;
        }

        private const uint ERROR_SUCCESS = 0;
        private const uint ERROR_MORE_DATA = 234;

        [DllImport("winspool.drv", EntryPoint = "OpenPrinter", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "SetPrinterData", SetLastError = false, CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern uint SetPrinterData(IntPtr hPrinter, string pValueName, uint Type, [In, MarshalAs(UnmanagedType.LPArray)] byte[] pData, uint cbData);
        [DllImport("winspool.drv", EntryPoint = "SetPrinterDataEx", SetLastError = false, CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern uint SetPrinterDataEx(IntPtr hPrinter, string pKeyName, string pValueName, uint Type, [In, MarshalAs(UnmanagedType.LPArray)] byte[] pData, uint cbData);
        [DllImport("winspool.drv", EntryPoint = "GetPrinterData", SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern uint GetPrinterData(IntPtr hPrinter, string pValueName, out uint pType, [In, Out] byte[] pData, uint nSize, out uint pcbNeeded);

        /// <summary>
        /// These value names are the keys shared by SaveToCache and RestoreFromCache, so renaming
        /// one orphans data that is already cached.
        /// </summary>
        readonly string _RegValueDeviceConfig  = "DeviceConfig";
        readonly string _RegValueDefinedAreas  = "DefinedAreas";
        #endregion
        #region Private Helpers
        private string _cleanHash;

        /// <summary>
        /// The hash covers the rip.ini configuration text plus the JSON form of this object, so a
        /// change in either marks the object dirty. It returns an empty string on any failure.
        /// </summary>
        private string GetHash()
        {
            string strHash = "", strMD5 = "";
            try
            {
                RipConfig.GetConfigString(ref strMD5);
                using (MemoryStream memStream = new MemoryStream())
                {
                    DataContractJsonSerializer thisSerializer = new DataContractJsonSerializer(GetType());
                    thisSerializer.WriteObject(memStream, this);
                    // GetBuffer returns the whole internal buffer, which can include unused
                    // trailing bytes. The same content still gives the same hash.
                    strMD5 += Encoding.ASCII.GetString(memStream.GetBuffer());
                }
                strHash = GetMd5Sum(Encoding.UTF8.GetBytes(strMD5));
            }
            catch (Exception)
            {}
            return strHash;
        }
        /// <summary>
        /// Returns the MD5 digest as uppercase hex, two characters per byte, so the result is 32
        /// characters.
        /// </summary>
        static private string GetMd5Sum(Byte[] buffer)
        {
            MD5CryptoServiceProvider cryptoMD5 = new MD5CryptoServiceProvider();
            Byte[] hash = cryptoMD5.ComputeHash(buffer);

            StringBuilder _builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
                _builder.Append(hash[i].ToString("X2"));
            return _builder.ToString();
        }
        #endregion
    }
    public static class PrinterPropertiesExtensions
    {
        /// <summary>
        /// Throws ArgumentException when the property is absent. Convert.ToSingle uses the current
        /// culture and throws on text that is not numeric.
        /// </summary>
        static private float _getFloatVal(PrinterProperties prop, RipProps eProp)
        {
            string strResult = String.Empty;
            if (prop.RipConfig.GetPropValue(eProp, ref strResult))
            {
                return (Convert.ToSingle(strResult));
            }
            throw new ArgumentException("Exeption on PrinterProperties access. Property not found.");
        }
        /// <summary>
        /// Extension: Extract card widt in mm
        /// </summary>
        /// <returns></returns>
        static public float CardWidth_mm(this PrinterProperties prop)
        {
            // The rip.ini value is divided by 1000, so a stored 85600 gives 85.6.
            return _getFloatVal(prop, RipProps.CardWidth) / 1000;
        }
        /// <summary>
        /// Extension: Extract card length in mm
        /// </summary>
        /// <returns></returns>
        static public float CardLength_mm(this PrinterProperties prop)
        {
            // The same scaling applies as for width: a stored 54000 gives 54.0.
            return _getFloatVal(prop, RipProps.CardLength) / 1000;
        }
    }

}
