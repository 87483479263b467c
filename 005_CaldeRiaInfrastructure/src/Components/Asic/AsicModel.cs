using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Components.Asic
{
  /// <summary>
  /// Asic model.
  /// </summary>
  public class AsicModel
  {
    /// <summary>
    /// Lists start empty rather than null so callers can add or enumerate without a null check.
    /// </summary>
    public AsicModel()
    {
      Matching = new List<String>();
      Algorithm = new List<String>();
      AlgorithmDetails = new List<AsicModelAlgorithm>();
    }

    /// <summary>
    /// Asic model name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Exclude asic model from listing.
    /// </summary>
    public bool ExcludeFromListing { get; set; }
    /// <summary>
    /// Known hardware type.
    /// </summary>
    public string KnownHardware { get; set; }
    /// <summary>
    /// Firmware link
    /// </summary>
    public string FirmwareLink { get; set; }
    /// <summary>
    /// Matching string by which to detect and match an asic device.
    /// </summary>
    public List<string> Matching { get; set; }
    /// <summary>
    /// Supported algorithms per asic device.
    /// </summary>
    public List<string> Algorithm { get; set; }
    /// <summary>
    /// Advanced algorithm details
    /// </summary>
    public List<AsicModelAlgorithm> AlgorithmDetails { get; set; }
  }



  /// <summary>
  /// One algorithm entry of a model, with a display name and a link name kept apart from the
  /// internal name.
  /// </summary>
  public class AsicModelAlgorithm
  {
    public string DisplayName { get; set; }
    public string Name { get; set; }
    public string LinkName { get; set; }
  }
}
