using Quaneno.Tools.SPI_Encoder;
using System;
using System.Reflection;
using Quaneno.Core;

namespace SPI_EncoderCompiler
{
internal class Program
{
  /// <summary>
  /// 設定機碼
  /// </summary>
  private const string KEYNAME_SPI_ENCODER = "Software\\Quaneno\\SPI_Encoder";
  private const string PROJECT_EXTENSION = "spiprj";
  internal static QuanenoRiffFileInfo.QuanenoRiffFileVersion ToolVersion
  {
    get
    {
      // GetEntryAssembly returns null when the code is started from unmanaged code, so the calling
      // assembly is read instead.
      QuanenoProductVersionAttribute productVersionAttribute = (QuanenoProductVersionAttribute) Attribute.GetCustomAttribute(Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly(), typeof (QuanenoProductVersionAttribute));
      // Without the attribute, the version is built from literals that copy Global_SVN_Revision
      // (2.14.00.2013). These must be edited by hand whenever those constants change.
      return productVersionAttribute != null ? new QuanenoRiffFileInfo.QuanenoRiffFileVersion(productVersionAttribute.Version.MajorNumber, productVersionAttribute.Version.MinorNumber, productVersionAttribute.Version.BuildNumber, productVersionAttribute.Version.RevisionNumber) : new QuanenoRiffFileInfo.QuanenoRiffFileVersion(StringUtils.ParseInteger("2",1024), StringUtils.ParseInteger("14",1024), StringUtils.ParseInteger("00",1024), StringUtils.ParseInteger("2013",1024));
    }
  }
}
}
