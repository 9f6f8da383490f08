/*
 * Holds digital-input settings: a bit count, a mask, a first input and three trigger-source bits,
 * all zero after construction. It also has a per-pin source table with every pin starting as
 * BitSource.NoSrc.
 */
namespace InterfaceFactoryNS.CommonTypes
{
    public class DigitalInputStatus
    {
        const int NumberOfPins = 16;

        public int NumOfDigInBits { get; set; }
        public int DigitalInMask { get; set; }
        public int FirstDigInput { get; set; }

        // trigger sources
        public int ExtTrigBit { get; set; }
        public int MainsTrigBit { get; set; }
        public int StimMarkTrigBit { get; set; }

        /// <summary>
        /// The public array is created with NumberOfPins slots before the constructor runs, so
        /// valid pin indexes are 0 to 15.
        /// </summary>
        public BitSource[] PinType = new BitSource[NumberOfPins];

        public DigitalInputStatus()
        {
            NumOfDigInBits = 0;
            DigitalInMask = 0;
            FirstDigInput = 0;

            ExtTrigBit = 0;
            MainsTrigBit = 0;
            StimMarkTrigBit = 0;

            for (int index=0; index < NumberOfPins; index++)
            {
                PinType[index] = BitSource.NoSrc;
            }
        }
    }
}
