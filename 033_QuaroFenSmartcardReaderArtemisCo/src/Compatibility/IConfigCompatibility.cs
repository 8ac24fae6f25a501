using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    /// <summary>
    /// Describes one conversion rule that adapts configuration entries for a given OID to a given
    /// reader release. Equality between rules is part of the contract, so collections of rules can
    /// detect duplicates through IEquatable rather than by reference.
    /// </summary>
    public interface IConfigCompatibility : IEquatable<IConfigCompatibility>
    {
        /// <summary>
        /// Provides a textual description of the compatibility.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Provides the target OID handled by this compatibility.
        /// </summary>
        string CompatibleOid { get; }

        /// <summary>
        /// Provides the release corresponding to the readers being handled.
        /// </summary>
        Release CompatibleRelease { get; }

        /// <summary>
        /// Checks whether the compatibility entry matches a requested behavior.
        /// </summary>
        /// <param name="OID">OID corresponding to matching entries.</param>
        /// <param name="targetRelease">Release to whom the behavior must map.</param>
        /// <returns>true if the entry corresponds, false otherwise.</returns>
        bool Matches(string OID, Release targetRelease);

        /// <summary>
        /// Processes a given configuration item to transform it into a new configuration item.
        /// </summary>
        /// <param name="entry">Entry to be handled.</param>
        /// <param name="targetRelease">Release to whom the item must be compatible.</param>
        /// <param name="keepOldEntry">Controls whether the original entry must be kept or not.</param>
        /// <returns>The list of processed entries. Only the processed entry is returned if keepOldEntry is false.</returns>
        List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, Boolean keepOldEntry);
        
        /// <summary>
        /// Processes a given configuration item to transform it into a new configuration item.
        /// </summary>
        List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, Boolean keepOldEntry);
    }
}
