using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Services;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    public class ResidentAssemblyInfo : IComparable, IEquatable<ResidentAssemblyInfo>
    {
        #region Properties
        public string Name { get; set; }

        public string HiveCode { get; set; }

        public Version Version { get; set; }

        [JsonIgnore]
        public UInt32 CheckSum { get; set; }

        [JsonIgnore]
        public string PublicKeyToken { get; set; }

        [JsonIgnore]
        public UInt32 ResidentSize { get; set; }

        [JsonIgnore]
        public string[] Dependencies { get; set; }

        [JsonIgnore]
        public AssetAssemblyInfo AssociatedAsset { get; set; }
        #endregion

        #region Constructor
        public ResidentAssemblyInfo() { }

        public ResidentAssemblyInfo(QuaroFen.Asn1.Messaging.Artemis.InterpreterAssemblyInfo assemblyInfo)
        {
            Name = System.Text.Encoding.UTF8.GetString(assemblyInfo.Name, 0, (assemblyInfo.Name).Length);
            HiveCode = (LittleEndian.ReverseBytes((uint)assemblyInfo.Hivecode)).ToString("X8");
            ResidentSize = LittleEndian.ReverseBytes((uint)assemblyInfo.Size);
            Version = new Version((int)LittleEndian.GetUInt32(assemblyInfo.Version, 0), (int)LittleEndian.GetUInt32(assemblyInfo.Version, 4), 0, (int)LittleEndian.GetUInt32(assemblyInfo.Version, 12));
            CheckSum = LittleEndian.GetUInt32(assemblyInfo.Version, 8);
            if (assemblyInfo.isPublicKeyTokenPresent())
            {
                PublicKeyToken = Util.ByteArrayToHexString( assemblyInfo.PublicKeyToken);
            }
            else 
            {
                PublicKeyToken = "Unknown";
            }
            if (assemblyInfo.ReferencedAssemblies != null)
            {
                List<String> dependecies = new List<String>();
                for (int i = 0; i < assemblyInfo.ReferencedAssemblies.Length; i = i + 4)
                {
                    dependecies.Add(Util.GetUInt32(assemblyInfo.ReferencedAssemblies, i).ToString("X8"));                    
                }
                Dependencies = dependecies.ToArray();
            }
        }
        #endregion

        #region Public Methods
        #region IComparable implementation

        /// <summary>
        /// Used for sorting the asembly list, in order to satisfy the load dependecies. Implements loosely based on toposort(https://en.wikipedia.org/wiki/Topological_sort)
        /// </summary>
        /// <param name="obj">Object.</param>
        public int CompareTo(object obj)
        {
            ResidentAssemblyInfo otherAssemblyInfo = (ResidentAssemblyInfo)obj;
            string[] otherDependencies = otherAssemblyInfo.Dependencies ?? new string[0];
            string[] ownDependencies = Dependencies ?? new string[0];

            List<String> otherAssemblyInfoDependecies = new List<String>();
            for (int i = 0; i < otherDependencies.Length; i++)
            {
                otherAssemblyInfoDependecies.Add(otherDependencies[i]);
            }
            if (otherAssemblyInfoDependecies.Contains(HiveCode)) return 1;

            List<String> currentDependecies = new List<String>();
            for (int i = 0; i < ownDependencies.Length; i++)
            {
                currentDependecies.Add(ownDependencies[i]);
            }
            if (currentDependecies.Contains(otherAssemblyInfo.HiveCode)) return -1;

            //if there is some intersection remove it and see how many dependencies you are left with - see which has more dependencies
            var intersectionDependencies = new List<String>();
            if (otherDependencies.Length != 0)
            {
                for (int i = 0; i < otherDependencies.Length; i++)
                {
                    intersectionDependencies.Add(otherDependencies[i]);
                }
            }

            var differenceDependecies = new List<String>();
            if (ownDependencies.Length != 0)
            {
                for (int i = 0; i < ownDependencies.Length; i++)
                {
                    if (intersectionDependencies.Contains(ownDependencies[i]))
                    {
                        intersectionDependencies.Remove(ownDependencies[i]);
                    }
                    else
                    {
                        differenceDependecies.Add(ownDependencies[i]);
                    }
                }
            }
            if (intersectionDependencies.Count == differenceDependecies.Count)
            {
                return otherAssemblyInfo.Name.ToString().CompareTo(Name.ToString());
            }
            else
            {
                return intersectionDependencies.Count.CompareTo(differenceDependecies.Count);
            }
        }
        #endregion
        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Name : " + Name);
            sb.AppendLine("Version : " + Version?.ToString());
            sb.AppendLine("Resident Size : " + ResidentSize.ToString());
            sb.AppendLine("CheckSum : " + CheckSum.ToString("X8"));
            sb.AppendLine("PublicKeyToken : " + (PublicKeyToken));
            return sb.ToString();
        }
        public bool Equals(ResidentAssemblyInfo other)
        {
            return HiveCode == other.HiveCode;
        }
        #endregion
    }
}
