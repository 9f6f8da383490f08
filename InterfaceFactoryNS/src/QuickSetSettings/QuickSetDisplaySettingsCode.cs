/*
 * Binds the generic quick-set code to the display-settings key type, so display codes are built
 * from a key, an optional value and flags.
 */
using SolmeZa;
using static InterfaceFactoryNS.CommonTypes.DataTimes;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public class QuickSetDisplaySettingsCode : QuickSetCode<QuickSetDisplaySettingsKey>
    {
        public QuickSetDisplaySettingsCode(QuickSetDisplaySettingsKey command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        { }
    }
}
