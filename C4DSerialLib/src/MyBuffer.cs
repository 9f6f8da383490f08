/*
 * Keeps each added string as its own line in a StringBuilder presized to 16000 characters, and
 * GetBuffer hands out that same builder, so callers see strings added later.
 */
using System.Text;

namespace C4DSerialLib
{
    public class MyBuffer
    {
        private readonly StringBuilder mBufferString;

        public static string UDP_IP_Address = "127.0.0.1";
        public static int UDP_IP_Port = 8001;

        public MyBuffer()
        {
            mBufferString = new StringBuilder(16000);
        }

        public void AddString(string addMe)
        {
            mBufferString.AppendLine(addMe);
            SendMessage(addMe);
        }

        public StringBuilder GetBuffer()
        {
            return mBufferString;
        }

        private void SendMessage(string message)
        {
        }
    }
}
