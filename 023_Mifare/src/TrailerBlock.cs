using System;

/// <summary>
/// Sector trailer layout: key A (bytes 0-5), access bits (6-9), key B (10-15).
/// </summary>
internal sealed partial class TrailerBlock
{
    internal byte[] KeyA
    {
        get { return Slice(0, 6); }
    }

    internal byte[] AccessBits
    {
        get { return Slice(6, 4); }
    }

    internal byte[] KeyB
    {
        get { return Slice(10, 6); }
    }

    private byte[] Slice(int offset, int length)
    {
        byte[] part = new byte[length];
        Array.Copy(blockData, offset, part, 0, length);
        return part;
    }
}
