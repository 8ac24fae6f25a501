/*
 * Wraps a list of strings held under the property seos.
 */
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class GoogleWallet
    {
        public List<string> seos { get; set; }
    }
}
