/*
 * Base class for quick-set settings objects. It holds the IDataMType settings list and an object
 * value, and one routine both writes the list to a file and reads it back. A stored object is a
 * class header string, a start-of-settings marker, a count followed by key-tagged settings, and an
 * end-of-settings marker. Each marker is passed through DataString and compared with the expected
 * text, so a read that meets different text stops and returns false.
 */
using System;
using System.Collections.Generic;
using SolmeZa;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public interface IQuickSetBaseInterface
    {
        IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args);
        GUID_ID.MyGuid GUIDForClass();
        void ResetSettings();
        bool ImportOrExportDataWithVersion(IFileAccessEQ file);
    }
    public abstract class QuickSetObjectClass : FileManagementBase, IQuickSetBaseInterface
    {
        /// <summary>
        /// Marker for objects that have no object value; it is passed to
        /// ObjectFactoryBank.GetGuidId like any other value.
        /// </summary>
        public const int ObjectValueNotUsed = -99;

        /// <summary>
        /// Filled by subclass constructors. FindParameters and the file reader search it by key,
        /// and its order is the order in which settings are written.
        /// </summary>
        protected List<IDataMType> mSettingsList;

        /// <summary>
        /// The initializer is always overwritten, because the only constructor assigns objectValue.
        /// </summary>
        protected readonly int mObjectValue = ObjectValueNotUsed;

        protected QuickSetObjectClass(int objectValue)
        {
            mObjectValue = objectValue;
            mSettingsList = new List<IDataMType>();
        }
        public abstract IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args);

        public int GetObjectProperty_ForClass()
        {
            return mObjectValue;
        }

        public List<IDataMType> SettingsList { get { return mSettingsList; } }


        public void ResetSettings()
        {
            foreach( var setting in mSettingsList )
            {
                setting.Reset();
            }
        }


        public abstract List<KeyValuePair<string, string>> GetAllSettingsForDebugging();

        protected bool ReadWriteSettings(IFileAccessEQ fileAccess, ref int counter, ref long posLocation )
        {
            // (the spaceSaver) long location is filled in by all the Write operations.
            if (fileAccess.AreWeWriting)
            {
                // Reserves a slot for the count through WriteSpaceSaverInt32 and keeps its
                // position. counter includes only settings whose SaveData returned true.
                posLocation = WriteSpaceSaverInt32();
                foreach (IDataMType data in mSettingsList)
                {
                    if (data.SaveData(fileAccess))
                        counter++;
                }
            }
            else // reading
            {
                // The count read here bounds the loop. Each entry starts with a 16-bit key that
                // picks the setting, which then loads its own data.
                counter = fileAccess.Read32();
                {
                    for (int i = 0; i < counter; i++)
                    {
                        short key = fileAccess.Read16();

                        bool loaded = false;

                        foreach (var data in mSettingsList)
                        {
                            if (data.DataKeyMatch(key))
                            {
                                data.LoadData(fileAccess);
                                loaded = true;
                                break;
                            }
                        }

                        // An unknown key ends the read with false, and the remaining entries stay
                        // unread.
                        if (!loaded)
                        {
                            DebugAssertError.Assert0EventMessage(EventE.kInternalCodeBreak,
                                                                IssueLevelE.kError,
                                                                string.Format("Failed to find key {0} for object {1}", key, GUIDForClass().ToString()) );
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        protected override bool ImportOrExportDataV2(IFileAccessEQ fileAccess)
        {
            bool worked = true;

            var id = ObjectFactoryBank.GetGuidId(GUIDForClass().Guid, mObjectValue);
            
            String startOfClassString = id.ToString();
            fileAccess.DataString(ref startOfClassString);

            worked = startOfClassString.Equals(id.ToString());
            if (worked == false)
            {
                return false;
            }

            String guid_IDString = GUID_ID.Guid_StartOfSettings.Guid.ToString();
            fileAccess.DataString(ref guid_IDString);

            worked = guid_IDString.Equals(GUID_ID.Guid_StartOfSettings.Guid.ToString());
            if (worked == false)
            {
                return false;
            }

            long posLocation = -1;
            // (the spaceSaver) long location is filled in by all the Write operations.
            int counter = 0;
            // After a read, posLocation is still -1 and counter holds the count read from the
            // file. After a write they hold the reserved slot and the number of settings saved.
            // Both are passed to UpdateFileLocation in either case.
            worked = ReadWriteSettings(fileAccess, ref counter, ref posLocation);
            if (worked == true)
            {
                fileAccess.UpdateFileLocation(posLocation, counter);

                String endOfClassString = GUID_ID.Guid_EndOfSettings.Guid.ToString();
                fileAccess.DataString(ref endOfClassString);

                worked = endOfClassString.Equals(GUID_ID.Guid_EndOfSettings.Guid.ToString());
            }
            return worked;
        }

    }
}
