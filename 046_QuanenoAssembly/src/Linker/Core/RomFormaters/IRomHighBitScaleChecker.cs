/*
 * Checks a finished ROM byte array and reports findings through an error collector.
 */
namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
  interface IRomHighBitScaleChecker
  {
    bool Check(ILinkerErrorCollect ec, byte[] data);
  }
}
