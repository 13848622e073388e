/*
 * Builds the voice-play command for a step whose voice index comes from one to four register
 * operands and whose play speed is a fixed number. collectInformation resolves each operand that
 * is set and marks the PLAYV_BY_IDX program config. validate checks those operands and applies a
 * BitsMax rule with limit 16 to the VARW and VARD ones. It also reports errors when no voice files
 * exist or when any voice file has split enabled. codegen then lays out the parameter list: a
 * four-entry header, four index slots, the auto-increment flag, a speed mode and value, and one
 * trailing unused slot.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPlayVR2 : StepSystemFunctionPlayVBase
    {

        /// <summary>
        /// sMode goes to the base class. SMode later selects between the PlayV and PlayVS command
        /// names and is also used as the name in the split-audio error.
        /// </summary>
        public StepSystemFunctionPlayVR2(bool sMode)
            : base(sMode)
        {
        }

        /// <summary>
        /// The index operands are expected to be filled from op1 upward, because codegen tests op1,
        /// then op1+op2, and so on. In its last branches codegen reads op1 without a null check, so
        /// op1 must be set before codegen runs.
        /// </summary>
        private Operand op1;

        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }
        private Operand op2;

        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }
        private Operand op3;

        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }
        private Operand op4;

        public Operand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }

        /// <summary>
        /// Emitted as the literal 1 when true and 0 when false, in the slot after the four index
        /// slots.
        /// </summary>
        private bool autoInc;

        public bool AutoIncrement
        {
            get { return autoInc; }
            set { autoInc = value; }
        }


        /// <summary>
        /// Zero means the speed is left as it is. Any other value is cut to Int32 and converted
        /// with Utility.convertSampleRate in codegen. For example, 8000.7 reaches the converter as
        /// 8000.
        /// </summary>
        private Single speed;

        public Single PlaySpeed
        {
            get { return speed; }
            set { speed = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            // The base collection runs after the services are fetched and before the operands are
            // resolved.
            base.collectInformation(provider);

            if (op1 != null)
            {
                operandService.FindOperand(op1);
            }
            if (op2 != null)
            {
                operandService.FindOperand(op2);
            }
            if (op3 != null)
            {
                operandService.FindOperand(op3);
            }
            if (op4 != null)
            {
                operandService.FindOperand(op4);
            }
            // The config is marked whenever this step exists, even if no operand was set.
            configService.Set(ConfigId.PLAYV_BY_IDX);
        }


        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IOperandService operandService = provider.GetService<IOperandService>();
            var voiceFileService = provider.GetService<IVoiceFileService>();
            base.validate(provider);

            if (op1 != null)
            {
                operandService.ValidateOperand(provider, op1);
            }
            if (op2 != null)
            {
                operandService.ValidateOperand(provider, op2);
            }
            if (op3 != null)
            {
                operandService.ValidateOperand(provider, op3);
            }
            if (op4 != null)
            {
                operandService.ValidateOperand(provider, op4);
            }
            // The operands are passed from op4 down to op1 with nulls dropped, which is the same
            // order codegen emits them in.
            ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.VARW, SymbolType.VARD), 16)
                .Apply(new[] { op4, op3, op2, op1 }.Where(o => o != null))
                .PopulateTo(errors);

            // Reports PlayV_FNF at this step's location when the voice file service holds no
            // items.
            if (!voiceFileService.Any())
            {
                errors.Add(Location, QCodeErrorId.PlayV_FNF);
            }
            if (voiceFileService.Items.Any(o => o.EnableSplit))
            {
                // The error text names PlayVS or PlayV, depending on SMode.
                errors.Add(Location, QCodeErrorId.PlayV_SplitAudioNotSupport_None, (SMode) ? "PlayVS" : "PlayV");
            }
        }
        /// <summary>
        /// With four single-slot operands, the list is 4 header entries, 4 index entries, 1
        /// auto-increment flag, 2 speed entries and 1 trailing entry, so 12 expressions in all.
        /// Every branch below adds exactly four index entries, which keeps the positions after them
        /// fixed.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regService = provider.GetService<IRegisterService>();
            List<INyasmExpression> param = new List<INyasmExpression>();
            param.Add(base.FBG);
            // A null Channel is passed to GetChannelExpression as it is.
            param.Add(VoiceChannelHelper.GetChannelExpression(this.Channel, provider));
            param.Add(CodegenHelper.AsExpression(255));
            param.Add(CodegenHelper.AsExpression(0));


            if (op1 != null && op2 != null && op3 != null && op4 != null)
            {
                // Each register is looked up by name in the register service before its name is
                // emitted.
                regService.GetRegisterByName(op1.RegisterValue);
                regService.GetRegisterByName(op2.RegisterValue);
                regService.GetRegisterByName(op3.RegisterValue);
                regService.GetRegisterByName(op4.RegisterValue);

                param.AddRange(new[] { 
                    CodegenHelper.AsExpression(op4.RegisterValue),
                            CodegenHelper.AsExpression(op3.RegisterValue),
                            CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue)
                });
            }
            else if (op1 != null && op2 != null && op3 != null)
            {
                // Three operands fill the first three slots in reverse order, and the fourth slot
                // gets RamNoUsed.
                regService.GetRegisterByName(op1.RegisterValue);
                regService.GetRegisterByName(op2.RegisterValue);
                regService.GetRegisterByName(op3.RegisterValue);

                param.AddRange(new[] { 
                    CodegenHelper.AsExpression(op3.RegisterValue),
                            CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue), 
                            FirmwareApi.RamNoUsed

                });
            }
            else if (op1 != null && op2 != null)
            {
                // With two operands, only op1's type picks the layout; a VARD takes two slots per
                // operand, any other type takes one.
                if (op1.Type != SymbolType.VARD)
                {
                    // op1 is not VARD here, so each operand takes one slot: op2 first, then op1,
                    // then two RamNoUsed.
                    regService.GetRegisterByName(op1.RegisterValue);
                    regService.GetRegisterByName(op2.RegisterValue);


                    param.AddRange(new[] { 
                       CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed

                    });
                }
                else
                {
                    // The registers are looked up with lowercase "h" and "l" suffixes but emitted
                    // with uppercase "L" and "H", low half first. For example, op1 "r0" and op2
                    // "r1" emit r1L, r1H, r0L, r0H.
                    regService.GetRegisterByName(op1.RegisterValue + "h");
                    regService.GetRegisterByName(op1.RegisterValue + "l");
                    regService.GetRegisterByName(op2.RegisterValue + "h");
                    regService.GetRegisterByName(op2.RegisterValue + "l");
                    param.AddRange(new[] { 
                        CodegenHelper.AsExpression(op2.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op2.RegisterValue+"H"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"H"),

                    });
                }
            }
            else if (op1.Type != SymbolType.VARD)
            {
                // This branch is reached when op2 is null. A single non-VARD op1 takes one slot,
                // and three RamNoUsed pad the block to four.
                regService.GetRegisterByName(op1.RegisterValue);


                param.AddRange(new[] { 
                       CodegenHelper.AsExpression(op1.RegisterValue),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed

                });
            }
            else
            {
                // A single VARD op1 emits its low half, then its high half, then two RamNoUsed.
                regService.GetRegisterByName(op1.RegisterValue + "h");
                regService.GetRegisterByName(op1.RegisterValue + "l");
                param.AddRange(new[] { 
                        CodegenHelper.AsExpression(op1.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"H"),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed,

                });
            }


            if (autoInc)
            {
                param.Add(CodegenHelper.AsExpression(1));
            }
            else
            {
                param.Add(CodegenHelper.AsExpression(0));
            }


            if (speed != 0)   // NO_CHANGE  TO 和以前有點不一樣， TO 不一定是 0 ，是 0 保留原有狀態
            {
                Int32 val = Utility.convertSampleRate((Int32)speed);
                // Mode 1 carries the converted rate. Mode 2, with 0, is emitted when speed is 0.
                param.Add(CodegenHelper.AsExpression(1));
                param.Add(CodegenHelper.AsExpression(val));
            }
            else
            {
                param.Add(CodegenHelper.AsExpression(2));
                param.Add(CodegenHelper.AsExpression(0));
            }

            // A closing RamNoUsed slot ends every parameter list built here.
            param.Add(FirmwareApi.RamNoUsed);


            // The same parameter list goes to either M_QCI_PlayV or M_QCI_PlayVS, chosen by SMode.
            if (SMode == false)
                return new NyasmCommand("M_QCI_PlayV", param);
            else
                return new NyasmCommand("M_QCI_PlayVS", param);
        }
    }
}
