/*
 * Binds QuickSetCode to global scan setting keys; value defaults to null and flags to
 * kQuickNotSetOptionFlag.
 */
using InterfaceFactoryNS.CommonTypes;
using SolmeZa;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public class GlobalScanSettingCode : QuickSetCode<QuickSetGlobalScanSettingKey>
    {
        public GlobalScanSettingCode(QuickSetGlobalScanSettingKey command, object value = null,
                QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag) : base(command, value, flags)
        {
        }
    }
}
