using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Trace output of the pod ROM interpreter and the choice of built-in test pods.
  /// </summary>
  public static class TestData
  {
    /// <summary>
    /// Built-in test pods; their ROM images are not part of this library.
    /// </summary>
    public enum PodType
    {
    }

    public static void ConsoleMessage(string message)
    {
      DebugLogging.DebugWriteLine(IssueLevelE.Trace, "Pod: {0}", message);
    }

    /// <summary>
    /// Marks ROM content that the interpreter does not handle yet.
    /// </summary>
    public static void FixMe(string message)
    {
      DebugLogging.DebugWriteLine(IssueLevelE.Warning, "Pod, not handled: {0}", message);
    }
  }
}
