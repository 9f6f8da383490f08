/*
 * Supplies a stimulus as channel, format and filler values plus TotalSamples indexed 16-bit
 * samples.
 */
namespace cylaRia.Services.OutPutServices
{
    public interface IStimulusGenerator
    {
        short Channel { get; }
        short Format16 { get; }
        short Filler16 { get; }
        int TotalSamples { get; }
        short Sample(int index);
    }
}
