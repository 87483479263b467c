using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Components.Asic
{
  /// <summary>
  /// Asic vendor.
  /// </summary>
  public class AsicVendor
  {
    public AsicVendor()
    {
      Miners = new List<AsicModel>();
    }

    /// <summary>
    /// Asic vendor full name.
    /// </summary>
    public string FullName { get; set; }
    /// <summary>
    /// Asic vendor short name.
    /// </summary>
    public string ShortName { get; set; }
    /// <summary>
    /// All asic models available for this vendor.
    /// </summary>
    public List<AsicModel> Miners { get; set; }
     

    /// <summary>
    /// Shallow copy: the Miners list is new, but it holds the same AsicModel instances, so editing
    /// a model through the clone also changes the original.
    /// </summary>
    public AsicVendor Clone()
    {
      return new AsicVendor
             {
               FullName = FullName,
               ShortName = ShortName,
               Miners = new List<AsicModel>(Miners)
             };
    }
  }
}
