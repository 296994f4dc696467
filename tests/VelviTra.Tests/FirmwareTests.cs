/*
 * Covers firmware images end to end: an UpdateSession writing an image to the stub device, the
 * stub refusing a foreign ID code, UpdateData saving and loading through a stream, and MotFile
 * reading S-record text into Attribute and Data. Image builds the test image, with the ID code
 * parsed from hex pairs and OFFSET placed at attribute index 16. Record and ReadMot build S-record
 * lines with correct counts and checksums, so each MotFile test can vary one thing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace VelviTra.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// Bytes placed at attribute index 16; a test below asserts that GetOffset reports
        /// 0xFFFC0000 for an image carrying them.
        /// </summary>
        static readonly byte[] OFFSET = { 0x00, 0x00, 0xFC, 0xFF };

        /// <summary>An image for block 01 with the given ID code and a pattern as its data.</summary>
        static UpdateData Image(string idcode)
        {
            var data = new UpdateData();
            // Each of the IDCODE_LENGTH bytes comes from two hex characters of idcode, so the
            // string must hold at least twice that many.
            for (var i = 0; i < UpdateData.IDCODE_LENGTH; i++) {
                data.Attribute[i] = Convert.ToByte(idcode.Substring(i * 2, 2), 16);
            }
            OFFSET.CopyTo(data.Attribute, 16);
            // Adding i / 256 shifts each 256-byte run so that runs differ: index 0 gives 0, but
            // index 256 gives (1792 + 1) mod 256 = 1.
            for (var i = 0; i < data.Data.Length; i++) {
                data.Data[i] = (byte)(i * 7 + i / 256);
            }
            return data;
        }

        [Fact]
        public async Task WriteStoresTheImageInTheDevice()
        {
            using (var device = new StandIn()) {
                var data = Image(IDCODE.DT_MC04X);
                // After a null result, the stub's image file must hold exactly the Data bytes.
                Assert.Null(await new UpdateSession(device.Open(), null).Execute(data));
                Assert.Equal(data.Data, File.ReadAllBytes(device.Image));
            }
        }

        [Fact]
        public async Task WrongIdCodeIsRefusedAtTheCodeStep()
        {
            using (var device = new StandIn()) {
                var status = await new UpdateSession(device.Open(), null).Execute(Image(IDCODE.DT_MC04A));
                Assert.Equal(Properties.Resources.Starting_2 + " : " + Properties.Resources.Logger_Error + ":FFFF", status);
                // No image file means nothing was written after the refusal.
                Assert.False(File.Exists(device.Image));
            }
        }

        [Fact]
        public void SavedImageLoadsBackWithItsBlock()
        {
            var data = Image(IDCODE.DT_MC04X);
            var file = new MemoryStream();
            data.Save(file);
            file.Position = 0;
            var loaded = UpdateData.Load(file);
            Assert.Equal(data.Attribute, loaded.Attribute);
            Assert.Equal(data.Data, loaded.Data);
            Assert.Equal(0xFFFC0000L, loaded.GetOffset());
            Assert.Equal(1, loaded.GetBlock());
            // Changing one offset byte moves the offset, and GetBlock then reports -1 instead of a
            // block number.
            loaded.Attribute[18] = 0xFB;
            Assert.Equal(-1, loaded.GetBlock());
        }

        /// <summary>One S-record line: type, count, address, data and checksum.</summary>
        static string Record(char type, long address, int addressLength, params byte[] data)
        {
            // The count byte covers address, data and checksum, and the address bytes run most
            // significant first. The checksum is the complement of the sum's low byte. For
            // example, Record('0', 0, 2) gives count 3, address 00 00, sum 3 and checksum FC, so
            // the line is S0030000FC.
            var bytes = new[] { (byte)(addressLength + data.Length + 1) }
                .Concat(Enumerable.Range(0, addressLength).Reverse().Select(i => (byte)(address >> (8 * i))))
                .Concat(data).ToList();
            bytes.Add((byte)~bytes.Sum(b => b));
            return "S" + type + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        static UpdateData ReadMot(params string[] lines)
        {
            // Lines are joined with CRLF and the text ends with one, as in a .mot file.
            return MotFile.Read(new MemoryStream(Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n")));
        }

        [Fact]
        public void MotFileFillsAttributeAndData()
        {
            // The first 20 attribute bytes, which run through the end of OFFSET.
            var id = Image(IDCODE.DT_MC04X).Attribute.Take(20).ToArray();
            var data = ReadMot(
                Record('0', 0, 2, Encoding.ASCII.GetBytes("HDR")),
                Record('3', 0, 4, id),
                Record('3', 0xFFFC0000, 4, 1, 2, 3, 4),
                Record('3', 0xFFFDFFFF, 4, 9),
                Record('7', 0xFFFC0000, 4));
            // Address 0 maps onto Attribute and 0xFFFC0000 onto Data[0]. The untouched Data[4]
            // reads 0xFF, and address 0xFFFDFFFF lands on the last Data byte.
            Assert.Equal(id, data.Attribute.Take(20));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF }, data.Data.Take(5));
            Assert.Equal(9, data.Data[data.Data.Length - 1]);
            Assert.Equal(1, data.GetBlock());
        }

        [Fact]
        public void MotRecordRunningIntoTheDataWindowKeepsItsAddresses()
        {
            // The first record sets the offset through attribute index 16. The second starts two
            // bytes below 0xFFFC0000, so 0xAA and 0xBB fall outside Data, 0xCC and 0xDD land at
            // Data[0] and Data[1], and Data[2] keeps its 0xFF fill.
            var data = ReadMot(
                Record('3', 16, 4, OFFSET),
                Record('3', 0xFFFBFFFE, 4, 0xAA, 0xBB, 0xCC, 0xDD));
            Assert.Equal(new byte[] { 0xCC, 0xDD, 0xFF }, data.Data.Take(3));
        }

        [Fact]
        public void MotBadChecksumThrows()
        {
            var line = Record('3', 0xFFFC0000, 4, 1, 2);
            // The last two hex digits are the checksum. For this line it is FA (the bytes 07 FF FC
            // 00 00 01 02 sum to 0x205, and the complement of 05 is FA), so 00 must fail.
            var error = Assert.Throws<Exception>(() => ReadMot(line.Substring(0, line.Length - 2) + "00"));
            Assert.Equal("Checksum Error", error.Message);
        }
    }
}
