/*
 * Defines an attribute that records a device type, model and build version; its internal
 * constructor restricts where it can be applied.
 */
using System;


namespace QuaroFen.ArtemisManager.Portable
{
	public class ReleaseAttr : Attribute
	{
		internal ReleaseAttr(string deviceType, string model, string buildVersion)
        {
            DeviceType = deviceType;
            Model = model;
            BuildVersion = buildVersion;
        }

        public string DeviceType { get; private set; }
        public string Model { get; private set; }
        public string BuildVersion { get; private set; }

	}
}
