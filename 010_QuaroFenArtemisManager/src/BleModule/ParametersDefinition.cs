/*
 * Describes the reader's BLE configuration parameters and the value tables that GetUp and GetDown
 * step through. Each instance builds two tag-to-Parameter maps, one read by GetDef and one by
 * GetDef2, which reuse some tag bytes for different parameters. The static range and power tables
 * are ordered lists of signed byte values. GetUp and GetDown move a current value one entry
 * forward or back within such a table. The bit-field constants are the OperationMode bits that
 * ConfigurationParameters tests and toggles.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.BleModule
{
    public class ParametersDefinition
    {
        /// <summary>
        /// Named booleans for the edit and littleEndian arguments of the Parameter constructor.
        /// </summary>
        public const bool EDIT_OPTION_ON = true;
        public const bool EDIT_OPTION_OFF = false;
        public const bool LITTLE_ENDIAN = true;
        public const bool BIG_ENDIAN = false;
        public const bool fFixed = true;
        public const bool VAR = false;

        /// <summary>
        /// Per the notes below, the entries run from -30 down to -63. GetUp moves toward the end of
        /// the list and GetDown toward the start.
        /// </summary>
        public static readonly byte[] TAP_RANGE_DATA_TABLE = { 0xE2, 0xDF, 0xDC, 0xD8, 0xD5, 0xD3, 0xD2, 0xCE, 0xCB, 0xC7, 0xC3, 0xC1 };
        //0xE2=-30
        //0xDF=-33
        //0xDC=-36
        //0xD8=-40
        //0xD5=-43
        //0xD3=-45
        //0xD2=-46
        //0xCE=-50
        //0xCB=-53
        //0xC7=-57	
        //0xC3=-61
        //0xC1=-63

        public static readonly byte[] TWIST_AND_GO_RANGE_DATA_TABLE = { 0xD8, 0xD5, 0xD2, 0xCE, 0xCB, 0xC7, 0xc3, 0xc1, 0xbf, 0xbd, 0xbb, 0xb6, 0xb0, 0xab, 0xa6, 0xa1, 0x9c, 0x97, 0x92, 0x8d, 0x88 };
        //0xD8=-40
        //0xD5=-43
        //0xD2=-46
        //0xCE=-50
        //0xCB=-53
        //0xC7=-57
        //0xc3=-61
        //0xc1=-63
        //0xbf=-65
        //0xbd=-67
        //0xbb=-69
        //0xb6=-74
        //0xb0=-80
        //0xab=-85
        //0xa6=-90
        //0xa1=-95
        //0x9c=-100
        //0x97=-105
        //0x92=-110
        //0x8d=-115
        //0x88=-120    

        public static readonly byte[] APP_SPECIFIC_RANGE_DATA_TABLE = { 0xD8, 0xD5, 0xD2, 0xCE, 0xCB, 0xC7, 0xc3, 0xc1, 0xbf, 0xbd, 0xbb, 0xb6, 0xb0, 0xab, 0xa6, 0xa1, 0x9c, 0x97, 0x92, 0x8d, 0x88 };
        //0xD8=-40
        //0xD5=-43
        //0xD2=-46
        //0xCE=-50
        //0xCB=-53
        //0xC7=-57
        //0xc3=-61
        //0xc1=-63
        //0xbf=-65
        //0xbd=-67
        //0xbb=-69
        //0xb6=-74
        //0xb0=-80
        //0xab=-85
        //0xa6=-90
        //0xa1=-95
        //0x9c=-100
        //0x97=-105
        //0x92=-110
        //0x8d=-115
        //0x88=-120    

        public static readonly byte[] iOS_FOREGROUND_ENHANCED_TAP_RANGE_DATA_TABLE = { 0x00, 0xFB, 0xF6, 0xF1, 0xEC, 0xE7, 0xE2, 0xDD, 0xD8, 0xD3, 0xCE, 0xC9, 0xC4, 0xBF};

        /// <summary>
        /// The three enhanced tap tables hold identical values starting at 0x00, so GetDown from
        /// 0x00 stays at 0x00.
        /// </summary>
        public static readonly byte[] iOS_BACKGROUND_ENHANCED_TAP_RANGE_DATA_TABLE = { 0x00, 0xFB, 0xF6, 0xF1, 0xEC, 0xE7, 0xE2, 0xDD, 0xD8, 0xD3, 0xCE, 0xC9, 0xC4, 0xBF };

        public static readonly byte[] ANDROID_ENHANCED_TAP_RANGE_DATA_TABLE = { 0x00, 0xFB, 0xF6, 0xF1, 0xEC, 0xE7, 0xE2, 0xDD, 0xD8, 0xD3, 0xCE, 0xC9, 0xC4, 0xBF };

        /// <summary>
        /// Holds the same entries as the twist-and-go and app-specific tables, -40 down to -120.
        /// The ConfigurationParameters default 0xB6 sits at index 11.
        /// </summary>
        public static readonly byte[] SEAMLESS_ACCESS_RANGE_DATA_TABLE = { 0xD8, 0xD5, 0xD2, 0xCE, 0xCB, 0xC7, 0xc3, 0xc1, 0xbf, 0xbd, 0xbb, 0xb6, 0xb0, 0xab, 0xa6, 0xa1, 0x9c, 0x97, 0x92, 0x8d, 0x88 };
        //0xD8=-40
        //0xD5=-43
        //0xD2=-46
        //0xCE=-50
        //0xCB=-53
        //0xC7=-57
        //0xc3=-61
        //0xc1=-63
        //0xbf=-65
        //0xbd=-67
        //0xbb=-69
        //0xb6=-74
        //0xb0=-80
        //0xab=-85
        //0xa6=-90
        //0xa1=-95
        //0x9c=-100
        //0x97=-105
        //0x92=-110
        //0x8d=-115
        //0x88=-120    

        public static readonly byte[] TX_POWER_DATA_TABLE = { 0xE2, 0xEC, 0xF0, 0xF4, 0xF8, 0xFC, 0x00, 0x04 };
        //0xE2=-30
        //0xEC=-20
        //0xF0=-16
        //0xF4=-12
        //0xF8=-8
        //0xFC=-4
        //0x00=0
        //0x04=4

        public static readonly byte[] SIGNO_TX_POWER_DATA_TABLE = { 0xD8, 0xEC, 0xF0, 0xF4, 0xF8, 0xFC, 0x00};
        //0xD8=-40
        //0xEC=-20
        //0xF0=-16
        //0xF4=-12
        //0xF8=-8
        //0xFC=-4
        //0x00=0

        public const byte HCE_BIT_FIELD = 1 << 7;
        /// <summary>
        /// OperationMode bits as used by ConfigurationParameters: tap 0x01, twist-and-go 0x02,
        /// seamless 0x04, app-specific 0x08, enhanced tap 0x40, and HCE 0x80 declared above. Each
        /// flag must keep a distinct bit, or its setter would also change another flag.
        /// </summary>
        public const byte SEAMLESS_ACCESS_BIT_FIELD = 1 << 2;
        public const byte TWIST_AND_GO_BIT_FIELD = 1 << 1;
        public const byte TAP_BIT_FIELD = 1;
        public const byte APP_SPECIFIC_FIELD = 0x08;
        public const byte ENHANCED_TAP_BIT_FIELD = 1 << 6;

        public const string APP_UUIDS_PREF = "APP_UUIDS_PREF";

        /// <summary>
        /// Display names used as Parameter names in the definition maps.
        /// </summary>
        public const string UNKNOWN_PARAMETER = "Unknown Parameter";
        public const string APP_SERVICE_UUID = "Application Service UUID";
        public const string APP_CHARACTERISTIC_UUID = "Application Characteristic UUID";

        public const string UUID_BASE = "UUID Base";
        public const string ADVERTISING_DATA = "Advertising Data";
        public const string SCAN_RESPONSE_DATA = "Scan Response Data";
        public const string DEVICE_NAME = "Device name";
        public const string SERVICE_UUID = "Service UUID";
        public const string CHARACTERISTIC_UUID = "Characteristic UUID";
        public const string ADV_INTERVAL = "Adv Interval";
        public const string MIN_CONN_INTERVAL = "Min Conn Interval";
        public const string MAX_CONN_INTERVAL = "Max Conn Interval";
        public const string SLAVE_LATENCY = "Slave Latency";
        public const string CONN_SUP_TIMEOUT = "Conn Sup Timeout";
        public const string FRAGMENT_TIMER_INTERVAL = "Fragment Timer Interval";
        public const string MESSAGE_TIMER_INTERVAL = "Message Timer Interval";
        public const string CONNECT_TIMER_INTERVAL = "Connect Timer Interval";
        public const string DISCONNNECT_TIMER_INTERVAL = "Disconnect Timer Interval";
        public const string TX_POWER = "Tx Power";
        public const string DO_NOT_INCLUDE_PPCP = "Do Not Include PPCP";
        public const string RANDOM_ADDRESS = "Random address";
        public const string WATCHDOG_TIMER_INTERVAL = "Watchdog Timer Interval";
        public const string SPI_TIMER_INTERVAL = "SPI Timer Interval";

        public const string VERSION = "Version";
        public const string STATIC_RANDOM_ADDRESS = "Static Random Address (HW ID)";
        public const string PROPERTY_VERSION_LIST = "Property Version List";

        /// <summary>
        /// Fallback entry named Unknown Parameter, with no values and length 0. GetDef and GetDef2
        /// do not return it for unknown tags.
        /// </summary>
        public static readonly Parameter DefaultDefParam = new Parameter(UNKNOWN_PARAMETER, null, true, 0, false, false);


        /// <summary>
        /// Finds the first entry equal to value, comparing each table byte as a signed byte so that
        /// 0xD8 matches -40, and returns the entry after it. For example, -40 in
        /// TAP_RANGE_DATA_TABLE is found at index 3, so 0xD5 (-43) is returned. If value is the
        /// last entry or absent, or the table is empty, value comes back unchanged. data must not
        /// be null.
        /// </summary>
        public static sbyte GetUp(sbyte value, byte[] data)
        {
            sbyte returnedValue = value;

            for (int i = 0; i < data.Length; i++)
            {
                if (value == (sbyte)data[i])
                {
                    // Stops at the final entry instead of reading past the array, so 0xC1 (-63) in
                    // the tap table stays 0xC1.
                    if (i + 1 >= data.Length)
                        break;

                    returnedValue = (sbyte)data[i + 1];
                    break;
                }
            }

            return returnedValue;
        }

        /// <summary>
        /// Mirror of GetUp that moves to the previous entry. -40 in TAP_RANGE_DATA_TABLE gives 0xDC
        /// (-36), and the first entry 0xE2 (-30) is returned as is.
        /// </summary>
        public static sbyte GetDown(sbyte value, byte[] data)
        {
            sbyte returnedValue = value;

            for (int i = 0; i < data.Length; i++)
            {
                if (value == (sbyte)data[i])
                {
                    if (i - 1 < 0)
                        break;

                    returnedValue = (sbyte)data[i - 1];
                    break;
                }
            }

            return returnedValue;
        }

        /// <summary>
        /// These are two separate tag maps. Tags 0x00 and 0x01 mean the same in both, but 0x81 is
        /// UUID Base in the first and Static Random Address in the second, and 0x82 also differs. A
        /// tag therefore has meaning only together with the map it is looked up in.
        /// </summary>
        private readonly Dictionary<byte, Parameter> mDefinition;
        private readonly Dictionary<byte, Parameter> mDefinition2;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each tag may appear only once per map.
        /// Adding a parameter needs a new tag that is unique within that map.
        /// </summary>
        public ParametersDefinition()
        {
            mDefinition = new Dictionary<byte, Parameter>();
            mDefinition2 = new Dictionary<byte, Parameter>();

            mDefinition.Add(0x00, new Parameter(APP_SERVICE_UUID, null, true, 13, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x01, new Parameter(APP_CHARACTERISTIC_UUID, null, true, 13, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x81, new Parameter(UUID_BASE, null, true, 16, EDIT_OPTION_ON, LITTLE_ENDIAN));
            mDefinition.Add(0x82, new Parameter(ADVERTISING_DATA, null, true, 32, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x83, new Parameter(SCAN_RESPONSE_DATA, null, true, 32, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x84, new Parameter(DEVICE_NAME, null, true, 32, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x85, new Parameter(SERVICE_UUID, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x86, new Parameter(CHARACTERISTIC_UUID, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x87, new Parameter(ADV_INTERVAL, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x88, new Parameter(MIN_CONN_INTERVAL, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x89, new Parameter(MAX_CONN_INTERVAL, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8A, new Parameter(SLAVE_LATENCY, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8B, new Parameter(CONN_SUP_TIMEOUT, null, true, 2, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8C, new Parameter(FRAGMENT_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8D, new Parameter(MESSAGE_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8E, new Parameter(CONNECT_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x8F, new Parameter(DISCONNNECT_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));
            // Tx Power is the only entry with a fixed value list. It mirrors TX_POWER_DATA_TABLE
            // as hex text, from "E2" (-30) to "04" (4).
            mDefinition.Add(0x90, new Parameter(TX_POWER, new string[] { "E2", "EC", "F0", "F4", "F8", "FC", "00", "04" }, true, 1, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x91, new Parameter(DO_NOT_INCLUDE_PPCP, null, true, 1, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x92, new Parameter(RANDOM_ADDRESS, null, true, 1, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x93, new Parameter(WATCHDOG_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition.Add(0x94, new Parameter(SPI_TIMER_INTERVAL, null, true, 4, EDIT_OPTION_ON, BIG_ENDIAN));

            mDefinition2.Add(0x00, new Parameter(APP_SERVICE_UUID, null, true, 13, EDIT_OPTION_ON, BIG_ENDIAN));
            mDefinition2.Add(0x01, new Parameter(APP_CHARACTERISTIC_UUID, null, true, 13, EDIT_OPTION_ON, BIG_ENDIAN));
            // Every entry of the second map is marked not editable except the two application
            // UUIDs.
            mDefinition2.Add(0x80, new Parameter(VERSION, null, true, 2, EDIT_OPTION_OFF, BIG_ENDIAN));
            mDefinition2.Add(0x81, new Parameter(STATIC_RANDOM_ADDRESS, null, true, 6, EDIT_OPTION_OFF, LITTLE_ENDIAN));
            mDefinition2.Add(0x82, new Parameter(PROPERTY_VERSION_LIST, null, true, 21, EDIT_OPTION_OFF, BIG_ENDIAN));
        }

        /// <summary>
        /// Uses the indexer, so a tag not added above, such as 0x95, throws KeyNotFoundException
        /// instead of returning DefaultDefParam.
        /// </summary>
        public Parameter GetDef(byte tag)
        {
            return mDefinition[tag];
        }

        /// <summary>
        /// Same lookup over the second map, where any tag other than 0x00, 0x01 and 0x80 to 0x82
        /// throws.
        /// </summary>
        public Parameter GetDef2(byte tag)
        {
            return mDefinition2[tag];
        }
    }
}
