/*
 * Describes a keyset by name and status, with nested Ecpframe and Aid details.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class KeysetInfo
    {
        public string name { get; set; }
        public string status { get; set; }
        public Ecpframe ecp { get; set; }
        public Aid aid { get; set; }
    }
}
