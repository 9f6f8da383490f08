using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.QuickSetSettings;
using HardWareSettings;
using SolmeZa;

namespace cylaRia.Services.InputServices
{
    /// <summary>
    /// Settings of a plain recorder input, one per channel, with the keys every channel has. A
    /// CDiffAmp binds them to its input until a front end is attached.
    /// </summary>
    internal class ECorderInputChannelSettings : HardWareChannelBaseSettings, LoadMyConstructor
    {
        /// <summary>
        /// Registers a prototype (id -99) that CreateInstance makes the real instances from.
        /// </summary>
        static ECorderInputChannelSettings()
        {
            InterfaceFactoryNS.Factory.Register(new ECorderInputChannelSettings(-99));
        }

        /// <summary>
        /// Touches the type, so its static constructor registers it.
        /// </summary>
        public static void Load()
        {
        }

        public ECorderInputChannelSettings(int id) : base(id)
        {
        }

        public sealed override GUID_ID.MyGuid GUIDForClass()
        {
            return GUIDForClassWithChannel(GUID_ID.Guid_ECorderInputChannelSettings);
        }

        public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
        {
            DebugAssertError.Assert(args.Length >= 1, "Assert()");
            return new ECorderInputChannelSettings(((HardwareClientChannelIndex)args[0]).Value);
        }
    }
}
