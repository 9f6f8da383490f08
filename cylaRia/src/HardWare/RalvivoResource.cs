using System.Collections.Generic;
using cylaRia.USB;

namespace cylaRia.HardWare
{
  /// <summary>
  /// A set of OEM resource records for a unit, each written to it as one block (SNewOemRsrc).
  /// </summary>
  public class RalvivoResource
  {
    private readonly List<ResourceData> _mResources;

    public RalvivoResource(IEnumerable<ResourceData> resources)
    {
      _mResources = new List<ResourceData>(resources);
    }

    public int NumberOfResources()
    {
      return _mResources.Count;
    }

    /// <summary>
    /// Null for a record of an unknown type.
    /// </summary>
    public DataBlock GetBlockData(int index)
    {
      return _mResources[index].GetBlockData();
    }
  }

  /// <summary>
  /// The resources this program knows of; it holds none of its own.
  /// </summary>
  public class ResourceLibrary
  {
  }
}
