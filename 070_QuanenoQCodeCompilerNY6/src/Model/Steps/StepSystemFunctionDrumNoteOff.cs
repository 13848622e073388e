/*
 * Step that stops a drum note. collectInformation flags single-note use for the current foreground
 * or background path and records whether the instrument is a literal number. validate requires a
 * melody database, then either checks the instrument against the converted drum list or, when
 * Channel is set, checks only the channel. codegen emits M_QCI_DrumNoteOff. Its arguments are FBG,
 * four page/address slots for the instrument, and a trailing constant. A literal instrument is
 * passed as its index in the drum list, not as its value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionDrumNoteOff : StepSystemFunction
    {
        public StepSystemFunctionDrumNoteOff()
        {            
        }

        /// <summary>
        /// one number or two register
        /// </summary>
        public List<Operand> InstrumentOperands
        {
            // Returns the live list, so callers add instrument operands to it directly.
            get
            {
                return instOps;
            }
        }

        public Operand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by collectInformation; validate and codegen read it, so they must run
        /// afterwards.
        /// </summary>
        private bool instAsNumber;

        private List<Operand> instOps = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            var p = provider.GetService<IProgramConfigService>();
            var operands = provider.GetService<IOperandService>();
            // Only the first matching context is flagged, checked in the order foreground, BG1,
            // BG2.
            if (IsFg)
            {
                p.Set(ConfigId.FG_SINGLE_NOTE);
            }
            else if (IsBg1)
            {
                p.Set(ConfigId.BG1_SINGLE_NOTE);
            }
            else if (IsBg2)
            {
                p.Set(ConfigId.BG2_SINGLE_NOTE);
            }
            instOps.ForEach(o =>
            {
                operands.FindOperand(o);
            });
            // True when any instrument operand is a number; that number is then treated as a drum
            // instrument id.
            instAsNumber = instOps.Any(o => o.Type == SymbolType.Number);
        }

        
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbService = provider.GetService<IMelodyDatabaseService>();
            
            // A missing database is reported here, and the drum-list checks below are skipped.
            if(!mdbService.Exists())
            {
                ec.Add(Location, QCodeErrorId.REQUIRED_MDB, "DrumNoteOff");
            }
            // Instrument checks apply only when there is no Channel; with a Channel, only the
            // channel operand is checked.
            if (Channel == null)
            {
                // Accepts exactly one number, or variable and two-register operands, under an
                // 8-bit width limit.
                ParameterRules.Apply(
                ParameterRules.Bitwidth(
                ParameterRules.OfType(
                ParameterRules.Or(
                    ParameterRules.ExactOne(
                        ParameterRules.OfType(SymbolType.Number)
                    )),
                   SymbolType.Variable,
                   SymbolType.TwoRegister),
                8),
                instOps)
                .PopulateTo(ec);

                if (mdbService.Exists())
                {                    
                    // The converted melody data supplies the list of drum instruments available.
                    var converted = provider.GetService<IConvertedResultService>()[mdbService.AsMd3()];
                    if (instAsNumber)
                    {
                        // A literal instrument must appear in the drum list; the error spans from
                        // the first instrument operand to the last.
                        var ins_num = instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                        if (!converted.Drums.Contains(ins_num))
                        {
                            ec.Add(TextLocationUtil.Merge(instOps.First().Location, instOps.Last().Location), QCodeErrorId.PARAM_INVALID_DRUM_INST);
                        }
                    }
                    else
                    {
                        // A register-held instrument is unknown at compile time, so only an empty
                        // drum list is reported.
                        if (converted.Drums.Count()==0)
                        {
                            ec.Add(Location, QCodeErrorId.PARAM_NO_DRUM_INSTRUMENT);
                        }
                    }
                }

            }
            else
            {

                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly),
                    new Operand[] { Channel })
                .PopulateTo(ec);
            }

            
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            
            var r = provider.GetService<IRegisterService>();
            var mdb_service = provider.GetService<IMelodyDatabaseService>();

            // Expects a melody database to exist, which validate requires.
            var converted = provider.GetService<IConvertedResultService>()[mdb_service.AsMd3()];


            var ex = new List<INyasmExpression>();
            ex.Add(FBG);
            if (instAsNumber)
            {                
                var ins_num = instOps.First(o => o.Type == SymbolType.Number).NumberValue;


                // The instrument becomes its index in the drum list; e.g. Drums [35, 38, 42] with
                // instrument 38 gives index 1. If nothing matches, FirstOrDefault yields a default
                // pair whose Key is 0.
                var rom_addr = converted.Drums
                    .Select((o, i) => new KeyValuePair<int, int>(i, o))
                    .FirstOrDefault(o => o.Value == instOps.First(p => p.Type == SymbolType.Number).NumberValue);

                // Literal form fills the four slots with an unused page, the index, then an unused
                // page and an unused RAM slot.
                ex.Add(FirmwareApi.RamPageNoUsed);
                ex.Add(rom_addr.Key.AsExpression());
                
                ex.Add(FirmwareApi.RamPageNoUsed);
                ex.Add(FirmwareApi.RamNoUsed);
            }
            else
            {                                
                var ins_op_ex_collection = new List<INyasmExpression>();
                foreach (var o in instOps)
                {
                    if (o.Type == SymbolType.Variable)
                    {
                        // A variable contributes its register page followed by its name.
                        var reg = r.GetRegisterByName(o.RegisterValue);
                        ins_op_ex_collection.Add(reg.Page.AsExpression());
                        ins_op_ex_collection.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.TwoRegister)
                    {
                        // A two-register operand is passed as its l register, then its h register,
                        // each preceded by its page.
                        var regh = r.GetRegisterByName(o.RegisterValue + "h");
                        var regl = r.GetRegisterByName(o.RegisterValue + "l");
                        ins_op_ex_collection.Add(regl.Page.AsExpression());
                        ins_op_ex_collection.Add((o.RegisterValue + "l").AsExpression());
                        ins_op_ex_collection.Add(regh.Page.AsExpression());
                        ins_op_ex_collection.Add((o.RegisterValue + "h").AsExpression());
                    }
                }
                // Pads to four expressions, i.e. two page/register pairs. A single variable gives
                // two and gets one padding pair; a two-register operand already gives four.
                while (ins_op_ex_collection.Count < 4)
                {
                    ins_op_ex_collection.Add(FirmwareApi.RamPageNoUsed);
                    ins_op_ex_collection.Add(FirmwareApi.RamNoUsed);
                }
                ex.AddRange(ins_op_ex_collection);                
            }
            // With one number, one variable or one two-register operand, the command ends up with
            // six arguments: FBG, four instrument slots and this constant.
            ex.Add(CodegenHelper.AsExpression(6));
            return new NyasmCommand("M_QCI_DrumNoteOff", ex);
        }


    }
}
