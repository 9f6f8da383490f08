/*
 * Wraps an IsoPodDataLoader that reads pod data through an IPodControlsI channel, and exposes the
 * pod's header, title, gain menu, low-pass filter and quick-set state. The first constructor loads
 * the full data, initializes the device and attaches UI straight away. The second loads either the
 * full body or just the header, and leaves initialization to later calls. The gain and filter
 * accessors run DeviceInitialization on first use. Equality compares header identity fields rather
 * than titles.
 */
using System.Collections.Generic;
using System.Linq;
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS
{
    public class IsoPodManager
    {
        readonly IsoPodDataLoader _mDataLoaded;
        private readonly PodControls _mControls;
        /// <summary>
        /// Set only by DeviceInitialization. The first constructor calls the loader directly and
        /// does not set it.
        /// </summary>
        private bool _mDeviceInitializationCalled;
        public IsoPodManager(IPodControlsI mPodControlsI, PodControls controls,
            TestData.PodType pod)
        {
            _mControls = controls;
            // Inside a constructor the readonly field is still null here, so a new loader is
            // always created.
            if (_mDataLoaded == null)
            {
                _mDataLoaded = new IsoPodDataLoader(pod);
                _mDataLoaded.LoadDataFromPod(mPodControlsI);
            }
            Title = _mDataLoaded.GetTitle();
            _mDataLoaded.PrintData();
            _mDataLoaded.DeviceInitialization();
            _mDataLoaded.AddUi(_mControls);       
        }

        public IsoPodManager(IPodControlsI mPodControlsI, byte[] data, PodDataType podType)
        {
            if (_mDataLoaded == null)
            {
                _mDataLoaded = new IsoPodDataLoader(data, podType);
                // Only FullBody loads everything. Any other type, HeaderOnly included, reads just
                // the header.
                if (podType == PodDataType.FullBody)
                    _mDataLoaded.LoadDataFromPod(mPodControlsI);
                else
                    _mDataLoaded.LoadOnlyHeader(mPodControlsI);
            }

            // With HeaderOnly, Title stays null. Other non-FullBody types still ask the loader for
            // a title.
            if (podType != PodDataType.HeaderOnly)
                Title = _mDataLoaded.GetTitle();
        }

        public void DeviceInitialization()
        {
            if (!_mDeviceInitializationCalled)
            {
                _mDeviceInitializationCalled = true;
                _mDataLoaded.DeviceInitialization();
            }
        }
        public void InitializationObject()
        {
          _mDataLoaded.InitializationObject();
        }

        public void SetUpUi(PodControls controls)
        {
            _mDataLoaded.AddUi(controls);
        }

        public Header GetHeader()
        {
            if (_mDataLoaded == null)
                return null;
            // The cast gives null when the KeDaqHeader chunk is missing or is not a Header.
            return _mDataLoaded.GetPodChunkType(PodConstants.PodChunkType.KeDaqHeader) as Header;
        }

        public static bool operator ==(IsoPodManager first, IsoPodManager second)
        {
            // The object casts avoid calling this operator recursively. A null on either side
            // gives false, so even null == null is false.
            if ((object)first == null || (object)second == null)
                return false;
            var firstHeader = first.GetHeader();
            var secondHeader = second.GetHeader();
            if (firstHeader == null || secondHeader == null)
                return false;
            // ProductId, HardwareVersion, ConfigVersion and VendorId must all match. Title and
            // data contents are ignored.
            if (firstHeader.ProductId == secondHeader.ProductId &&
                firstHeader.HardwareVersion == secondHeader.HardwareVersion &&
                firstHeader.ConfigVersion == secondHeader.ConfigVersion &&
                firstHeader.VendorId == secondHeader.VendorId
                )
                return true;
            return false;
        }

        public static bool operator !=(IsoPodManager first, IsoPodManager second)
        {
            return !(first == second);
        }

        public override bool Equals(System.Object obj)
        {
            // A non-IsoPodManager argument throws InvalidCastException here, while null passes
            // through and yields false.
            var podObj = (IsoPodManager) obj;
            return (object)podObj != null && this == podObj;
        }
        public override int GetHashCode()
        {
            // Formatting through string.Format lets a null Title hash without throwing.
            return string.Format("{0}", Title).GetHashCode();
        }

        public string Title { get; set; }
        public int GainMultiplier()
        {
            return _mDataLoaded.PodDetailSetting.GainsMultiplier;
        }

        /// <summary>
        /// Returns null with index 0 when there is no gain menu or no titles. Otherwise it returns
        /// a list copy of the titles plus the menu's current selection.
        /// </summary>
        public List<string> GetGainStringList(out int currentIndex)
        {
            if (!_mDeviceInitializationCalled)
                DeviceInitialization();
            currentIndex = 0;
            List<string> list = null;
            var menu = _mDataLoaded.PodDetailSetting.CurrentGainMenu;
            if (menu != null)
            {
                var titles = menu.ElementsGainTitles;
                if (titles != null)
                {
                    list = titles.GainTitlesArray.ToList();
                    currentIndex = menu.CurrentSelection;
                }
            }
            return list;
        }

        public void SetGainIndex(int index)
        {
            if (!_mDeviceInitializationCalled)
                DeviceInitialization();
            var menu = _mDataLoaded.PodDetailSetting.CurrentGainMenu;
            if (menu != null)
                menu.SetState(index);
        }

        /// <summary>
        /// Returns null with index 0 when no low-pass filter is present. Otherwise it returns the
        /// loader's filter array itself, not a copy.
        /// </summary>
        public uint[] GetFilterArray(out int currentIndex)
        {
            currentIndex = 0;
            if (!_mDeviceInitializationCalled)
                DeviceInitialization();
            var filter = _mDataLoaded.PodDetailSetting.CurrentLowPassFilter;
            if (filter != null)
            {
                currentIndex = filter.CurrentFilterIndex;
                return filter.Filters;
            }
            return null;
        }

        public void SetFilterIndex(int index)
        {
            if (!_mDeviceInitializationCalled)
                DeviceInitialization();
            var filter = _mDataLoaded.PodDetailSetting.CurrentLowPassFilter;
            if (filter != null)
                filter.SendFilterCammand(index);
        }

        /// <summary>
        /// Takes a queue in the shape that SaveState returns, so saved codes can be fed back in.
        /// </summary>
        public void LoadState(Queue<IsoPodQuickSetCode> qCodeList)
        {
            _mDataLoaded.LoadState(qCodeList);
        }

        public Queue<IsoPodQuickSetCode> SaveState()
        {
            return _mDataLoaded.SaveState();
        }
    }
}
