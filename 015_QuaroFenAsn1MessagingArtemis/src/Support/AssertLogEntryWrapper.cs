/*
 * Wraps one assert-log entry for display by turning its numbers into strings: the source as an
 * enum name, the file id and line as decimal, and the extra info and checksum as hex. A wrapper is
 * built either from a decoded AssertLogEntry, whose CRC is checked once in the constructor, or
 * from an AssertLogEntryPoco that already carries its CRC result and description.
 * GetHumanReadableDescription produces the description lazily through an IAssertLogMessageParser
 * and caches it in a field. ToPoco copies that cached field out together with the wrapped entry's
 * raw numbers.
 */
using QuaroFen.Asn1;
using System.Linq;
using System.Collections.Generic;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class AssertLogEntryWrapper
    {
        /// <summary>
        /// Source for parsing and for ToPoco. The poco and parameterless constructors leave it
        /// null, so those wrappers never parse, and ToPoco needs the AssertLogEntry constructor to
        /// have been used.
        /// </summary>
        private readonly AssertLogEntry assertLogEntry;
        private readonly bool isCrcValid;

        private string humanReadeableDescription;
        private string assertSource;
        private string fileId;
        private string lineNum;
        private string extraInfo1;
        private string extraInfo2;
        private string checksum;

        public AssertLogEntryWrapper(AssertLogEntry entry)
        {
            assertLogEntry = entry;
            // The CRC check runs only here; IsCrcValid returns this cached result.
            isCrcValid = assertLogEntry.CheckCrc();

            AssertSource = entry.AssertSource.Value.ToString();
            // Casting to ushort keeps only the low 16 bits, so a file id of 65537 would show as 1.
            FileId = ((ushort)entry.FileId).ToString();
            LineNum = ((ushort)entry.LineNum).ToString();
            // X2 pads to at least two uppercase hex digits with no prefix: 10 prints as 0A and 300
            // as 12C.
            ExtraInfo1 = ((ushort)entry.ExtraInfo1).ToString("X2");
            ExtraInfo2 = ((ushort)entry.ExtraInfo2).ToString("X2");
            Checksum = ((ushort)entry.Checksum).ToString("X2");
        }

        public AssertLogEntryWrapper(AssertLogEntryPoco entry)
        {
            assertLogEntry = null;
            isCrcValid = entry.IsCrcValid;

            // The stored byte is cast back to the enum so the text matches what the other
            // constructor prints; a byte with no named member prints as its number.
            AssertSource = ((AssertLogSourceType.EnumType)entry.AssertLogSource).ToString();
            FileId = ((ushort)entry.FileId).ToString();
            LineNum = ((ushort)entry.LineNo).ToString();
            ExtraInfo1 = ((ushort)entry.ExtraInfo1).ToString("X2");
            ExtraInfo2 = ((ushort)entry.ExtraInfo2).ToString("X2");
            Checksum = ((ushort)entry.Checksum).ToString("X2");
            humanReadeableDescription = entry.HumanReadeableDescription;
        }

        public AssertLogEntryWrapper()
        {
        }

        public string AssertSource
        {
            get
            {
                return assertSource;
            }
            set
            {
                assertSource = value;
            }
        }
        public string FileId
        {
            get
            {
                return fileId;
            }
            set
            {
                fileId = value;
            }
        }
        public string LineNum
        {
            get
            {
                return lineNum;
            }
            set
            {
                lineNum = value;
            }
        }
        public string ExtraInfo1
        {
            get
            {
                return extraInfo1;
            }
            set
            {
                extraInfo1 = value;
            }
        }
        public string ExtraInfo2
        {
            get
            {
                return extraInfo2;
            }
            set
            {
                extraInfo2 = value;
            }
        }
        public string Checksum
        {
            get
            {
                return checksum;
            }
            set
            {
                checksum = value;
            }
        }
        public bool IsCrcValid()
        {
            return isCrcValid;
        }       

        /// <summary>
        /// Computes text only while the cached description is null or empty. An unmapped file id
        /// caches the exception's message instead of throwing, but other parser exceptions
        /// propagate. When no entry is wrapped, the result stays empty.
        /// </summary>
        public string GetHumanReadableDescription(IAssertLogMessageParser assertLogMessageParser)
        {
            if (string.IsNullOrEmpty(humanReadeableDescription))
            {
                var humanReadeableWrittenDescription = string.Empty;
                
                try
                {
                    if (assertLogEntry != null)
                    {
                        humanReadeableWrittenDescription = assertLogMessageParser.Parse(assertLogEntry);
                    }                        
                }
                catch (InvalidFileIdException e)
                {
                    humanReadeableWrittenDescription = e.Message;
                }
                // An empty result is stored too, so the next call passes the empty check and tries
                // the parser again.
                humanReadeableDescription = humanReadeableWrittenDescription;
            }
            return humanReadeableDescription;
        }

        /// <summary>
        /// Returns only the cached value: null until the poco constructor or the parser overload
        /// has set it.
        /// </summary>
        public string GetHumanReadableDescription()
        {
            return humanReadeableDescription;
        }

        /// <summary>
        /// Wraps each entry in list order; each wrapper runs its own CRC check.
        /// </summary>
        public static List<AssertLogEntryWrapper> ConvertToAssertLogViewCollection(List<AssertLogEntry> assertLog)
        {
            return assertLog.Select(p => new AssertLogEntryWrapper(p)).ToList();
        }

        public static List<AssertLogEntryWrapper> ConvertToAssertLogViewCollection(List<AssertLogEntryPoco> assertLog)
        {
            return assertLog.Select(p => new AssertLogEntryWrapper(p)).ToList();
        }

        /// <summary>
        /// Copies the wrapped entry's raw numbers rather than the display strings, plus the cached
        /// CRC result and whatever description has been computed so far.
        /// </summary>
        public AssertLogEntryPoco ToPoco()
        {
            return new AssertLogEntryPoco
            {
                AssertLogSource = (byte)assertLogEntry.AssertSource.Value,
                FileId = assertLogEntry.FileId,
                LineNo = assertLogEntry.LineNum,
                ExtraInfo1 = assertLogEntry.ExtraInfo1,
                ExtraInfo2 = assertLogEntry.ExtraInfo2,
                Checksum = assertLogEntry.Checksum,
                IsCrcValid = isCrcValid,
                HumanReadeableDescription = humanReadeableDescription
            };
        }
    }
}
