namespace cylaRia.Device.Pods.PodControlsNS
{
    /// <summary>
    /// Tells apart reading only a pod's header and reading its full body.
    /// </summary>
    public enum PodDataType
    {
        Header,
        FullBody,
        HeaderOnly, // header read, title left unset
    }
}
