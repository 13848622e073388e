//***********************************************************************
// Assembly         : SPI_EncoderCompiler
//***********************************************************************
internal class SVN_Revision
{
   /// <summary>
   /// Must equal QuanenoAssemblyInfo.QuanenoBuild, which also appears inside
   /// QuanenoProductVersion.
   /// </summary>
   public const string QuanenoBuild = "082825";
}
