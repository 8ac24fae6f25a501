using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    /// <summary>    
    /// A ACL Entry that represents an entry in the "[File] Access Control List" that specifies the controls to be enforced on this file object
    /// The file object can have multiple sets of controls for the same access mode (e.g. read) and only one is effective based on the selection reference.
    /// Each control have an object identifier (OID) that reference to either a authentication object (for authentication) or an access rule object (for read/write access).
    /// </summary>
    public class SeosACLEntry
    {
        /// <summary>
        /// Reference to either a authentication object (for authentication) or an access rule object (for read/write access). 
        /// </summary>
        public string ObjectTag
        {
            get;
            set;
        }

        /// <summary>
        /// Selecting which entry to apply    
        /// </summary>
        public List<byte> ReferenceQualifiers
        {
            get;
            set;
        }

        /// <summary>
        /// Return string [ObjectTag][len(ReferenceQualifiers)][ReferenceQualifieers...]
        /// </summary>
        /// <returns></returns>
        internal string ToEncodedString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(ObjectTag);
            // The count is written as one byte, so more than 255 qualifiers would overflow the two
            // hex digits; an empty list still emits "00".
            builder.Append(ReferenceQualifiers.Count.ToString("X2"));
            foreach (byte element in ReferenceQualifiers)
            {
                // Each qualifier becomes two hex digits, e.g. qualifiers {1, 2} after an ObjectTag
                // give "...020102".
                builder.Append(element.ToString("X2"));
            }
            return builder.ToString();
        }
   }
}
