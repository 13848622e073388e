/*
 * Compiles an instrument note step into one M_QCI_InstNoteOn command. collectInformation turns the
 * note text into pitch and octave, resolves the instrument and velocity operands, records whether
 * each list holds a literal number, and sets program config flags. validate and codegen read those
 * cached fields, so collectInformation must run before both. validate checks the melody database
 * include, the note, the operand shapes and, for a literal instrument, that the converted database
 * holds it and supports the note. codegen builds the arguments in a fixed order: FBG, the
 * instrument block, octave, pitch, the velocity block, then a constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Infos;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionInstNoteOn : StepSystemFunction
    {
        public StepSystemFunctionInstNoteOn()
        {
        }

        /// <summary>
        /// The getters return these same lists, so callers fill them by adding operands to the
        /// returned lists.
        /// </summary>
        List<Operand> instOps = new List<Operand>();
        List<Operand> velocityOps = new List<Operand>();
        /// <summary>
        /// Set in collectInformation to true when any operand in its list resolved to a Number;
        /// this choice picks the literal or register form in validate and codegen.
        /// </summary>
        bool instIsNumber;
        bool velocityIsNumber;
        /// <summary>
        /// -1 is the starting value. validate reports InvalidParameter when either field is -1
        /// after convertNote.
        /// </summary>
        int pitch = -1;
        int octave = -1;
        string note = string.Empty;

        public List<Operand> InstrumentOperands
        {
            get { return this.instOps; }
        }

        public List<Operand> VelocityOperands
        {
            get { return this.velocityOps; }
        }

        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();
            IOperandService operands = provider.GetService<IOperandService>();


            // The three checks are independent, so a step flagged for more than one of FG, BG1 and
            // BG2 sets each matching config.
            if (this.IsFg)
            {
                configs.Set(ConfigId.FG_NOTEON);
            }

            if (this.IsBg1)
            {
                configs.Set(ConfigId.BG1_NOTEON);
            }

            if (this.IsBg2)
            {
                configs.Set(ConfigId.BG2_NOTEON);
            }
            #region Pitch, Octave

            // convertNote writes both out fields. A -1 in either one is treated downstream as a
            // note that could not be read.
            Utility.convertNote(note, out pitch, out octave);

            #endregion

            #region Instruments

            // Each operand goes through FindOperand before its Type is read on the next line.
            instOps.ForEach(o => operands.FindOperand(o));
            instIsNumber = this.instOps.Any(o => o.Type == SymbolType.Number);

            #endregion

            #region Velocities

            velocityOps.ForEach(o => operands.FindOperand(o));
            velocityIsNumber = this.velocityOps.Any(o => o.Type == SymbolType.Number);

            #endregion

            // This also applies when instOps is empty, because Any returns false for an empty
            // list.
            if (!instIsNumber)
            {
                configs.Set(ConfigId.INSTRUMENT_BY_REGISTER);
            }
        }


        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            // A missing include is only reported. The checks below still run, but the database
            // lookups are skipped.
            if (!mdb.Included())
            {
                errors.Add(this.Location, QCodeErrorId.NeedInclude, "InstNoteOn");
            }

            // The original note text is attached to the error.
            if (pitch == -1 || octave == -1)
            {
                errors.Add(this.Location, QCodeErrorId.InvalidParameter, note);
            }

            // The instrument operands are checked against the chained rules: a single Number from
            // 0 to 127, or byte and word registers, within an 8-bit width. Any failures are copied
            // into errors.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 0, 127, "")),
                        SymbolType.ByteRegister, SymbolType.WordRegister),
                    8),
                this.instOps).PopulateTo(errors);
            if (instIsNumber)
            {
                // When the list mixes operand kinds, only the first Number is used.
                int ins = instOps.First(o => o.Type == SymbolType.Number).NumberValue;

                if (!mdb.Included())
                {
                    // Nothing to do.
                }
                else
                {
                    var mdbInfo = provider.GetService<IConvertedResultService>().GetMdbInfo();
                    // A null mdbInfo is reported as InstrumentNotFound too. So is operand 25 when
                    // no instrument has GmIndex 25.
                    if (mdbInfo == null || !mdbInfo.Instruments.Any(o=>o.GmIndex == ins))
                    {
                        errors.Add(this.Location, QCodeErrorId.InstrumentNotFound);
                    }
                    else
                    {
                        var instrument = mdbInfo.Instruments.FirstOrDefault(o => o.GmIndex == ins);
                        // Supports is skipped when the note failed to parse, so an invalid note
                        // yields one error rather than two.
                        if(pitch != -1 && octave != -1 && !instrument.Supports(pitch, octave))
                        {
                            errors.Add(this.Location, QCodeErrorId.UnsupportedNote, note);
                        }
                    }
                }
            }
            else
            {
                var mdbInfo = provider.GetService<IConvertedResultService>().GetMdbInfo();
                // A register value is not known here, so the only check is for an included
                // database whose converted instrument list is empty.
                if (mdb.Included() && mdbInfo != null && !mdbInfo.Instruments.Any())
                {
                    errors.Add(this.Location, QCodeErrorId.AddInstrumentFirst);
                }
            }

            // Velocity operands use the same rule chain as the instruments, including the 0 to 127
            // range.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 0, 127, "")),
                        SymbolType.ByteRegister, SymbolType.WordRegister),
                    8),
                this.velocityOps).PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();
            var mdbInfo = provider.GetService<IConvertedResultService>().GetMdbInfo();

            var args = new List<INyasmExpression>();
            args.Add(FBG);

            // The literal form emits 1, the instrument's Order in the converted database, and
            // RamNoUsed. First throws if no instrument matches, so this depends on the match that
            // validate checks.
            if (this.instIsNumber)
            {
                int instNo = this.instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                int order = mdbInfo.Instruments.First(o => o.GmIndex == instNo).Order;

                args.Add(CodegenHelper.AsExpression(1));
                args.Add(CodegenHelper.AsExpression(order));
                args.Add(FirmwareApi.RamNoUsed);

            }
            else
            {
                var instArgs = new List<INyasmExpression>();

                // In the register form, a byte register emits its name and a word register emits
                // name+"l" followed by name+"h".
                this.instOps.ForEach(delegate(Operand o)
                {
                    if (o.Type == SymbolType.ByteRegister)
                    {
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue));
                    }
                    else if (o.Type == SymbolType.WordRegister)
                    {
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "l"));
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "h"));
                    }
                });

                // Pads to at least two slots. For example, one byte register r gives 0, r,
                // RamNoUsed, and one word register w gives 0, wl, wh.
                while (instArgs.Count < 2)
                {
                    instArgs.Add(FirmwareApi.RamNoUsed);
                }

                args.Add(CodegenHelper.AsExpression(0));
                args.AddRange(instArgs);
            }

            // The octave is emitted one lower than convertNote returned, so octave 4 becomes 3.
            // The pitch follows unchanged.
            args.Add(CodegenHelper.AsExpression(octave - 1));
            args.Add(CodegenHelper.AsExpression(pitch));

            // The velocity block mirrors the instrument block: either 1, the literal value and
            // RamNoUsed, or 0 followed by at least two register slots.
            if (velocityIsNumber)
            {
                int velocity = this.velocityOps.First(o => o.Type == SymbolType.Number).NumberValue;

                args.Add(CodegenHelper.AsExpression(1));
                args.Add(CodegenHelper.AsExpression(velocity));
                args.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                var velArgs = new List<INyasmExpression>();

                this.velocityOps.ForEach(delegate(Operand o)
                {
                    if (o.Type == SymbolType.ByteRegister)
                    {
                        velArgs.Add(CodegenHelper.AsExpression(o.RegisterValue));
                    }
                    else if (o.Type == SymbolType.WordRegister)
                    {
                        velArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "l"));
                        velArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "h"));
                    }
                });

                while (velArgs.Count < 2)
                {
                    velArgs.Add(FirmwareApi.RamNoUsed);
                }

                args.Add(CodegenHelper.AsExpression(0));
                args.AddRange(velArgs);
            }


            // Every M_QCI_InstNoteOn call ends with the fixed value 4.
            args.Add(CodegenHelper.AsExpression(4));

            return new NyasmCommand("M_QCI_InstNoteOn", args);
        }

        /// <summary>
        /// Nine path kinds in which this step is forbidden. The Instrument, mute and PauseM steps
        /// return the same list.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.I3C_Timeout,
                    PathType.I3D_Scene,
                    PathType.I3E_CntRPass,
                    PathType.I3F_MidiEvt,
                    PathType.TitleSetting,
                    PathType.RoundStComp,
                    PathType.PauseResume,
                    PathType.SceneChanged,
                    PathType.SceneChanging,
                };
            }
        }
    }
}
