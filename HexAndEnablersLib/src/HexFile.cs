/*
 * Parses Intel HEX text, read from a byte array or a file, into a HEXProgram whose memory blocks
 * are merged and sorted by address. Both public ProcessHex overloads open a reader and pass it to
 * the private overload. That overload parses the signature, creates a new Prog, reads records
 * until an end-of-file record or the end of the stream, and closes the reader. Data records become
 * blocks, and extended linear address records set the upper 16 address bits for the data records
 * that follow. DumpBlocks reports the blocks through DebugPrint and needs Prog to be set first.
 */
using System;
using System.IO;

namespace HexAndEnablersLib
{
    public class HexFile
    {
        public delegate void DebugPrintDel(string text);
        public DebugPrintDel DebugPrint;
        public HEXProgram Prog;

        void Say(string text)
        {
            DebugPrint?.Invoke(text);
        }

        /// <summary>
        /// Returns null on success or an error message on failure; an invalid signature returns
        /// before Prog is replaced.
        /// </summary>
        string ProcessHex(StreamReader f, string signature)
        {
            if (!UInt32.TryParse(signature, System.Globalization.NumberStyles.AllowHexSpecifier, null, out uint sig))
            {
                Say("Invalid signature");
                return "Invalid signature";
            }
            Prog = new HEXProgram(sig);
            Say("Processing firmware HEX data");
            string s;
            UInt16 upperAddress = 0;
            bool endOfFile = false;
            while (!endOfFile && (s = f.ReadLine()) != null)
            {
                // Lines that don't start with ':' are skipped, but an empty line throws at s[0].
                if (s[0] == ':')
                {
                    int byteCount = int.Parse(s.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    UInt32 address = UInt32.Parse(s.Substring(3, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                    int recordType = int.Parse(s.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    // The data field runs from column 9 up to the two-digit checksum, which is
                    // dropped. For ":0400100001020304E5", a length of 19 leaves 8 hex digits, or 4
                    // bytes.
                    string data = s.Substring(9, s.Length - 11);
                    switch (recordType)
                    {
                        case 0: // normal data
                            // Adds the value from the most recent type 4 record; for example, an
                            // upper value of 0x0800 and an offset of 0x0010 give 0x08000010.
                            address += (((uint)upperAddress) << 16);
                            byte[] b = new byte[data.Length / 2];
                            uint p = 0;
                            for (int i = 0; i < data.Length; i += 2)
                            {
                                b[p++] = byte.Parse(data.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            }
                            // AddBlock joins the bytes to a block they directly touch; otherwise
                            // it adds a new block and re-sorts.
                            Prog.AddBlock(address, b);
                            break;
                        case 1: // end of file
                            endOfFile = true;
                            break;
                        // Segment addressing and start address records don't change the parsed
                        // data.
                        case 2: // extended segment address
                            break;
                        case 3: // start segment address
                            break;
                        case 4: // extended linear address
                            // This value stays in effect until the next type 4 record.
                            upperAddress = UInt16.Parse(data, System.Globalization.NumberStyles.AllowHexSpecifier);
                            break;
                        case 5: // start linear address
                            break;
                    }
                }
            }
            f.Close();
            Say("HEX processing complete, " + Prog.TotalBytes + " bytes read in");
            // The program always writes the FW as a separate block, I don't know why
            Prog.AddBlock(0xffffffff, new byte[0]);
            Prog.SortBlocks();
            return null;
        }

        public string ProcessHex(byte[] rawdata, string signature)
        {
            // Read HEX from byte array
            StreamReader f = new StreamReader(new MemoryStream(rawdata));
            return ProcessHex(f, signature);
        }

        public string ProcessHex(string filename, string signature)
        {
            // Read the HEX file
            StreamReader f = File.OpenText(filename);
            return ProcessHex(f, signature);
        }

        public void DumpBlocks()
        {
            // Throws if no successful ProcessHex has run yet, because Prog is still null.
            Say(Prog.Blocks.Count.ToString() + " Blocks:");
            int total = 0;
            foreach (HEXProgram.MemoryBlock m in Prog.Blocks)
            {
                Say("  0x" + m.Address.ToString("X08") + " length 0x" + m.Data.Length.ToString("X"));
                total += m.Data.Length;
            }
            Say("Total " + total + " (0x" + total.ToString("X") + ") bytes");
        }
    }
}
