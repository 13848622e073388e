/*
 * Holds a build-completion callback that takes a success flag, plus a logger collection that
 * callers fill through the getter-only property.
 */
namespace Miviria.ValneBex.BuildWorker {
    using System;
    using System.Collections.Generic;

    public sealed class BuildSettings {
        public Action<bool> BuildDoneCallback { get; set; }

        public ICollection<ILogger> Logger {
            get { return logger; }
        }

        private List<ILogger> logger = new List<ILogger>();
    }
}
