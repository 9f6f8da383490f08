/*
 * Exposes a device's patch level, free memory and busy figure, with timer start and stop.
 */
namespace cylaRia.Factory
{
    public interface IECorderHealth
    {
        int PatchLevel { get; }
        long FreeMemory { get; }
        int HowBusy { get; }
        void StartTimer();
        void StopTimer();
    }
}
