/*
 * Forces the source location that a DebugBinFile generator records, so emitted code is attributed
 * to a chosen file and line. LockFileName stores the name, LockLineNumber turns it into a file
 * index and sets forceLocation, and UnlockLineNumber clears it again. When the generator is not a
 * DebugBinFile the lock and unlock calls return without effect.
 */
namespace Quaneno.Assembly.Asm.Service.details {
    using System;
    using System.Collections.Generic;
    using Quaneno.Assembly.Asm.BinFile;

    internal class DebugLineService : IDebugLineService {
        private IAssemblingContext context;
        /// <summary>
        /// Caches the file index for each name, so each file is registered with the source service
        /// only once.
        /// </summary>
        private Dictionary<string, int> filenameIndex = new Dictionary<string, int>();
        private string locked_filename;

        public ISrcLoc LockedLocation { get; set; }

        public DebugLineService(IAssemblingContext context) {
            this.context = context;
        }

        /// <summary>
        /// UnlockLineNumber returns early for other generator types, so LockedLocation is also
        /// cleared here explicitly.
        /// </summary>
        public void Initial() {
            filenameIndex.Clear();
            locked_filename = null;
            UnlockLineNumber();
            LockedLocation = null;
        }

        public void LockFileName(string filename) {
            locked_filename = filename;
        }

        /// <summary>
        /// LockFileName must run first: a null locked_filename makes the dictionary lookup throw.
        /// </summary>
        public void LockLineNumber(IServiceProvider provider, int line) {
            var debugBinFile = context.BinfileGenerator as DebugBinFile;
            if (debugBinFile == null) return;

            int fileindex;
            if (!filenameIndex.ContainsKey(locked_filename)) {
                var sourceService= provider.GetService<ISourceFileService>();
                // The name is registered as an included file and taken to be the last one, so a
                // count of 3 after the call gives index 2.
                sourceService.StartIncludeFile(null, locked_filename);
                var count = sourceService.GetFileCount();
                fileindex = count - 1;
                this.filenameIndex[locked_filename] = fileindex;
            } else {
                fileindex = filenameIndex[locked_filename];
            }

            this.LockedLocation = new ParsingLocation(fileindex, line, 0, line, 0);

            debugBinFile.forceLocation = LockedLocation;
        }

        public void LockLineNumber(IServiceProvider provider, string filename, int line) {
            LockFileName(filename);
            LockLineNumber(provider, line);
        }

        public void UnlockLineNumber() {
            // Without a DebugBinFile, LockedLocation is left untouched.
            var debugBinFile = context.BinfileGenerator as DebugBinFile;
            if (debugBinFile == null) return;

            debugBinFile.forceLocation = null;
            LockedLocation = null;
        }
    }
}
