/*
 * Declares the operations a pod's control set offers: gain selection by index, a masked byte write
 * to a port, a unit conversion that can be switched off, a filter setting in hertz, and boolean
 * switches for signal options, including differential input.
 */
using cylaRia.Device.Pods.PodControlsNS.UICode;
using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
    public interface IPodControlsI
    {
        void SetEcorderGain(int index);
        void SetUIGain(int index);
        void WriteByte(byte port, byte mask, byte data);
        void SetUnitConvertion(string a, string aConvert, string b, string bConvert, string unitType, short decimalPlaces,
                               GainValue gain);
        void TurnOffUnitConvertion();
        void SetFilterValueHz(int valueInHz);
        void SetInvert(bool invertOn);
        void SetAnti_Alias(bool invertOn);
        void SetAcCouple(bool invertOn);
        void SetMains(bool invertOn);

        void SetDifferentialMode(bool enableDifferential);
    }
}
