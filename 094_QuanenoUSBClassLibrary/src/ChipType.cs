using System.ComponentModel;

namespace Quaneno.USBClassLibrary
{
   /// <summary>
   /// Description strings give the display text for each chip kind.
   /// </summary>
   public enum ChipType
   {
      [Description("OTP")]
      OTP = 0,
      [Description("MTP")]
      MTP = 1,
      [Description("EF")]
      EF  = 2,
      /// <summary>
      /// The second chip of a writer, used only for its external memory.
      /// </summary>
      ChipB = 3
   }
}
