// Stand-in for the value types of the Plugin.SeosAdmin mobile-keys SDK.
using System;

namespace Plugin.SeosAdmin.Abstractions
{
    /// <summary>State of the phone's Seos endpoint.</summary>
    public class EndpointInfo
    {
        public string APIVersion { get; set; }
        public string EndpointId { get; set; }
        public bool IsPersonalized { get; set; }
    }

    /// <summary>A Seos admin key held by the endpoint: the OID of its ADF and its label.</summary>
    public class SeosAdminKeyInfo
    {
        public string Oid { get; set; }
        public string Label { get; set; }
    }

    /// <summary>Failure reported by the mobile-keys API.</summary>
    public class MobileKeysException : Exception
    {
        public MobileKeysException(string message) : base(message)
        {
        }
    }
}
