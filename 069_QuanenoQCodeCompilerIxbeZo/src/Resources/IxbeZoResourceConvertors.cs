/*
 * Runs resource conversion through a converter chain and defines the shared result base used by
 * the IxbeZo converters. The collection builds one chain in its constructor and passes every
 * ConvertOrGetResult call straight to it. Each result holds a working slot, a success flag, a ROM
 * size in words and a message list. Disposing a result deletes the slot directory, and with it the
 * files a converter wrote there. PioConvertResult adds an output file name and timing and mark
 * fields.
 */
using Quaneno.Bin;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    using Resource = Quaneno.Resources.Resource;

    class IxbeZoResourceConverterCollection : IResourceConverter
    {
        private Quaneno.Resources.IResourceConverter converterChain;

        public IxbeZoResourceConverterCollection()
        {
            // Each Append call returns a converter that the next call extends. The finished chain
            // is built once per collection instance and is then reused for every request. The AIO
            // converter comes from the shared compiler namespace rather than from this assembly's
            // namespace.
            converterChain = new QmdConverter().Append(new VixConverter()).Append(new VdxConverter()).Append(new NywConverter()).Append(new V5pxConverter()).Append(new TelrevanConverter()).Append(new WavConverter()).Append(new PioConverter())
                .Append(new QCode.Compiler.Resources.Converters.AioConverter())
                ;
        }

        public IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            return converterChain.ConvertOrGetResult(src, config, context);
        }
    }

    abstract class AbstractIxbeZoResourceConvertResult : IResourceConvertResult, IDisposable
    {
        /// <summary>
        /// The list is created only on the first AddMessage call, so it stays null for results that
        /// never get a message.
        /// </summary>
        private List<string> msgs;
        public abstract bool OutputExists();
        public AbstractIxbeZoResourceConvertResult(QCode.Compiler.Resources.ResourceSlot slot)
        {
            WorkingSlot = slot;
        }
        /// <summary>
        /// Returns the same instance so that a message can be added right after an object
        /// initializer, as V5pxConverter does.
        /// </summary>
        public AbstractIxbeZoResourceConvertResult AddMessage(string message)
        {
            if (msgs == null)
            {
                msgs = new List<string>();
            }
            msgs.Add(message);
            return this;
        }
        internal ResourceSlot WorkingSlot
        {
            get;
            private set;
        }
        public IEnumerable<string> ErrorMessages
        {
            get
            {
                // Returns an empty array when no message was added, so callers can enumerate the
                // messages without a null check.
                if (msgs == null) return new string[0];
                else return msgs;
            }
        }
        public int RomSizeInWord
        {
            get;
            internal set;
        }
        public bool Success
        {
            get;
            internal set;
        }
        /// <summary>
        /// Deletes the whole slot directory. Converters write their outputs inside the slot, so
        /// after disposal OutputExists is expected to report false for those files.
        /// </summary>
        public virtual void Dispose()
        {
            if (WorkingSlot != null) //打扫历史
            {
                Quaneno.Core.IOUtils.SafeDeleteDirectory(WorkingSlot.Path);
            }
        }
    }


    class PioConvertResult : AbstractIxbeZoResourceConvertResult
    {
        public PioConvertResult(ResourceSlot slot) : base(slot)
        {

        }
        public string OutputFileName { get; set; }
        public int DeltaTimeInUs { get; set; }
        public int MaxMarkNumber { get; set; }
        public int MinMarkNumber { get; set; }
        public override bool OutputExists()
        {
            // A null or empty file name counts as "no output" without touching the disk.
            if(string.IsNullOrEmpty(OutputFileName)) return false;
            return System.IO.File.Exists(OutputFileName);
        }
    }
}
