/*
 * Derives GUIDs from a namespace GUID and a name, parses serial numbers from manufacturer data,
 * and encodes GUIDs in base 36.
 */
using System;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IGuidUtilityService
    {
        Guid Create(Guid namespaceId, string name);

        Guid DnsNamespace { get; }

        string ParseSerialNumber(byte[] manufacturerSpecData);

        string CreateDomainNameForGuid(string algorithm, string productSerialNumber);

        string ToBase36Encoding(Guid guid);
    }
}
