/*
 * Holds a pod's list of low-pass filter frequencies and the selected index. It offers them in a
 * dropdown and sends the chosen frequency in hertz to the pod. Initialization registers this
 * filter as the current one in the shared pod settings and then applies the stored selection.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using cylaRia.Device.Pods.PodControlsNS.UICode;
using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Device.Pods.PodControlsNS.Code {
    public class LowPassFilter : BaseInput {

        public uint[] Filters;

        public short CurrentFilterIndex { get; private set; }

        public LowPassFilter(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
            : base(podControlsI, PodConstants.PodChunkType.KLowPassFilter, length) {
            var filterCnt = data.GetByte(); // Number of available filters.
            // The ROM holds the index counting from one, so a byte of 1 becomes index 0 and a byte
            // of 0 becomes -1.
            CurrentFilterIndex = (short) (data.GetByte() - 1);
            Filters = new uint[filterCnt];
            for (var i = 0; i < filterCnt; i++) {
                Filters[i] = Get2SwappedBytes(data.Get2Bytes());
            }
        }

        public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save) {
            if (save) {
                qCode = new IsoPodQuickSetCode(MPodChunkType, CurrentFilterIndex, QuickFlags.kQuickNotSetOptionFlag);
            } else {
                // The restored index is not range-checked here. SendFilterCammand later ignores
                // any value outside Filters.
                CurrentFilterIndex = qCode.GetInt16();
            }
            return qCode;
        }

        public override void InitializationObject(PodDetails settings, int parentSelection) {
            settings.CurrentLowPassFilter = this;
            ActionState(-1);
        }

        public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog) {

            uiDialog.AddControl(PodControls.UiTypes.Lable, 2, PodControls.AddLocation.Top,
                new ControlSettingInfo("Low pass:", "Low pass", null,false));

            var filterChanged = new ControlSettingInfo("FilerCombo", EventTriggered);
            var filterNames = new string[Filters.Length];
            for (var i = 0; i < Filters.Length; i++) {
                // Labels use integer division, so 0 shows as "Off", 500 as "500 Hz", 25000 as "25
                // kHz", and 1500 is cut down to "1 kHz".
                if (Filters[i] == 0U) {
                    filterNames[i] = "Off";
                }
                else if (Filters[i] < 1000U) {
                    filterNames[i] = Filters[i] + " Hz";
                }
                else if (Filters[i] < 1000000U) {
                    filterNames[i] = (Filters[i] / 1000) + " kHz";
                }
                else {
                    filterNames[i] = (Filters[i] / 1000000U) + " MHz";
                }
            }
            filterChanged.AddMenuItems(filterNames);
            // The dropdown opens on the stored index, which can be -1 if the ROM gave a zero
            // selection.
            filterChanged.DefaultIndex = CurrentFilterIndex;
            // Marks the dropdown as one whose change needs the recorder restarted.
            filterChanged.EcorderRestartNeeded = true;
            uiDialog.AddControl(PodControls.UiTypes.DropDown, 3, PodControls.AddLocation.Top,
                filterChanged);
        }

        private void EventTriggered(object sender, System.EventArgs e) {
            var filterSel = sender as ComboBox;
            if (filterSel == null) {
                return;
            }
            var pick = filterSel.SelectedIndex;
            if ((pick < 0) || (pick >= Filters.Length)) {
                return;
            }
            SendFilterCammand(pick);
        }

        public void SendFilterCammand(int pick) {
            // Out-of-range picks return early and leave both CurrentFilterIndex and the pod
            // unchanged. For example, an index of -1 read from the ROM sends nothing when
            // ActionState runs.
            if ((pick < 0) || (pick >= Filters.Length)) {
                return;
            }
            CurrentFilterIndex = (short) pick;
            var freq = Filters[pick];
            TestData.ConsoleMessage("Set Freq:" + freq);
            MPodControlsI.SetFilterValueHz((int) freq);
        }

        public override void ActionState(int parentSelection) {
            SendFilterCammand(CurrentFilterIndex);
        }
    }
}
