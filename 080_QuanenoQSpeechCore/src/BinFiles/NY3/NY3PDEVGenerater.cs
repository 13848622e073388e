/*
 * Builds the NY3PD binary output for a speech project. It sizes and emits the step area, fills the
 * page-1 and page-2 start tables that map sentence indices to step addresses, packs the chip
 * option bytes, checks the project before a build, and wraps the EV and OTP images with project
 * metadata into a bin-file object. Each method overrides a hook of NY3DBEVGenerater, so the base
 * class decides when each one runs. GetStepSize and GenerateStep follow the same per-table
 * choices: which tables are enabled, where the POP virtual mute goes, and which tables IsOneWire
 * marks as one-wire. In one-wire mode each start-table sentence takes two entries instead of one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// NY3PD variant of the NY3 generator: it keeps the base-class flow and replaces the layout,
    /// option and packaging steps with NY3PD-specific ones.
    /// </summary>
    internal class NY3PDEVGenerater : NY3DBEVGenerater
    {
        /// <summary>
        /// One-wire applies only when Option is an NY3Option with OneWire enabled. In that case
        /// every table other than StepTable2 is one-wire, while StepTable2 is one-wire only when
        /// the one-wire key pin is QIO5. Any other option type gives false.
        /// </summary>
        protected override bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable)
            {
                return (stepTableType != StepTableType.StepTable2) || (option.OneWire.Key.Value == PinType.QIO5);
            }

            return false;
        }

        #region 建構式
        internal NY3PDEVGenerater()
            : base()
        { }
        #endregion

        #region DBEV
        /// <summary>
        /// Byte size of one step for the QIO-output variant. It starts from a 1-byte flag plus a
        /// 4-byte step address, then adds each pin's block size when that pin's signal is None or
        /// is none of the pin's listed signals. Example: QIO2 set to QIO2 and QIO5 set to None
        /// gives 5 + 8 = 13.
        /// </summary>
        protected override int GetStepOutput_QIO(NY3Step step)
        {
            int stepSize = 1 + 4; //flag + step_address

            //QIO output
            var List = new List<Tuple<PinType, StepOutputSignalType[], byte>>
            {
                Tuple.Create(PinType.QIO2, new StepOutputSignalType[] { StepOutputSignalType.QIO2, StepOutputSignalType.QIO5 }, (byte)2),
                Tuple.Create(PinType.QIO5, new StepOutputSignalType[] { StepOutputSignalType.QIO7 }, (byte)8),
            };

            foreach (var item in List)
            {
                // A pin set to one of its own listed signals adds nothing. Any other value,
                // including None, adds the pin's byte count held in Item3.
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None
                    ||
                    (
                        item.Item2.All(type => step.OutputSignal[item.Item1].Value != type)
                    )
                )
                {
                    stepSize += item.Item3;
                }
            }

            return stepSize;
        }

        /// <summary>
        /// Same 5-byte base, but here a pin's block is added when its signal is None or matches one
        /// of its listed signals. QIO5 and QIO0 list no signals, so they add 8 and 16 only when set
        /// to None. Example: all three pins None gives 5 + 2 + 8 + 16 = 31.
        /// </summary>
        protected override int GetStepOutput_IO(NY3Step step)
        {
            int stepSize = 1 + 4; //flag + step_address

            //Busy or Level output
            var List = new List<Tuple<PinType, StepOutputSignalType[], byte>>
            {
                Tuple.Create(PinType.QIO2, new StepOutputSignalType[] { StepOutputSignalType.QIO5 }, (byte)2),
                Tuple.Create(PinType.QIO5, new StepOutputSignalType[] { }, (byte)8),
                Tuple.Create(PinType.QIO0, new StepOutputSignalType[] { }, (byte)16),
            };

            foreach (var item in List)
            {
                // Any over an empty array is false, so for QIO5 and QIO0 only the None test can
                // add bytes.
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None
                    ||
                    (
                        item.Item2.Any(type => step.OutputSignal[item.Item1].Value == type)
                    )
                )
                {
                    stepSize += item.Item3;
                }
            }

            return stepSize;
        }

        /// <summary>
        /// Total step-area size in bytes. It sums CaculateStepSize over enabled tables, passing the
        /// virtual-mute flag only to the table that holds the POP sentence, together with the POP
        /// index and that table's one-wire flag. It then adds the one-wire control steps, a stop
        /// flag and padding to the chip alignment.
        /// </summary>
        protected override int GetStepSize(QSpeechProject project)
        {
            // Disabled tables add nothing, so a project with no enabled table starts from 0 here.
            int stepSize = project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => this.CaculateStepSize(kvp.Value.SentenceCollection, this.IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value, this.IsOneWire(project, kvp.Key)));
            if (project.Option is NY3Option op && op.OneWire?.Value == SwitchType.Enable)
            {
                // One-wire adds two 8-byte control steps, each padded to a multiple of 16.
                // Example: 100 becomes 108 then 112, then 120 then 128.
                for (int i = 0; i < 2; i++)
                {
                    stepSize += 8; //Control Step Size

                    //Offset to word boundary
                    if (stepSize % 16 != 0)
                    {
                        stepSize += 16 - (stepSize % 16);
                    }
                }
            }

            // An empty step area stays 0, so no stop flag is added and the alignment below leaves
            // it at 0.
            if (stepSize > 0)
            {
                stepSize += 16; //Flag for stop PLAY
            }

            //Offset for chip support
            stepSize += (stepSize % project.Chip.VoiceLengthAligment != 0) ? (project.Chip.VoiceLengthAligment - (stepSize % project.Chip.VoiceLengthAligment)) : 0;

            // The size has been rounded up to VoiceLengthAligment. With an alignment of 64, a size
            // of 145 becomes 145 + (64 - 17) = 192.
            return stepSize;
        }

        /// <summary>
        /// Emits the step bytes in a fixed order: the reserved block, then every sentence of each
        /// enabled table in table order, then the one-wire steps, then padding to the chip
        /// alignment.
        /// </summary>
        protected override IEnumerable<byte> GenerateStep(QSpeechProject project)
        {
            // All parts go into one growing list, because each sentence's starting offset is read
            // from its current length.
            var result = new List<byte>();

            // Reserve 16 words.
            result.AddRange(this.GenerateReserveStep());

            foreach (var tbl in project.Sentences.Items)
            {
                if (tbl.Value.Enabled)
                {
                    foreach (var sen in tbl.Value.SentenceCollection)
                    {
                        // Virtual mute goes to a single sentence, the one matching both the POP
                        // table and the POP index, and only when IsInsertVirtualMute allows it for
                        // the project.
                        bool isInsertVirtualMute = this.IsInsertVirtualMute(project) && (project.Sentences.POPSentence.SentenceType.Value == tbl.Key) && project.Sentences.POPSentence.Value == sen.Index;
                        // result.Count is read before AddRange, so each sentence gets the offset
                        // where its own bytes begin. Changing the loop order therefore moves every
                        // later sentence's offset.
                        result.AddRange(this.GenerateStep(sen, result.Count, isInsertVirtualMute, this.IsOneWire(project, tbl.Key)));
                    }
                }
            }

            // One-wire steps are placed after all sentences and before padding, so the padding
            // covers them too.
            AppendOneWireStep(project, result);

            //alignment to THE chip
            while (result.Count % project.Chip.VoiceLengthAligment > 0)
            {
                // Pads with 0x1F until the length is a multiple of VoiceLengthAligment. A length
                // that is already aligned gets no padding.
                result.Add(0x1F);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Fills page 1 of the start table; all offsets are byte positions in data, and entries are
        /// written at even offsets. Bytes 0 to 127 hold the OKY1 (StepTable1) entries, 128 to 247
        /// the OKY2 (StepTable2) entries, and 248, 250, 252 and 254 the damping and link entries.
        /// startTableCount and okyEndTableCount record how far each block grew, and they decide
        /// whether each later section is written.
        /// </summary>
        protected override void GenerateStartTable_Page1(byte[] data, QSpeechProject project)
        {
            // The pin set is read once and indexed by PinType in every section below.
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            bool isOneWire = false;
            // isOneWire only checks that OneWire is enabled; the OKY2 block uses its own flag,
            // which also requires QIO5 as the key pin.
            if (project.Option is NY3Option op && op.OneWire?.Value == SwitchType.Enable)
            {
                isOneWire = true;
            }

            int startTableCount = 0;

            //OKY1
            FillStartTable(data: data, start: 0, end: 128, ADDRESS_STEP_AND_VOICE_ROM);

            // QIO0's range caps StepTable1: j runs up to and including Range.Value, so a range of
            // 3 writes at most four sentences. If the range is disabled, the OKY1 bytes keep the
            // default address written above.
            if (pins[PinType.QIO0].Range.Enabled)
            {
                for (int j = 0; j < project.Sentences.Items[StepTableType.StepTable1].SentenceCollection.Count; j++)
                {
                    if (j > pins[PinType.QIO0].Range.Value)
                    {
                        break;
                    }

                    //Append One Wire Address. (If Enable)
                    if (isOneWire)
                    {
                        // In one-wire mode each sentence takes two entries: the odd-step address
                        // at j*4 and the sentence address at j*4 + 2. Example: for j = 3 these are
                        // offsets 12 and 14, while without one-wire the sentence entry goes to 6.
                        this.GenerateStartTable(data, j * 2 * 2, OneWireOddStepAddress);
                        startTableCount += 2;
                    }

                    // Each entry adds 2 to startTableCount, one per 2-byte entry. Ten one-wire
                    // sentences therefore reach 40.
                    this.GenerateStartTable(data, ((j * (isOneWire ? 2 : 1)) + (isOneWire ? 1 : 0)) * 2, this.GetStartTableAddress(project.Sentences, StepTableType.StepTable1, j, ADDRESS_STEP_AND_VOICE_ROM));
                    startTableCount += 2;
                }

                //Fill unused offset
                if (startTableCount > 128 && startTableCount < 248)
                {
                    // The rest up to 248 is filled with 0xFFFF only when OKY1 ran past byte 128.
                    // The count then jumps to 248, so the OKY2 block below is skipped.
                    FillStartTable(data, startTableCount, 248, 0xFFFF);
                    startTableCount = 248;
                }
            }

            // This follows IsOneWire's rule for StepTable2: one-wire must be enabled and its key
            // pin must be QIO5.
            bool isOneWireOKY2 = false;
            if (project.Option is NY3Option op2 && op2.OneWire?.Value == SwitchType.Enable)
            {
                if (op2.OneWire?.Key?.Value == PinType.QIO5)
                {
                    isOneWireOKY2 = true;
                }
            }

            //OKY2
            int okyEndTableCount = 128;
            // OKY2 is laid out only if OKY1 stayed within its 128 bytes. Its region is cleared to
            // 0xFFFF, and it is refilled with the default address only when QIO5's range is
            // enabled.
            if (startTableCount <= 128)
            {
                FillStartTable(data: data, start: 128, end: 248, 0xFFFF); //clear Link table

                if (pins[PinType.QIO5].Range.Enabled)
                {
                    FillStartTable(data: data, start: 128, end: 248, ADDRESS_STEP_AND_VOICE_ROM); //clear Link table

                    for (int j = 0; j < project.Sentences.Items[StepTableType.StepTable2].SentenceCollection.Count; j++)
                    {
                        if (j > pins[PinType.QIO5].Range.Value)
                        {
                            break;
                        }

                        //Append One Wire Address. (If Enable)
                        if (isOneWireOKY2)
                        {
                            // Same doubling as OKY1, shifted by 128. Example: j = 3 with one-wire
                            // writes at 140 and 142.
                            this.GenerateStartTable(data, 128 + (j * 2 * 2), OneWireOddStepAddress);
                            okyEndTableCount += 2;
                        }

                        this.GenerateStartTable(data, 128 + ((j * (isOneWireOKY2 ? 2 : 1)) + (isOneWireOKY2 ? 1 : 0)) * 2, this.GetStartTableAddress(project.Sentences, StepTableType.StepTable2, j, ADDRESS_STEP_AND_VOICE_ROM));
                        okyEndTableCount += 2;
                    }
                }
            }

            // rndIndex steps through sentence indices for damping entries that have no assigned
            // sentence. Before it is used at 250 and 252 it wraps to 0 once it exceeds
            // pinMaxRange, which is QIO5's range if enabled and otherwise QIO0's.
            int rndIndex = 0;
            int pinMaxRange = pins[PinType.QIO5].Range.Enabled ? pins[PinType.QIO5].Range.Value : pins[PinType.QIO0].Range.Value;

            //Input 0 damping
            if (startTableCount <= 248 && okyEndTableCount <= 248)
            {
                // In one-wire mode, entry 248 takes the one-wire end-step address. Otherwise it
                // takes the first rotating unused value from the table chosen by whether QIO5's
                // range is enabled.
                int value = ADDRESS_STEP_AND_VOICE_ROM;
                if (isOneWire)
                {
                    value = OneWireEndStepAddress;
                }
                else
                {
                    value = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.QIO5].Range.Enabled, rndIndex);

                    if (this.IsOneWire(project, pins[PinType.QIO5].Range.Enabled ? StepTableType.StepTable2 : StepTableType.StepTable1))
                    {
                        value += 16;
                    }
                    rndIndex++;
                }
                this.GenerateStartTable(data, 248, value);
            }

            //Input 1 damping
            if (startTableCount <= 250 && okyEndTableCount <= 250)
            {
                int value = ADDRESS_STEP_AND_VOICE_ROM;

                // Entry 250 points at QIO2's assigned sentence in whichever table its range names.
                // If that table is one-wire, 16 is added, the same offset the other damping
                // entries get.
                if (pins[PinType.QIO2].Range.Enabled)
                {
                    value = this.GetStartTableAddress(project.Sentences, pins[PinType.QIO2].Range.SentenceType.Value, pins[PinType.QIO2].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.QIO2].Range.SentenceType.Value))
                    {
                        value += 16;
                    }
                }
                else
                {
                    // Without a QIO2 range this entry takes the next rotating value. Example:
                    // pinMaxRange 0 after entry 248 used index 0 wraps rndIndex from 1 back to 0.
                    if (rndIndex > pinMaxRange)
                    {
                        rndIndex = 0;
                    }

                    value = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.QIO5].Range.Enabled, rndIndex);

                    if (this.IsOneWire(project, pins[PinType.QIO5].Range.Enabled ? StepTableType.StepTable2 : StepTableType.StepTable1))
                    {
                        value += 16;
                    }
                    rndIndex++;
                }
                this.GenerateStartTable(data, 250, value);
            }

            //POP damping
            if (startTableCount <= 252 && okyEndTableCount <= 252)
            {
                // Entry 252 always uses the rotating unused value, after the same wrap check as
                // entry 250.
                int value = ADDRESS_STEP_AND_VOICE_ROM;

                if (rndIndex > pinMaxRange)
                {
                    rndIndex = 0;
                }

                value = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.QIO5].Range.Enabled, rndIndex);

                if (this.IsOneWire(project, pins[PinType.QIO5].Range.Enabled ? StepTableType.StepTable2 : StepTableType.StepTable1))
                {
                    value += 16;
                }
                rndIndex++;

                this.GenerateStartTable(data, 252, value);
            }

            //Link Table damping
            if (startTableCount <= 254 && okyEndTableCount <= 254)
            {
                int value = ADDRESS_STEP_AND_VOICE_ROM;

                // Entry 254 points at the POP sentence when POP is enabled, plus 16 for a one-wire
                // table. Otherwise it keeps ADDRESS_STEP_AND_VOICE_ROM.
                if (project.Sentences.POPSentence.Enabled)
                {
                    value = this.GetStartTableAddress(project.Sentences, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, project.Sentences.POPSentence.SentenceType.Value))
                    {
                        value += 16;
                    }
                }
                this.GenerateStartTable(data, 254, value);
            }
        }

        /// <summary>
        /// Fills page 2 between the ADDRESS_SENTENCE_TABLE_*_PAGE2 offsets. The OKY1 and OKY2
        /// regions are set to 0xFFFF, and so are the three IO damping entries and the POP entry.
        /// otpCount and table1Count are set from the start offsets and never change, so each guard
        /// compares fixed offsets.
        /// </summary>
        protected override void GenerateStartTable_Page2(byte[] data, QSpeechProject project)
        {
            int otpCount = ADDRESS_SENTENCE_TABLE_OKY1_PAGE2;

            FillStartTable(data: data, start: ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, end: ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, 0xFFFF); //OKY1
            int table1Count = ADDRESS_SENTENCE_TABLE_OKY2_PAGE2;
            if (otpCount <= ADDRESS_SENTENCE_TABLE_OKY2_PAGE2)
            {
                FillStartTable(data: data, start: ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, end: ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 0xFFFF); //OKY2
            }

            if (otpCount <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2 && table1Count <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2) //Damping
            {
                int value = 0xffff;
                this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, value);
            }

            if (otpCount <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2 && table1Count <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2) //Damping
            {
                int value = 0xffff;
                this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2_PAGE2, value);
            }

            if (otpCount <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2 && table1Count <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2) //Damping
            {
                int value = 0xffff;
                this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3_PAGE2, value);
            }

            if (otpCount <= ADDRESS_SENTENCE_TABLE_POP_PAGE2 && table1Count <= ADDRESS_SENTENCE_TABLE_POP_PAGE2) //POP
            {
                int value = 0xffff;
                this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP_PAGE2, value);
            }
        }

        /// <summary>
        /// Checks the project before a build and throws an Exception carrying a MessageFactory text
        /// at the first problem found. The order of the checks decides which message is shown when
        /// several problems apply.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            // The ROM size is formatted in hex with an H suffix, so a size of 0x8000 is shown as
            // 8000H.
            if (project.Chip.RomUsed > project.Chip.RomSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0021, string.Format("{0:X}H", project.Chip.RomSize)));
            }
            else if (project.Info.Client.Value.Trim() == string.Empty)
            {
                // A client name made only of whitespace counts as missing after Trim.
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));
            }

            //Check section use.
            foreach (var steps in project.Sentences.Items)
            {
                if (steps.Value.Enabled)
                {
                    //Check steps has undefined section.
                    foreach (var step in steps.Value.Where(step => step.Section.Value == null))
                    {
                        // Throws on the first step of an enabled table whose Section is null. The
                        // message names the table and the step index padded to three digits, so
                        // step 7 appears as 007.
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006,
                            OptionFactory.GetOptionText(project.Chip.ICSeries, steps.Key), string.Format("{0:D3}", step.StepIndex)));
                    }
                }
            }

            NY3Option option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // Each enabled table must hold no more sentences than its MaxSentenceCount; disabled
            // tables are not checked.
            foreach (var item in project.Sentences.Items.Where(stepTable => stepTable.Value.Enabled))
            {
                if (item.Value.SentenceCount > item.Value.MaxSentenceCount)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, string.Format("{0}", item.Value.MaxSentenceCount)));
                }
            }

            // The project's step count from CaculateStepCount must not exceed MAX_STEP_COUNT.
            if (this.CaculateStepCount(project) > MAX_STEP_COUNT)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, MAX_STEP_COUNT));
            }

            foreach (PinType pinType in new PinType[] { PinType.QIO0, PinType.QIO5 })
            {
                // The range errors for QIO0 and QIO5 name the pin and the text of its selected
                // trigger function.
                if (!this.CheckForSetneceRange(pins[pinType].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[pinType].Text, pins[pinType].InputOption.TriggerFunction.List[pins[pinType].InputOption.TriggerFunction.Value].Text, string.Empty));
                }
            }

            foreach (PinType pinType in new PinType[] { PinType.QIO2 })
            {
                // QIO2 and POP report range errors with E0033, which takes only a name and no
                // trigger text.
                if (!this.CheckForSetneceRange(pins[pinType].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[pinType].Text, string.Empty));
                }
            }

            if (!this.CheckForSetneceRange(project.Sentences.POPSentence))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));
            }

            if (project.Sentences[StepTableType.StepTable1].Enabled)
            { //Check Sentence Count
                if (project.Sentences[StepTableType.StepTable1].SentenceCount > project.Sentences[StepTableType.StepTable1].MaxSentenceCount)
                {
                    // The message labels the table as OKY1 or OKY2 rather than by its
                    // StepTableType.
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, project.Sentences[StepTableType.StepTable1].MaxSentenceCount, "OKY1", string.Empty));
                }
            }

            if (project.Sentences[StepTableType.StepTable2].Enabled)
            { //Check Sentence Count
                if (project.Sentences[StepTableType.StepTable2].SentenceCount > project.Sentences[StepTableType.StepTable2].MaxSentenceCount)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, project.Sentences[StepTableType.StepTable2].MaxSentenceCount, "OKY2", string.Empty));
                }
            }

            //Check Output Signal.
            this.CheckStepOutputSignal(project);
        }

        /// <summary>
        /// 產生選項
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            // Packs the option bytes into data starting at offset 512. Each byte starts from a
            // fixed base, and flag bits are added at the shifted positions. Because the parts are
            // added rather than ORed, each added bit must fall on a bit that is clear in the base
            // and in the other parts, or the sum carries into the next bit.
            NY3Option option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            data[512] = 6;
            // PWM NoCareBit5Set1KHz sets bits 0 and 6, and LVR disabled adds 24, which is bits 3
            // and 4. Example: both together give 6 + 1 + 64 + 24 = 95.
            data[512] += (byte)(option.PWM.Value ==
                PWMTypes.NoCareBit5Set1KHz ? 1 : 0);
            data[512] += (byte)((option.PWM.Value ==
                PWMTypes.NoCareBit5Set1KHz ? 1 : 0) << 6);
            data[512] += (byte)(option.LVR.Value ==
                SwitchType.Disable ? 24 : 0);

            data[513] = 7;
            data[513] += (byte)(GetValue_AL(option) << 5);

            //Output Channel A or B
            data[514] = 0;
            data[514] += (byte)GetValue_OPOK2VC_OPIO3VC(option);
            // Bit 2 is set when either ToggleOnOff or PauseResume is enabled, while bit 7 below is
            // set only when PauseResume is disabled. So PauseResume enabled gives bit 2 = 1 and
            // bit 7 = 0.
            data[514] += (byte)((option.ToggleOnOff.Value ==
                SwitchType.Enable
                ||
                option.PauseResume.Value ==
                SwitchType.Enable
                ? 1 : 0) << 2);
            data[514] += (byte)((option.PowerOnLoop.Value ==
                SwitchType.Enable ? 1 : 0) << 3);
            data[514] += (byte)((option.PowerOnPlay.Value ==
                SwitchType.Enable ? 1 : 0) << 4);
            data[514] += (byte)((option.KeyPriority.Value ==
                KeyPriorityType.InterruptImmediately ? 1 : 0) << 5);
            data[514] += (byte)((option.MotorRecover.Value ==
                SwitchType.Enable ? 1 : 0) << 6);
            data[514] += (byte)((option.PauseResume.Value ==
                SwitchType.Disable ? 1 : 0) << 7);

            data[515] = (byte)GetValue_PL_CDS(pins[PinType.QIO0]);
            data[515] += (byte)(GetValue_IO(pins[PinType.QIO0], null) << 2);
            data[515] += (byte)(GetValue_OPCMB(pins[PinType.QIO0]) << 3);
            // Bits 4 and 5 are inverted: each is 0 only when InternalFeedback selects the named
            // pin, QIO7 for bit 4 and QIO1 for bit 5. Any other setting, MaskAll included, leaves
            // them at 1.
            data[515] += (byte)((option.InternalFeedback.Value ==
                InternalFeedbackType.Control_QIO7 ? 0 : 1) << 4);
            data[515] += (byte)((option.InternalFeedback.Value ==
                InternalFeedbackType.Control_QIO1 ? 0 : 1) << 5);
            // Bit 6 is 0 when the inherited SecondQIO is true.
            data[515] += (byte)((SecondQIO ? 0 : 1) << 6);
            data[515] += (byte)(GetValue_LargeSink(pins[PinType.QIO0]) << 7);

            // QIO5 gets the same low fields as QIO0 in byte 515, but GetValue_IO receives the
            // option object here instead of null.
            data[516] = (byte)GetValue_PL_CDS(pins[PinType.QIO5]);
            data[516] += (byte)(GetValue_IO(pins[PinType.QIO5], option) << 2);
            data[516] += (byte)(GetValue_OPCMB(pins[PinType.QIO5]) << 3);
            data[516] += (byte)((option.InternalFeedback.Value ==
                InternalFeedbackType.Control_QIO4 ? 0 : 1) << 4);
            data[516] += (byte)(GetValue_OPRCV(option, PinType.QIO5) << 5);
            data[516] += (byte)(GetValue_LargeSink(pins[PinType.QIO5]) << 6);

            // Enabling one-wire starts this byte at 0xF instead of 0xB, which sets bit 2 as well.
            data[517] = (byte)(option.OneWire.Value ==
                SwitchType.Enable ? (0xF) : 0xB);
            data[517] += (byte)(GetValue_PL_CDS(pins[PinType.QIO2]) << 4);
            data[517] += (byte)(GetValue_IO(pins[PinType.QIO2], null) << 6);
            data[517] += (byte)(GetValue_OPCMB(pins[PinType.QIO2]) << 7);

            data[518] = 0b00001011;
            data[518] += (byte)(GetValue_LargeSink(pins[PinType.QIO2]) << 6);

            data[519] = (byte)GetValue_OutputType(pins[PinType.QIO0]);

            data[520] = (byte)GetValue_OutputType(pins[PinType.QIO5]);
            data[520] += (byte)(GetValue_QIO_output(pins[PinType.QIO5]) << 5);

            data[521] = 0b00000100;

            data[522] = (byte)GetValue_OutputType(pins[PinType.QIO2]);
            data[522] += (byte)(GetValue_QIO_output(pins[PinType.QIO2]) << 5);
            data[522] += (byte)(GetValue_QIO2_moto(option) << 6);

            data[523] = 4;

            // Bit 0 is set when TableRandom is disabled; bits 1 to 4 come from the per-pin random
            // and pull-up values of QIO0 and QIO5.
            data[524] = (option.TableRandom.Value ==
                SwitchType.Disable ? (byte)(0x1) : (byte)0x0);
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.QIO0]) << 1);
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.QIO5]) << 2);
            data[524] += (byte)(GetValue_OPRU(pins[PinType.QIO0]) << 3); //R_UP selecrt
            data[524] += (byte)(GetValue_OPRU(pins[PinType.QIO5]) << 4); //En_UP selecrt
            data[524] += (byte)((option.OKY1Sentence.Value ==
                OKYSentenceType.Words_52 ? 0x1 : 0x0) << 5);
            data[524] += (byte)((option.POPInterrupt.Value ==
                SwitchType.Disable ? 0x1 : 0x0) << 6);
            data[524] += (byte)((option.POPInterrupt.Value ==
                SwitchType.Disable ? 0x1 : 0x0) << 7);

            // ModeSwitch enabled passes true as the third argument for QIO0 and QIO5, while QIO2
            // always gets false for both flags.
            data[525] = (byte)OptionCode_TriggerMode(pins[PinType.QIO0],
                false, (option.ModeSwitch.Value == SwitchType.Enable) //local define.
                ? true : false);

            data[526] = (byte)OptionCode_TriggerMode(pins[PinType.QIO5],
                false, (option.ModeSwitch.Value == SwitchType.Enable) //local define.
                ? true : false);

            data[527] = (byte)(option.OneWire.Value == SwitchType.Enable ? 153 : 17);

            data[528] = (byte)OptionCode_TriggerMode(pins[PinType.QIO2],
                false, false);

            data[529] = 17;

            data[530] = 0;
            // Byte 530 holds 128 minus the OKY1 entry count, which is Range + 1 and doubles in
            // one-wire mode. Example: range 9 with one-wire gives 128 - 20 = 108, and a disabled
            // range leaves 0.
            if (pins[PinType.QIO0].Range.Enabled)
            {
                data[530] = (byte)(128 -
                    ((pins[PinType.QIO0].Range.Value + 1) *
                    (option.OneWire.Value == SwitchType.Enable ? 2 : 1)));
            }

            data[531] = 0;
            data[531] = 0x7F;

            data[532] = 0;
            if (pins[PinType.QIO5].Range.Enabled)
            {
                // Byte 532 does the same from 64 for OKY2, doubling only when the one-wire key pin
                // is QIO5, and it is 0x3F when QIO5's range is disabled. Example: range 4 without
                // one-wire gives 64 - 5 = 59.
                data[532] = (byte)(64 - ((pins[PinType.QIO5].Range.Value + 1) *
                    ((option.OneWire.Value == SwitchType.Enable &&
                    option.OneWire.Key.Value == PinType.QIO5) ? 2 : 1)));
            }
            else
            {
                data[532] = 0x3F;
            }

            // With LVR enabled, LVRVoltage sets bits 6 to 7 of byte 532 and bit 7 of byte 530.
            // Each case clears those bits first, so the counts held in the lower bits are kept.
            // Example: VDD20 on a byte 532 of 59 gives 59 | 0x80 = 187.
            if (option.LVR.Value == SwitchType.Enable)
            {
                switch (option.LVRVoltage.Value)
                {
                    // Any voltage without its own case clears both high fields to 0.
                    default:
                        data[532] &= 0x3F;
                        data[532] |= 0b000_00000;
                        data[530] &= 0x7F;
                        break;

                    case VoltageType.VDD19:
                        data[532] &= 0x3F;
                        data[532] |= 0b010_00000;
                        data[530] &= 0x7F;
                        break;

                    case VoltageType.VDD20:
                        data[532] &= 0x3F;
                        data[532] |= 0b100_00000;
                        data[530] &= 0x7F;
                        break;

                    case VoltageType.VDD21:
                        data[532] &= 0x3F;
                        data[532] |= 0b110_00000;
                        data[530] &= 0x7F;
                        break;

                    case VoltageType.VDD22:
                        data[532] &= 0x3F;
                        data[532] |= 0b000_00000;
                        data[530] &= 0x7F;
                        data[530] |= 0b1000_0000;
                        break;

                    case VoltageType.VDD23:
                        data[532] &= 0x3F;
                        data[532] |= 0b010_00000;
                        data[530] &= 0x7F;
                        data[530] |= 0b1000_0000;
                        break;
                }
            }

            data[533] = 0;
            data[533] = 0x3F;
            data[533] |= 0b000_00000;

            data[534] = 0;
            // Byte 535 gains bit 5 when either QIO0 or QIO5 has PlayPause as its trigger function.
            if (pins[PinType.QIO0].InputOption.TriggerFunction.Value == PinTriggerFunciton.PlayPause ||
                pins[PinType.QIO5].InputOption.TriggerFunction.Value == PinTriggerFunciton.PlayPause)
            {
                data[535] = 0b01101100;
            }
            else
            {
                data[535] = 0b01001100;
            }

            data[536] = 0b00111010;
            data[536] += (byte)(GetValue_OP_CC(pins));
            // VDD5_5 adds bit 2, which is clear in this byte's base value.
            data[536] += (byte)((option.VDD.Value ==
                VoltageType.VDD5_5 ? 1 : 0) << 2); //local define.
            data[537] = 0b00000111;
            data[537] += (byte)((option.AntiNoise.Value == SwitchType.Enable ? 1 : 0) << 7); //local define.
            data[541] = 0b11111000;
            // Bits 0 to 2 are inverted flags: each is 0 when, in turn, one-wire is enabled, the
            // key pin is QIO5, or InternalFeedback is MaskAll. Bit 1 follows the key pin even when
            // one-wire is disabled.
            data[541] += (byte)(option.OneWire.Value == SwitchType.Enable ? 0 : 1);
            data[541] += (byte)((option.OneWire.Key.Value == PinType.QIO5 ? 0 : 1) << 1);
            data[541] += (byte)((option.InternalFeedback.Value ==
                InternalFeedbackType.MaskAll ? 0 : 1) << 2);
            data[542] = 0b01110110;
            data[543] = 0b10000000;
        }

        /// <summary>
        /// Wraps the EV and OTP images into an NY3PDBinFile. Along with them it stores chip and
        /// client info, ROM usage, a tool-info chunk with the product version, the voice and mute
        /// sections, the steps of each enabled table, and the sentence ranges of the pins and POP.
        /// </summary>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            NY3PDBinFile result = new NY3PDBinFile(new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, Quaneno.Core.ChipSeries.NY3PD, project.Info.Client.Value),
                new AssemblyProductAttribute("Q-Speech"),
                BinFileFactory.QuanenoProductVersion);
            result.QSpeechBinFileInfo.RecommendedIC = string.Empty;
            result.QSpeechBinFileInfo.UsedRom = project.Chip.RomUsed;
            result.QSpeechBinFileInfo.SupportReadCodeChecksum = false;

            QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo();
            // The version is rebuilt from its four parts so that its FullVersion text can be added
            // to the tool name.
            ProductVersion version = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor, BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);
            toolInfo.Tools.Add("Q-Speech " + version.FullVersion);
            result.ExternChunk.Add(toolInfo);
            AddExternChunkSupportCodeChecksum(result);

            // Only voice sections with a file name or a positive mute are exported. JumpRomSize
            // includes the mute length and TestJumpRomSize does not. SectionRomCount is RomSize_EV
            // divided by the chip alignment using integer division, so 4096 / 64 gives 64.
            foreach (var section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
            {
                result.VoiceSections.Add(
                        new NY3VoiceSection()
                        {
                            FilePath = section.Path.Value,
                            FileName = section.FileName,
                            SampleRate = section.SampleRate,
                            PlaySpeed = (int)section.PlaySpeed.Value,
                            Factor = section.Factor.Value.GetDescription(),
                            SourceLength = section.SourceData.Length,
                            JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value,
                            TestJumpRomSize = section.EncodeData_EV.Length,
                            SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
                            RomSize = section.RomSize_EV,
                            OtpRomSize = section.RomSize_OTP,
                            BaseMute = (byte)section.BaseMute
                        }
                    );
            }

            // Mute sections with a length of zero or less are left out.
            foreach (var mutae in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
            {
                result.MuteSections.Add(
                        new MuteSection()
                        {
                            MuteLength = mutae.Mute.Value,
                            PlaySpeed = (int)mutae.PlaySpeed.Value
                        }
                    );
            }

            // Steps are exported only for enabled tables, in the order they appear in each table.
            if (project.Sentences[StepTableType.StepTable1].Enabled)
            {
                foreach (var step in project.Sentences[StepTableType.StepTable1])
                {
                    result.Sentences[StepTableType.StepTable1].Add(this.GetStep(step));
                }
            }

            if (project.Sentences[StepTableType.StepTable2].Enabled)
            {
                foreach (var step in project.Sentences[StepTableType.StepTable2])
                {
                    result.Sentences[StepTableType.StepTable2].Add(this.GetStep(step));
                }
            }

            NY3Pin pin = project.Pins[PinType.QIO0] as NY3Pin;
            // Ranges are -1 when the range is disabled or the pin is not an NY3Pin. QIO2 and POP
            // report StepTable1 as their table when they are disabled.
            result.Range[StepTableType.StepTable1] = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;
            pin = project.Pins[PinType.QIO5] as NY3Pin;
            result.Range[StepTableType.StepTable2] = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;

            pin = project.Pins[PinType.QIO2] as NY3Pin;
            result.Pin_Sentence[PinType.QIO2].Range = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;
            result.Pin_Sentence[PinType.QIO2].StepTableType = pin != null && pin.Range.Enabled ? pin.Range.SentenceType.Value : StepTableType.StepTable1;

            result.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.Value : -1;
            result.POP_Sentence.StepTableType = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.SentenceType.Value : StepTableType.StepTable1;

            result.EvData = ev;
            result.OtpData = otp;

            return result;
        }

        /// <summary>
        /// Converts a step to its bin-file form. The sentence number becomes 1-based, so SentenceNO
        /// 0 is stored as 1. SectionType is 1 for a voice section and 0 otherwise, and enum
        /// settings are stored as their description text. step.Section.Value must not be null;
        /// CheckProjectForBuild rejects such steps in enabled tables.
        /// </summary>
        private NY3PDStep GetStep(NY3Step step)
        {
            NY3PDStep result = new NY3PDStep();
            result.Sentence = step.SentenceNO + 1;
            result.SectionType = (byte)(step.Section.Value.SectionType == SectionType.Voice ? 1 : 0);
            result.SectionIndex = step.Section.Value.Index;

            result.PlaySpeed = (int)step.PlaySpeed.Value;
            result.IsEnd = step.IsEndStep;

            result.Invert = step.Invert.Value.GetDescription();
            result.OutputSignal[PinType.QIO0] = step.OutputSignal[PinType.QIO0].Value.GetDescription();
            result.OutputSignal[PinType.QIO2] = step.OutputSignal[PinType.QIO2].Value.GetDescription();
            result.OutputSignal[PinType.QIO5] = step.OutputSignal[PinType.QIO5].Value.GetDescription();
            return result;
        }
        #endregion
    }
}
