/*
 * Holds a pod's input-control options: a 16-bit setup word read from the pod ROM, which decides
 * which options the pod offers, and a packed set of on/off states for AC coupling, invert, mains
 * filtering and anti-aliasing. LoadDefaults or QuickSet sets those states, and
 * InitializationObject pushes them to the pod interface along with the differential mode taken
 * from the setup word. AddUi adds one checkbox for each offered option. Each checkbox handler
 * updates the matching state bit and sends it to the pod straight away, so the stored states and
 * the hardware stay in step.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using cylaRia.Device.Pods.PodControlsNS.UICode;
using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Device.Pods.PodControlsNS.Code {
    internal class Controls : BaseInput {
        /// <summary>
        /// Bit masks tested against the byte-swapped setup word. KShowDiffControlsFlag, KShowOffset
        /// and the generic CheckFlag are not used.
        /// </summary>
        private const ushort KShowDiffControlsFlag = 0x100;
        private const ushort KDoesSoftMains = 0x200;
        private const ushort KDiffOutput = 0x400;
        private const ushort KShowSingleSided = 0x800;
        private const ushort KShowInvert = 0x1000;
        private const ushort KShowOffset = 0x2000;
        private const ushort KMustAcCouple = 0x4000;
        private const ushort KMayAcCouple = 0x8000;
        private const byte AcFlag = 1;
        private const byte InvertFlag = 2;
        private const byte MainsFlag = 3;
        private const byte AntiAliasFlag = 4;
        private readonly ushort _mControls;
        private int _checkBoxStates;

        public Controls(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
            : base(podControlsI, PodConstants.PodChunkType.KInputSetupData, length) {
            // The setup word is read once here and never changes, so which options are offered is
            // fixed for the life of the object.
            _mControls = Get2SwappedBytes(data.Get2Bytes());
        }

        private bool CheckFlag(ushort flag) {
            return ((flag & _mControls) != 0);
        }

        private bool SupportAcCouple() {
            return ((_mControls & KMayAcCouple) != 0);
        }

        private bool MustAcCouple() {
            return ((_mControls & KMustAcCouple) != 0);
        }

        private bool ShowInvert() {
            // The test is inverted compared with the other flag tests: the Invert checkbox is
            // offered only when the KShowInvert bit is clear.
            return ((_mControls & KShowInvert) == 0);
        }

        private bool ShowSingleSided() {
            return ((_mControls & KShowSingleSided) != 0);
        }

        private bool DiffOutput() {
            return ((_mControls & KDiffOutput) != 0);
        }

        private bool DoesSoftMains() {
            return ((_mControls & KDoesSoftMains) != 0);
        }

        /// <summary>
        /// The index is a bit position in _checkBoxStates. The flag constants run from 1 to 4, so
        /// bit 0 is never used. For example, AC coupling and mains on gives bits 1 and 3, which is
        /// 0b1010 = 10.
        /// </summary>
        private bool GetBit(int index) {
            return ((_checkBoxStates & (1 << index)) != 0);
        }

        private void SetBit(int index, bool state) {
            if (state) {
                _checkBoxStates |= 1 << index;
            }
            else {
                _checkBoxStates &= ~(1 << index);
            }
        }

        private bool AaCoupleOnState {
            get {
                return GetBit(AcFlag);
            }
            set {
                SetBit(AcFlag, value);
            }
        }

        private bool InvertState {
            get {
                return GetBit(InvertFlag);
            }
            set {
                SetBit(InvertFlag, value);
            }
        }

        private bool MainsState {
            get {
                return GetBit(MainsFlag);
            }
            set {
                SetBit(MainsFlag, value);
            }
        }

        private bool AntiAliasState {
            get {
                return GetBit(AntiAliasFlag);
            }
            set {
                SetBit(AntiAliasFlag, value);
            }
        }

        public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save) {
            if (save) {
                // Saving builds a new quick-set code that holds all four option bits as one int,
                // and that new code is what gets returned.
                qCode = new IsoPodQuickSetCode(MPodChunkType, _checkBoxStates, QuickFlags.kQuickNotSetOptionFlag);
            } else {
                // Loading replaces every state bit at once with the stored int, and nothing is
                // sent to the pod here.
                _checkBoxStates = qCode.GetInt32();
            }
            return qCode;
        }

        public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings) {
            // AC coupling starts on only for pods whose setup word says they must AC couple. Every
            // other option starts off, and both parameters are ignored.
            AaCoupleOnState = MustAcCouple();
            InvertState = false;
            MainsState = false;
            AntiAliasState = false;
        }

        public override void InitializationObject(PodDetails settings, int parentSelection) {
            TestData.ConsoleMessage("SetDifferentialMode:" + DiffOutput());
            // Differential mode comes straight from the ROM setup word and has no checkbox or
            // stored state, unlike the four options that follow.
            MPodControlsI.SetDifferentialMode(DiffOutput());
            TestData.ConsoleMessage("SetACCouple:" + AaCoupleOnState);
            MPodControlsI.SetAcCouple(AaCoupleOnState);
            TestData.ConsoleMessage("SetInvert:" + InvertState);
            MPodControlsI.SetInvert(InvertState);
            TestData.ConsoleMessage("MainsOn:" + MainsState);
            MPodControlsI.SetMains(MainsState);
            TestData.ConsoleMessage("AntiAliasState:" + AntiAliasState);
            MPodControlsI.SetAnti_Alias(AntiAliasState);
        }

        public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog) {
            PodDetails settings = isoPodDataLoaderParentClass.PodDetailSetting;
            // Each checkbox opens in whatever state LoadDefaults or QuickSet last left in
            // _checkBoxStates.
            if (ShowInvert()) {
                var temp = new ControlSettingInfo("Invert", EventTriggeredInvert) {
                    DefaultValue = InvertState ? 1 : 0
                };
                uiDialog.AddControl(PodControls.UiTypes.CheckBox, PodControls.AddLocation.Bottom, temp);
            }
            // These two settings are written to the shared PodDetails every time, whatever
            // checkboxes are added.
            settings.SingleSidedGraphSetting = ShowSingleSided();
            settings.DefaultDifferentalControls = DiffOutput();
            if (DoesSoftMains()) {
                var temp = new ControlSettingInfo("Mains filter", EventTriggeredMains) {
                    DefaultValue = MainsState ? 1 : 0
                };
                uiDialog.AddControl(PodControls.UiTypes.CheckBox, PodControls.AddLocation.Bottom, temp);
            }
            // AC coupling needs support from both the pod and the recorder. When the pod must AC
            // couple, the box is still shown but disabled, so it stays at the forced-on default.
            if (SupportAcCouple() && settings.EcorderSupportAcCoupled) {
                var temp = new ControlSettingInfo("ACCouple", EventTriggeredAcCouple) {
                    DefaultValue = AaCoupleOnState ? 1 : 0,
                    ControlEnabled = !MustAcCouple()
                };
                uiDialog.AddControl(PodControls.UiTypes.CheckBox, PodControls.AddLocation.Bottom, temp);
            }
            // Anti-aliasing depends only on the recorder's capability, not on any bit in the pod's
            // setup word.
            if (settings.EcorderSupportAntiAlias) {
                var temp = new ControlSettingInfo("Anti_Alias", EventTriggeredAnti_Alias) {
                    DefaultValue = AntiAliasState ? 1 : 0
                };
                uiDialog.AddControl(PodControls.UiTypes.CheckBox, PodControls.AddLocation.Bottom, temp);
            }
        }

        private void EventTriggeredInvert(object sender, System.EventArgs e) {
            // Senders that are not CheckBox controls are ignored and leave both the state and the
            // pod unchanged.
            var checkState = sender as CheckBox;
            if (checkState == null) {
                return;
            }
            TestData.ConsoleMessage("Invert " + checkState.Checked);
            InvertState = checkState.Checked;
            MPodControlsI.SetInvert(InvertState);
        }

        private void EventTriggeredMains(object sender, System.EventArgs e) {
            var checkState = sender as CheckBox;
            if (checkState == null) {
                return;
            }
            TestData.ConsoleMessage("Mains " + checkState.Checked);
            MainsState = checkState.Checked;
            MPodControlsI.SetMains(MainsState);
        }

        private void EventTriggeredAcCouple(object sender, System.EventArgs e) {
            var checkState = sender as CheckBox;
            if (checkState == null) {
                return;
            }
            TestData.ConsoleMessage("AC Couple " + checkState.Checked);
            AaCoupleOnState = checkState.Checked;
            MPodControlsI.SetAcCouple(AaCoupleOnState);
        }

        private void EventTriggeredAnti_Alias(object sender, System.EventArgs e) {
            var checkState = sender as CheckBox;
            if (checkState == null) {
                return;
            }
            TestData.ConsoleMessage("Anti Alias " + checkState.Checked);
            AntiAliasState = checkState.Checked;
            MPodControlsI.SetAnti_Alias(AntiAliasState);
        }
    }
}
