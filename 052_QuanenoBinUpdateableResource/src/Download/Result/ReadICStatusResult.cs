/*
 * Status read result with a type and a message. It also has a flag that the IAPCommandService
 * readers set when their command-specific byte check fails.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Download.Result
{
    public class ReadICStatusResult : IResult
    {
        public ResultType ResultType { get; set; }

        public string Message { get; set; }

        public bool IsCommandFail { get; set; }
    }
}
