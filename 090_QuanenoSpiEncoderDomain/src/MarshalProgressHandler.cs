/*
 * Wraps an IProgressHandler in a MarshalByRefObject so progress can be reported through a
 * reference; both ProgressChange overloads forward to the wrapped handler.
 */
using Quaneno.Core;
using System;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 進度管理器的包裝器。適用於 MarshalByRefObject，延長 Lifetime Service 的時間限度。
    /// </summary>
    internal class MarshalProgressHandler : MarshalByRefObject, IProgressHandler {
        private readonly IProgressHandler _target;

        public MarshalProgressHandler(IProgressHandler target) {
            _target = target;
        }

        public void ProgressChange(int progress) {
            // A null target is allowed, and reports are then dropped silently.
            if (_target != null) {
                _target.ProgressChange(progress);
            }
        }

        public void ProgressChange(int progress, object userState) {
            if (_target != null) {
                _target.ProgressChange(progress, userState);
            }
        }
    }
}
