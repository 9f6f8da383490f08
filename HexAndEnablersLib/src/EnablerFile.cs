using System;
using System.IO;

namespace HexAndEnablersLib
{
    public class EnablerFile
    {
        // The first flash write is done on startup, and then we wait a bit to give the
        // microcontroller time to complete the flash and bring up the USB. This is the
        // first wait.
        const ushort kFirstDelay = 500;
        // These are used to break the program image up into segments to write to flash.
        const ushort ksImageChunkSize = 0x1000;
        const ushort ksImageDelay = 10;
        const ushort ksExecuteDelay = 250;

        public delegate void DebugPrintDel(string text);
        public DebugPrintDel DebugPrint;

        void Say(string text)
        {
            DebugPrint?.Invoke(text);
        }

        public void SaveToFile(HEXProgram prog, string versionText, string serialText, string boardText, string versionCodeText,
                        string copyrightText, string filename)
        {
            // Create a FW update enabler and write it to a file.
            Say("Making enabler");

            Enabler enabler = new Enabler();

            // Process the various text fields that can be modified.
            int versionLen = versionText.Length;
            // The field is exactly four characters: "1.2" becomes "1.2 " and "1.2.3" becomes
            // "1.2.".
            if (versionLen > 4)
            {
                versionText = versionText.Substring(0, 4);
            }
            else if (versionLen < 4)
            {
                versionText = versionText + "    ".Substring(0, 4 - versionLen);
            }

            UInt32 serial;
            // Plain hex digits only, as "1A2B"; a "0x" prefix fails. Any parse failure returns
            // before a file is created.
            if (!UInt32.TryParse(serialText, System.Globalization.NumberStyles.AllowHexSpecifier, null, out serial))
            {
                Say("Bad serial");
                return;
            }

            UInt32 board;
            if (!UInt32.TryParse(boardText, System.Globalization.NumberStyles.AllowHexSpecifier, null, out board))
            {
                Say("Bad board");
                return;
            }

            UInt32 version;
            if (!UInt32.TryParse(versionCodeText, System.Globalization.NumberStyles.AllowHexSpecifier, null, out version))
            {
                Say("Bad ver code");
                return;
            }

            // Define the enabler... ultimately.

            enabler.Insert(versionText);
            enabler.InsertU32(serial);      // 8
            // Written as zero here; SetCRC runs only once every field and message is in place.
            enabler.InsertU32(0);           // Checksums                              12
            enabler.InsertU8(2);            // Unknown, probably # of objects but only supporting 2 right now.      13

            enabler.InsertU8(0);            // This is supposed to be the enabler count, but can't be bigger than 255...
            enabler.InsertU16(0);           // ... so this is where the high byte could fit in.   16

            enabler.Insert(copyrightText, true);
            enabler.Insert(Enabler.Test.And);
            enabler.InsertU8(2);
            enabler.Insert(Enabler.Test.Equal);
            enabler.Insert("eCPU");
            enabler.Insert("PC32");
            enabler.Insert(Enabler.Test.Equal);
            enabler.Insert("eBrd");
            enabler.InsertU32(board);
            enabler.Insert(Enabler.Test.Less);
            enabler.Insert("vROM");
            enabler.InsertU32(version);

            // Create the main firmware image
            prog.MakeImageEvenLength();

            // We calculate the CRC of the image before we byteswap it for the microcontroller.
            UInt32 imageCRC = ChartCRC.Calc(prog.Image, 0, prog.Image.Length);
            // Swaps every byte pair in place, so the CRC above must be taken first.
            prog.ByteSwap();

            // Calculate the number of chunks needed

            int residue = prog.Image.Length;
            // One more than the number of image chunks: 10000 bytes gives 3 chunks of at most
            // 0x1000 and a count of 4.
            ushort chunkCount = (ushort)(Math.Ceiling((double)prog.Image.Length / ksImageChunkSize) + 1);
            enabler.InsertU16(chunkCount);
            int imageOffset = 0;
            ushort delay;

            // Work through the program by chunk size and add stuff to the enabler file.
            // Include a message-delay between each to give the target time to digest it.
            while (residue > 0)
            {
                // At most 0x1000, so the cast is lossless; for 10000 bytes the chunks are 4096,
                // 4096 and 1808.
                ushort chunkSize = (ushort)Math.Min(residue, ksImageChunkSize);
                // Only the first chunk gets the long delay.
                delay = imageOffset == 0 ? kFirstDelay : ksImageDelay;

                enabler.InsertU16(delay);
                enabler.Insert(Enabler.Target.ObjectServices, 1, chunkSize, Enabler.Message.sImage);
                enabler.Insert(prog.Image, imageOffset, chunkSize);

                imageOffset += chunkSize;
                chunkCount--;
                residue -= chunkSize;
            }

            // Install the final part of the message sequence - the command to run the just-installed program image.
            enabler.InsertU16(ksExecuteDelay);
            // Length 4 is the image CRC written next.
            enabler.Insert(Enabler.Target.ObjectServices, 1, 4, Enabler.Message.sExecute);
            enabler.InsertU32(imageCRC);

            enabler.SetCRC();

            // Write the image to a file.
            Say("Open " + filename);
            byte[] enablerArray = enabler.AsArray();
            // File.Create replaces any existing file.
            using (System.IO.FileStream outStream = System.IO.File.Create(filename))
            {
                Say("Write " + enablerArray.Length + " bytes");
                outStream.Write(enablerArray, 0, enablerArray.Length);
                Say("Close file");
                outStream.Close();
            }
        }
    }
}
