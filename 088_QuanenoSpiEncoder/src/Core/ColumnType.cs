/*
 * Defines the column kinds used by the per-series section tables, plus the GUI item kinds that key
 * option trees. Description attributes hold default header text, and several kinds share a text,
 * such as the four Factor kinds. Members from Step onward have no Description.
 */
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
   public enum ColumnType
   {
      [Description("Sec")] Sec,
      [Description("File Name")] FileName,
      [Description("SR (KHz)")] SampleRate,
      [Description("Play Speed (KHz)")] PlaySpeed,
      [Description("Play Speed (KHz)")] NY7PlaySpeed,
      [Description("Algorithm")] Algorithm,
      [Description("Factor")] Factor,
      [Description("Factor")] NY6Factor,
      [Description("Factor")] NY7Factor,
      [Description("Factor")] NX1Factor,
      [Description("Bit Rate (Kbps)")] BitRate,
      [Description("Bandwidth (KHz)")] Bandwidth,
      [Description("Mark")] Mark,
      [Description("QIO Number")] QIONumber,
      [Description("Noise Filter")] NoiseFilter,
      [Description("Optimizer")] Optimizer,
      [Description("Loop")] PlayLoop,
      [Description("Label")] Label,
      [Description("Name")] Name,
      [Description("Memory Size (Byte)")] RomSize,
      Step,
      Sentence,
      Order,
      Section,
      PlayTime
   }

   public enum GuiItemType
   {
      [Description("Devices")] Devices
   }
}
