using System;
using System.Text;
using SolmeZa;

namespace cylaRia.USB
{
    /// <summary>
    /// These are message buffers
    /// </summary>
    public class MessageBuffer
    {
        private const int MessageHeader = 8;
        #region Private Data
        readonly private byte[] _mMessageData;
        readonly private int _mtotalLength;
        #endregion// Private Data
        #region Construction

        /// <summary>
        /// The header plus dataLength bytes are copied out of message, so the caller's array may be
        /// reused afterwards; message must hold at least 8 + dataLength bytes or Array.Copy throws.
        /// </summary>
        public MessageBuffer(byte[] message, int dataLength) 
        {
            _mtotalLength = MessageHeader + dataLength; 
            _mMessageData = new byte[_mtotalLength];
            Array.Copy(message, _mMessageData, _mtotalLength);
        }

        private void CheckHeader()
        {
            // Header fields are read only after this check; with a negative dataLength the buffer
            // is shorter than the 8-byte header.
            if (MessageHeader > _mtotalLength)
            {
                DebugAssertError.Assert0("Assert0()");
            }
        }

#endregion // Construction
        #region Public Methods

        /// <summary>
        /// Dumps the specified message to a string
        /// </summary>
        /// <returns>an string containing the output.</returns>
        public string GetInfo()
        {
            string separator = " ";
            string info = "Action:" + GetAction() + separator + "Sender:" + GetSender()
                + separator + "Type:" + GetMsgType()
                + separator + "Length:" + DataLength();
            return info;
        }
        #endregion // Public Methods
        #region Header Manipulation Code

        /// <summary>
        /// Gets the sender of the current message
        /// </summary>
        public MessageIdentifierType GetSender()
        {
            CheckHeader();
            // Header words are big-endian: bytes 0x01,0x02 give 1 * 256 + 2 = 258.
            return (MessageIdentifierType)(_mMessageData[0] * 256 + _mMessageData[1]);
        }

        /// <summary>
        /// Gets the msg type of the current message.
        /// </summary>
        public ObjectInstanceId GetMsgType()
        {
            CheckHeader();
            return (ObjectInstanceId)(_mMessageData[2] * 256 + _mMessageData[3]);
        }
        public int DataLength()
        {
            CheckHeader();
            // This is the length carried in the header, not the dataLength given to the
            // constructor; the two can differ.
            return (_mMessageData[4] * 256 + _mMessageData[5]);
        }

        public ActionType GetAction()
        {
            CheckHeader();
            return (ActionType)(_mMessageData[6] * 256 + _mMessageData[7]);
        }
        #endregion // Header Manipulation Code
        #region Whole Messages manipulation code

        /// <summary>
        /// This is designed to capture overwriting the end
        /// of the buffer.
        /// </summary>
        /// <param name="sizeNeeded">The required size</param> 
        private void CheckSize(int sizeNeeded)
        {
            // sizeNeeded is counted from the start of the data, so index + 2 for a short means the
            // last byte read must lie within the data.
            if (sizeNeeded + MessageHeader > _mtotalLength)
            {
                DebugAssertError.Assert0("Assert0()");
            }
        }


        /// <summary>
        /// Returns a uint from a specified offset
        /// </summary>
        /// <param name="ptr">What byte range we are looking at.</param>
        /// <param name="index">The offset into the array</param>
        /// <returns>the data at the specified location</returns>
        public uint Get4USwappedBytes(byte[] ptr, int index = 0)
        {
            return (uint)((ptr[MessageHeader + index] << 24)
                | (ptr[MessageHeader + 1 + index] << 16)
                | (ptr[MessageHeader + 2 + index] << 8)
                | ptr[MessageHeader + 3 + index]);
        }

        /// <summary>
        /// Returns a int from a specified offset
        /// </summary>
        /// <param name="ptr">What byte range we are looking at.</param>
        /// <param name="index">The offset into the array</param>
        /// <returns>the data at the specified location</returns>
        public int Get4SwappedBytes(byte[] ptr, int index = 0)
        {
            return Convert.ToInt32((ptr[MessageHeader + index] << 24)
                | (ptr[MessageHeader + 1 + index] << 16)
                | (ptr[MessageHeader + 2 + index] << 8)
                | ptr[MessageHeader + 3 + index]);
        }

        /// <summary>
        /// Returns a ushort from a specified offset
        /// </summary>
        /// <param name="ptr">What byte range we are looking at.</param>
        /// <param name="index">The offset into the array</param>
        /// <returns>the data at the specified location</returns>
        public ushort Get2USwappedBytes(byte[] ptr, int index = 0)
        {
            return Convert.ToUInt16((ptr[MessageHeader + index] << 8)
                | ptr[MessageHeader + 1 + index]);
        }

        /// <summary>
        /// Returns a short from a specified offset
        /// </summary>
        /// <param name="ptr">What byte range we are looking at.</param>
        /// <param name="index">The offset into the array</param>
        /// <returns>the data at the specified location</returns>
        public short Get2SwappedBytes(byte[] ptr, int index = 0)
        {
            // The two bytes are reversed in place so BitConverter, which reads in machine order,
            // sees them big-endian; the second reverse puts the buffer back, and nothing between
            // the two may throw.
            Array.Reverse(ptr, MessageHeader + index, 2);
            short value = BitConverter.ToInt16(ptr, MessageHeader + index);
            Array.Reverse(ptr, MessageHeader + index, 2);
            return value;
        }

        /// <summary>
        /// Gets the speclified ushort value
        /// </summary>
        /// <param name="index">what is the relative offset</param>
        /// <returns>ushort value</returns>
        public ushort GetUInt16(int index = 0)
        {
            CheckSize(index + 2);
            return Get2USwappedBytes(_mMessageData, index);
        }

        /// <summary>
        /// Gets the specifiled short value
        /// </summary>
        /// <param name="index">what is the relative offset</param>
        /// <returns>short value</returns>
        public short GetInt16(int index = 0)
        {
            CheckSize(index + 2);
            return Get2SwappedBytes(_mMessageData, index);
        }

        /// <summary>
        /// Gets the speclified uint value
        /// </summary>
        /// <param name="index">what is the relative offset</param>
        /// <returns>uint value</returns>
        public uint GetUInt32(int index = 0)
        {
            CheckSize(4 + index);
            return Get4USwappedBytes(_mMessageData, index);
        }

        /// <summary>
        /// Gets the specifiled int value
        /// </summary>
        /// <param name="index">what is the relative offset</param>
        /// <returns>int value</returns>
        public int GetInt32(int index = 0)
        {
            CheckSize(4 + index);
            return Get4SwappedBytes(_mMessageData, index);
        }


        /// <summary>
        /// Returns the byte at the specified offset.
        /// </summary>
        /// <param name="index">The relative offset specified</param>
        /// <returns>A byte data</returns>
        public byte GetByte(int index = 0)
        {
            // Only the index itself is checked, so index equal to the data length passes this
            // check and then reads past the end of the array.
            CheckSize(index);
            return _mMessageData[index + MessageHeader];
        }

        /// <summary>
        /// Returns a string from a Pascal string buffer
        /// </summary>
        /// <param name="start">Where the pascal string is located</param>
        /// <returns>The string representation</returns>
        public string GetAStringFromPascalStr(int start)
        {
            // From here start is an absolute array position; CheckSize adds the header itself,
            // so it is taken back off for each check.
            start += MessageHeader;  // skip the header
            CheckSize(start - MessageHeader + 1);        // verify we will not run off the edge.
            // The first byte is the count of characters that follow; each byte becomes one char
            // with no encoding, so values 128 to 255 map straight to those code points.
            int length = _mMessageData[start];
            CheckSize(start - MessageHeader + 1 + length);       // verify it is within the bounds
            char[] values = new char[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = (char)_mMessageData[start + 1 + i];
            }

            return new string(values);
        }

        /// <summary>
        /// Returns a string from a C style string ending in zero.
        /// </summary>
        /// <param name="offset">where to start</param>
        /// <returns>the strgin</returns>
        public string GetAStringFromaCStr(ref int offset)
        {
            StringBuilder values = new StringBuilder();
            bool embeddedZeroFound = false;
            int start = offset + MessageHeader;

            // i is kept outside the loop so that after it ends it points one past the terminating
            // zero, or at the end of the buffer when no zero was found.
            int i = start;
            for (; !embeddedZeroFound && i < _mtotalLength; i++)
            {
                if (_mMessageData[i] == 0)
                {
                    embeddedZeroFound = true;
                }
                else
                {
                    values.Append((char)_mMessageData[i]);
                }
            }

            // The caller's offset moves past the zero so the next field can be read with the same
            // variable; it advances even when the result is empty.
            offset = i - MessageHeader;

            // A string with no terminating zero before the end of the buffer is reported as empty
            // rather than as the partial text.
            if (embeddedZeroFound)
            {
                return values.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the data portion of the message
        /// starting at the data
        /// </summary>
        /// <returns>byte array of the portions desired</returns>
        public byte[] GetDataAsBytes()
        {
            // Returns a copy, so changes to the result do not touch this message.
            int needed = _mtotalLength - MessageHeader;
            byte[] rval = new byte[needed];
            Array.Copy(_mMessageData, MessageHeader, rval, 0, needed);
            return rval;
        }

        /// <summary>
        /// Returns a string from a C style string containing uinicode and ending in zero.
        /// </summary>
        /// <param name="offset">where to start</param>
        /// <returns>the strgin</returns>
        public string GetAStringFromaC16Str(ref int offset)
        {
            StringBuilder values = new StringBuilder();
            bool embeddedZeroFound = false;
            // Unlike the 8-bit version this offset is relative to the data, because GetUInt16 adds
            // the header itself.
            int start = offset;

            int i = start;
            // The loop stops while two data bytes remain, so an odd trailing byte is never read;
            // each code unit is taken big-endian.
            for (; !embeddedZeroFound && i + 2 <= _mtotalLength - MessageHeader; i+=2)
            {
                ushort data = GetUInt16(i);
                char codeUnit = (char)data;
                if (codeUnit == 0)
                {
                    embeddedZeroFound = true;
                }
                else
                {
                    values.Append(codeUnit);
                }
            }

            // offset ends just past the two-byte terminator, or at the last whole code unit when
            // none was found.
            offset = i;

            if (embeddedZeroFound)
            {
                return values.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a pascal string 
        /// </summary>
        /// <param name="start">The string to convert</param>
        public static byte[] GetAPascalStr(string start)
        {
            // The result is always 255 bytes: a length byte, then the text, then zeros as padding.
            byte[] buffer = new byte[255];
            // Strings of 255 characters or more do not fit after the length byte and come back as
            // an empty Pascal string.
            if (start.Length >= buffer.Length)
            {
                DebugAssertError.Assert0("Assert0()");
                buffer[0] = 0; // trunicate the string
                return buffer;
            }
            // Characters outside ASCII become '?', so the byte count still equals start.Length.
            byte[] asciiBytes = Encoding.ASCII.GetBytes(start);
            buffer[0] = (byte)start.Length;
            for (int i = 0; i < asciiBytes.Length; i++)
            {
                buffer[i + 1] = asciiBytes[i];
            }
            return buffer;
        }

        /// <summary>
        /// Encodes a c string in a buffer
        /// </summary>
        /// <param name="start">the string to encode</param>
        public static byte[] GetAcStr(string start)
        {
            char zero = (char)0;
            byte[] buffer = new byte[255];

            if (start.Length >= buffer.Length)
            {
                DebugAssertError.Assert0("Assert0()");
                buffer[0] = (byte)(zero); // trunicate the string
                return buffer;
            }
            byte[] asciiBytes = Encoding.ASCII.GetBytes(start);
            // The first byte is written as the length, but the copy loop below begins at element 0
            // and overwrites it.
            buffer[0] = (byte)start.Length;
            for (int i = 0; i < asciiBytes.Length; i++)
            {
                buffer[i] = asciiBytes[i];
            }
            // The terminator follows the text directly, so a 254-character string uses all 255
            // bytes.
            buffer[asciiBytes.Length] = (byte)(zero);

            return buffer;
        }

        #endregion //Whole Messages manipulation code

    }
}
