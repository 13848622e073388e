/*
 * Internal FPGA version numbers 0 to 3, with UNKNOWN at -1.
 */
namespace Quaneno.USBClassLibrary
{
   internal enum FpgaVersion
   {
      NY9UP64A = 0,
      NY9UP01A = 1,
      NY9UP02A = 2,
      NY9UP08A = 3,

      UNKNOWN = -1,

   }
}
