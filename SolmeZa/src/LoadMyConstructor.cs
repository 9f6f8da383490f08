namespace SolmeZa
{
    /// <summary>
    /// Marks a settings class whose public static Load() the factory calls when it loads the
    /// class's library (InterfaceFactoryNS.Factory), so the class registers itself.
    /// </summary>
    public interface LoadMyConstructor
    {
    }
}
