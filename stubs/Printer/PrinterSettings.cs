// Part of the stand-in for an HDP6600 card printer (a device): the printer's own state, read from its
// settings file (JSON): its name, device status, jobs, errors and the reorder numbers of its
// consumables.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Printer
{
    [DataContract]
    public class PrinterSettings
    {
        /// <summary>The printer's name; commands sent to another name get no reply.</summary>
        [DataMember(Name = "name")] public string Name { get; set; }
        /// <summary>Device status code, e.g. 32 (ready).</summary>
        [DataMember(Name = "deviceStatus")] public int DeviceStatus { get; set; }
        /// <summary>Jobs in the printer, the current one first.</summary>
        [DataMember(Name = "jobs")] public List<JobSettings> Jobs { get; set; }
        [DataMember(Name = "errors")] public List<ErrorSettings> Errors { get; set; }
        [DataMember(Name = "consumables")] public ConsumableSettings Consumables { get; set; }

        public static PrinterSettings Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var settings = (PrinterSettings)new DataContractJsonSerializer(typeof(PrinterSettings)).ReadObject(stream);
                settings.Jobs = settings.Jobs ?? new List<JobSettings>();
                settings.Errors = settings.Errors ?? new List<ErrorSettings>();
                settings.Consumables = settings.Consumables ?? new ConsumableSettings();
                return settings;
            }
        }
    }

    [DataContract]
    public class JobSettings
    {
        [DataMember(Name = "id")] public int Id { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
        /// <summary>Job status code, e.g. 20 (printing).</summary>
        [DataMember(Name = "status")] public int Status { get; set; }
    }

    [DataContract]
    public class ErrorSettings
    {
        /// <summary>Error code, e.g. 528 (ribbon low).</summary>
        [DataMember(Name = "code")] public int Code { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
    }

    /// <summary>Reorder numbers of the consumables loaded; an absent one is not loaded.</summary>
    [DataContract]
    public class ConsumableSettings
    {
        [DataMember(Name = "ribbon")] public string Ribbon { get; set; }
        [DataMember(Name = "film")] public string Film { get; set; }
        [DataMember(Name = "lam1")] public string Lam1 { get; set; }
        [DataMember(Name = "lam2")] public string Lam2 { get; set; }
    }
}
