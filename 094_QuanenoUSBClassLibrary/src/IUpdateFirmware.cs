/*
 * Automatic or manual firmware update, each showing UI unless false is passed.
 */
namespace Quaneno.USBClassLibrary
{
   public interface IUpdateFirmware
   {
      bool UpdateFirmware(bool isShowUI = true);

      bool ManualUpdateFirmware(bool isShowUI = true);
   }
}
