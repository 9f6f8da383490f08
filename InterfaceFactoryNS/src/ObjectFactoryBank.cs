using System;
using System.Linq;
using System.Collections.Generic;

using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;

using SolmeZa;

namespace InterfaceFactoryNS
{
    /// <summary>
    /// Caches one settings object per class Guid and instance number, and saves and loads the whole
    /// cache as one file block.
    /// </summary>
    public class ObjectFactoryBank : FileManagementBase
    {
        static readonly Dictionary<Guid, IQuickSetBaseInterface> _dict = new Dictionary<Guid, IQuickSetBaseInterface>();

        //=================================================================================
        // Singleton.
        //=================================================================================
        static readonly ObjectFactoryBank instance = new ObjectFactoryBank();

        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_Block_ObjectFactoryBank;
        }

        public int Count //should really look at the guid as well - but no need at this point
        {
            get { return _dict.Count; }
        }
        public Dictionary<Guid, IQuickSetBaseInterface> GetDictionary
        {
            get { return _dict; }
        }
        
        ////Singleton
        public static ObjectFactoryBank Instance
        {
            get
            {
                return instance;
            }
        }

        //=================================================================================
        // Sometimes its usefull to key off a GUID and id, so we had a method to move the 
        // id into the guid structure - could have implemented the key better.
        //=================================================================================
        public static Guid GetGuidId(Guid guid, int objectID)
        {
            if (objectID != QuickSetSettings.GUID_ID.ObjectValueNotUsed)
            {
                byte[] bytes = guid.ToByteArray();
                int len = bytes.Length;

                byte[] idAsBytes = BitConverter.GetBytes(objectID);

                DebugAssertError.Assert(idAsBytes.Length == 4, "Assert()");
                for (int i = 0; i < idAsBytes.Length; i++)
                {
                    // Adding instead of assigning means the split below only recovers the id when
                    // those bytes were zero to begin with.
                    bytes[len - idAsBytes.Length + i] += idAsBytes[idAsBytes.Length - 1 - i];
                }

                guid = new Guid(bytes);
            }
            return guid;
        }

        /// <summary>
        /// Inverse of GetGuidId: reads the last four bytes as the id and zeroes them to give the
        /// base Guid.
        /// </summary>
        public static void GetOrigianlGuidAndId(Guid guid, out Guid guidOut, out int objectID)
        {
            objectID = 0;
          
            byte[] bytes = guid.ToByteArray();
            int len = bytes.Length;

            // Used only for its length of four, which gives a buffer of the right size.
            byte[] idAsBytes = BitConverter.GetBytes(objectID);
  
            DebugAssertError.Assert(idAsBytes.Length == 4, "Assert()");
            for (int i = 0; i < idAsBytes.Length; i++)
            {
                idAsBytes[idAsBytes.Length - 1 - i] = bytes[len - idAsBytes.Length + i];
                bytes[len - idAsBytes.Length + i] = 0;
                
            }

            guidOut = new Guid(bytes);
            objectID = BitConverter.ToInt32(idAsBytes,0);           
        }

        /// <summary>
        /// Find the pointer to the device if the GetGuidId is already defined so we dont chnage the ID value,
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IQuickSetBaseInterface GetInstance(QuickSetSettings.GUID_ID.MyGuid classID, int id)
        {
            Guid guid = GetGuidId(classID.Guid, id);

            if (_dict.ContainsKey(guid))
            {
                return _dict[guid];
            }

            return null;
        }


        /// <summary>
        /// Creats a specific guid.
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="id"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static IQuickSetBaseInterface CreateInstance(QuickSetSettings.GUID_ID.MyGuid classID, int id, params object[] arg)
        {
            Guid guid = GetGuidId(classID.Guid, id);

            if (_dict.ContainsKey(guid))
            {
                return _dict[guid];
            }
            else
            {
                //ok need to create one
                IQuickSetBaseInterface item = Factory.Create(classID, (arg.Count() > 0) ? arg : null);
                if (item != null)
                {
                    _dict[guid] = item;
                }
                else
                {
                    foreach (KeyValuePair<Guid, IQuickSetBaseInterface> ks in _dict)
                    {
                        DebugAssertError.LogEvent(EventE.CsContextLibrary, IssueLevelE.Alert, "IQuickSetBaseInterface::CreateInstance key:" + ks.Key.ToString());
                    }
                    DebugAssertError.Assert0EventMessage(EventE.CsRalvivoBaseSettings, IssueLevelE.Alert, "No type registered for this id:" + guid.ToString());
                    return null;
                }

                return _dict[guid];
            }
        }


        /// <summary>
        /// Loadclass does nothing - it was used to try and work on the id of the Guid
        /// </summary>
        /// <param name="loadClass"></param>
        /// <param name="classID"></param>
        /// <param name="id"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static IQuickSetBaseInterface CreateInstance(bool loadClass, QuickSetSettings.GUID_ID.MyGuid classID, int id, params object[] arg)
        {
            return CreateInstance(classID, id, arg);
        }

        public override UInt16 Version
        {
            get
            {
                return 1; //only one version of the bank atm
            }
        }

        /// <summary>
        /// Resets each cached object in place; the objects stay in the cache.
        /// </summary>
        public void ResetSettings()
        {
            foreach (KeyValuePair<Guid, IQuickSetBaseInterface> ks in _dict)
            {
                //HREE WE SET THE SETTINGS BACK TO THE DEFUALT
                //THIS WILL REMOVE A SETTINGS SO IF THE OBJECT IS PASSED ALONG A 
                //REFERNCE CHAIN IT WILL BE BROKEN,
                ks.Value.ResetSettings();
            }
        }

        //======================================
        // implemented for IFileManagementBase
        // 
        // read and write settings and data to a file
        //======================================
        protected override bool ImportOrExportDataV2(IFileAccessEQ fileAccess)
        {
            // Block layout is: start marker string, object count, each object's block,
            // unrecognised blocks, end marker string.
            bool retVal = true;
            //---------------------------------------------
            // Block identifier can be useful for being able to skip of future settings
            //---------------------------------------------            
            string tempGuidString = QuickSetSettings.GUID_ID.Guid_StartOfObjectFactoryBank.ToString();
            fileAccess.DataString(ref tempGuidString);

            retVal = tempGuidString.Equals(QuickSetSettings.GUID_ID.Guid_StartOfObjectFactoryBank.ToString());
            if (retVal == false)
            {
                return false;
            }


            //---------------------------------------------
            // Write to a file - how many items have we. Note how we have to update how many
            // objects we really have got. No support for constant size file streams
            //---------------------------------------------                       
            Int64 indexCount = -1;
            int count = 0;
            if (fileAccess.AreWeWriting)
            {
                // The final count is not known yet, so a placeholder is written and patched at
                // indexCount once the blocks are written.
                indexCount = WriteSpaceSaverInt32();

                //write those loaded
                foreach (KeyValuePair<Guid, IQuickSetBaseInterface> ks in _dict)
                {
                    // For each object save it, the wrapping of the guid and the size of the block
                    // KEY we must exit the size of the entire block for this to work so the IF block
                    // in IQuickSetBaseInterface::ExportObjectContents works.
                    bool isok = ks.Value.ImportOrExportDataWithVersion(fileAccess);
                    if (isok == true)
                    {
                        count++;
                    }

                    // Objects that fail to save are not counted, so the count patched in below
                    // covers only the blocks that were written.
                    DebugAssertError.AssertAndLog(isok, "Failed to save for " + ks.Key.ToString());
                }

                //write those NOT loaded - KEY - we have to support this for future add ons.
                //keep a lookup of all the guids of settings NOT IMPLEMENTED
                //they have to remain in the file format.
                int size = fileAccess.UnloadedSettings == null ? 0 : fileAccess.UnloadedSettings.Count;
                for (int i = 0; i < size; i++)
                {
                    fileAccess.WrtieBlockOfData(fileAccess.UnloadedSettings[i]);
                }

                // The stored count includes the passed-through blocks, because a reader sees them
                // as ordinary entries.
                fileAccess.UpdateFileLocation(indexCount, count + size);
            }
            else
            {
                //Load the ones we know about
                count = fileAccess.Read32();
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Only peeks at the next Guid, so the matching object or SkipSettings can
                        // still read the whole block.
                        Guid seekGuid = PeekAtGuid(fileAccess);

                        //check that we have the matching guid, if exists then use settings
                        bool foundMatch = false;
                        foreach (KeyValuePair<Guid, IQuickSetBaseInterface> ks in _dict)
                        {
                            if (seekGuid == ks.Key)
                            {
                                ks.Value.ImportOrExportDataWithVersion(fileAccess);
                                foundMatch = true;
                                break;
                            }
                        }

                        if (foundMatch == false)
                        {
                            //save for later
                            fileAccess.UnloadedSettings.Add(SkipSettings(fileAccess));
                        }
                    }
                }
            }
        
            //---------------------------------------------
            // Block identifier can be useful for being able to skip of future settings
            //---------------------------------------------
            string tempGuid = QuickSetSettings.GUID_ID.Guid_EndOfObjectFactoryBank.ToString();
            fileAccess.DataString(ref tempGuid);

            retVal = tempGuid.Equals(QuickSetSettings.GUID_ID.Guid_EndOfObjectFactoryBank.ToString());

            return true;
        }
    }
}
