/*
 * Converts MIDI files for IxbeZoTone, building states through ReducedMidiEventCreate. The
 * constructor collects the distinct percussion patch numbers of all files in ascending order.
 * Convert has no database check. It runs the same per-file conversion and size measurement as the
 * IxbeZo path, then counts melodic and percussion patches in PatchTable against a limit of 16
 * each. Delta times are split with a short-event limit of 255 and no extra padding before the end
 * code.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZoTone Ric変換クラスのフィールド
    /// </summary>
    internal class IxbeZoToneConvertMidiEventData : AbstractConvertMidiEventData<IxbeZoQMidiConfig>
    {
        /// <summary>
        /// The limit applies separately to melodic and percussion patches.
        /// </summary>
        private const int MaxTimbreCount = 16;

        internal List<int> UsedPercusstionList { get; private set; } = [];

        internal IxbeZoToneConvertMidiEventData(IEnumerable<IxbeZoMidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, IxbeZoQMidiConfig config)
            : base(midiFiles, idbFile, config)
        {
            foreach (var items in midiFiles.OfType<IxbeZoMidiInfoProvider>())
            {
                foreach (var item in items.PercussionPatchList)
                {
                    if (!UsedPercusstionList.Contains(item))
                    {
                        UsedPercusstionList.Add(item);
                    }
                }
            }

            // Duplicates are already skipped by the Contains check, so sorting leaves a distinct
            // ascending list; for example, 38, 35, 38 becomes 35, 38.
            UsedPercusstionList.Sort();

        }
        
        internal List<IxbeZoToneEventConvertDataBase> EventStates { get; private set; }

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {
            handler.ProgressChange(0);

            var result = new M5DXFileResult
            {
                ConvertedTable = []
            };
            // Progress moves from 0 straight into the 30–99 range, which is stepped once per
            // converted file.
            var rangecounter = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), MidiFiles.OfType<IxbeZoMidiInfoProvider>().Count());
            foreach (var midiInfo in MidiFiles.OfType<IxbeZoMidiInfoProvider>())
            {
                MidiEventsInfo = midiInfo;
                // A failed file is skipped, and a duplicate provider is converted but not added a
                // second time.
                if (ConvertMidiEvent() == MidiConvertResultCode.Error
                    || result.ConvertedTable.ContainsKey(midiInfo))
                {
                    continue;
                }

                using var writer = new RawDataLength();
                foreach (var state in EventStates)
                {
                    var ixbeZoToneState = state as IxbeZoToneEventConvertDataBase;
                    ixbeZoToneState.ConvertToChip(writer, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                }
                result.ConvertedTable.Add(midiInfo, new MXXFile<IxbeZoQMidiConfig>(Utils.Services.RegenFileName(midiInfo.Name), midiInfo.Name, EventStates, writer.Length));
                rangecounter.ProgressChange(1);
            }

            foreach (var item in PatchTable)
            {
                result.UsedPatches.Add(item);
            }
            // Each patch in PatchTable counts once toward one of the two totals.
            int numItems_Melody = 0;
            int numItems_Percussion = 0;
            foreach (var item in PatchTable)
            {
                if (!item.IsPercussion)
                {
                    numItems_Melody++;
                    continue;
                }
                numItems_Percussion++;
            }
            // Seventeen melodic patches add an E0038 message, while sixteen do not; both kinds can
            // report at once.
            if (numItems_Melody > MaxTimbreCount)
            {
                result.AddMessage(new MidiConverterError(Utils.MessageServices.GetMaessage(Collection.MidiErrorCode.E0038, "Instrument", numItems_Melody), false));
            }
            if (numItems_Percussion > MaxTimbreCount)
            {
                result.AddMessage(new MidiConverterError(Utils.MessageServices.GetMaessage(Collection.MidiErrorCode.E0038, "Percussion", numItems_Percussion), false));
            }

            // Errors from all files come last.
            foreach (var error in ErrorHandler.Errors)
            {
                result.AddMessage(error);
            }

            handler.ProgressChange(100);
            return result;
        }

        private MidiConvertResultCode ConvertMidiEvent()
        {
            EventStates = [];
            InsertInitialEvent();

            var hasError = false;
            LastPercussionNumber = -1;
            TimeLine = new TimeLine();

            foreach (var midiEvent in MidiEventsInfo.ConvertedMidiEvents)
            {
                // The reduced factory is the only difference from the IxbeZo event loop.
                var cmd = Utils.MidiEventServices.ReducedMidiEventCreate(this, midiEvent, Config);
                if (cmd.Execute() == MidiConvertResultCode.Error)
                {
                    hasError = true;
                }
            }
            AppendEndCodeEvent(TimeLine.LastEventTime);

            return hasError ? MidiConvertResultCode.Error : MidiConvertResultCode.Success;
        }

        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            // No additional end time is added, so the final gap is exactly the tempo-adjusted
            // delta.
            var delta = SeparateTempoChange(lastEventTime, MidiEventsInfo.LastMidiEventTime);

            var evend = new IxbeZoTone.EndCodeEventData(MidiEventConvertType.EndCode);
            AppendDeltaTimeEvent((int)delta);
            EventStates.Add(evend);
        }

        protected override void InsertInitialEvent()
        {
        }

        /// <summary>
        /// Gaps up to 255 become one short event. Larger gaps become long events of at most 2047
        /// each: 300 gives a single long 300, and 4100 gives 2047, 2047 and 6.
        /// </summary>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {
            int step = 0xff;
            if (deltaTime == 0)
            {
                return;
            }
            if (deltaTime <= step)
            {
                var deltad = new IxbeZoTone.DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTime);
                EventStates.Add(deltad);
                return;
            }

            while (deltaTime > 2047) // マージン
            {
                EventStates.Add(new IxbeZoTone.LongDeltaTimeEventData(2047, MidiEventConvertType.LongDeltaTime));
                deltaTime -= 2047;
            }

            EventStates.Add(new IxbeZoTone.LongDeltaTimeEventData(deltaTime, MidiEventConvertType.LongDeltaTime));
        }
    }
}
