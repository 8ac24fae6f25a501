/*
 * Turns an assert-log entry into readable text by looking its file id up in one of two maps, one
 * for core asserts and one for sam asserts. Each map is built from map-file text by a regex that
 * picks lines of the form "token path.c number" and keys the path by the trailing number.
 * BuildMapForCore or BuildMapForSam must run before Parse is called for that source, because Parse
 * throws EmptyMapException on an empty map.
 */
using QuaroFen.Asn1;
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using System.Linq;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class AssertLogMessageParser : IAssertLogMessageParser
    {
        /// <summary>
        /// File id to path for sam sources, and below for core sources; each is refilled on every
        /// build.
        /// </summary>
        private readonly Dictionary <long, string> samFiles = new Dictionary<long, string>();
        private readonly Dictionary <long, string> coreFiles = new Dictionary<long, string>();

        public AssertLogMessageParser()
        {

        }

        public void BuildMapForCore(string mapFile)
        {
            // Any line of a non-space token, a space, a token ending in .c, a space and digits;
            // the sam pattern adds required prefixes.
            Build(mapFile, @"(?m)^[^\s]+ [^\s]+\.c \d+$", "Asserts corresponding to Core files defined correctly", coreFiles);
        }

        public void BuildMapForSam(string mapFile)
        {
            Build(mapFile, @"(?m)^(az_asn|crypto|abstraction|loader|telecom|datapath|RGLR|media_app|micro_app)[^\s]+ [^\s]+\.c \d+$", "Asserts corresponding to Sam files defined correctly", samFiles);
        }

        public string Parse(AssertLogEntry assertLogEntry)
        {
           
            if (assertLogEntry == null)
                throw new ArgumentNullException();

            // The entry's source picks the map; any source other than core or sam throws
            // InvalidAssertSourceException.
            switch(assertLogEntry.AssertSource.Value)
            {
                case AssertLogSourceType.EnumType.core:
                    return Parse(assertLogEntry, coreFiles);
                case AssertLogSourceType.EnumType.sam:
                    return Parse(assertLogEntry, samFiles);
                default:
                    throw new InvalidAssertSourceException();
            }
        }

        private void Build(string rawMapFile, string pattern, string exceptionMessage, Dictionary<long, string> mapFiles)
        {
            if (rawMapFile == null)
                throw new ArgumentNullException();

            // Carriage returns are removed because in multiline mode $ matches only before \n, so
            // a trailing \r would stop every CRLF line from matching.
            var regexMatches = Regex.Match(rawMapFile.Replace("\r", string.Empty), pattern, RegexOptions.Compiled | RegexOptions.Multiline);
            // Zero matches means the text has no line of this source's form, so the map is left
            // untouched.
            if (!regexMatches.Success)
            {
                throw new ArgumentException(exceptionMessage);
            }
            Build(regexMatches, mapFiles);
        }

        private string Parse(AssertLogEntry assertLogEntry, Dictionary<long, string> mapFiles)
        {
            string returnString = string.Empty;

            if (mapFiles.Count <= 0)
                throw new EmptyMapException();
            
            if (mapFiles.ContainsKey(assertLogEntry.FileId))
            {
                var assertFile = mapFiles[assertLogEntry.FileId];
                // Index 3 and index 4 pad to at least four hex digits, so an extra info of 255
                // shows as 00FF, while the line number prints in decimal.
                returnString = string.Format("{0} Assert: {1}:{2}\r\n\t- Assert File and Line Number\r\n\t{3:X4}\r\n\t- extraInfo1\r\n\t{4:X4}\r\n\t- extraInfo2", 
                    assertLogEntry.AssertSource.Value, assertFile, assertLogEntry.LineNum, 
                    assertLogEntry.ExtraInfo1, assertLogEntry.ExtraInfo2);
            }
            else
            {
                throw new InvalidFileIdException(string.Format("Excepcion with File ID: {0} is not mapped in AssertMap.txt file", assertLogEntry.FileId));
            }
            return returnString;
        }

        private void Build(Match regexMatches, Dictionary<long, string> mapFiles)
        {
            // Clearing first makes a rebuild replace the map instead of merging. A duplicate id
            // throws midway and leaves the entries added before it.
            mapFiles.Clear();
            while (regexMatches.Success)
            {
                // e.g.: telecom/shared/abstraction_layer/../../xPAN/os_support/semaphore_priority/storage/RGLR_storage.c 11
                string[] viewedStringSplited = regexMatches.Value.Split(new[] { ' ' });

                // e.g.: ../../xPAN/os_support/semaphore_priority/storage/RGLR_storage.c 
                string AssertFile = viewedStringSplited[1];

                // e.g.: 11
                long FileId =  long.Parse(viewedStringSplited.Last());

                // Two lines with the same trailing number are rejected, and the message names both
                // paths.
                if (mapFiles.ContainsKey(FileId))
                {
                    throw new DuplicatedFileIdException(string.Format("File ID: {0} is duplicated {1} and {2}. ", FileId, mapFiles[FileId], AssertFile));
                }
                mapFiles.Add(FileId, AssertFile);

                regexMatches = regexMatches.NextMatch();
            }
        }
    }
}
