/// <summary>
/// 這邊定義產生中所需的 Assembly 基本資訊。
/// </summary>
internal class GlobalAssemblyInfo
{
   public const string Major = "2";
   public const string Minor = "14";
   public const string Build = "00";
   public const string Revision = "2013";
   public const string MainVersion = Major + "." + Minor;
   public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
   public const string Product = "SPI_Encoder";
   public const string Description = "NY6 / 7 / 8L & NX1 SPI_Encoder & Rehearsal.";
   public const string Company = "Quaneno Technology Co., Ltd.";
}
