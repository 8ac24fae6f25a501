/*
 * Turns a loaded text file into script records, one per line. BuildRecords needs fileContents
 * loaded first and clears Records before refilling it, so repeated calls don't duplicate lines.
 */
using System;
using QuaroFen.FileReaders;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
	public class Sle88ConfigScriptReader : BaseTextFileReader
	{
		protected override void BuildRecords()
		{
			Guard.Against<InvalidOperationException>(fileContents == null, "Cannot build file records util the file contents have been loaded.");
			//Clear the records, prepare for loading new datasets.
			Records.Clear();

			foreach (string line in fileContents)
			{
				// Only spaces are trimmed, so a tab before '#' keeps the line, and empty lines are
				// kept too.
				if (!line.TrimStart(' ').StartsWith("#"))
					Records.Add(line);
			}
		}
	}
}
