/*
 * Builds one patch's tables from a patch content pair and registers them in the shared instrument
 * table. The constructor first copies the name, pitch range and patch data, then picks a pitch
 * table: percussion patches use the collection's shared drum table, and other patches reuse an
 * equal pitch table or add a new one. It then creates the tail, head and envelope tables through
 * the abstract factory members and adds each one to the instrument table's collections. Subclasses
 * choose the concrete table types.
 */
using System;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractPatchTable<T> where T: AbstractQMidiConfig
    {
        protected abstract AbstractTailTable<T> GetTailTable(PatchTypeContentPair patchContentPair, T config);

        protected abstract AbstractHeadTable<T> GetHeadTable(PatchTypeContentPair patchContentPair, T config);

        protected abstract AbstractEnvTable<T> GetEnvTable(PatchTypeContentPair patchContentPair, T config);

        protected abstract AbstractFreqTable GetFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config);

        protected abstract AbstractDrumFreqTable GetDrumFreqTable { get; }

        /// <summary>
        /// <see cref="AbstractPatchTable{T}"/>クラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="instrumentTable"><see cref="AbstractInstrumentTable{T}"/></param>
        /// <param name="owner"><see cref="AbstractInstrument{T}"/></param>
        /// <param name="patchContentPair"><see cref="PatchTypeContentPair"/></param>
        protected AbstractPatchTable(AbstractInstrumentTable<T> instrumentTable, AbstractInstrument<T> owner,
            PatchTypeContentPair patchContentPair)
        {
            // InstrumentTable must be assigned before the pitch-table step, because both
            // pitch-table helpers read InstrumentTable and its Config.
            this.InstrumentTable = instrumentTable;
            this.Owner = owner;
            var patchBase = patchContentPair.PatchContent;
            this.Name = patchBase.Name;
            this.PitchRange = new PitchRange(patchBase.BasePitch, patchBase.MinPitch, patchBase.MaxPitch);
            this.PatchBase = patchBase;

            // 基音周期テーブルを登録する
            if (owner.IsPercussion)
            {
                // The factory members below are virtual calls made from the base constructor, so a
                // subclass constructor body has not run yet and overrides must not depend on
                // subclass fields.
                FillPercussionFreqTable(patchContentPair);
            }
            else
            {
                GenerateFreqTable(patchContentPair, this.InstrumentTable.Config);
            }

            // テール波形テーブルを登録する
            InstrumentTable.TailTables.Add(TailTable = GetTailTable(patchContentPair, InstrumentTable.Config));

            // ヘッド波形テーブルを登録する
            InstrumentTable.HeadTables.Add(HeadTable = GetHeadTable(patchContentPair, InstrumentTable.Config));

            // エンベロープ・テーブルを登録する
            InstrumentTable.EnvTables.Add(EnvTable = GetEnvTable(patchContentPair, InstrumentTable.Config));
        }

        protected AbstractInstrumentTable<T> InstrumentTable { get; }

        /// <summary>
        /// 基音周期テーブルを生成する。
        /// </summary>
        private void GenerateFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config)
        {
            // A candidate is always built, but if any table already in FreqTables compares equal
            // with ==, the candidate is dropped and that table is used instead. Patches with
            // matching pitch data then share one table.
            var freqTable = GetFreqTable(patchContentPair, config);
            bool exists = false;
            foreach (var tempFreqTable in InstrumentTable.FreqTables)
            {
                if (tempFreqTable == freqTable)
                {
                    exists = true;
                    this.FreqTable = tempFreqTable;
                    break;
                }
            }

            if (!exists)
            {
                // The table is added only when no match was found, so FreqTables never gets a
                // second entry that compares equal to an existing one.
                InstrumentTable.FreqTables.Add(freqTable);
                this.FreqTable = freqTable;
            }
        }

        /// <summary>
        /// パーカッション用周波数テーブルを登録する。
        /// </summary>
        private void FillPercussionFreqTable(PatchTypeContentPair patchContentPair)
        {
            // 周波数リストを作成する
            AbstractDrumFreqTable drum = InstrumentTable.FreqTables.DrumFreqTable;
            // Every percussion patch writes into the same DrumFreqTable owned by the collection,
            // and each patch's FreqTable points to that shared instance.
            drum.SetValue(patchContentPair);

            // GetDrumFreqTable is read only once here, because an override such as NY7PatchTable's
            // returns a new instance on each read. Reading it again would give a different, empty
            // table.
            var tempDrum = GetDrumFreqTable;
            tempDrum.SetDrumFreqValue(patchContentPair);
            InstrumentTable.FreqTables.AddDrum(tempDrum);
            // The per-patch drum value is copied out of the temporary table after AddDrum has
            // registered that table.
            this.DrumFreqValue = tempDrum.DrumFreqValue;


            this.FreqTable = drum;
        }

        internal string Name { get; set; }

        internal int Index { get; set; }

        internal int DrumFreqValue { get; private set; }

        /// <summary>
        /// Patchが有効とするPitch範囲を取得する。
        /// </summary>
        internal PitchRange PitchRange { get; private set; }

        /// <summary>
        /// PatchがUseする基音周期テーブル
        /// </summary>
        internal AbstractFreqTableBase FreqTable { get; private set; }

        /// <summary>
        /// Patchの親<see cref="AbstractInstrument{T}"/>の
        /// インスタンスを取得する。
        /// </summary>
        internal AbstractInstrument<T> Owner { get; private set; }

        /// <summary>
        /// PatchがUseするTailTable
        /// </summary>
        internal AbstractTailTable<T> TailTable { get; private set; }

        /// <summary>
        /// PatchがUseするHeadTable
        /// </summary>
        internal AbstractHeadTable<T> HeadTable { get; private set; }

        /// <summary>
        /// PatchがUseするEnvTable
        /// </summary>
        internal AbstractEnvTable<T> EnvTable { get; private set; }

        internal SubPatchDataBase PatchBase { get; }
    }
}
