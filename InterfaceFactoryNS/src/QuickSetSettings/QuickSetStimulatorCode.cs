/*
 * Defines a QuickSetCode subtype for stimulator commands that passes command, value and flags to
 * the base unchanged.
 */
namespace InterfaceFactoryNS.QuickSetSettings
{
    public class QuickSetStimulatorCode<KEY> : QuickSetCode<KEY>
    {
        public QuickSetStimulatorCode(KEY command, object value = null, 
            QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
        }
    }
   
}
