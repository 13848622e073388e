/*
 * Holds the outcome of a T9x conversion: the success flag, collected error messages, the output
 * file path, the ROM size and descriptive settings. It owns a resource slot whose directory is
 * deleted on Dispose.
 */
using System;
using System.Collections.Generic;
using Quaneno.Resources;
using Quaneno.QFile;
using Quaneno.QCode.Compiler.Resources;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class T9xConvertResult : IResourceConvertResult, IDisposable
    {
        ResourceSlot slot;

        private List<string> msgs = new List<string>();
        /// <summary>
        /// Defaults to empty, so OutputExists is false until a file name is assigned.
        /// </summary>
        public string InternalFileName { get; set; } = string.Empty;

        public T9xConvertResult(ResourceSlot slot)
        {
            this.slot = slot;
        }
        public int RomSizeInWord { get; set; }

        public bool Success { get; set; }

        internal void AddMessage(string message)
        {
            msgs.Add(message);
        }

        /// <summary>
        /// Returns the internal list itself, so messages added later by AddMessage also appear
        /// through an earlier reference.
        /// </summary>
        public IEnumerable<string> ErrorMessages
        {
            get
            {
                return msgs;
            }
        }

        public bool ManualEdited { get; internal set; }

        public bool ScanTimeEnlarged { get; internal set; }

        public ScanMode ScanMode { get; internal set; }

        public string TargetBodyName { get; internal set; }

        public int TouchkeyCount { get; internal set; }

        public bool OutputExists()
        {
            return File.Exists(InternalFileName);
        }

        /// <summary>
        /// Virtual so that derived results can extend cleanup. A null slot, or a directory that is
        /// already gone, is skipped.
        /// </summary>
        public virtual void Dispose()
        {
            if (slot != null && Directory.Exists(slot.Path))
            {
                IOUtils.SafeDeleteDirectory(slot.Path);
            }
        }
    }
}
