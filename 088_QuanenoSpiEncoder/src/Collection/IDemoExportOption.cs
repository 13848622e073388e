/*
 * Supplies the file extension and file name for a demo export.
 */
namespace Quaneno.SpiEncoder.Collection
{
   internal interface IDemoExportOption
   {
      string Extension { get; }
      string FileName { get; }
   }
}
