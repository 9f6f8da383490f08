using System;
using System.Collections.Generic;

namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// Text export of settings and comments.
    /// </summary>
    public interface ITxtAccessEQ
    {
        bool AreWeWriting { get; }
        CommonTypes.RecordIndex ExportTextSettings { get; }
        void NewLine();
        void TxtComment(string comment);
        void TxtCommentWithSpace(string comment);
        void DataPointWithSpace(double dValue);
    }

    /// <summary>
    /// The binary settings stream: each Data call writes the value when saving and reads it back
    /// when loading.
    /// </summary>
    public interface IFileAccessEQ : ITxtAccessEQ
    {
        bool AreWeReading { get; }
        List<byte[]> UnloadedSettings { get; }
        bool Errors();
        void SetError(string message);
        Int64 CurrentLocation();
        bool MoveToFileLocation(Int64 pos);
        Int64 OffSetMoveToFileLocation(Int64 pos);
        Int64 SaveSpaceForSizeOfObject64(ref Int64 num);
        long SaveSpaceForSizeOfObject32(ref Int32 num);
        void UpdateFileLocation(Int64 posLocation, Int32 value);
        Int64 FinalizeObject(Int64 diskPointLocation);
        T Data<T>(T newData);
        void Data16(ref Int16 num);
        void DataU16(ref UInt16 num);
        void Data64(ref Int64 num);
        void DataString(ref string stringData);
        string ReadDataString();
        Int16 Read16();
        int Read32();
        byte[] ReadBlockOfData(Int64 dataSize);
        bool WrtieBlockOfData(byte[] data);
    }

    public interface IFileManagementBase
    {
    }

    /// <summary>
    /// One field of a FileManagementBase block.
    /// </summary>
    public interface IDataSType
    {
        void FileAction(IFileAccessEQ file);
        bool Supported(int version);
    }
}
