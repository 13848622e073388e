internal class QuanenoAssemblyInfo
{
   public const string QuanenoBuild = "082825";
   public const string QuanenoRevision = "00";
   public const string QuanenoProductVersion = "2.14 [Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
   public const string QuanenoShortProductName = "SPI_Encoder";
   public const string QuanenoProductName = "SPI_Encoder";
}
