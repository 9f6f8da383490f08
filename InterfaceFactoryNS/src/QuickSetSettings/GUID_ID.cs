/*
 * Keeps a registry of known identifiers, each a System.Guid with a description, naming settings
 * blocks, file markers and object classes. Each static MyGuid field is built with the
 * three-argument constructor, which appends it to the single list held by SingletonGL. The list
 * therefore fills in declaration order as this class's static fields are initialized. FindGuid
 * maps a raw Guid back to a registered entry, either directly or after stripping an object id that
 * ObjectFactoryBank.GetGuidId packed into the trailing four bytes.
 */
using System;
using System.Collections.Generic;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public class GUID_ID
    {
        /// <summary>
        /// Pairs a Guid with a description and an Index. The constructors set Index to -1; FindGuid
        /// later sets it to 0 for a direct match or to the unpacked object id for a bank copy.
        /// </summary>
        public class MyGuid
        {
            /// <summary>
            /// The registering constructor. System.Guid's string constructor throws FormatException
            /// on a malformed value. Adding itself to the given list makes the instance visible to
            /// FindGuid when that list is the SingletonGL one. The list accepts duplicates, and
            /// FindGuid returns the first match.
            /// </summary>
            public MyGuid(string guid, List<MyGuid> myGuidList, string description)
            {
                Guid = new System.Guid(guid);
                Description = description;
                myGuidList.Add(this);
                Index = -1; 
            }
            
            /// <summary>
            /// Copies Guid and Description but adds the copy to no list and resets Index to -1, so
            /// a copy can carry its own Index without touching the registered entry.
            /// </summary>
            public MyGuid(MyGuid myGuid)
            {
                Guid = myGuid.Guid;
                Description = myGuid.Description;
                Index = -1;
            }

            /// <summary>
            /// Wraps an existing Guid without registering it, so FindGuid will not find it unless
            /// an equal Guid was registered elsewhere.
            /// </summary>
            public MyGuid(System.Guid myGuid, string description = "No description given")
            {
                Guid = myGuid;
                Description = description;
                Index = -1;
            }
            
            public Guid Guid { get; private set; }
            public string Description { get; private set; } 
            
            /// <summary>
            /// Publicly settable because FindGuid writes it after lookup.
            /// </summary>
            public int Index { get; set; }
        }

        //========================================================================
        // Special value, which means the object id is not used
        //========================================================================        
        public const int ObjectValueNotUsed = -99;

        /// <summary>
        /// Tries an exact match over the registered list first, then a second pass that treats id
        /// as a registered Guid with an object id packed into it. Returns null if neither pass
        /// matches.
        /// </summary>
        static public MyGuid FindGuid(System.Guid id)
        {
            MyGuid myGuid = null;

            foreach (MyGuid guid in QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList())
            {
                if (guid.Guid.Equals(id))
                {
                    myGuid = guid;
                    // Writes 0 onto the registered, shared instance itself, so every other holder
                    // of that entry also sees Index 0 afterwards.
                    myGuid.Index = 0; //Our original ones, dont have an index
                    return myGuid;
                }
            }

            //===================================================
            // Possibly its a prexisting guid from a bank
            //===================================================
            foreach (MyGuid guid in QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList())
            {
                System.Guid guidOut;
                int objectIdOut;

                // Reads the last four bytes of id's byte array in reverse order as an Int32 and
                // zeroes them. Example on a little-endian host: Guid_DisplaySettings packed with
                // id 5 by GetGuidId ends in bytes 00 00 00 05. Unpacking gives objectIdOut 5 and a
                // guid equal to Guid_DisplaySettings. The call does not depend on the loop
                // variable, so every pass gets the same result.
                ObjectFactoryBank.GetOrigianlGuidAndId(id, out guidOut, out objectIdOut);

                // Every Guid registered here ends in zero bytes, so after stripping, those four
                // bytes held only the packed id.
                if (guid.Guid.Equals(guidOut))
                {
                    // A fresh copy is returned so the registered entry's Index stays as it was;
                    // the copy is not added to the list.
                    var copy = new MyGuid(guid); 
                    copy.Index = objectIdOut; 
                    return copy;
                }
            }

            // Reached only when neither loop matched, while myGuid is still null.
            return myGuid;
        }

        /// <summary>
        /// This is in version 1 of the code.
        /// Some classes have a single class associated with them, 
        /// they all have a separate memeber class, which overides this
        /// and all memeber classs, are in the bank.
        /// </summary>
        public static MyGuid NULL_Settings = new MyGuid("FAA490D3-7514-4773-0001-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "NULL Settings - when no setting is found");
        /// <summary>
        /// Each field like this runs at type initialization in textual order, so its position in
        /// the list follows its declaration position.
        /// </summary>
        public static MyGuid Guid_DisplaySettings = new MyGuid("FAA490D3-7514-4778-0001-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Display Settings");
        public static MyGuid Guid_StimulatorOutPutSettings = new MyGuid("56BB3319-A744-494C-0002-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Stimulator Output Settings");
        public static MyGuid Guid_GlobalVirtualChannelSettings = new MyGuid("AE39B712-EA5F-4955-0003-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Global Virtual Channel Settings");
        public static MyGuid Guid_GlobalScanSetting = new MyGuid("AE39B713-EA5F-4955-0003-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Global Scan Settings");
        public static MyGuid Guid_TriggerSettings = new MyGuid("56BB3319-A744-494D-0002-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Trigger sampling Settings");
        public static MyGuid Guid_ECorderInputChannelSettings = new MyGuid("87D66189-F8E1-4352-0005-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "ECorder Input Channel Settings");
        public static MyGuid Guid_C4DFrontEndKeySettings = new MyGuid("C883E206-EB66-4118-0004-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "C4D Frontend Settings");
        public static MyGuid Guid_PotentiostatEndKeySettings = new MyGuid("C883E206-EB66-4119-0009-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Potentiostat Frontend Settings");
        public static MyGuid Guid_UnUsed_Settings = new MyGuid("C883E206-EB67-4119-0009-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Place Holder GUID");
        public static MyGuid Guid_PodInputFrontEndsSettings = new MyGuid("6E9856E6-272C-43DD-0007-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Pod Frontends Settings");
        public static MyGuid Guid_ScopeSettings = new MyGuid("E96613BE-272C-43DD-0008-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Application settings");
        public static MyGuid Guid_MenuSettings = new MyGuid("E96613BE-272C-43DD-0009-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Menu Settings");
        public static MyGuid Guid_DataPadSettings = new MyGuid("FAA490D3-7514-4778-0010-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "DataPad Settings");
        public static MyGuid Guid_ZoomWindowSettings = new MyGuid("FAA490D3-7514-4779-0011-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Zoom Window Settings");
        public static MyGuid Guid_XYWindowSettings = new MyGuid("FAA490D3-7514-4779-0012-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "XY Window Settings");

        public static MyGuid Guid_StartOfSettings = new MyGuid("3B3477A1-C7B6-4C4E-9000-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Guid_StartOfSettings");
        public static MyGuid Guid_EndOfSettings = new MyGuid("3B3477A1-C7B6-4C4E-9999-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Guid_EndOfSettings");

        /// <summary>
        /// Used by ObjectFactoryBank as the start marker of its block in a settings file; when
        /// reading, a mismatch makes the bank's import return false before any entry is read.
        /// </summary>
        public static MyGuid Guid_StartOfObjectFactoryBank = new MyGuid("3B3477A1-C7B6-4C4E-9001-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Guid_StartOfObjectFactoryBank");
        /// <summary>
        /// The matching end marker, written or read after all of the bank's entries, including
        /// entries kept from earlier files whose Guid had no registered object.
        /// </summary>
        public static MyGuid Guid_EndOfObjectFactoryBank = new MyGuid("3B3477A1-C7B6-4C4E-9998-000000000000", QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Guid_EndOfObjectFactoryBank");

        //========================================================================
        // Block Settings in the order they need to be settle - note I don't think
        // you have to read them in this order, but its aways more efficient to do so
        //========================================================================
        public static MyGuid Guid_Block_Units = new MyGuid("50000000-0000-0001-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Channel units");

        public static MyGuid Guid_Block_CommentsSettings = new MyGuid("50000000-0000-0002-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Comment Settings");

        public static MyGuid Guid_Block_CommentsSettingsList = new MyGuid("50000000-0000-0002-0001-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Comments Settings Lists");

        /// <summary>
        /// Returned by ObjectFactoryBank.GUIDForClass as the bank's own class identifier.
        /// </summary>
        public static MyGuid Guid_Block_ObjectFactoryBank = new MyGuid("50000000-0000-0003-0000-000000000000",
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "ObjectFactoryBank");

        public static MyGuid Guid_Block_RecordingSettings = new MyGuid("50000000-0000-0004-0000-000000000000",
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Recording Settings");

        public static MyGuid Guid_Block_VirtualChannelData = new MyGuid("50000000-0000-0005-0000-000000000000",
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Virtual Channel Data");

        public static MyGuid Guid_Block_ScanIndex = new MyGuid("50000000-0000-0006-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "ScanIndex");

        public static MyGuid Guid_Block_DataBlockManager = new MyGuid("50000000-0000-0007-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Data Block Manager");

        public static MyGuid Guid_Block_Record = new MyGuid("50000000-0000-0008-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Record");

        public static MyGuid Guid_Block_DataBlock = new MyGuid("50000000-0000-0009-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Data Block");

        public static MyGuid Guid_Block_FrontEndSettings = new MyGuid("50000000-0000-0010-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "FrontEnd Settings");

        public static MyGuid Guid_Block_GlobalSettings = new MyGuid("50000000-0000-0011-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "GlobalSettings");

        public static MyGuid Guid_Block_ScanSettings = new MyGuid("50000000-0000-0012-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "ScanSettings");

        public static MyGuid Guid_Block_Experiment = new MyGuid("50000000-0000-0013-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Experiment");

        public static MyGuid Guid_Block_ExperimentNames = new MyGuid("50000000-0000-0014-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Experiment Names");

        public static MyGuid Guid_Block_Tester = new MyGuid("50000000-0000-0015-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "Tester - unit tests");

        public static MyGuid Guid_Master_Block_FileLayout = new MyGuid("60000000-0000-0001-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "This holds info like the number of channels");

        public static MyGuid Guid_Master_RawDataLayout = new MyGuid("60000000-0000-0002-0000-000000000000", 
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "RawDataLayout");


        public static MyGuid Guid_Block_16 = new MyGuid("50000000-0000-0016-0000-000000000000",
            QuickSetSettings.GUID_ID.SingletonGL.Instance.GuidList(), "");



        /// <summary>
        /// Holds the one list that the registering MyGuid constructor appends to and FindGuid
        /// scans. GUID_ID's static fields read Instance during GUID_ID's own initialization. That
        /// first runs this nested type's static constructor, so the list exists before the first
        /// MyGuid is added.
        /// </summary>
        public sealed class SingletonGL
        {
            private static readonly SingletonGL instance;
            private readonly List<MyGuid> myGuidList;
        // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static SingletonGL()
            {
                instance = new SingletonGL();
            }

            private SingletonGL()
            {
                myGuidList = new List<MyGuid>();
            }
            
            /// <summary>
            /// Returns the live list, not a copy: anything added through it, including by the
            /// registering constructor, is seen by every later FindGuid call.
            /// </summary>
            public List<MyGuid> GuidList()
            {
                return myGuidList;
            }

            public static SingletonGL Instance
            {
                get
                {
                    return instance;
                }
            }
        }
    }
}
