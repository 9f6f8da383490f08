// Stand-in for an ER815/ER825 unit running its serial (ES018) firmware. It is not the device: it
// reads what the host sends on stdin and answers on stdout, and socat links it to a pty that the
// converter opens as /dev/ttyUSB<n> (start: stubs/ER8x5/unit.sh).
// Line commands: ESC (leave conversion mode; nothing runs here), "version" -> "Version ER825 <n>",
// "_firmware32" -> the block upload: '^' and the largest block it takes (2 bytes, high first), then
// 01 HI LO -> '%', <that many bytes> -> '@' (after writing "flash"), 02 -> the received image is
// checked (signature 08250001 and the CRC-32 of the bytes after offset 8 stored at offset 4,
// little-endian) and answered with '$' or "!<error>", 1B -> abort.
// An accepted image becomes the unit's firmware: one that names "ES018 ... v<n>" sets the version
// it reports; one that names "ES017" (application firmware) leaves serial mode, so the unit then
// answers nothing on this port.
// Arguments: [version, default 54] [largest block, default 256] [ms to write a block, default 200]
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ER8x5SerialUnit
{
    class Program
    {
        static Stream input = Console.OpenStandardInput();
        static Stream output = Console.OpenStandardOutput();
        static int version = 54;
        static bool serialFirmware = true;

        static void Main(string[] args)
        {
            if (args.Length > 0) version = int.Parse(args[0]);
            int maxBlock = args.Length > 1 ? int.Parse(args[1]) : 256;
            int writeMs = args.Length > 2 ? int.Parse(args[2]) : 200;
            string line;
            while ((line = ReadLine()) != null)
            {
                if (!serialFirmware)
                    continue;
                if (line == "version")
                    Send("Version ER825 " + version + "\r\n");
                else if (line == "_firmware32")
                    Upload(maxBlock, writeMs);
            }
        }

        static int ReadByte()
        {
            int b = input.ReadByte();
            if (b < 0) Environment.Exit(0);
            return b;
        }

        static string ReadLine()
        {
            var sb = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) >= 0 && b != '\n')
                sb.Append((char)b);
            return b < 0 && sb.Length == 0 ? null : sb.ToString().TrimEnd('\r');
        }

        static void Send(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        static void Upload(int maxBlock, int writeMs)
        {
            Send("^");
            output.Write(new[] { (byte)(maxBlock >> 8), (byte)(maxBlock & 0xff) }, 0, 2);
            output.Flush();
            var image = new List<byte>();
            while (true)
            {
                switch (ReadByte())
                {
                    case 1:
                        int size = ReadByte() << 8 | ReadByte();
                        if (size > maxBlock)
                        {
                            Send("!block of " + size + " bytes is larger than " + maxBlock + "\r\n");
                            return;
                        }
                        Send("%");
                        for (int i = 0; i < size; i++)
                            image.Add((byte)ReadByte());
                        Thread.Sleep(writeMs);
                        Send("@");
                        break;
                    case 2:
                        string error = Check(image.ToArray());
                        Send(error == null ? "$" : "!" + error + "\r\n");
                        return;
                    case 27:
                        return;
                }
            }
        }

        static string Check(byte[] image)
        {
            if (image.Length < 8 || BitConverter.ToUInt32(image, 0) != 0x08250001)
                return "image signature is not 08250001";
            if (BitConverter.ToUInt32(image, 4) != Crc32(image, 8, image.Length - 8))
                return "image CRC does not match";
            string text = Encoding.ASCII.GetString(image);
            Match serial = Regex.Match(text, @"ES018[^\0]* v(\d+)");
            if (serial.Success)
                version = int.Parse(serial.Groups[1].Value);
            else if (text.Contains("ES017"))
                serialFirmware = false;
            return null;
        }

        static uint Crc32(byte[] data, int start, int count)
        {
            uint crc = 0xffffffff;
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
