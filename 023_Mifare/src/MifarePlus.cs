/*
 * Defines two card-specific blocks, a 16-byte data block and a 16-byte trailer block. Each one
 * sets its size through the Block base constructor. Each overrides ToString to print its bytes, or
 * the trailer's keys and access bytes, as hex.
 */
using QuaroFen;
using QuaroFen.Smartcard.CardEdge.Mifare;

#region NestedClasses
internal sealed class DataBlock : Block
{
    internal DataBlock() : base(BlockType.Standard16BytesDataBlock) { }

    public override string ToString()
    {
        return "S16BlockData ( Data = " + Util.ByteArrayToHexString(blockData);
    }
}

internal sealed partial class TrailerBlock : Block
{
    internal TrailerBlock() : base(BlockType.Standard16BytesTrailerBlock) { }

    public override string ToString()
    {
        return "KeyA = " + Util.ByteArrayToHexString(KeyA) + ", KeyB = " + Util.ByteArrayToHexString(KeyB) + ", AccessBits = " + Util.ByteArrayToHexString(AccessBits);
    }
}
#endregion
