namespace cylaRia.Device.Pods.PodControlsNS.Code {
  /// <summary>
  /// This class contains the titles to be used for the different gain options. It's mainly
  /// used by the interface class.
  /// </summary>
  public class GainTitles : BaseInput {

    /// <summary>
    /// Stays null if the ROM gives no characters, so callers must check for null before indexing.
    /// </summary>
    public string[] GainTitlesArray { get; private set; }

    public GainTitles(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
      : base(podControlsI, PodConstants.PodChunkType.KGainTitles, length) {
      GainTitlesArray = null;
      // A single length byte limits the combined delimited titles to 255 characters.
      var gainTitlesMaxLength = data.GetByte(); // Get the length
      var temp = data.GetNChar(gainTitlesMaxLength);
      if (temp != null) {
        // Create the gain titles.
        var titles = new string(temp);
        GainTitlesArray = titles.Split(MDelimiterChars);
      }
    }
  }
}
