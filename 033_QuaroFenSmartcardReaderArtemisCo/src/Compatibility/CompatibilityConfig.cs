using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    /// <summary>
    /// Compatibility conversion for the Seos config file
    /// </summary>
    public class SeosConfigCompatibility : BaseConfigCompatibility, IEquatable<IConfigCompatibility>, IConfigCompatibility
    {
        public SeosConfigCompatibility()
        {
            compatibleOid = "1.3.6.1.4.1.39618";
            compatibleRelease = Release.R8;
            description = "Conversion for Seos config file";
        }

        /// <summary>
        /// Check if the source install setup has to be converted for that target release
        /// </summary>
        /// <param name="OID"></param>
        /// <param name="targetRelease"></param>
        /// <returns></returns>
        public bool Matches(string OID, Release targetRelease)
        {
            return ((OID == CompatibleOid) && (targetRelease >= CompatibleRelease));
        }
        /// <summary>
        /// Rebuilds a value made of groups of six length-prefixed elements, where each element is
        /// one length byte followed by that many bytes, by writing the fourth element of every
        /// group twice. For example, a group 01 AA 01 BB 01 CC 02 D1 D2 01 EE 01 FF 01 00 becomes
        /// 01 AA 01 BB 01 CC 02 D1 D2 02 D1 D2 01 EE 01 FF 01 00.
        /// </summary>
        private byte[] convertToEVsM3(string oldValue)
        {
            int iOldVal = 0;
            byte[] oldRelease = QuaroFen.Util.HexStringToByteArray(oldValue);
            uint valSize=0;
            // The first pass sums how much the output will grow: one element per group, and each
            // element takes its length byte plus one. The loop assumes the input holds whole
            // groups of six, and a shorter last group runs past the end of the array.
            for (iOldVal = 0; iOldVal < oldRelease.Length; )
            {
                    //
                    // Each group holds six length-prefixed elements, skip the first three.
                    //
                    iOldVal += (oldRelease[iOldVal] + 1);
                    iOldVal += (oldRelease[iOldVal] + 1);
                    iOldVal += (oldRelease[iOldVal] + 1);
                    //
                    // The fourth element is written twice, so account for its extra size.
                    //
                    valSize += (uint)(oldRelease[iOldVal] + 1);
                    //
                    // Skip the remaining three elements.
                    //
                    iOldVal += (oldRelease[iOldVal] + 1);
                    iOldVal += (oldRelease[iOldVal] + 1);
                    iOldVal += (oldRelease[iOldVal] + 1);
            }
            // The output is sized exactly, so the second pass has to copy the same elements in the
            // same order as the first pass counted them.
            byte[] newRelease = new byte[oldRelease.Length + valSize];
            int dst = 0;
            // The loop header also moves src, which is why the last copy in the body leaves src on
            // the final element and does not move it.
            for (int src = 0; src < oldRelease.Length; src += (oldRelease[src] + 1))
            {
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1); src += (oldRelease[src] + 1);
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1); src += (oldRelease[src] + 1);
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1); src += (oldRelease[src] + 1);
                // src is not moved after this copy, so the next line copies the fourth element a
                // second time.
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1);
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1); src += (oldRelease[src] + 1);
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1); src += (oldRelease[src] + 1);
                Array.Copy(oldRelease, src, newRelease, dst, oldRelease[src] + 1); dst += (oldRelease[src] + 1);
            }
            return newRelease;
        }

        /// <summary>
        /// Gets the list of ConfigurationItem's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created ConfigurationItem, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <param name="keepOldEntry">Keep old entry the original target entry (modify the description to identify it)</param>
        /// <returns>List with entry to change</returns>
       public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            // The converted entry goes in first, so when the old entry is kept it comes second in
            // the list.
            List<ConfigurationItem> entries = new List<ConfigurationItem>();
            var exValue = convertToEVsM3(entry.Value);
            // The converted value is stored under the original OID with ".31" added, and the
            // original entry is left untouched unless it is kept.
            entries.Add(new ConfigurationItem(entry.Oid + ".31", QuaroFen.Util.ByteArrayToHexString(exValue), entry.Description + " (1.3.6.1.4.1.39618)"));
            if (keepOldEntry)
            {
                // This changes the caller's entry in place, so the caller sees the new description
                // as well.
                entry.Description = entry.Description + " (old value)";
                entries.Add(entry);
            }
            return entries;
        }

        /// <summary>
        /// Gets the list of SimpleConfigEntry's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created SimpleConfigEntry, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <param name="keepOldEntry">Keep old entry the original target entry (modify the description to identify it)</param>
        /// <returns>List with entry to change</returns>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {
            List<SimpleConfigEntry> entries = new List<SimpleConfigEntry>();
            // The conversion runs on the unmodified value before any renaming, and bad hex throws
            // before anything is added to the list.
            var exValue = convertToEVsM3(entry.Value);
            if (keepOldEntry)
            {
                // The DisplayName is changed before the new entry is built, so when the old entry
                // is kept the converted entry also gets " (old value)" in its name.
                entry.DisplayName = entry.DisplayName + " (old value)";
                entries.Add(entry);
            }
            // Here the converted entry comes after the kept old one, which is the opposite order
            // to the ConfigurationItem overload.
            entries.Add(new SimpleConfigEntry(entry.OID + ".31", QuaroFen.Util.ByteArrayToHexString(exValue), entry.DisplayName, false, false, string.Empty, string.Empty));
            return entries;
        }

        /// <summary>
        /// Gets the list of SimpleConfigEntry's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created SimpleConfigEntry, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <returns>List with entry to change</returns>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }


    }

    /// <summary>
    /// Compatibility conversion for the Wiegand config file
    /// </summary>
    public class WiegandConfigCompatibility : BaseConfigCompatibility, IEquatable<IConfigCompatibility>, IConfigCompatibility
    {
        public WiegandConfigCompatibility()
        {
            compatibleOid = "1.3.6.1.4.1.39618.1.1.1";
            compatibleRelease = Release.R8_3;
            description = "Conversion for Wiegand config file";

        }

        /// <summary>
        /// Check if the source install setup has to be converted for that target release
        /// </summary>
        /// <param name="OID"></param>
        /// <param name="targetRelease"></param>
        /// <returns></returns>
        public bool Matches(string OID, Release targetRelease)
        {
            // The OID has to match exactly with an ordinal string comparison, and any target
            // release from R8_3 up matches.
            return ((OID == CompatibleOid) && (targetRelease >= CompatibleRelease));
        }
        /// <summary>
        /// The new value is the old bytes with one 0x01 byte added at the end. For example, "1A2B"
        /// becomes "1A2B01".
        /// </summary>
        private byte[] convertToEVsM3(string oldValue)
        {
            var oldRelease = QuaroFen.Util.HexStringToByteArray(oldValue);
            var newRelease = new byte[oldRelease.Length + 1];
            oldRelease.CopyTo(newRelease, 0);
            newRelease[oldRelease.Length] = 0x01;
            return newRelease;
        }

        /// <summary>
        /// Gets the list of ConfigurationItem's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created ConfigurationItem, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <param name="keepOldEntry">Keep old entry the original target entry (modify the description to identify it)</param>
        /// <returns>List with entry to change</returns>
        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> entries = new List<ConfigurationItem>();
            var exValue = convertToEVsM3(entry.Value);
            if (keepOldEntry)
            {
                // The description is changed first, so the converted entry made below also carries
                // the " (old value)" suffix.
                entry.Description = entry.Description + " (old value)";
                entries.Add(entry);
            }
            // The converted value is stored under the original OID with ".41" added.
            entries.Add(new ConfigurationItem(entry.Oid + ".41", QuaroFen.Util.ByteArrayToHexString(exValue), entry.Description ));
            return entries;
        }

        /// <summary>
        /// Gets the list of SimpleConfigEntry's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created SimpleConfigEntry, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <param name="keepOldEntry">Keep old entry the original target entry (modify the description to identify it)</param>
        /// <returns>List with entry to change</returns>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {
            List<SimpleConfigEntry> entries = new List<SimpleConfigEntry>();
            var exValue = convertToEVsM3(entry.Value);
            if (keepOldEntry)
            {
                entry.DisplayName = entry.DisplayName + " (old value)";
                entries.Add(entry);
            }
            entries.Add(new SimpleConfigEntry(entry.OID + ".41", QuaroFen.Util.ByteArrayToHexString(exValue), entry.DisplayName, false, false, string.Empty, string.Empty));
            return entries;
        }

        /// <summary>
        /// Gets the list of SimpleConfigEntry's to change, in some special cases the compatibility function will create new entries or will modify the original one.
        /// </summary>
        /// <param name="entry">The already created SimpleConfigEntry, the entry to change</param>
        /// <param name="targetRelease"></param>
        /// <returns>List with entry to change</returns>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
    }

}
