/*
 * Compiles an SPI Encoder project from the command line. Main takes the UI language from the
 * encoder's registry key, checks the arguments, reads the project XML and chip series, loads them
 * into a new SpiEncoderProject and builds the image. Warnings go to the error output and the image
 * path alone to the standard output, so a script can capture it. ToolVersion supplies the version
 * printed with the usage text.
 */
using Quaneno.Tools.SPI_Encoder;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;
using Quaneno.Windows;

namespace SPI_EncoderCompiler
{
internal class Program
{
  /// <summary>
  /// 設定機碼
  /// </summary>
  private const string KEYNAME_SPI_ENCODER = "Software\\Quaneno\\SPI_Encoder";
  private const string PROJECT_EXTENSION = "spiprj";

  /// <summary>
  /// Compiles the project named by the first argument into its SPI image: the second argument, or
  /// "&lt;project&gt;_SPI.bin" beside the project as the encoder's Build command names it. Returns 0
  /// when the image is written, 1 when the project cannot be compiled (its message goes to the
  /// error output) and 2 for a wrong command line.
  /// </summary>
  private static int Main(string[] args)
  {
    // 語系與 SPI_Encoder 相同，取自其機碼；無效的語系名稱則沿用系統語系
    try
    {
      var language = Registry.GetValue(RegistryLocation.LocalMachine, KEYNAME_SPI_ENCODER, "Language") as string;
      // A missing or empty value leaves the system culture in place; both culture and UI culture
      // are set so formatting and resource lookups follow one language.
      if (!string.IsNullOrEmpty(language))
        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
    }
    catch (Exception)
    {
    }

    // Zero arguments or more than two fail, and the extension check ignores case, so "Demo.SPIPRJ"
    // is accepted.
    if (args.Length < 1 || args.Length > 2 || !string.Equals(Path.GetExtension(args[0]), "." + PROJECT_EXTENSION, StringComparison.OrdinalIgnoreCase))
    {
      Console.Error.WriteLine("SPI_EncoderCompiler " + ToolVersion.FullVersion);
      Console.Error.WriteLine("Usage: SPI_EncoderCompiler <project>." + PROJECT_EXTENSION + " [<image>." + FileType.Bin.GetFileTypeExtension() + "]");
      return 2;
    }

    try
    {
      var projectPath = Path.GetFullPath(args[0]);
      // Relative paths resolve against the current directory; for "C:\work\demo.spiprj" with no
      // second argument the image becomes "C:\work\demo_SPI" plus the Bin extension.
      var imagePath = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(Path.GetDirectoryName(projectPath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(projectPath) + "_SPI", FileType.Bin.GetFileTypeExtension()));

      // 先讀專案檔：不是 SPI Encoder 專案時在此即報錯
      var document = ProjectFactory.ReaderXml(projectPath);
      var series = ProjectFactory.GetChipSeries(projectPath);
      var project = new SpiEncoderProject(series);
      project.Initialize();
      project.XmlDocumentToProject(document, series, false);

      var result = project.Build(imagePath, new BuildProjectConfigure
      {
        Generatehtm = false,
        MultiFile = false,
        ShowOverRomSizeMessage = false
      });
      foreach (var warning in result.WarningMessage)
        Console.Error.WriteLine(warning);
      Console.WriteLine(imagePath);
      return 0;
    }
    catch (Exception ex)
    {
      // Any failure from reading, loading or building lands here, and only the message is printed,
      // not the stack trace.
      Console.Error.WriteLine(ex.Message);
      return 1;
    }
  }

  internal static QuanenoRiffFileInfo.QuanenoRiffFileVersion ToolVersion
  {
    get
    {
      // The entry assembly is null when managed code is called from unmanaged code, hence the
      // calling-assembly fallback; without the attribute, the version is parsed from the strings
      // 2, 14, 00 and 2013, the same parts GlobalAssemblyInfo holds.
      QuanenoProductVersionAttribute productVersionAttribute = (QuanenoProductVersionAttribute) Attribute.GetCustomAttribute(Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly(), typeof (QuanenoProductVersionAttribute));
      return productVersionAttribute != null ? new QuanenoRiffFileInfo.QuanenoRiffFileVersion(productVersionAttribute.Version.MajorNumber, productVersionAttribute.Version.MinorNumber, productVersionAttribute.Version.BuildNumber, productVersionAttribute.Version.RevisionNumber) : new QuanenoRiffFileInfo.QuanenoRiffFileVersion(StringUtils.ParseInteger("2",1024), StringUtils.ParseInteger("14",1024), StringUtils.ParseInteger("00",1024), StringUtils.ParseInteger("2013",1024));
    }
  }
}
}
