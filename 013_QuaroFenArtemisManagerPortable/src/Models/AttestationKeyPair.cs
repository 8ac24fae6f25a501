/*
 * Groups a device id, a user name and a key id as three strings, each passed straight through its
 * property with no checks.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class AttestationKeyPair
    {
        private string _deviceId;
        private string _userName;
        private string _keyId;
        public string DeviceId { get { return _deviceId; } set { _deviceId = value; } }
        public string UserName { get { return _userName; } set { _userName = value; } }
        public string keyId { get { return _keyId; } set { _keyId = value; } }
    }
}
