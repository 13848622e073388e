/*
 * Outcome of a conversion: lists of warning and error messages, an overall result, and minimum
 * product versions keyed by tool.
 */
using System.Collections.Generic;

namespace Quaneno.ActionConverter
{
  public interface IConverterResult
  {
    List<IMessage> WarningMessages { get; set; }
    List<IMessage> ErrorMessages { get; set; }
    ConverterResults Result { get; set; }
    Dictionary<Tools.ToolId, Core.ProductVersion> MinVersion { get; } 
	}
}
