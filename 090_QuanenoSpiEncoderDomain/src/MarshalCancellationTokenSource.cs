/*
 * Exposes a private CancellationTokenSource through ICancellationTokenSource on a
 * MarshalByRefObject, so callers in another AppDomain can cancel through a reference; Cancel,
 * Dispose and GetToken forward directly to it.
 */
using System;
using System.Threading;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取消操作排程器的包裝器。適用於 MarshalByRefObject，延長 Lifetime Service 的時間限度。
    /// </summary>
    internal class MarshalCancellationTokenSource : MarshalByRefObject, ICancellationTokenSource {
        private readonly CancellationTokenSource source = new CancellationTokenSource();

        public void Cancel() {
            source.Cancel();
        }

        public void Dispose() {
            source.Dispose();
        }

        public CancellationToken GetToken() {
            return source.Token;
        }
    }
}
