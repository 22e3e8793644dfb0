using System.Linq;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
  /// <summary>
  /// Reads stored index information of either version.
  /// </summary>
  internal static class IndexInformationConverter
  {
    private const byte VERSION_2 = 2;

    /// <summary>
    /// The version of a stored index blob: empty or version byte 2 is V2, anything else V1.
    /// </summary>
    public static IdxVersion GetIndexVersion(Binary indexInformation)
    {
      if (indexInformation == null || indexInformation.IsEmpty || indexInformation.Bytes[0] == VERSION_2)
      {
        return IdxVersion.V2;
      }
      return IdxVersion.V1;
    }

    /// <summary>
    /// Decodes a stored index blob; a V1 blob holds indices only when it is not all zero, which needs a recreated XRef database.
    /// </summary>
    public static XRefIndexInformation ToArray(Binary indexInformation, int pathDimension)
    {
      if (GetIndexVersion(indexInformation) == IdxVersion.V2)
      {
        return IndexReferenceConverter.ToArray(indexInformation ?? Binary.Empty, pathDimension);
      }
      if (indexInformation.Bytes.All(b => b == 0))
      {
        return IndexReferenceConverter.ToArray(Binary.Empty, pathDimension);
      }
      throw new DataCorruptedException("Index information of an old version. Do a recreate Database for XRef.");
    }
  }
}
