using System;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS.QuickSetSettings
{
    /// <summary>
    /// One keyed setting of a settings group (implemented by DataMType).
    /// </summary>
    public interface IDataMType
    {
        void Reset();
        bool DataKeyMatch(short cKey);
        bool DirtySettings();
        void ClearDirtyFlag();
        void PerformAction(QuickSetModeE mode, object quicSet);
        bool SaveData(IFileAccessEQ fileAccess);
        void LoadData(IFileAccessEQ fileAccess);
        bool GetBoolean();
        byte GetByte();
        short GetInt16();
        ushort GetUInt16();
        int GetInt32();
        uint GetUInt32();
        ulong GetUInt64();
        int GetEnum();
        float GetFloat32();
        double GetDouble64();
        GainValue GetGain();
        ECorderSpeed GetESpeed();
        RecordIndex GetRecordIndex();
        object GetType(Type type);
    }

    public interface GlobalScanSettingI
    {
        GlobalScanSettingCode GetParameters(QuickSetGlobalScanSettingKey command, bool ignoringFailure = false);
        void SetParameters(QuickSetGlobalScanSettingKey command, object item, QuickFlags flag = QuickFlags.kQuickNotSetOptionFlag);
    }

    public interface IDisplaySettings
    {
    }

    public interface IMenuSettings
    {
    }

    /// <summary>
    /// The open document, told when a hardware channel's units change.
    /// </summary>
    public interface DocumentQuickSetI
    {
        void SetUnitsForHardWareChannel(HardwareClientChannelIndex hChan, IHardwareUnits units);
    }

    /// <summary>
    /// Splits a stimulator range into the front-end and recorder gains; false when it cannot.
    /// </summary>
    public delegate bool GetGainsDelegate(GainValue stim, out GainValue frontEnd, out byte backEnd, GainWanted wanted);
}
