/*
 * Holds the per-pod settings that the pod controls read and write: coupling, filter and graph
 * flags, the gains multiplier, the gain combo box and the current gain menu and low-pass filter.
 * It keeps a reference to the IsoPodDataLoader that created it.
 */
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Device.Pods.PodControlsNS.UICode;
using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS
{ 
//***************************************************************************
  public class PodDetails 
  {

    public bool EcorderSupportAcCoupled { get; set; }

    public bool EcorderSupportAntiAlias { get; set; }

    public bool AcCoupling { get; set; }


    public bool SingleSidedGraphSetting { get; set; }

    public bool DoubleEndedOutput { get; set; }

    public bool DefaultDifferentalControls { get; set; }

    public int GainsMultiplier { get; set; }



    public IsoPodDataLoader Parent { get; private set; }

    public MyComboBox GainComboBox { get; set; }

    /// <summary>
    /// Sets the defaults: AC coupling off, single-sided graph on, control add indices 2 and 10, and
    /// gains multiplier 0. The Ecorder support, double-ended and differential flags stay false.
    /// </summary>
    public PodDetails(IsoPodDataLoader parent)
    {
      Parent = parent;
      AcCoupling = false;
      SingleSidedGraphSetting = true;
      ControlAddIndexTop = 2;
      ControlAddIndexBottom = 10;
      GainsMultiplier = 0;
    }


    public int ControlAddIndexTop { get; set;}
    public int ControlAddIndexBottom { get; set; }

    public DataGainMenu CurrentGainMenu { get; set; }

    public LowPassFilter CurrentLowPassFilter { get; set; }

  }
}
