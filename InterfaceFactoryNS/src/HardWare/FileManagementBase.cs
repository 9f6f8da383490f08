/*
 * Saves and loads objects as self-describing blocks. Each block holds a 64-bit size, a 16-bit
 * version and the class GUID as a string, followed by the registered DataSType fields and any data
 * a subclass writes in ImportOrExportDataV2. Reading and writing share one code path, because the
 * file calls take ref arguments that are either written or filled. ImportOrExportDataWithVersion
 * starts a block in StartFileOperation, which stores the file in mFileAccessEQ, and finishes it in
 * EndFileOperation.
 */
using System;
using System.Collections.Generic;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using SolmeZa;

namespace InterfaceFactoryNS.HardWare
{
    public abstract class FileManagementBase : IFileManagementBase 
    {
        public virtual MyGuid GUIDForSavingClass()
        {
            return (GUIDForClass());
        }

        public abstract MyGuid GUIDForClass();

        public const uint START_OF_DATA_BLOCK = 0xBADDCAFE;

        public const uint D15EA5E = 0x0D15EA5E;
        public const uint ENDOFFILE = 0xCAFED00D;
        public const ushort DefaultVersion = 1;

        /// <summary>
        /// SupportedVersions by default accepts only a block whose version equals this value.
        /// </summary>
        public virtual ushort Version
        {
            get { return DefaultVersion; }
        }

        /// <summary>
        /// SaveDataTypes walks this list in order, so the list order fixes the field layout in the
        /// file.
        /// </summary>
        public List<IDataSType> MyDataSType
        {
            get
            { return myDataSType; }
            private set
            { myDataSType = value; }
        }

        List<IDataSType> myDataSType = new List<IDataSType>();
        long mSavedDiskLocation = -1;

        protected virtual bool ImportOrExportDataV2(IFileAccessEQ file)
        {
            return true;
        }

        protected virtual bool ImportOrExportTextV2(ITxtAccessEQ file)
        {
            return true;
        }

        /// <summary>
        /// Returns 10 bytes: the 64-bit size slot plus the 16-bit version that precede the GUID
        /// string.
        /// </summary>
        protected long StartFileOperationSize()
        {
            return sizeof(long) + sizeof(ushort);
        }

        protected virtual bool SupportedVersions(int blockVersion)
        {
            return (blockVersion == this.Version);
        }

        /// <summary>
        /// Holds the file set by StartFileOperation. Before any block starts it is null, and
        /// WriteSpaceSaverInt32, UpdateFileLocation and a failing CheckValuesAreVaild then throw
        /// NullReferenceException.
        /// </summary>
        IFileAccessEQ mFileAccessEQ;
        ushort mBlockVersion = 0;


        /// <summary>
        /// On write, this writes the version and this class's GUID. On read, it fills blockSize,
        /// mBlockVersion and name from the file and checks them. A mismatch does not stop the
        /// reads; it sets the file error, which makes the method return false.
        /// </summary>
        private bool StartFileOperation(IFileAccessEQ fileA, ref long blockSize)
        {
            if (fileA == null || fileA.Errors())
            {
                blockSize = -1;
                return false;
            }
            mFileAccessEQ = fileA;
            mSavedDiskLocation = mFileAccessEQ.SaveSpaceForSizeOfObject64(ref blockSize);
            mBlockVersion = Version;
            mFileAccessEQ.DataU16(ref mBlockVersion);
            CheckValuesAreVaild(this.SupportedVersions(mBlockVersion), this.GetType().Name);
            
            string name =   GUIDForSavingClass().Guid.ToString();
            mFileAccessEQ.DataString(ref name);
            CheckValuesAreVaild((name.Equals(GUIDForSavingClass().Guid.ToString())), "Bad class id");   
            return (!mFileAccessEQ.Errors());
        }

        /// <summary>
        /// A field whose Supported returns false for the block's version is skipped.
        /// </summary>
        private void SaveDataTypes(IFileAccessEQ file, int fileLoadingVersion = -1)
        {
            if (MyDataSType != null)
            {

                if (MyDataSType.Count > 0)
                {
                    foreach (IDataSType field in MyDataSType)
                    {
                        if (field.Supported(fileLoadingVersion))
                        {
                            field.FileAction(file);
                        }
                    }
                }
            }
        }

        //if false no good block of data
        public static bool PeakAtFile(IFileAccessEQ file, out long size, out ushort blockVersion, out string guid)
        {
            size = -1;
            blockVersion = 0;
            guid = "";
            if (file == null || file.Errors() || file.AreWeWriting)
                return false;
            // Restores the start position after reading the header, so the block is left unread.
            // True only means the reads ran; the caller still has to check size, version and guid.
            long currentLoc = file.CurrentLocation();
            file.Data64(ref size);
            file.DataU16(ref blockVersion);
            file.DataString(ref guid);
            file.MoveToFileLocation(currentLoc);

            return true;
        }

        //if true save import was sucessful.
        public bool ImportOrExportDataWithVersion(IFileAccessEQ file)
        {
            long startSize = -1;
            // This is the position of the size slot, and the stored size counts from here.
            long currentLocation = file.CurrentLocation();
            if (StartFileOperation(file, ref startSize) == false)
                return false;
            SaveDataTypes(file, mBlockVersion);
            bool good = ImportOrExportDataV2(file);
            long endLocation = file.CurrentLocation();
            // Example: a block at 100 with stored size 40 must end at 140. If it ends elsewhere, a
            // fatal message is logged and the stream jumps to 140 so the following blocks line up,
            // while the result stays true.
            if (file.AreWeReading && good && endLocation != currentLocation + startSize)
            {
                DebugAssertError.Assert0EventMessage(SolmeZa.EventE.UserDeleted, IssueLevelE.Fatal, "Error loading file " + this.GetType().Name);
                file.MoveToFileLocation(currentLocation + startSize);
            }
            else if (file.AreWeReading && good == false && startSize > 0)
            {
                // A failed read with a known size also jumps to the block end.
                DebugAssertError.Assert0EventMessage(SolmeZa.EventE.UserDeleted, IssueLevelE.Error, "Failed to import file,ImportOrExportDataWithVersion");
                file.MoveToFileLocation(currentLocation + startSize);
            }
            EndFileOperation();
            return good;
        }

        public virtual bool ImportOrExportTextWithVersion(ITxtAccessEQ file)
        {
            return ImportOrExportTextV2(file);
        }

        /// <summary>
        /// Returns -1 with an assert if no block was started. Otherwise it passes the size-slot
        /// location saved in StartFileOperation to FinalizeObject.
        /// </summary>
        private long EndFileOperation()
        {
            if (mFileAccessEQ == null)
            {
                DebugAssertError.Assert0EventMessage(SolmeZa.EventE.UserDeleted, IssueLevelE.Error, "FileManagementBase::EndFileOperation: mFileAccessEQ == null");  

                return -1;
            }
            return (mFileAccessEQ.FinalizeObject(mSavedDiskLocation));
        }

        /// <summary>
        /// Logs the message and sets the error flag on the current file instead of throwing, so a
        /// failing check lets the caller keep going.
        /// </summary>
        public void CheckValuesAreVaild(bool worked, string message)
        {
            if (false == worked)
            {
                DebugAssertError.Assert0EventMessage(SolmeZa.EventE.UserDeleted, IssueLevelE.Error, "FileManagementBase::CheckValuesAreVaild: " + message);
                mFileAccessEQ.SetError("FileManagementBase::CheckValuesAreVaild: " + message);
            }
        }

        public long WriteSpaceSaverInt32()
        {
            int someInt32 = 0;
            return (mFileAccessEQ.SaveSpaceForSizeOfObject32(ref someInt32));
        }

        public void UpdateFileLocation(long posLocation, int value)
        {
            mFileAccessEQ.UpdateFileLocation(posLocation, value);
        }

        /// <summary>
        /// Reads the stored size, then on read rewinds and returns the whole block, header
        /// included, as raw bytes, and leaves the stream positioned after the block. On write
        /// the stream stays after the size slot, which holds -1.
        /// </summary>
        public byte[] SkipSettings(IFileAccessEQ file)
        {
            byte[] buff = null;
            long currentLocation = file.CurrentLocation();
            long size = 0;
            file.SaveSpaceForSizeOfObject64(ref size);
            long movePastSettings = currentLocation + size;
            if (file.AreWeReading)
            {
                file.MoveToFileLocation(currentLocation);
                buff = file.ReadBlockOfData(size);
                file.MoveToFileLocation(movePastSettings);
            }
            return buff;
        }

        /// <summary>
        /// Skips the 10 header bytes, reads the GUID string and rewinds. new Guid throws
        /// FormatException on a malformed string, and in that case the stream is left past the
        /// string.
        /// </summary>
        public Guid PeekAtGuid(IFileAccessEQ file)
        {
            long startLoc = file.CurrentLocation();
            long signatureSizeData = StartFileOperationSize();
            file.OffSetMoveToFileLocation(signatureSizeData);
            string name = file.ReadDataString();
            Guid saveGuid = new Guid(name);
            bool worked = file.MoveToFileLocation(startLoc);
            SolmeZa.DebugAssertError.AssertAndLog(worked, "Error in PeekAtGuid");  
            return saveGuid;
        }

    }
}
