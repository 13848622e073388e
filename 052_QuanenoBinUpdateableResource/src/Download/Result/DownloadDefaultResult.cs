/*
 * Basic download result: a result type plus a message that describes the outcome.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Download.Result
{
    public class DownloadDefaultResult : IDownloadResult
    {
        public ResultType ResultType { get; set; }

        public string Message { get; set; }
    }
}
