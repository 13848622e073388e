/*
 * Base for the per-patch tables that write include files. It keeps the patch pair and the config,
 * derives the output names at construction, and leaves Export to subclasses. InstrumentCollection
 * numbers melodic and percussion instruments in separate ranges.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractIncludeFileTable<T> where T : AbstractQMidiConfig
    {
        protected AbstractIncludeFileTable(PatchTypeContentPair patchContentPair, T config)
        {
            Config = config;
            PatchContentPair = patchContentPair;
            Name = Services.RegenFileName(patchContentPair.PatchContent.Name);
            // WavName strips the source file's extension before RegenFileName, while Name passes
            // the patch content name as is.
            WavName = Services.RegenFileName(Path.GetFileNameWithoutExtension(patchContentPair.PatchContent.SourceFileInfo.Name));
        }

        internal abstract EncodingResult Export(ChangeNameOutputStreamProvider outputStreamProvider);

        public PatchTypeContentPair PatchContentPair { get; }

        protected T Config { get; }

        internal int Index { get; set; }

        internal string Name { get; }
        internal string WavName { get; }
    }

    /// <summary>
    /// インストゥルメント配下のサブファイルコレクションのクラスをカプセル化するクラス。
    /// </summary>
    internal class InstrumentCollection<T> : EnumerableCollection<AbstractInstrument<T>> where T : AbstractQMidiConfig
    {
        internal void Add(AbstractInstrument<T> item, int instCount)
        {
            InnerList.Add(item);
            if (item.IsPercussion)
            {
                // Percussion indexes count past the first instCount items. For example, with
                // instCount 5 and this as the sixth item, Count is 6 and the index is 0.
                item.Index = (InnerList.Count - instCount - 1);
            }
            else
            {
                item.Index = InnerList.Count - 1;
            }
        }
    }
}
