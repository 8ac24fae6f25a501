using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.ArtemisManager.Services;

namespace QuaroFen.ArtemisManager.Models
{
    public class AssetAssemblyInfo : IComparable,IEquatable<AssetAssemblyInfo>
    {
        #region Properties
        public string HiveCode;
        public string AssemblyName;
        public string[] DependsOnList;
        public AssemblyType Type;
        public string AppDomainName;
        public string KeyReferenceOid;
        public Version Version;
        public byte[] Hive;
        public List<byte[]> EmbeddedResources;
        public byte[] Win32DebugMetadata;
        public string CheckSumAsString;
        public string PublicKeyToken;
        public List<String> LoadingOperationRecords;
        #endregion

        #region Constructor
        //Cache the payloads which are used repetitively to avoid the unnecessary asn
        // encoding and decoding of meaningless trivial parts of the paylaods
        private static Payload _cahcedInterpreterPayload = new Payload()
        {
            SamCommand = new SAMCommand()
            {
                SamCommandInterpreter = new InterpreterCommand()
            }
        };
        #endregion

        #region Public Methods
        public override String ToString()
        {
            String value = String.Empty;
            value += "Assembly Name = " + AssemblyName + "\n\r";
            value += "\tEncoded Name = " + HiveCode + "\n\r";
            value += "\tVersion = " + Version + "\n\r";
            value += "\tType = " + Type + "\n\r";
            value += "\tCheckSum = " + CheckSumAsString + "\n\r";
            value += "\tPublicKeyToken = " + PublicKeyToken + "\n\r";
            if (Type == AssemblyType.Application)
            {
                value += "\tAppDomain Name = " + AppDomainName + "\n\r";
            }

            value += "\tKeyReferenceOid = " + KeyReferenceOid + "\n\r";

            if (DependsOnList != null)
            {
                foreach (var assemblyName in DependsOnList)
                {
                    value += "\tDependsOn = " + assemblyName + "\n\r";
                }
            }
            return value;
        }
        
        /// <summary>
        /// Generates the open message.
        /// </summary>
        /// <returns>The open message.</returns>
        /// <param name="assemblyName">Assembly name.</param>
        private static String GenerateOpenMessage(String assemblyName)
        {
            _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderOpen = Encoding.UTF8.GetBytes(assemblyName);
         
            return MessageBuilder
                .Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.sam, NodeID.EnumType.Host)
                .Build<Payload>(_cahcedInterpreterPayload);
        }
        
        /// <summary>
        /// Generates the write message.
        /// </summary>
        /// <returns>The write message.</returns>
        /// <param name="buffer">Buffer.</param>
        private static String GenerateWriteMessage(byte[] buffer)
        {
            _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderWrite = buffer;

            return MessageBuilder
                .Create()
                 .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.sam, NodeID.EnumType.Host)
                .Build<Payload>(_cahcedInterpreterPayload);
        }

        /// <summary>
        /// Generates the close message.
        /// </summary>
        /// <returns>The close message.</returns>
        /// <param name="signature">Signature.</param>
        /// <param name="appDomainName">App domain name.</param>
        private static String GenerateCloseMessage(byte[] signature, String appDomainName)
        {
       
            if (appDomainName != null)
            {
                if (!appDomainName.EndsWith("_app"))
                {
                    appDomainName = appDomainName + "_app";
                }
            }

            var shouldExecute = !String.IsNullOrEmpty(appDomainName);

            _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderClose = new InterpreterLoaderCloseParameters();
            _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderClose.AssemblySignature = signature;
            _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderClose.ShouldExecute = shouldExecute;

            if (shouldExecute)
            {
                if (!string.IsNullOrEmpty(appDomainName))
                {
                    _cahcedInterpreterPayload.SamCommand.SamCommandInterpreter.LoaderClose.AppDomainName = Encoding.UTF8.GetBytes(appDomainName);
                }
            }

            return MessageBuilder
                 .Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.sam, NodeID.EnumType.Host)
                .Build<Payload>(_cahcedInterpreterPayload);
        }

        /// <summary>
         /// Generates the assembly records.
         /// </summary>
         /// <param name="packetSize">Packet size.</param>
        public void GenerateAssemblyRecords(int packetSize)
        {
            LoadingOperationRecords = new List<string>();

            var rawAssemblyAssetLength = (Hive[0] << 24) + (Hive[1] << 16) + (Hive[2] << 8) + (Hive[3]);

            LoadingOperationRecords.Add(GenerateOpenMessage(AssemblyName));

            using (var memoryStream = new MemoryStream(Hive, 4, rawAssemblyAssetLength))
            {
                using (var reader = new BinaryReader(memoryStream))
                {
                    var packetIndex = 0;
                    while (true)
                    {
                        var buffer = new byte[packetSize];

                        var bytesRead = reader.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 0)
                        {
                            break;
                        }

                        var trimmedBuffer = new byte[bytesRead];
                        Array.Copy(buffer, trimmedBuffer, bytesRead);

                        LoadingOperationRecords.Add(GenerateWriteMessage(trimmedBuffer));
                        packetIndex++;
                    }
                }
            }

            var signatureStartIndex = 4 + rawAssemblyAssetLength;
            var signature = new byte[Hive.Length - signatureStartIndex];
            Array.Copy(Hive, signatureStartIndex, signature, 0, signature.Length);

            LoadingOperationRecords.Add(GenerateCloseMessage(signature, AppDomainName));
        }
        
        #region IComparable implementation
        
        /// <summary>
        /// Used for sorting the asembly list, in order to satisfy the load dependecies. Implements loosely based on toposort(https://en.wikipedia.org/wiki/Topological_sort)
        /// </summary>
        /// <param name="obj">Object.</param>
        public int CompareTo(object obj)
        {
            AssetAssemblyInfo otherAssemblyInfo = (AssetAssemblyInfo)obj;

            if (otherAssemblyInfo.DependsOnList != null)
            {
                if (otherAssemblyInfo.DependsOnList.Length != 0)
                {
                    List<String> otherAssemblyInfoDependecies = new List<String>();
                    for (int i = 0; i < otherAssemblyInfo.DependsOnList.Length; i++)
                    {
                        otherAssemblyInfoDependecies.Add(otherAssemblyInfo.DependsOnList[i].ToLowerInvariant());
                    }

                    string identifier = AssemblyName + "," + Version;
                    identifier = identifier.ToLowerInvariant();
                    
                    if (otherAssemblyInfoDependecies.Contains(identifier)) return -1;
                }
            }

            if (DependsOnList != null)
            {
                if (DependsOnList.Length != 0)
                {
                    List<String> currentDependecies = new List<String>();
                    for (int i = 0; i < DependsOnList.Length; i++)
                    {
                        currentDependecies.Add(DependsOnList[i].ToLowerInvariant());
                    }

                    string identifier = otherAssemblyInfo.AssemblyName + "," + otherAssemblyInfo.Version;
                    identifier = identifier.ToLowerInvariant();

                    if (currentDependecies.Contains(identifier)) return 1;
                }
            }

            //if there is some intersection remove it and see how many dependencies you are left with - see which has more dependencies
            var intersectionDependencies = new List<String>();
            if (otherAssemblyInfo.DependsOnList != null)
            {
                if (otherAssemblyInfo.DependsOnList.Length != 0)
                {
                    for (int i = 0; i < otherAssemblyInfo.DependsOnList.Length; i++)
                    {
                        intersectionDependencies.Add(otherAssemblyInfo.DependsOnList[i].ToLowerInvariant());
                    }
                }
            }

            var differenceDependecies = new List<String>();
            if (DependsOnList != null)
            {
                if (DependsOnList.Length != 0)
                {
                    for (int i = 0; i < DependsOnList.Length; i++)
                    {
                        if (intersectionDependencies.Contains(DependsOnList[i].ToLowerInvariant()))
                        {
                            intersectionDependencies.Remove(DependsOnList[i].ToLowerInvariant());
                        }
                        else
                        {
                            differenceDependecies.Add(DependsOnList[i].ToLowerInvariant());
                        }
                    }
                }
            }
            if (intersectionDependencies.Count == differenceDependecies.Count)
            {
                return (AssemblyName.ToLowerInvariant()).CompareTo(otherAssemblyInfo.AssemblyName.ToLowerInvariant());
            }
            else
            {
                return differenceDependecies.Count.CompareTo(intersectionDependencies.Count);
            }
        }
        #endregion

        public bool Equals(AssetAssemblyInfo other)
        {
            return AssemblyName == other.AssemblyName && HiveCode == other.HiveCode;
        }
        #endregion
    }
}
