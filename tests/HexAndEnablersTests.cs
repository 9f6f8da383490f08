/*
 * Tests turning Intel HEX text into a program image whose blocks carry addresses and lengths, with
 * a CRC-32 over the blocks, and writing that image into an enabler file. StandardCrc32 is a plain
 * reflected CRC-32, against which both the image CRC and the enabler's two CRC fields are checked.
 * Parse requires ProcessHex to return null, which means success; the refusal cases check the
 * message returned or raised and that no program or file is produced.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HexAndEnablersLib;
using Xunit;

namespace Tests
{
    public class HexAndEnablersTests
    {
        /// <summary>
        /// Two extended linear address records (type 04) set the upper 16 address bits to 0x1D00
        /// and 0x1FC0, each followed by data, and the last record ends the file.
        /// </summary>
        const string SmallHex =
            ":020000041D00DD\n" +
            ":10000000000102030405060708090A0B0C0D0E0F78\n" +
            ":0400100010111213A6\n" +
            ":020000041FC01B\n" +
            ":03000000AABBCCCC\n" +
            ":00000001FF\n";

        static byte[] Bytes(string hex) =>
            hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>
        /// Reflected CRC-32 with polynomial 0xEDB88320, initial value all ones and a final
        /// inversion; ~StandardCrc32 gives the value without that inversion.
        /// </summary>
        static uint StandardCrc32(byte[] data)
        {
            uint crc = 0xffffffff;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        static HexFile Parse(string text, string signature = "08250001")
        {
            var hf = new HexFile();
            // ProcessHex returns null on success and a message otherwise.
            Assert.Null(hf.ProcessHex(Encoding.ASCII.GetBytes(text), signature));
            return hf;
        }

        [Fact]
        public void HexBecomesSignedImageWithCrc32OfTheBlocks()
        {
            var hf = Parse(SmallHex);
            // One block per address record, plus a 0xFFFFFFFF block that ends the list.
            Assert.Equal(new uint[] { 0x1D000000, 0x1FC00000, 0xFFFFFFFF }, hf.Prog.Blocks.Select(b => b.Address));
            hf.Prog.CreateImage_B();
            byte[] image = hf.Prog.Image;
            // The signature "08250001" appears byte-reversed in the first four bytes and the CRC
            // in the next four; the first block's length 0x14 is the 16 + 4 data bytes of the two
            // records under 0x1D000000.
            Assert.Equal(Bytes(
                "01 00 25 08 DA F1 5B A7 00 00 00 1D 14 00 00 00 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F " +
                "10 11 12 13 00 00 C0 1F 03 00 00 00 AA BB CC FF FF FF FF 00 00 00 00"), image);
            // The stored CRC covers everything after the first eight bytes, which hold the
            // signature and the CRC itself.
            Assert.Equal(StandardCrc32(image.Skip(8).ToArray()), BitConverter.ToUInt32(image, 4));
        }

        [Fact]
        public void InvalidSignatureTextIsRefused()
        {
            var hf = new HexFile();
            // 'G' is not a hex digit, so the signature is refused before any program is built.
            Assert.Equal("Invalid signature", hf.ProcessHex(Encoding.ASCII.GetBytes(SmallHex), "0825000G"));
            Assert.Null(hf.Prog);
        }

        [Fact]
        public void EnablerFileHoldsHeaderScriptChunksAndValidCrc()
        {
            var hf = Parse(SmallHex);
            hf.Prog.CreateImage_B();
            string file = Path.GetTempFileName();
            try
            {
                // The image must be built with CreateImage_B before it is saved.
                new EnablerFile().SaveToFile(hf.Prog, "9.99", "12345678", "1", "09990000",
                    "(c) 2024 Example Instruments Co.", file);
                byte[] enabler = File.ReadAllBytes(file);
                Assert.Equal(Bytes(
                    "39 2E 39 39 12 34 56 78 58 AB 8A 36 02 00 00 00 28 63 29 20 32 30 32 34 20 45 78 61 6D 70 6C 65 " +
                    "20 49 6E 73 74 72 75 6D 65 6E 74 73 20 43 6F 2E 00 07 02 02 65 43 50 55 50 43 33 32 02 65 42 72 " +
                    "64 00 00 00 01 05 76 52 4F 4D 09 99 00 00 00 02 01 F4 00 01 00 01 00 38 26 AC 00 01 08 25 8F B6 " +
                    "B4 A3 00 00 1D 00 00 14 00 00 01 00 03 02 05 04 07 06 09 08 0B 0A 0D 0C 0F 0E 11 10 13 12 00 00 " +
                    "1F C0 00 03 00 00 BB AA FF CC FF FF 00 FF 00 00 00 00 00 FA 00 01 00 01 00 04 26 AD 93 E7 F4 06"), enabler);

                // File CRC: over the whole file with its own field zeroed, no final inversion.
                byte[] zeroed = (byte[])enabler.Clone();
                // Bytes 8 to 11 hold the file CRC, so they are zeroed to repeat the calculation.
                for (int i = 8; i < 12; i++) zeroed[i] = 0;
                // The field is stored big-endian.
                Assert.Equal(~StandardCrc32(zeroed), (uint)(enabler[8] << 24 | enabler[9] << 16 | enabler[10] << 8 | enabler[11]));
                // Execute record: CRC of the even-length image before the byte swap.
                hf.Prog.ByteSwap();
                byte[] unswapped = hf.Prog.Image;
                int n = enabler.Length;
                // The execute record's CRC is in the file's last four bytes, big-endian.
                Assert.Equal(~StandardCrc32(unswapped), (uint)(enabler[n - 4] << 24 | enabler[n - 3] << 16 | enabler[n - 2] << 8 | enabler[n - 1]));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EnablerWithUnparsableFieldWritesNoFile()
        {
            var hf = Parse(SmallHex);
            hf.Prog.CreateImage_B();
            // A unique path that does not exist yet, so File.Exists below shows whether anything
            // was written.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".enabler");
            string said = null;
            var ef = new EnablerFile();
            // The refusal is reported through DebugPrint, which keeps the last message.
            ef.DebugPrint += t => said = t;
            // "0x12" is not a serial SaveToFile can parse, so it reports "Bad serial" and writes
            // nothing.
            ef.SaveToFile(hf.Prog, "9.99", "0x12", "1", "09990000", "(c)", file);
            Assert.Equal("Bad serial", said);
            Assert.False(File.Exists(file));
        }
    }
}
