namespace Quaneno.Audio.Decode.NX1 {
   /// <summary>
   /// assembly define
   /// </summary>
   internal class AssemblyInfo {
       public const string Major = "2"; 
       public const string Minor = "00"; 
       public const string Build = "0";
       public const string Revision = "58";
       public const string MainVersion = Major + "." + Minor;
       public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
       public const string Product = "Quaneno.Audio.Decode.NX1";
       public const string Description = "Quaneno Library";
       public const string Company = "Quaneno Technology Co., Ltd.";
   }
}
