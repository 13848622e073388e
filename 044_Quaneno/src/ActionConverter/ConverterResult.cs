/*
 * Carries the outcome of a conversion: a success or fail status, the warning and error messages,
 * and a table of minimum tool versions keyed by ToolId. The base class puts empty lists in place
 * of null message arguments, so callers can enumerate them directly. Device-specific subclasses
 * add a Datas table of byte lists keyed by string, and the PWM IO kind adds two extra values.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.ActionConverter
{
    public class ConverterResult : IConverterResult
    {
        public List<IMessage> WarningMessages { get; set; }
        public List<IMessage> ErrorMessages { get; set; }
        public ConverterResults Result { get; set; }
        /// <summary>
        /// Empty in the base class. It is virtual so a subclass can supply its own entries.
        /// </summary>
        public virtual Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion>();

        public ConverterResult(ConverterResults result = ConverterResults.Success, List<IMessage> warningMessages = null, List<IMessage> errorMessages = null)
        {
            Result = result;
            WarningMessages = warningMessages ?? new List<IMessage>();
            ErrorMessages = errorMessages ?? new List<IMessage>();
        }
    }

    public class NX1ConverterResult : ConverterResult
    {
        public Dictionary<string, List<byte>> Datas { get; private set; }
        public override Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion> {
            { ToolId.NX1, new ProductVersion("0","180","0","00") },
        };

        public NX1ConverterResult(ConverterResults result, Dictionary<string, List<byte>> datas)
            : base(result, null, null)
        {
            // Stored as passed, so Datas is null if the caller passes null.
            Datas = datas;
        }

        public NX1ConverterResult(ConverterResults result, Dictionary<string, List<byte>> datas, List<IMessage> warningMessages, List<IMessage> errorMessages)
            : base(result, warningMessages, errorMessages)
        {
            Datas = datas;
        }
    }

    public class Ny6ConverterResult : ConverterResult
    {
        public Dictionary<string, List<byte>> Datas { get; set; } = new Dictionary<string, List<byte>>();

        /// <summary>
        /// Starts as Success with empty message lists and empty data, for the caller to fill in.
        /// </summary>
        public Ny6ConverterResult()
            : base(ConverterResults.Success, null, null)
        {
        }
    }

    public class Ny5dConverterResult : ConverterResult
    {
        public Dictionary<string, List<byte>> Datas { get; set; } = new Dictionary<string, List<byte>>();

        public Ny5dConverterResult()
            : base(ConverterResults.Success, null, null)
        {
        }
    }

    public class Ny5dPwmIoConverterResult : ConverterResult
    {
        public Dictionary<string, List<byte>> Datas { get; set; } = new Dictionary<string, List<byte>>();
        public double DeltaTimeMaximum { get; set; } = 0;
        /// <summary>
        /// Defaults to -1, as DeltaTimeMaximum defaults to zero, until the caller sets it.
        /// </summary>
        public int MarkerNumberMaximum { get; set; } = -1;

        public Ny5dPwmIoConverterResult()
            : base(ConverterResults.Success, null, null)
        {
        }
    }


}
