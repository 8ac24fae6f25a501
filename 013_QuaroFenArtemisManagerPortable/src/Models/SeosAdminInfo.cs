/*
 * Groups a Seos admin endpoint with the keys issued for it, as plain settable properties.
 */
using Newtonsoft.Json;
using Plugin.SeosAdmin.Abstractions;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class SeosAdminInfo
    {
        public EndpointInfo EndpointInfo { get; set; }
        public List<SeosAdminKeyInfo> IssuedKeys { get; set; }
    }
}
