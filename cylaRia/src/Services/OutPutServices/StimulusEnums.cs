namespace cylaRia.Services.OutPutServices
{
    /// <summary>
    /// Where stimulus samples come from: a stored image, a procedure or a channel.
    /// </summary>
    internal enum SampleSourceE
    {
        fromImage,
        fromProc,
        fromChannel
    }

    /// <summary>
    /// The indexes are positional values shared with the stimulator, so keep every number,
    /// including the unused 4 and the 0 marker for unloaded data.
    /// </summary>
    internal enum StimulatorGainIndex
    {
        BadStimGainIndex = 0, // bad	Set when blob not loaded
        Stim10mA = 1, // mA - 1
        Stim1mA = 2, // mA - 2
        Stim100uA = 3, // _max current 100uA - 3
        Bogus20V = 4, //the darned thing includes index of 4 appears to be V40V missing
        Stim10VIndex = 5, // 10V - 5
        Stim5VIndex = 6, //  5V - 6
        Stim2VIndex = 7, //  2V - 7
        Stim1VIndex = 8, //  1V - 8
        Stim500mVIndex = 9, // 500mV - 9
        Stim200mVIndex = 10, // 200mV - 10
        Stim100mVIndex = 11, // 100mV - 11
        Stim30mA = 12, // pharmastim 30mA - 12
        Stim4mA = 13, // pharmastim 4mA - 13
        Stim400uA = 14, // pharmastim 400uA - 14
        Stim20mA = 15, // pharmastim 20mA - 15
        PharmaStim100mA = 16, // 100mA - 0
        PharmaStim10mA = 17, // 10mA - 1
        PharmaStim1mA = 18 // 1mA - 2
    }
}
