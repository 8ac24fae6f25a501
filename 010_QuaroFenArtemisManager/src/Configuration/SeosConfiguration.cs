/*
 * Holds the Seos configuration sets decoded from a reader's PACS or admin OID value, and encodes
 * them back as length-prefixed fields. The constructor hands the hex value to the nested
 * LatestConfiguration, whose Parse replaces the owner's _configSets.
 * UpdateSeosReaderConfigurationAsync then labels each set as soft or hard and gives it a customer
 * reference. It tries the supplied key info first, then a cache keyed "adf-oid-{oid}", and finally
 * one remote lookup for what is left, caching lookups that produce a reference. Both item-list
 * builders re-encode the current sets under the OID given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Plugin.SeosAdmin.Abstractions;
using ASN1Util = QuaroFen.ASN1Util;
using Util = QuaroFen.Util;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class SeosConfiguration : IReaderConfiguration
    {
        #region Private fields

        private string _oid;

        #endregion

        /// <summary>
        /// Returns the live list itself, so callers that change it change what Build encodes.
        /// </summary>
        public List<ConfigSet> SeosConfigSet { get { return _configSets; } }

        public List<CustomerReference> SoftKeyReferences
        {
            get
            {
                // Entries can be null: a set can be marked soft while no MOB or ICE reference
                // could be derived from its name.
                var configSetList = _configSets.FindAll(cs => cs.IsSoft);
                if (configSetList.Count > 0)
                {
                    return configSetList.Select(cs => cs.ReferenceName).ToList();
                }
                return new List<CustomerReference>();
            }
        }

        private List<ConfigSet> _configSets;

        #region Constructors
        public SeosConfiguration(string oid, byte[] value)
        {
            _oid = oid;
            _configSets = new List<ConfigSet>();

            // The LatestConfiguration built here is discarded. Its only effect is that its Parse
            // fills this instance's _configSets.
            if (oid == LatestConfiguration.DEFAULT_PACS_OID_VALUE || oid == LatestConfiguration.DEFAULT_ADMIN_OID_VALUE)
            {
                new LatestConfiguration(this, oid, Util.ByteArrayToHexString(value));
            }
            else
            {
                throw new System.NotSupportedException("Oid is not supported");
            }
        }
        #endregion

        public class ConfigSet
        {
            public string AdfOID { get; set; }
            public string PrivacyEncryptionKeyOID { get; set; }
            public string PrivacyMacKeyOID { get; set; }
            public string AuthenticationReadKeyOID { get; set; }
            public string AuthenticationWriteKeyOID { get; set; }
            public string ReferenceQualifier { get; set; }
            public string ObjectTag { get; set; }

            public CustomerReference ReferenceName { get; set; }

            public bool IsSoft { get; set; }
            public bool IsHard { get; set; }
        }

        /// <summary>
        /// Takes the seven characters starting at "MOB" (preferred even if "ICE" comes first) or
        /// else at "ICE", and uses their ASCII bytes as the reference. For example,
        /// "a.sio.mob0001.soft" gives "MOB0001", the bytes 4D 4F 42 30 30 30 31. Substring throws
        /// if fewer than seven characters follow the match. A name with neither gives null.
        /// </summary>
        private static CustomerReference ReferenceFromDotDelimitedName(string dotDelimitedName)
        {
            var upper = dotDelimitedName.ToUpper();
            if (upper.Contains("MOB") || upper.Contains("ICE"))
            {
                var mobIndex = upper.IndexOf("MOB");
                if (mobIndex == -1)
                {
                    mobIndex = upper.IndexOf("ICE");
                }

                var utfChars = upper.Substring(mobIndex, 7);
                var hex = Util.AsciiStringToHexString(utfChars);
                var bytes = hex.HexToBytes();
                return new CustomerReference(bytes);
            }

            return null;
        }

        public async Task UpdateSeosReaderConfigurationAsync(List<SeosAdminKeyInfo> aamkKeys, ICache cacheService, ISNMPEngineService microService)
        {
            // populate soft
            List<string> adfOidsToInspect = new List<string>();

            // Sets that already have a reference are skipped, so repeated calls only work on
            // unresolved ones.
            foreach (var cs in _configSets)
            {
                // skip ones with references already

                if (cs.ReferenceName != null)
                {
                    continue;
                }

                // skip ones with read writers (read from reader non-seos std configs)

                if (cs.AdfOID == "2B0601040181E438010102011801010202")
                {
                    // This ADF OID is treated as neither soft nor hard and gets no reference.
                    cs.ReferenceName = null;
                    cs.IsSoft = false;
                    cs.IsHard = false;
                    continue;
                }

                // see if we have this soft key info in the seosadmin library

                var info = aamkKeys?.Find((keyInfo) => keyInfo.Oid == cs.AdfOID);
                // A null key list gives null here and falls through to the cache. A match uses the
                // uppercased label's ASCII bytes as the reference and leaves IsHard unchanged.
                if (info != null)
                {
                    var label = info.Label.ToUpper();
                    cs.ReferenceName = new CustomerReference(Util.AsciiStringToHexString(label).HexToBytes());
                    cs.IsSoft = true;
                    continue;
                }

                // see if have already decoded this before

                var dotdelimited = await cacheService.GetObject<string>($"adf-oid-{cs.AdfOID}");
                // A cache miss defers the set to one batched remote lookup instead of fetching it
                // set by set.
                if (dotdelimited == null)
                {
                    adfOidsToInspect.Add(cs.AdfOID);
                    continue;
                }

                // The checks ignore case: "soft" anywhere marks it soft, and "sio.mob" or
                // "sio.ice" marks it hard.
                cs.IsSoft = dotdelimited.ToLowerInvariant().Contains("soft");
                cs.IsHard = dotdelimited.ToLowerInvariant().Contains("sio.mob") || dotdelimited.ToLowerInvariant().Contains("sio.ice");
                cs.ReferenceName = ReferenceFromDotDelimitedName(dotdelimited);
            }

            if (adfOidsToInspect.Count > 0)
            {
                Dictionary<string, string> dotDelimitedNames = null;
                // Any fetch exception is dropped, leaving the queued sets without references so
                // that a later call queues them again.
                try
                {
                    // this is asynchronous, it should only fetch ones from the micro service that it needs
                    dotDelimitedNames = await microService.FetchOidInfoAsync(adfOidsToInspect);
                }
                catch (Exception)
                {
                }

                if (dotDelimitedNames != null)
                {
                    foreach (var kv in dotDelimitedNames)
                    {
                        // Only the first set with that ADF OID is updated. Unlike the cache path,
                        // IsHard is not changed here.
                        var cs = _configSets.Find((configSet) => configSet.AdfOID == kv.Key);
                        var dotdelimited = kv.Value.ToLowerInvariant();
                        cs.IsSoft = dotdelimited.Contains("soft");
                        cs.ReferenceName = ReferenceFromDotDelimitedName(dotdelimited);

                        // Names that give no reference are not cached, so they are fetched again
                        // on the next call. The cached text keeps its original case.
                        if (cs.ReferenceName != null)
                        {
                            //cache the latest ones we fetched
                            await cacheService.InsertObject($"adf-oid-{cs.AdfOID}", kv.Value);
                        }
                    }
                }
            }
        }

        private class LatestConfiguration : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_PACS_OID_VALUE = "030107020205";
            internal const string DEFAULT_ADMIN_OID_VALUE = "030107020E00";
            internal const int ORDER_VALUE = -1;

            internal SeosConfiguration dc;

            #region Constructors

            internal LatestConfiguration(string oid)
            {
                OID = oid;
            }

            /// <summary>
            /// Encodes dc's current sets. ReferenceName, IsSoft and IsHard are not part of the
            /// encoding.
            /// </summary>
            internal LatestConfiguration(SeosConfiguration dc, string oid)
                : this(oid)
            {
                this.dc = dc;
                Value = Build();
            }

            /// <summary>
            /// The value is kept as the item value as it is and parsed right away, replacing dc's
            /// sets.
            /// </summary>
            internal LatestConfiguration(SeosConfiguration dc, string oid, string value)
                : this(oid)
            {
                this.dc = dc;
                Value = value;
                Parse(value);
            }

            #endregion

            private static string ENCODE_LV(string data)
            {
                // The length text from ASN1Util.GetLength is put in front of the hex data.
                return ASN1Util.GetLength(data, false) + data;
            }

            /// <summary>
            /// Reads one length byte at i and fails if i is past the end or the length is more than
            /// the bytes after it. For example, with bytes 02 AA BB 01 CC and i = 0, it returns the
            /// hex of AA BB and moves i to 3. The next call returns CC and moves i to 5. A zero
            /// length gives an empty field and moves i one place.
            /// </summary>
            private static bool TryReadLV(byte[] b, ref int i, out string field)
            {
                if (i >= b.Length || b[i] > b.Length - i - 1)
                {
                    field = null;
                    return false;
                }

                field = Util.ByteArrayToHexString(b, i + 1, b[i]);
                i = i + b[i] + 1;
                return true;
            }

            private string Build()
            {
                var sb = new System.Text.StringBuilder();

                // Each set is written as seven fields in the same order that Parse reads them. An
                // empty list gives an empty string.
                foreach (var cs in dc._configSets)
                {
                    sb.Append(ENCODE_LV(cs.AdfOID));
                    sb.Append(ENCODE_LV(cs.PrivacyEncryptionKeyOID));
                    sb.Append(ENCODE_LV(cs.PrivacyMacKeyOID));
                    sb.Append(ENCODE_LV(cs.AuthenticationReadKeyOID));
                    sb.Append(ENCODE_LV(cs.AuthenticationWriteKeyOID));
                    sb.Append(ENCODE_LV(cs.ReferenceQualifier));
                    sb.Append(ENCODE_LV(cs.ObjectTag));
                }
                return sb.ToString();
            }

            protected override void Parse(string value)
            {
                var b = Util.HexStringToByteArray(value);

                // The list is replaced before any checks, so a value that is too short or broken
                // leaves an empty or partial list, not the old one.
                dc._configSets = new List<ConfigSet>();

                // A single byte cannot hold even one length-value field with data, so it is
                // treated like an empty value.
                if (b.Length == 0 || b.Length == 1)
                {
                    return;
                }

                var i = 0;
                while (i < b.Length)
                {
                    string adfOid, encKey, macKey, readKey, writeKey, qualifier, tag;

                    // A set is added only if all seven fields read. The first failure drops that
                    // partial set and stops parsing, keeping the sets completed before it.
                    if (!TryReadLV(b, ref i, out adfOid) ||
                        !TryReadLV(b, ref i, out encKey) ||
                        !TryReadLV(b, ref i, out macKey) ||
                        !TryReadLV(b, ref i, out readKey) ||
                        !TryReadLV(b, ref i, out writeKey) ||
                        !TryReadLV(b, ref i, out qualifier) ||
                        !TryReadLV(b, ref i, out tag))
                    {
                        break;
                    }

                    var cs = new ConfigSet();

                    cs.AdfOID = adfOid;
                    cs.PrivacyEncryptionKeyOID = encKey;
                    cs.PrivacyMacKeyOID = macKey;
                    cs.AuthenticationReadKeyOID = readKey;
                    cs.AuthenticationWriteKeyOID = writeKey;
                    cs.ReferenceQualifier = qualifier;
                    cs.ObjectTag = tag;

                    dc._configSets.Add(cs);
                }
            }
        }

        #region IReaderConfiguration implementation

        public bool SkipReading => true;

        public List<string> RequiredAssemblies
        {
            // Returns null rather than an empty list.
            get { return null; }
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            var cfgItems = new List<IReaderConfigurationItem>();

            cfgItems.Add(new LatestConfiguration(this, _oid));

            return cfgItems;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The current values and the overwrite flag are not used. The item is always re-encoded
        /// from _configSets.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            var cfgItems = new List<IReaderConfigurationItem>();

            cfgItems.Add(new LatestConfiguration(this, _oid));

            return cfgItems;
        }

        /// <summary>
        /// Reads only the single OID this instance was built with.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            var oids = new List<string>();

            oids.Add(_oid);

            return oids;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            throw new NotSupportedException();
        }

        public string Id => throw new NotSupportedException();

        #endregion
    }
}
