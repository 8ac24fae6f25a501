/*
 * Models one MIFARE sector as a fixed list of blocks, built once by the constructor from the
 * sector layout. The sector's first absolute block address is stored alongside the blocks. Callers
 * index blocks relative to the sector, and Size adds up the sizes of every block.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// A sector: data blocks followed by a trailer block (Ultralight: 4-byte pages only).
    /// </summary>
    public class Sector
    {
        private readonly List<Block> blocks = new List<Block>();
        private readonly int firstBlockAbsoluteAddress;

        /// <summary>
        /// Standard layouts end with one trailer after 3 or 15 data blocks. The Ultralight layout
        /// holds 48 pages and no trailer. Any other type value leaves the sector empty.
        /// </summary>
        public Sector(SectorType type, int firstBlockAbsoluteAddress)
        {
            this.firstBlockAbsoluteAddress = firstBlockAbsoluteAddress;
            switch (type)
            {
                case SectorType.Standard_4Blocks:
                    for (int i = 0; i < 3; i++) blocks.Add(new DataBlock());
                    blocks.Add(new TrailerBlock());
                    break;
                case SectorType.Standard_16Blocks:
                    for (int i = 0; i < 15; i++) blocks.Add(new DataBlock());
                    blocks.Add(new TrailerBlock());
                    break;
                case SectorType.Ultralight_48Blocks:
                    for (int i = 0; i < 48; i++) blocks.Add(new UltralightBlock());
                    break;
            }
        }

        public int FirstBlockAbsoluteAddress
        {
            get { return firstBlockAbsoluteAddress; }
        }

        public int BlocksCount
        {
            get { return blocks.Count; }
        }

        /// <summary>
        /// Valid indexes run from 0 to BlocksCount - 1; in a standard sector the last index is the
        /// trailer.
        /// </summary>
        public Block this[int i]
        {
            get { return blocks[i]; }
        }

        public int Size
        {
            get
            {
                int size = 0;
                foreach (Block block in blocks)
                    size += block.Size;
                return size;
            }
        }

        private sealed class UltralightBlock : Block
        {
            internal UltralightBlock() : base(BlockType.Ultralight4BytesDataBlock) { }
        }
    }
}
