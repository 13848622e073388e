/*
 * Does nothing when cancelled or disposed, and GetToken returns CancellationToken.None, which is
 * never cancelled.
 */
using System.Threading;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 禁用的取消操作排程器。
    /// </summary>
    internal class NullCancellationTokenSource : ICancellationTokenSource {
        public void Cancel() {
        }

        public void Dispose() {
        }

        public CancellationToken GetToken() {
            return CancellationToken.None;
        }
    }
}
