using System.Collections.Generic;

namespace cylaRia.Device.Pods.PodControlsNS.Code {
  /// <summary>
  /// This class controls the recursive methods of the POD parsing classes, the compound controls
  /// and the GEC
  /// </summary>
  public abstract class PodRecursiveMethods : BaseInput {
		/// <summary>
		/// The nesting depth of this compound. Only depth 0 consumes the closing length bytes.
		/// </summary>
		private readonly int _mDepth;
    protected bool ResetCount;


		public List<BaseInput> PodItems() {
			return podItems;
		}

		protected List<BaseInput> podItems = new List<BaseInput>();

		protected PodRecursiveMethods(IPodControlsI podControlsI, PodConstants.PodChunkType type,int length, int depth) : base(podControlsI, type, length) {
			_mDepth = depth;
		}

		/// <summary>
		/// This method is used for making sure that the classes are being processed and read in properly.
		/// It goes through all of the classes and prints out there tokens to show the pod setting are
		/// being set properly. 
		/// </summary>
		/// <param name="level">The current depth of the control being printed for</param>
		public override void PrintType(int level) {
			base.PrintType(level);
			foreach (var podItem in podItems) {
				podItem.PrintType(level+1);
			}
		}

		/// <summary>
		/// This method starts the recursion for any compound classes
		/// </summary>
		/// <param name="data">The POD data being read</param>
		protected void RunRecursiveMethod(IsoPodRomImporter data) {
			// Peeks at the next chunk type without consuming it, so ReadNextItemFromRom can read
			// the whole chunk itself.
			var chuckTest = (PodConstants.PodChunkType)data.GetBytePeak2AHead();
			var keepGoing = true;

			while ((keepGoing) && (chuckTest != PodConstants.PodChunkType.KCompoundEnd)) {
				// When ResetCount is set, children are parsed as top-level items at depth 0, so
				// each child consumes its own compound trailer.
				var item = IsoPodDataLoader.ReadNextItemFromRom(MPodControlsI, data, ResetCount ? 0 : (_mDepth + 1));
        if (item != null) { 
          // Child lengths are added to this compound's length so that the parent's total covers
          // the whole nested block.
          Length += item.Length;
          podItems.Add(item);
        }
        // Running out of data ends the loop without a trailer being read, because some ROMs never
        // close their compound.
        if (!data.MoreData()) {
					return; // Sometimes the compound wont close so we need this.
				}
        chuckTest = (PodConstants.PodChunkType)data.GetBytePeak2AHead();
				// A separator ends the loop only inside a separator compound, so a new separator
				// starts a sibling instead of nesting. A type of 0 also stops parsing.
				if ((chuckTest == PodConstants.PodChunkType.KCompoundEnd) || ((chuckTest == PodConstants.PodChunkType.KControlSeparator) && (MPodChunkType == PodConstants.PodChunkType.KControlSeparator)) || (chuckTest == 0)) {
					keepGoing = false;
				}


			}
			if ((chuckTest == PodConstants.PodChunkType.KCompoundEnd) && (_mDepth == 0)) {
				// A top-level compound end carries a length byte followed by one extra byte. Both
				// are consumed here, and the length plus one is added to Length.
				var newLength = data.GetByte();
				data.GetByte(); // for hboost that has a 0 here.
				Length += newLength + 1; //+1 for length
			}

		}

    /// <summary>
    /// This method is used for checking to see if the current control is default for the pod.
    /// </summary>
    /// <returns>If the control is default</returns>
    public bool AmIDefault() {
			if (podItems == null) {
				return false;
			}
			return IsoPodDataLoader.LookUpPodDataItem(podItems, PodConstants.PodChunkType.KDefaultItem) != null;
		}

    /// <summary>
    /// This method is used to load the defaults for the current control. It will go through
    /// all of its sub classes and load the defaults for them.
    /// </summary>
    /// <param name="parentData">The parent data of this control</param>
    /// <param name="settings">The POD settings to check agains</param>
    public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings) {
			foreach (var podItem in podItems) {
				// Children get this compound's list as their parent data, so a child can look up
				// its siblings.
				podItem.LoadDefaults(podItems, settings);
			}
		}

    /// <summary>
    /// This method is used to link all of the controls for interactivity. It will
    /// preform the interiorem of all of the sub controls for this control as well.
    /// </summary>
    /// <param name="parentData">The parent data of the control</param>
    public override void LinkControls(List<BaseInput> parentData) {
			foreach (var podItem in podItems) {
				podItem.LinkControls(podItems);
			}
		}

    public override void SaveQuickSetState(Queue<IsoPodQuickSetCode> qCodeList) {
      // The parent entry is queued before its children, and playback dequeues in the same order.
      // Changing one order without the other misaligns the queue.
      base.SaveQuickSetState(qCodeList);
			foreach (var podItem in podItems) {
				podItem.SaveQuickSetState(qCodeList);
			}
		}

		public override void PlayBackQuickSetSate(Queue<IsoPodQuickSetCode> qCode) {
      base.PlayBackQuickSetSate(qCode);
			foreach (var podItem in podItems) {
				podItem.PlayBackQuickSetSate(qCode);
			}
		}
	}
}
