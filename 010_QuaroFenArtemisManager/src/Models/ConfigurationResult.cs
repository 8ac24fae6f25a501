/*
 * Mutable result container with three string lists, all created empty by the constructor so
 * callers can append without null checks.
 */
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Models
{
    public class ConfigurationResult
    {
        public ConfigurationResult() 
        { 
            ProcessedOIDs = new List<string>();
            FailedOIDs = new List<string>();
            ProcessedSNMPAdminMsgs = new List<string>();
        }
        public List<string> ProcessedOIDs { get; set; }
        public List<string> FailedOIDs { get; set; }    
        public List<string> ProcessedSNMPAdminMsgs { get; set; }
    }
}
