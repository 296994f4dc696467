/*
 * Holds an update image as a 32-byte attribute area and a 128 KiB data area, both filled with 0xFF
 * until written. Attribute bytes 0 to 15 are an ID code and bytes 16 to 19 a little-endian offset.
 * GetBlock maps that offset to a block number through the fixed Block table. Load and Save move
 * the two areas as raw bytes, attribute area first.
 */
using System;
using System.IO;

namespace VelviTra
{
    class Block
    {
        int block;
        long address;
        long length;

        private Block(int _block, long _address, long _length)
        {
            block = _block;
            address = _address;
            length = _length;
        }
        /// <summary>
        /// Returns the block whose half-open range holds address, or -1 if none does. The only
        /// entry covers 0xFFFC0000 up to 0xFFFE0000, which is 128 KiB, the same size as the data
        /// area.
        /// </summary>
        public static int Get(long address)
        {
            foreach (var i in table)
            {
                if ((address >= i.address) && (address < i.address + i.length))
                {
                    return i.block;
                }
            }
            return -1;
        }
        static readonly Block[] table =
        {
            new Block(1, 0x00fffc0000, 0x0020000)
        };
    }

    public class UpdateData
    {
        const int ATTRIBUTE_SIZE = 32;
        const int DATA_SIZE = 128 * 1024;

        const int IDCODE_POSITION = 0;
        public const int IDCODE_LENGTH = 16;

        const int OFFSET_POSITION = 16;
        const int OFFSET_LENGTH = 4;

        public byte[] Attribute = new byte[ATTRIBUTE_SIZE];   // only global, idcode, offset
        public byte[] Data = new byte[DATA_SIZE];


        public UpdateData()
        {
            Initialize();
        }

        public void Initialize()
        {
            for (int i = 0; i < Attribute.Length; i++) { Attribute[i] = 0xFF; }
            for (int j = 0; j < Data.Length; j++) { Data[j] = 0xFF; }
        }

        public int GetBlock()
        {
            return Block.Get(GetOffset());
        }

        /// <summary>
        /// Byte 19 is read first and ends up most significant. Example: bytes 00 00 FC FF at
        /// positions 16 to 19 give 0xFFFC0000, which Block.Get maps to block 1.
        /// </summary>
        public long GetOffset()
        {
            var d = 0L;
            var index = OFFSET_POSITION + OFFSET_LENGTH;
            for (var i = 0; i < OFFSET_LENGTH; i++)
            {
                index--;
                d *= 0x100;
                d += Attribute[index];
            }
            return d;
        }
        public byte[] GetIdCode()
        {
            var d = new byte[IDCODE_LENGTH];
            var s = 0;
            for (var i = 0; i < IDCODE_LENGTH; i++)
            {
                d[i] = Attribute[s];
                s++;
            }
            return d;
        }

        public static UpdateData Load(System.IO.Stream file)
        {
            var result = new UpdateData();
            file.Read(result.Attribute, 0, result.Attribute.Length);
            file.Read(result.Data, 0, result.Data.Length);
            return result;
        }

        public void Save(System.IO.Stream file)
        {
            file.Write(Attribute, 0, Attribute.Length);
            file.Write(Data, 0, Data.Length);
        }
    }
}
