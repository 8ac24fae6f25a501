/*
 * Holds shared static state: a dictionary of strings keyed by integer tag, plus reader, buffer,
 * tag and length fields.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
	internal static class TagName
	{
		/// <summary>
		/// The capacity of 186 only presizes the table; more entries can still be added.
		/// </summary>
		private static readonly Dictionary<Int32, String> mapTag = new Dictionary<Int32, String>(186);

		private static BinaryReader reader;

		private static Byte[] tagName;
		private static Int16 length;

		private static Int32 tag;

		private static Byte[] buffer;
	}
}
