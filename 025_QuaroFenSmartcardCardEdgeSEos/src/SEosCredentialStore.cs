/*
 * Keeps soft (host-side) SEos key material for lookup by ADF OID and key ID. It holds two
 * independent maps, one for privacy key objects and one for authentication key objects. Callers
 * fill them with the Add methods before any lookup. Every OID is lower-cased on the way in and on
 * lookup, so callers may pass OIDs in any letter case. A lookup returns the first object added
 * under that OID with a matching key ID, or null.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
    /// <summary>
    /// Neither dictionary exists until the first add of its kind, so the getters return null on a
    /// store that has never been filled.
    /// </summary>
    public class SEosSoftKeyStore
    {
        /// <summary>
        /// Maps a lower-cased ADF OID to every privacy key object added under it, kept in insertion
        /// order; nothing stops two entries with the same key ID.
        /// </summary>
        private Dictionary<string, List<SEosSoftPrivacyKeyObject>> _privacyKeyDictionary;
        private Dictionary<string, List<SEosSoftAuthenticationKeyObject>> _authenticationKeyDictionary;

        public SEosSoftKeyStore()
        {
        }

        private Dictionary<string, List<SEosSoftPrivacyKeyObject>> PrivacyKeyDictionary
        {
            get
            {
                return _privacyKeyDictionary;
            }
            set
            {
                _privacyKeyDictionary = value;
            }
        }

        private Dictionary<string, List<SEosSoftAuthenticationKeyObject>> AuthenticationKeyDictionary
        {
            get
            {
                return _authenticationKeyDictionary;
            }
            set
            {
                _authenticationKeyDictionary = value;
            }
        }

        /// <summary>
        /// Creates the map and the per-OID list on first use, then appends; a null adfOid throws a
        /// NullReferenceException from ToLower before anything is stored.
        /// </summary>
        public void AddPrivacyKeyObject(string adfOid, SEosSoftPrivacyKeyObject obj)
        {
            // Lower-casing here and in the getters is what lets "1.2.A" stored and "1.2.a" looked
            // up refer to the same entry.
            adfOid = adfOid.ToLower();
            if (PrivacyKeyDictionary == null)
            {
                PrivacyKeyDictionary = new Dictionary<string, List<SEosSoftPrivacyKeyObject>>();
            }
            // A second add under the same OID appends to the existing list and never replaces it,
            // so repeated key IDs stay in the list.
            if (!PrivacyKeyDictionary.ContainsKey(adfOid))
            {
                PrivacyKeyDictionary[adfOid] = new List<SEosSoftPrivacyKeyObject>();               
            }
            PrivacyKeyDictionary[adfOid].Add(obj);
        }

        public void AddAuthenticationKeyObject(string adfOid, SEosSoftAuthenticationKeyObject obj)
        {
            adfOid = adfOid.ToLower();
            if (AuthenticationKeyDictionary == null)
            {
                AuthenticationKeyDictionary = new Dictionary<string, List<SEosSoftAuthenticationKeyObject>>();
            }
            if (!AuthenticationKeyDictionary.ContainsKey(adfOid))
            {
                AuthenticationKeyDictionary[adfOid] = new List<SEosSoftAuthenticationKeyObject>();
            }
            AuthenticationKeyDictionary[adfOid].Add(obj);
        }
        /// <summary>
        /// Returns null when nothing was ever added, when the OID is unknown, or when no object
        /// under it has keyId; with duplicate key IDs the earliest added wins.
        /// </summary>
        public SEosSoftPrivacyKeyObject GetPrivacyKeyObject(string adfOid, SEosKeyID keyId)
        {
            adfOid = adfOid.ToLower();
            if (PrivacyKeyDictionary == null)
            {
                return null;
            }
            // Scans every entry and compares keys instead of indexing; because keys are unique, at
            // most one entry can match.
            foreach (KeyValuePair<string, List<SEosSoftPrivacyKeyObject>> kvp in PrivacyKeyDictionary)
            {
                if (adfOid == kvp.Key)
                {
                    List<SEosSoftPrivacyKeyObject> list = kvp.Value;
                    foreach (SEosSoftPrivacyKeyObject obj in list)
                    {
                        if (obj.KeyId == keyId)
                        {
                            return obj;
                        }
                    }
                }
            }
            return null;
        }

        public SEosSoftAuthenticationKeyObject GetAuthenticationKeyObject(string adfOid, SEosKeyID keyId)
        {
            adfOid = adfOid.ToLower();
            if (AuthenticationKeyDictionary == null)
            {
                return null;
            }
            foreach (KeyValuePair<string, List<SEosSoftAuthenticationKeyObject>> kvp in AuthenticationKeyDictionary)
            {
                if (adfOid == kvp.Key)
                {
                    List<SEosSoftAuthenticationKeyObject> list = kvp.Value;
                    foreach (SEosSoftAuthenticationKeyObject obj in list)
                    {
                        if (obj.KeyId == keyId)
                        {
                            return obj;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Plain holder for one privacy key: its key ID plus the encryption and MAC key values as hex
    /// text, which callers concatenate directly into hex-encoded data objects.
    /// </summary>
    public class SEosSoftPrivacyKeyObject
    {
        private SEosKeyID _keyId;
        private string _encKeyValue;
        private string _macKeyValue;

        public SEosSoftPrivacyKeyObject()
        {
        }

        public SEosKeyID KeyId
        {
            get
            {
                return _keyId;
            }
            set
            {
                _keyId = value;
            }
        }

        public string PrivacyEncKeyValue
        {
            get
            {
                return _encKeyValue;
            }
            set
            {
                _encKeyValue = value;
            }
        }

        public string PrivacyMacKeyValue
        {
            get
            {
                return _macKeyValue;
            }
            set
            {
                _macKeyValue = value;
            }
        }
    }

}
