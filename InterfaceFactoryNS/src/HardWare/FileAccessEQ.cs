/*
 * Wraps one stream as a binary writer, binary reader, text writer or text reader, chosen once by
 * the constructor's mode. Paired Data* methods write their argument when AreWeWriting is true and
 * otherwise overwrite the ref argument with the value read, so one routine can both save and
 * restore a layout, provided fields are visited in the same order both ways. Size fields are
 * reserved with SaveSpaceForSizeOfObject64 or SaveSpaceForSizeOfObject32, which return the write
 * position. FinalizeObject or UpdateFileLocation later seek back to that position, overwrite the
 * field and return. Data<T> maps many value types onto the same primitive calls, and the Marker
 * methods check or peek at tagged points.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using SolmeZa;


namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// Errors are held in mErrors and ErrorMessage. The private Writer and Reader accessors assert
    /// that mMode is the matching binary mode, so methods that use them only suit a binary instance
    /// opened in that direction.
    /// </summary>
    public class FileAccessEQ : TxtAccessEQ, IFileAccessEQ
    {
        /// <summary>
        /// Reached only through the UnloadedSettings property and null until a caller assigns it.
        /// </summary>
        List<byte[]> mUnloadedSettings;
        public CommonTypes.RecordIndex ExportTextSettings { get; set; }

        /// <summary>
        /// Only the writer or reader matching the mode is created. The binary modes set mErrors
        /// when construction yields null; the text modes leave it false. Any other mode value
        /// creates nothing but is still stored in mMode.
        /// </summary>
        public FileAccessEQ(Stream stream, FileBaseC.Mode mode, bool readOnly= false)
            : base()
        {
           
            mReadOnly = readOnly;
            
            mErrors = false;
            if (mode == FileBaseC.Mode.WriteModeE)
            {
                // UTF-8 sets how DataString and WriterChars encode text, and the reader must
                // decode with the same encoding.
                mWriter = new BinaryWriter(stream, Encoding.UTF8);
                mErrors = mWriter == null;
            }
            else if (mode == FileBaseC.Mode.ReadModeE)
            {
                mReader = new BinaryReader(stream, Encoding.UTF8);
                mErrors = mReader == null;
            }
            else if (mode == FileBaseC.Mode.WriteTextModeE)
            {
                mWriterTxt = new StreamWriter(stream, Encoding.UTF8);
            }
            else if (mode == FileBaseC.Mode.ReadTextModeE)
            {
                mReaderTxt = new StreamReader(stream, Encoding.UTF8);
            }

            // Stored after the streams are built; the Writer and Reader accessors check against
            // it.
            mMode = mode;
        } // ctor()

        public bool Errors()
        {
            return mErrors;
        }

        /// <summary>
        /// Latches the flag; no method in this class resets mErrors after construction, so Errors()
        /// stays true afterwards.
        /// </summary>
        public void SetError(string message)
        {
            ErrorMessage = message;
            mErrors = true;
        }

        BinaryWriter Writer
        {
            get
            {
                DebugAssertError.Assert(mMode == FileBaseC.Mode.WriteModeE);
                return mWriter;
            }
        }

        BinaryReader Reader
        {
            get
            {
                DebugAssertError.Assert(mMode == FileBaseC.Mode.ReadModeE);
                return mReader;
            }
        }

        /// <summary>
        /// Matches the 8-byte placeholder written by SaveSpaceForSizeOfObject64 and patched by
        /// FinalizeObject.
        /// </summary>
        public int SpaceSaverSize()
        {
            return sizeof(Int64);
        }

        /// <summary>
        /// Writing: saves the position, writes -1 as a placeholder, sets num to -1 and returns the
        /// position for FinalizeObject; for example, at position 100 bytes 100–107 hold -1 and 100
        /// is returned. Reading: num receives the stored size and -1 is returned.
        /// </summary>
        public Int64 SaveSpaceForSizeOfObject64(ref Int64 num)
        {
            Int64 writePos = -1;

            // save size of object and apply to ref
            if (AreWeWriting)
            {
                writePos = Writer.BaseStream.Position;
                num = -1;
                Writer.Write(num);
            }
            else
            {
                // Read
                num = Reader.ReadInt64();
            }

            return writePos;
        } // SaveSpaceForSizeOfObject64()

		
        /// <summary>
        /// The 4-byte counterpart. Its position should go to UpdateFileLocation, which writes an
        /// Int32, not to FinalizeObject, which writes 8 bytes and would overrun the slot.
        /// </summary>
        public long SaveSpaceForSizeOfObject32(ref Int32 num)
        {
            Int64 writePos = -1;

            // save size of object and apply to ref
            if (AreWeWriting)
            {
                writePos = Writer.BaseStream.Position;
                num = -1;
                Writer.Write(num);
            }
            else
            {
                // Read
                num = Reader.ReadInt32();
            }

            return writePos;
        } // SaveSpaceForSizeOfObject32()


        /// <summary>
        /// Seeks back, overwrites four bytes and restores the saved position so later writes keep
        /// appending. A negative value, or read mode, leaves the stream untouched.
        /// </summary>
        public void UpdateFileLocation(Int64 posLocation, Int32 value)
        {
            if (AreWeWriting && value >= 0)
            {
                // move to position of value and update value
                Int64 currentLocation = Writer.BaseStream.Position;
                Writer.BaseStream.Seek(posLocation, SeekOrigin.Begin);
                Writer.Write(value);

                // clean up by putting it back to where it was
                Writer.BaseStream.Seek(currentLocation, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Any non-writing mode uses Reader, whose accessor asserts binary read mode.
        /// </summary>
        public Int64 CurrentLocation()
        {
            if (AreWeWriting)
            {
                return Writer.BaseStream.Position;
            }

            return Reader.BaseStream.Position;
        }

        /// <summary>
        /// True only when Seek lands exactly on pos; a mismatch is also logged as an error event
        /// with both positions.
        /// </summary>
        public bool MoveToFileLocation(Int64 pos)
        {
            Int64 ret = -1;

            if (AreWeWriting)
            {
                ret = Writer.BaseStream.Seek(pos, SeekOrigin.Begin);
            }
            else
            {
                ret = Reader.BaseStream.Seek(pos, SeekOrigin.Begin);
            }
            
            // for debugging
            if (pos != ret)
            {
                DebugAssertError.Assert0EventMessage(EventE.FileSaveRestoreEventEQ, IssueLevelE.ErrorInIssueLevel, "FileAccessEQ::MoveToFileLocation, Failed to move to point:" + pos.ToString() + "Currently at:" + ret.ToString());
            }

            return ret == pos;
        }



        /// <summary>
        /// Seeks relative to the current position and returns the new absolute position, not a
        /// success flag.
        /// </summary>
        public Int64 OffSetMoveToFileLocation(Int64 pos)
        {
            Int64 ret = -1;

            if (AreWeWriting)
            {
                ret = Writer.BaseStream.Seek(pos, SeekOrigin.Current);
            }
            else
            {
                ret = Reader.BaseStream.Seek(pos, SeekOrigin.Current);
            }

            return ret;
        }

        /// <summary>
        /// The size is measured from the placeholder's own start, so it includes the 8-byte field:
        /// placeholder at 100 and current 180 writes 80 at 100, then the stream returns to 180.
        /// Returns -1 when reading, or for the -1 position SaveSpaceForSizeOfObject64 gives in read
        /// mode.
        /// </summary>
        public Int64 FinalizeObject(Int64 diskPointLocation)
        {
            if (AreWeWriting && diskPointLocation >= 0)
            {
                // update the size
                Int64 current = Writer.BaseStream.Position;
                Int64 objectSize = current - diskPointLocation;

                Writer.BaseStream.Seek(diskPointLocation, SeekOrigin.Begin);
                Writer.Write(objectSize);

                // clean up
                Writer.BaseStream.Seek(current, SeekOrigin.Begin);
                return objectSize;
            }
            return -1;
        } // finalizeObject


        
        /// <summary>
        /// Same call saves or restores: writes num, or replaces num with the value read.
        /// </summary>
        public void DataBool(ref bool num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadBoolean();
            }
        }

        public void DataByte(ref byte num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadByte();
            }
        }
        public void WriterBytes(byte[] buffer, int count)
        {
            Writer.Write(buffer, 0, count);
        }

        public byte[] ReadBytes(int count)
        {
            Byte[] buffer = new Byte[count];
            // The returned array replaces the preallocated one and can be shorter than count when
            // the stream ends early.
            buffer = Reader.ReadBytes(count);
            return buffer;
        }

        public void WriterChars(char[] buffer, int count)
        {
            Writer.Write(buffer, 0, count);
        }

        public char[] ReadChars(int count)
        {
            char[] buffer = new char[count];
            // count is in characters decoded as UTF-8, so more than count bytes can be consumed.
            buffer = Reader.ReadChars(count);
            return buffer;
        }

        public Int16 Read16()
        {
            return Reader.ReadInt16();
        }

        public UInt16 ReadU16()
        {
            return Reader.ReadUInt16();
        }

        public void Writer16(Int16 num)
        {
            Writer.Write(num);
        }

        public void WriterU16(UInt16 num)
        {
            Writer.Write(num);
        }

        public int Read32()
        {
            return Reader.ReadInt32();
        }


        public void Writer32(Int32 num)
        {
            Writer.Write(num);
        }


        public void Data16(ref Int16 num)
        {
            
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadInt16();
            }
        }


        public void DataU16(ref UInt16 num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadUInt16();
            }
        }

        public void Data32(ref Int32 num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadInt32();
            }
        }

        public void DataU32(ref UInt32 num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadUInt32();
            }
        } 

        public void DataFloat32(ref float num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadSingle();
            }
        }

        public void DataFloat64(ref double num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadDouble();
            }
        }

        public void DataU64(ref UInt64 num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadUInt64();
            }
        }
        public void Data64(ref Int64 num)
        {
            if (AreWeWriting)
            {
                Writer.Write(num);
            }
            else
            {
                num = Reader.ReadInt64();
            }
        }

        public void Writer64(Int64 num)
        {
            Writer.Write(num);
        }

        public Int64 Read64()
        {
            return Reader.ReadInt64();
        }

        /// <summary>
        /// Both wrappers go through DataString. In binary mode BinaryWriter.Write(string) adds a
        /// length prefix that only ReadString reads back.
        /// </summary>
        public void WriteDataString(string stringData)
        {
            DataString(ref stringData);
        }

        public string ReadDataString()
        {
            string stringData = "";
            DataString(ref stringData);
            return stringData;
        }

        public void DataString(ref string stringData)
        {
            if (AreWeWriting)
            {
                Writer.Write(stringData);
            }
            else
            {
                stringData = Reader.ReadString();
            }
        }
        

        /// <summary>
        /// The Int16 count is written or read first, then each element goes through Data&lt;T&gt;.
        /// When reading, elements are appended, so a non-empty list keeps its old items. Counts
        /// above 32767 wrap on the cast: 40000 becomes -25536, and the loop then writes no
        /// elements.
        /// </summary>
        public void DataList<T>(IFileAccessEQ file, ref List<T> newData)
        {
            Int16 num = (Int16)newData.Count;
            file.Data16(ref num);

            for (int i = 0; i < num; i++)
            {
                if (file.AreWeReading)
                {
                    newData.Add(Data<T>(default(T)));
                }
                else
                {
                    Data<T>(newData[i]);
                }
            }
        }

        /// <summary>
        /// When writing, newData is returned unchanged. When reading, the argument is ignored and a
        /// value built from the stream is returned. Enums are stored as Int16, GainValue as a
        /// UInt32 index, channel indices and ECorderSpeed as Int16, DateTime via ToBinary and
        /// TimeSpan as ticks.
        /// </summary>
        public T Data<T>(T newData)
        {
            Type type = typeof(T);
            if (type == typeof(UInt16) || type == typeof(Int16) || type == typeof(UInt32) || type == typeof(Int32)
                 || type == typeof(UInt64) || type == typeof(Int64) || type == typeof(float) || type == typeof(double) || type == typeof(bool))
            {
                if (AreWeWriting)
                {
                    // dynamic resolves the Write overload at run time to the primitive's own type,
                    // so an Int16 writes two bytes.
                    dynamic num = Convert.ChangeType(newData, type);
                    Writer.Write(num);
                    return newData;
                }

                // Marshal.SizeOf reports 4 for bool, but BinaryWriter writes one byte, hence the
                // override.
                int size = Marshal.SizeOf(type);
                if (type == typeof(bool)) size = 1;

                dynamic number = null;
                var bytes = Reader.ReadBytes(size);
                if (type == typeof(Int16))
                    number = BitConverter.ToInt16(bytes, 0);
                else if (type == typeof(UInt16))
                    number = BitConverter.ToUInt16(bytes, 0);
                else if (type == typeof(Int32))
                    number = BitConverter.ToInt32(bytes, 0);
                else if (type == typeof(UInt32))
                    number = BitConverter.ToUInt32(bytes, 0);
                else if (type == typeof(Int64))
                    number = BitConverter.ToInt64(bytes, 0);
                else if (type == typeof(UInt64))
                    number = BitConverter.ToUInt64(bytes, 0);
                else if (type == typeof(float))
                    number = BitConverter.ToSingle(bytes, 0);
                else if (type == typeof(double))
                    number = BitConverter.ToDouble(bytes, 0);
                else if (type == typeof(bool))
                    number = BitConverter.ToBoolean(bytes, 0);
                // Converts the dynamic result back to T through T's type code.
                return (T)Convert.ChangeType(number, Type.GetTypeCode(typeof(T)));
            } // Basic Type
            else if (type.IsEnum)
            {
                if (AreWeWriting)
                {
                    // Convert.ToInt16 throws OverflowException if the enum's value lies outside
                    // the Int16 range.
                    dynamic num = Convert.ToInt16(Convert.ChangeType(newData, type));
                    Writer16(num);
                }
                else
                {
                    dynamic num = Read16();
                    return (T)Convert.ChangeType(num, Type.GetTypeCode(typeof(T)));
                }
            } // Enum
            else if (type == typeof(string))
            {
                if (AreWeWriting)
                {
                    string text = Convert.ToString(Convert.ChangeType(newData, type));
                    WriteDataString(text);
                }
                else
                {
                    string text = ReadDataString();
                    return (T)Convert.ChangeType(text, Type.GetTypeCode(typeof(T)));
                }
            } // else if string
            else if (type == typeof(GainValue))
            {
                if (AreWeWriting)
                {
                    // Stored as its UInt32 IndexValue and rebuilt by casting the number to
                    // GainValueE.
                    UInt32 num = (newData as GainValue).IndexValue();
                    DataU32(ref num);
                }
                else
                {
                    UInt32 num = 0;
                    DataU32(ref num);
                    GainValueE e = (GainValueE)num;
                    GainValue g = new GainValue(e);
                    return (T)Convert.ChangeType(g, Type.GetTypeCode(typeof(T)));
                }
            } // else if GainValue
            else if (type == typeof(CommonTypes.ECorderSpeed))
            {
                if (AreWeWriting)
                {
                    Int16 num = (newData as CommonTypes.ECorderSpeed).SpeedIndex();
                    Data16(ref num);
                }
                else
                {
                    Int16 num = 0;
                    Data16(ref num);
                    CommonTypes.ECorderSpeed e = new CommonTypes.ECorderSpeed(num);
                    return (T)Convert.ChangeType(e, Type.GetTypeCode(typeof(T)));
                }
            } // else if CommonTypes.ECorderSpeed
            else if (type == typeof(CommonTypes.HardwareClientChannelIndex) || type == typeof(CommonTypes.VirtualChannelIndex))
            {
                // Both index types share one Int16 encoding; the stream does not record which type
                // was written, so reader and writer must agree on T.
                bool isHardwareIndexType = type == typeof(CommonTypes.HardwareClientChannelIndex);
                
                Int16 num = 0;
                if (AreWeWriting)
                {
                    if (isHardwareIndexType)
                    {
                        CommonTypes.HardwareClientChannelIndex index = (CommonTypes.HardwareClientChannelIndex)Convert.ChangeType(newData, typeof(CommonTypes.HardwareClientChannelIndex));
                        num = index.Value;
                    }
                    else
                    {
                        CommonTypes.VirtualChannelIndex index = (CommonTypes.VirtualChannelIndex)Convert.ChangeType(newData, typeof(CommonTypes.VirtualChannelIndex));
                        num = index.Value;
                    }

                    Data16(ref num);
                }
                else
                {
                    Data16(ref num);

                    if (isHardwareIndexType)
                    {
                        CommonTypes.HardwareClientChannelIndex index = new CommonTypes.HardwareClientChannelIndex(num);

                        return (T)Convert.ChangeType(index, Type.GetTypeCode(typeof(T)));
                    }
                    
                    CommonTypes.VirtualChannelIndex i = new CommonTypes.VirtualChannelIndex(num);
                    return (T)Convert.ChangeType(i, Type.GetTypeCode(typeof(T)));
                }
            } // else if CommonTypes.HardwareClientChannelIndex, CommonTypes.VirtualChannelIndex
            else if (type == typeof(DateTime))
            {
                if (AreWeWriting)
                {
                    DateTime dat = Convert.ToDateTime(Convert.ChangeType(newData, type));
                    // ToBinary packs ticks and Kind into one Int64, which FromBinary unpacks when
                    // reading.
                    Int64 num = dat.ToBinary();
                    Data64(ref num);
                }
                else
                {
                    DateTime time = CommonTypes.DataTimes.GetMin;
                    Int64 num = 0;
                    Data64(ref num);
                    time = DateTime.FromBinary(num);
                    return (T)Convert.ChangeType(time, Type.GetTypeCode(typeof(T)));
                }
            }
            else if (type == typeof(TimeSpan))
            {
                if (AreWeWriting)
                {
                    long ticks = ((TimeSpan)Convert.ChangeType(newData, type)).Ticks;
                    Data64(ref ticks);
                }
                else
                {
                    long ticks = 0;
                    Data64(ref ticks);
                    TimeSpan ts = new TimeSpan(ticks);
                    // Returned through dynamic so the TimeSpan converts to T at run time.
                    return (dynamic)ts;
                }
            } // else if TimeSpan
            else
            {
                // Nothing is written or read for an unsupported type, and newData is returned.
                DebugAssertError.Assert0EventMessage(EventE.FileSaveRestoreEventEQ, IssueLevelE.ErrorInIssueLevel, "FileAccessEQ::T Data<T>(T newData), unsupported type for saving/reading");
            }

            return newData;
        } // Data<T>(T newData)
	

        /// <summary>
        /// Writing emits _marker and always returns true. Reading compares the stored UInt32 with
        /// _marker, asserts, and returns false on a mismatch.
        /// </summary>
        public bool Marker_Check(UInt32 _marker)
        {
            UInt32 marker = _marker; // copy

            DataU32(ref marker);

            DebugAssertError.Assert(_marker == marker);

            return _marker == marker;
        }

        /// <summary>
        /// Always returns true. In write mode it writes 0, since marker is reset first.
        /// </summary>
        public bool Marker_Next(out UInt32 marker)
        {
            marker = 0;
            DataU32(ref marker);
            return true;
        }
        /// <summary>
        /// Reads four bytes and seeks back so the next read sees the same marker. Any exception,
        /// such as end of stream, returns false. In write mode it writes 0 and seeks back, so the
        /// next write overwrites it.
        /// </summary>
        public bool Marker_Peak(out UInt32 _marker)
        {
            _marker = 0;
            try
            {
                long currentPos = CurrentLocation();
                DataU32(ref _marker);
                MoveToFileLocation(currentPos);
            }
            catch
            {
                return false;
            }

            return true;
        } // Marker_Peak

        public byte[] ReadBlockOfData(Int64 dataSize)
        {
            // dataSize is cast to Int32, and ReadBytes may return fewer bytes at end of stream.
            return Reader.ReadBytes((Int32)dataSize);
        }

        /// <summary>
        /// Raw bytes with no length prefix, so the reader must already know the size, as
        /// ReadBlockOfData requires. Exceptions, including one for a null array, are reported and
        /// yield false.
        /// </summary>
        public bool WrtieBlockOfData(byte[] data)
        {
            try
            {
                Writer.Write(data);
                return true;
            }
            catch (System.Exception e)
            {
                DebugAssertError.AssertException(IssueLevelE.ErrorInIssueLevel, e);
            }

            return false;
        } // WrtieBlockOfData

        public List<byte[]> UnloadedSettings
        {
            get { return mUnloadedSettings; }
            set {mUnloadedSettings = value;}
        } // UnloadedSettings

    }
    
}
