/*
 * Holds the settings for a key change as plain get/set properties, with no checks, defaults or
 * logic among them, plus a ToString that renders them as text. Transport is an ITransmit object
 * rather than a text or flag value like the others.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    public class KeyChangeInfo
    {
        public Boolean PerformDiversification { get; set; }
        public Boolean IsEliteKey { get; set; }
        public String Description1 { get; set; }
        public String Description2 { get; set; }
        public String LifeCyclePhase { get; set; }
        public String LifeCycleState { get; set; }
        public String OperationMode { get; set; }
        public String OwnerEmail { get; set; }
        public String Remarks { get; set; }
        public String Requestor { get; set; }
        public String IntendedUsage { get; set; }
        public String TargetUserName { get; set; }
        public String FinalEngineIDRootDotLimitedName { get; set; }
        public String TargetUserNameDotLimitedName { get; set; }
        public String MasterAuthKeyOid { get; set; }
        public String MasterPrivKeyOid { get; set; }
        public ITransmit Transport { get; set; }
        public string ICENumber { get; set; }

        /// <summary>
        /// Writes one "Label - value" line per property, each ended by "\n" rather than
        /// Environment.NewLine, in declaration order but without Transport. AppendFormat prints
        /// null strings as empty text, and the flags print as True or False. The labels are literal
        /// strings, so renaming a property does not change its label.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendFormat("PerformDiversification - {0}\n", this.PerformDiversification);
            stringBuilder.AppendFormat("IsEliteKey - {0}\n", this.IsEliteKey);
            stringBuilder.AppendFormat("Description1 - {0}\n", this.Description1);
            stringBuilder.AppendFormat("Description2 - {0}\n", this.Description2);
            stringBuilder.AppendFormat("LifyCyclePhase - {0}\n", this.LifeCyclePhase);
            stringBuilder.AppendFormat("LifyCycleState - {0}\n", this.LifeCycleState);
            stringBuilder.AppendFormat("OperationMode - {0}\n", this.OperationMode);
            stringBuilder.AppendFormat("OwnerEmail - {0}\n", this.OwnerEmail);
            stringBuilder.AppendFormat("Remarks - {0}\n", this.Remarks);
            stringBuilder.AppendFormat("Requestor - {0}\n", this.Requestor);
            stringBuilder.AppendFormat("IntendedUsage - {0}\n", this.IntendedUsage);
            stringBuilder.AppendFormat("TargetUserName - {0}\n", this.TargetUserName);
            stringBuilder.AppendFormat("FinalEngineIDRootDotLimitedName - {0}\n", this.FinalEngineIDRootDotLimitedName);
            stringBuilder.AppendFormat("TargetUserNameDotLimitedName - {0}\n", this.TargetUserNameDotLimitedName);
            stringBuilder.AppendFormat("MasterAuthKeyOid - {0}\n", this.MasterAuthKeyOid);
            stringBuilder.AppendFormat("MasterPrivKeyOid - {0}\n", this.MasterPrivKeyOid);
            stringBuilder.AppendFormat("ICENumber - {0}\n", this.ICENumber);

            return stringBuilder.ToString();
        }
    }
}
