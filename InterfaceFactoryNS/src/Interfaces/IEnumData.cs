namespace InterfaceFactoryNS.Interfaces
{
    /// <summary>
    /// A block of new samples handed to a data store.
    /// </summary>
    public interface INewSamples
    {
    }

    /// <summary>
    /// Random-access sample store that the enumerators read from.
    /// </summary>
    public interface IEnumData<T>
    {
        T GetSample(long index);
        long TotalNumberOfSamples();
        void AddData(T data);
        bool AddData(INewSamples samples);
    }

    /// <summary>
    /// Cursor over a sample store; the decimating enumerator moves a wrapped one through this.
    /// </summary>
    public interface IDataEnumeratorTemplateV2<T>
    {
        long CurrentPosition { get; }
        bool JumpTo(long pos);
        long TotalNumberOfSamples();
        T GetSampleV2(long index);
    }
}
