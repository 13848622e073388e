/*
 * Lets callers read a mute length from a data grid as a read-only integer.
 */
namespace Quaneno.QTone.Gui
{
   public interface IMuteDataGrid
   {
      int MuteLength { get; }
   }
}
