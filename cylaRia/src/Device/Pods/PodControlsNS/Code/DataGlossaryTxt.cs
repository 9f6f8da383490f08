/*
 * Reads a length-prefixed text. When chars come back, it keeps the text and appends it to the
 * importer's glossary. With no text, nothing is appended and the field stays null.
 */
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Managed by data gainMenu
  /// </summary>
  internal class DataGlossaryTxt : BaseInput
  {
    private readonly string _mGlossaryTxt;
    public DataGlossaryTxt(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataGlossaryTxt, length)
    {
      byte kNumberOfCharacters = data.GetByte();
      char[] text = data.GetNChar(kNumberOfCharacters);
      if (text != null)
      {
        _mGlossaryTxt = new string(text);
        data.AppendGlossary(_mGlossaryTxt);
      }
    }

  }//End class DataGlossaryTxt



}
