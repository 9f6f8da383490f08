/*
 * Describes the capabilities of an output front end on top of DriverCapabilities.
 * ECorderOutPutCapabilities always reports the COutPut front-end type and the name "OutPut", and
 * it clears the available filter values in its constructor. It returns the unused-settings GUID
 * and has an empty front-end update, so any refresh it is asked to do has no effect.
 */
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using HardWareSettings;

namespace cylaRia.Services.OutPutServices
	{
	public abstract class OutPutCapabilities : DriverCapabilities
		{
		protected OutPutCapabilities(FrontEndType frontEndType)
          : base(frontEndType)
		  {
            
		  }
        }

	public class ECorderOutPutCapabilities : OutPutCapabilities
		{
        const string DeviceName = "OutPut";
		/// <summary>
		/// FrontEndType returns this static value, so every instance reports COutPut.
		/// </summary>
		static FrontEndType DeviceType
			{
			get { return FrontEndType.COutPut; }
			}

        public override FrontEndType FrontEndType 
            {
            get { return DeviceType; }
            }
        public override string GetInputName()
            {
            return DeviceName;
            }


	
		public ECorderOutPutCapabilities(HardwareClientChannelIndex hwCh)
            :base(FrontEndType.COutPut)
			{
			AvailableFilterValues = null;
			}
        
        /// <summary>
        /// Sealed, so subclasses keep the unused-settings GUID.
        /// </summary>
        public sealed override GUID_ID.MyGuid GUIDForClass()
            {
            return GUID_ID.Guid_UnUsed_Settings;
            }

        public override void UpdateOutPutFrontEnd()
            {
            }
        }
	}
