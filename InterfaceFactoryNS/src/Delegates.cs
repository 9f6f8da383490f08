namespace InterfaceFactoryNS
{
    /// <summary>
    /// Progress report of a long device operation such as zeroing or calibrating a front end; the
    /// callee stops when it returns false.
    /// </summary>
    public delegate bool UpdateStatusD(Delegates.Status status, int percent);

    public static class Delegates
    {
        public enum Status
        {
            kProcessing,
            kOnlyErr,
            kCalibrateStatusDone,
            Delegate_Process_Finished,
            Delegate_Process_Failed
        }
    }

    public enum CallBackType
    {
        NewData,
        DataReceivedCallBackE = NewData,
        OperationCanceled,
        OperationCompleted
    }

    /// <summary>
    /// Hands sampled data, or the end of an operation, from the device to the document.
    /// </summary>
    public delegate void DataReceived_CallBack(CallBackType type, DataReceivedEventArgs data);
}
