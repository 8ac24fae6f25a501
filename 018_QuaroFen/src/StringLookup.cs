/*
 * Shared static fields for StringLookup.q, which the converters call with int keys to get message
 * and format strings.
 */
using System.IO;
using System.Collections.Generic;
using QuaroFen.Asn1;
using QuaroFen.PAC.Formats.CDF;

internal static partial class StringLookup
{
    /// <summary>
    /// Holds strings by their int key.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(121);
    private static BinaryReader reader;
    private static byte[] data;
    private static short shortValue;
    private static int intValue;
    private static byte[] buffer;
}
