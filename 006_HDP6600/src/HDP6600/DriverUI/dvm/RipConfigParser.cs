using System;
using System.Collections.Generic;
using System.IO;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// rip.ini properties, named as their keys in the file
    /// </summary>
    public enum RipProps
    {
        CardWidth,
        CardLength
    }

    /// <summary>
    /// rip.ini file properties parser. The file holds "[Section]" headers, "Name=Value" lines and
    /// ';' comments. A property is looked up by its name in any section, and the first line that
    /// names it counts.
    /// </summary>
    public class RipConfigParser
    {
        private string _strConfig = String.Empty;
        private readonly Dictionary<string, string> _props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the rip.ini file, replacing what was read before
        /// </summary>
        public void Load(string strFileName)
        {
            _strConfig = File.ReadAllText(strFileName);
            _props.Clear();
            foreach (string strLine in _strConfig.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string strEntry = strLine.Trim();
                if (strEntry.StartsWith(";") || strEntry.StartsWith("["))
                    continue;
                int nSplit = strEntry.IndexOf('=');
                if (nSplit <= 0)
                    continue;
                string strName = strEntry.Substring(0, nSplit).Trim();
                if (!_props.ContainsKey(strName))
                    _props.Add(strName, strEntry.Substring(nSplit + 1).Trim());
            }
        }

        /// <summary>
        /// The whole rip.ini text as read; false (and an empty string) when nothing was read
        /// </summary>
        public bool GetConfigString(ref string strConfig)
        {
            strConfig = _strConfig;
            return _strConfig.Length > 0;
        }

        /// <summary>
        /// The value of a property as written in rip.ini; false when the file does not name it
        /// </summary>
        public bool GetPropValue(RipProps eProp, ref string strValue)
        {
            string strFound;
            if (!_props.TryGetValue(eProp.ToString(), out strFound))
                return false;
            strValue = strFound;
            return true;
        }
    }
}
