/*
 * Contracts for a reader configuration source. A source lists the OIDs it needs read, and builds
 * OID and value items for a ReaderInfo, either against current OID values or in overwrite mode. It
 * also lists the assemblies it requires and exports a template item.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
    public interface IReaderConfiguration
    {
        string Id { get; }
        bool SkipReading { get; }

        List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo);

        /// <summary>
        /// ConfigurationUpgradeService calls this form and copies each item's OID and Value into an
        /// OidValue.
        /// </summary>
        List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo);

        List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite);

        List<string> OIDsToRead(ReaderInfo readerInfo);

        List<String> RequiredAssemblies { get; }

        ConfigurationItemInfo ToConfigurationTemplateItemInfo();
    }

    public interface IReaderConfigurationItem
    {
        string OID { get; }
        string Value { get; }
    }
}
