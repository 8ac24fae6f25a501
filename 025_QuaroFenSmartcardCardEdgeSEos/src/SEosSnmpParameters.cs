/*
 * Holds SNMP settings, either supplied directly or read from an SEOS get-data response. The
 * parsing constructor reads five consecutive TLV values in fixed order (engine ID, user name, user
 * status, version and UID) and turns the version into readable text.
 */
using System;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
	public class SEosSnmpParameters
	{
		private String _version;
		public String Version
		{
			get { return _version; }
			set { _version = value; }
		}

		private String _uid;
		public String UID
		{
			get { return _uid; }
			set { _uid = value; }
		}

		private String _userStatus;
		public String UserStatus
		{
			get { return _userStatus; }
			set { _userStatus = value; }
		}

		private String _userName;
		public String UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		private String _engineId;
		public String EngineID
		{
			get { return _engineId; }
			set { _engineId = value; }
		}


		public SEosSnmpParameters(String getDataResponse)
		{
			Byte tag;
			Int32 len;
			// Each call returns one value and passes the remaining text back through
			// getDataResponse, so the order of these reads matters.
			EngineID = ASN1Util.GetNextObject(getDataResponse, out tag, out len, out getDataResponse);
			UserName = ASN1Util.GetNextObject(getDataResponse, out tag, out len, out getDataResponse);
			UserStatus = ASN1Util.GetNextObject(getDataResponse, out tag, out len, out getDataResponse);
			String version = ASN1Util.GetNextObject(getDataResponse, out tag, out len, out getDataResponse);

			// Characters 8 and 9 become "major.minor". Characters 10 and 11 are a hex byte whose
			// top bit picks Active or Enrolled and whose low seven bits print in decimal, so 85
			// gives "Active : [ 5 ]".
			Version = version.Substring(8, 1) + "." + version.Substring(9, 1);

            Byte hexData = Byte.Parse(version.Substring(10, 2), System.Globalization.NumberStyles.HexNumber);

            if ((hexData & 0x80) == 0x80)
            {
                Version = Version + "  Active : [ " + (hexData & (~0x80)).ToString() + " ]";
            }
            else
            {
                Version = Version + "  Enrolled : [ " + (hexData & (~0x80)).ToString() + " ]";
            }

		   UID = ASN1Util.GetNextObject(getDataResponse, out tag, out len, out getDataResponse);
		}

		public SEosSnmpParameters(String engineId, String username, 
		                          String userStatus, String version, String Uid)
		{
			EngineID = engineId;
			UserName = username;
			UserStatus = userStatus;
			Version = version;
			UID = Uid;
		}
	}
}
