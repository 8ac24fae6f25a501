/*
 * Plain string fields describing an ECP frame; with no attributes, Newtonsoft.Json maps them by
 * their exact property names.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class Ecpframe
    {
        public string frame { get; set; }
        public string vasupA { get; set; }
        public string version { get; set; }
        public string terminalInfo { get; set; }
        public string terminalType { get; set; }
    }
}
