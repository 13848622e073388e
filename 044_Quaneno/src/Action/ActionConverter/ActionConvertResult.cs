/*
 * Holds the outcome of one conversion: a result flag that starts as Success, the produced bytes,
 * and separate lists of warning and error messages.
 */
using Quaneno.ActionConverter;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class ActionConvertResult
    {
        public ConvertResult Result { get; set; } = ConvertResult.Success;
        public List<byte> ConvertBytes { get; set; } = new List<byte>();
        public List<IMessage> WarningMessages { get; set; } = new List<IMessage>();
        public List<IMessage> ErrorMessages { get; set; } = new List<IMessage>();
    }
}
