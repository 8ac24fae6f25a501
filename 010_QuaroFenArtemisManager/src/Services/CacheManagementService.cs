/*
 * Stores and reads back lists of strings in the critical-info cache, keyed by an engine id plus a
 * numeric cache key. Each value is written with an eight-hex-digit length prefix so that a list
 * can be kept as one string and split again on read. The byte-array read builds on the string-list
 * read. A separate general cache holds, per engine id, a dictionary of encrypted bootloader
 * messages, which are built once through the SNMP engine and then reused.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Services
{
    public class CacheManagementService : ICacheManagementService
    {
        private readonly ICache _cacheService;
        /// <summary>
        /// Holds the length-prefixed lists; the plain _cacheService holds only the bootloader
        /// dictionaries.
        /// </summary>
        private readonly ICriticalInfoCache _criticalCacheInfoService;
        private readonly ISNMPEngineService _snmpEngineService;
        private readonly DeviceContext _globalInfo;

        public CacheManagementService(
            ICache cacheService,
            ICriticalInfoCache criticalCacheInfoService, 
            ISNMPEngineService snmpEngineService,
            DeviceContext globalInfo
            )
        {
            _cacheService = cacheService;
            _snmpEngineService = snmpEngineService;
            _criticalCacheInfoService = criticalCacheInfoService;
            _globalInfo = globalInfo;
        }

        /// <summary>
        /// Writes into a single cache entry, replacing any earlier value under that key; always
        /// returns true once the write has been awaited.
        /// </summary>
        public async Task<bool> SetCache(string finalEngineId, CacheKey cacheKey, params string[] values)
        {
            // The enum value is appended as eight uppercase hex digits, so engine "80" with key 5
            // gives "8000000005"; the read and delete methods build the key the same way.
            var cacheKeyHEXString = finalEngineId + ((UInt32) cacheKey).ToString("X8");
            string s = string.Empty;
            foreach (var value in values)
            {
                // For values "AB" and "CDEF" this builds "00000002AB00000004CDEF"; an empty values
                // array stores an empty string.
                s += value.Length.ToString("X8") + value;
            }

            await _criticalCacheInfoService.PutValueAsync(cacheKeyHEXString, s);

            return true;
        }

        public async Task<List<string>> GetCacheAsHexStringList(string finalEngineId, CacheKey cacheKey)
        {
            var cacheKeyHEXString = finalEngineId + ((UInt32) cacheKey).ToString("X8");
            // A missing entry yields null, and the method then returns an empty list.
            string s = await _criticalCacheInfoService.GetValueAsync(cacheKeyHEXString);
            List<string> hexStringList = new List<string>();
            if (s != null)
            {
                // Strips surrounding double quotes from the stored value before parsing it.
                s = s.Trim('"');
                while (s.Length > 0)
                {
                    // Reads the eight-digit hex length prefix, then takes that many characters as
                    // one value; a prefix longer than the remaining text makes Substring throw
                    // ArgumentOutOfRangeException.
                    int Length = Int32.Parse(s.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
                    s = s.Substring(8);
                    var value = s.Substring(0, Length);
                    s = s.Substring(Length);
                    hexStringList.Add(value);
                }
            }

            return hexStringList;
        }

        /// <summary>
        /// Each string from GetCacheAsHexStringList is converted to bytes, in the same order.
        /// </summary>
        public async Task<List<byte[]>> GetCacheAsByteArrayList(string finalEngineId, CacheKey cacheKey)
        {
            var list = await GetCacheAsHexStringList(finalEngineId, cacheKey);
            List<byte[]> byteArrayList = new List<byte[]>();
            foreach (var value in list)
            {
                byteArrayList.Add(Util.HexStringToByteArray(value));
            }

            return byteArrayList;
        }

        public async Task<bool> DeleteCache(string finalEngineId, CacheKey cacheKey)
        {
            var cacheKeyHEXString = finalEngineId + ((UInt32) cacheKey).ToString("X8");
            await _criticalCacheInfoService.RemoveValueAsync(cacheKeyHEXString);
            return true;
        }

        public Task<Dictionary<string, string>> GetBootloadSNMPMessages(string finalEngineId)
        {
            // Produces keys such as "SwitchToBootloader--80", the same format
            // CacheBootloadSNMPMessages uses when it stores the dictionary.
            var cacheKey = string.Format("{0}-{1}", "SwitchToBootloader-", finalEngineId);

            return _cacheService.GetObject<Dictionary<string, string>>(cacheKey);
        }

        public async Task CacheBootloadSNMPMessages(string finalEngineId)
        {
            // A null engine id does nothing, and nothing is cached.
            if (finalEngineId != null)
            {
                var cacheKey = string.Format("{0}-{1}", "SwitchToBootloader-", finalEngineId);
                var dictionary = await _cacheService.GetObject<Dictionary<string, string>>(cacheKey);

                // The messages are encrypted and stored only on a cache miss; later calls reuse
                // the stored dictionary.
                if (dictionary == null)
                {
                    List<OidValue> packetInfoValue = new List<OidValue>()
                    {
                        new OidValue
                        {
                            OID = "0301070157", 
                            Value = "FFFF"
                        },
                        new OidValue
                        {
                            OID = "03000001", 
                            Value = "01"
                        }
                    };
                    var hexString = "2B0601040181E438010104080F";
                    // Board revisions 5 through 8 pick the hex string below; any other revision
                    // keeps the initial value.
                    var boardRev = _globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value;
                    if (boardRev == CoreBoardRev.EnumType.Rev5)
                    {
                        hexString = "2B0601040181E438010104080F";
                    }
                    else if (boardRev == CoreBoardRev.EnumType.Rev6)
                    {
                        hexString = "2B0601040181E4380101040814";
                    }
                    else if (boardRev == CoreBoardRev.EnumType.Rev7)
                    {
                        hexString = "2B0601040181E4380101040814";
                    }
                    else if (boardRev == CoreBoardRev.EnumType.Rev8)
                    {
                        hexString = "2B0601040181E4380101040816";
                    }
                    
                    // Results are matched to OIDs by position, so index 0 and index 1 follow the
                    // order of packetInfoValue.
                    var encryptedBootloadSNMPMessages = await _snmpEngineService.EncryptConfigurationAsync(finalEngineId, hexString, packetInfoValue);

                    dictionary = new Dictionary<string, string>();
                    dictionary.Add("0301070157", encryptedBootloadSNMPMessages[0]);
                    dictionary.Add("03000001", encryptedBootloadSNMPMessages[1]);
                    await _cacheService.InsertObject(cacheKey, dictionary);
                }
            }
        }
    }
}
