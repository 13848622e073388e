/*
 * Turns SPI commands, and one action-mark state change, into single Nyasm macro calls. Each SPI
 * step collects its operands through Add methods, most significant first. It then goes through
 * three calls on a service provider. collectInformation registers every operand with the operand
 * service. validate checks each operand and applies type and width rules to the whole group.
 * codegen emits the operands in reverse, lowest part first, pads fixed-size slots with pairs of
 * RamPageNoUsed and RamNoUsed expressions, and ends with the channel index from the shared base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Service = Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    // has address and target
    // first addresses are written then
    // targets then filled with non-used stuff
    class StepSpiWrd : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Address operands in the order they were added, most significant first; codegen walks
        /// them in reverse so the lowest part comes first.
        /// </summary>
        private List<Operand> addrOpsHigh2Low = new List<Operand>();
        /// <summary>
        /// Target operands, kept in the same high-to-low order as the addresses.
        /// </summary>
        private List<Operand> targetOpsHigh2Low = new List<Operand>();
        /// <summary>
        /// Appends in call order, so callers must add the most significant address part first;
        /// repeated calls keep adding to the list.
        /// </summary>
        public void AddAddress(params Operand[] addresses) {
            addrOpsHigh2Low.AddRange(addresses);
        }
        public void AddTarget(params Operand[] targets) {
            targetOpsHigh2Low.AddRange(targets);
        }
        /// <summary>
        /// Looks up each address and target operand before the base class collects its own
        /// information, which is the reverse of the order used by the sibling steps.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {
            var operands = provider.GetService<IOperandService>();

            addrOpsHigh2Low.ForEach(o => operands.findOperand(o));
            targetOpsHigh2Low.ForEach(o => operands.findOperand(o));

            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);
            var operands = provider.GetService<IOperandService>();
            addrOpsHigh2Low.ForEach(o => operands.validateOperand(ec, o));
            targetOpsHigh2Low.ForEach(o => operands.validateOperand(ec, o));

            // Each address operand must be a single number from 0 to 16777215, the largest 24-bit
            // value, or a label or variable no wider than 24 bits; violations are copied into ec.
            ParameterRules.Apply(ParameterRules.OfType(
                ParameterRules.Or(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER).ExactOne(), 0, 16777215, "")),
                SymbolType.Label, SymbolType.Variable)
                .BitsMax(24),
                addrOpsHigh2Low
                ).PopulateTo(ec);

            // Targets follow the same rule limited to one byte: a single number from 0 to 255, or
            // a label or variable of at most 8 bits.
            ParameterRules.Apply(ParameterRules.OfType(
                ParameterRules.Or(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER).ExactOne(), 0, 255, "")),
                SymbolType.Label, SymbolType.Variable)
                .BitsMax(8),
                targetOpsHigh2Low
               ).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();

            var addrExpr = new List<INyasmExpression>();
            // Reverse turns the high-to-low list into low-to-high order, and each operand may
            // expand into several expressions.
            foreach (var op in addrOpsHigh2Low.Reverse<Operand>()) {
                addrExpr.AddRange(op.ToCodegenParameters(provider));
            }
            // Pads the address block to twelve expressions with placeholder pairs; for example,
            // six expressions from the operands get three pairs. Because each round adds two
            // entries, the loop stops at exactly twelve only when the count is even.
            while (addrExpr.Count < 12) {
                addrExpr.Add(FirmwareApi.RamPageNoUsed);
                addrExpr.Add(FirmwareApi.RamNoUsed);
            }

            var targetExpr = new List<INyasmExpression>();
            foreach (var op in targetOpsHigh2Low.Reverse<Operand>()) {
                targetExpr.AddRange(op.ToCodegenParameters(provider));
            }
            // The target block is padded the same way to four expressions, so with no targets it
            // holds two placeholder pairs.
            while (targetExpr.Count < 4) {
                targetExpr.Add(FirmwareApi.RamPageNoUsed);
                targetExpr.Add(FirmwareApi.RamNoUsed);
            }

            // Argument layout: the address block, then the target block, then the channel index as
            // the last argument.
            return new NyasmCommand("M_QCI_SpiWRD",
                addrExpr.Concat(targetExpr).Concat(new INyasmExpression[] { ChannelIndex.AsExpression() })
            );
        }
    }

    // has address and target
    // first addresses are written then
    // targets and bits are filled with non-used stuff
    class StepSpiRdd : AbstractStepSpiCommandWithChannel {
        private List<Operand> addrOpsHigh2Low = new List<Operand>();
        /// <summary>
        /// Targets receive the read data, so validation admits only labels and variables here.
        /// </summary>
        private List<Operand> targetOpsHigh2Low = new List<Operand>();
        public void AddAddress(params Operand[] parameters) {
            addrOpsHigh2Low.AddRange(parameters);
        }
        public void AddTarget(params Operand[] parameters) {
            targetOpsHigh2Low.AddRange(parameters);
        }
        /// <summary>
        /// Unlike the write variant, the base class collects first and the operands are looked up
        /// afterwards.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            var operands = provider.GetService<IOperandService>();

            addrOpsHigh2Low.ForEach(o => operands.findOperand(o));
            targetOpsHigh2Low.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);
            var operands = provider.GetService<IOperandService>();
            addrOpsHigh2Low.ForEach(o => operands.validateOperand(ec, o));
            targetOpsHigh2Low.ForEach(o => operands.validateOperand(ec, o));

            // The address rule differs from the write variant only in leaving out the ExactOne
            // condition on the numeric branch.
            ParameterRules.Apply(ParameterRules.OfType(
                ParameterRules.Or(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 16777215, "")),
                SymbolType.Label, SymbolType.Variable)
                .BitsMax(24),
                addrOpsHigh2Low
                ).PopulateTo(ec);

            // Targets must be labels or variables at most 8 bits wide; numbers are not among the
            // accepted types.
            ParameterRules.Apply(ParameterRules
                    .OfType(SymbolType.Label, SymbolType.Variable)
                    .BitsMax(8),
                    targetOpsHigh2Low
                    ).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();

            var addrExpr = new List<INyasmExpression>();
            foreach (var op in addrOpsHigh2Low.Reverse<Operand>()) {
                addrExpr.AddRange(op.ToCodegenParameters(provider));
            }
            // Padding to twelve address expressions and four target expressions works as in the
            // write variant.
            while (addrExpr.Count < 12) {
                addrExpr.Add(FirmwareApi.RamPageNoUsed);
                addrExpr.Add(FirmwareApi.RamNoUsed);
            }

            var targetExpr = new List<INyasmExpression>();
            foreach (var op in targetOpsHigh2Low.Reverse<Operand>()) {
                targetExpr.AddRange(op.ToCodegenParameters(provider));
            }
            while (targetExpr.Count < 4) {
                targetExpr.Add(FirmwareApi.RamPageNoUsed);
                targetExpr.Add(FirmwareApi.RamNoUsed);
            }

            // The result list is assembled step by step; the channel goes last as a number
            // expression with the arguments 16 and 4, not through AsExpression.
            var result = new List<INyasmExpression>();
            result.AddRange(addrExpr);
            result.AddRange(targetExpr);
            result.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));           
            return new NyasmCommand("M_QCI_SpiRDD", result.ToArray());
        }
    }

    // has IDs
    // the channel is always last entry in stack
    class StepSpiRdid : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// ID operands in high-to-low order; there is no padding, so the number of macro arguments
        /// follows the operands given.
        /// </summary>
        private List<Operand> opsHighToLow = new List<Operand>();
        public void Add(params Operand[] ops) {
            opsHighToLow.AddRange(ops);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            var operands = provider.GetService<IOperandService>();
            foreach (var o in opsHighToLow) {
                operands.findOperand(o);
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var operands = provider.GetService<IOperandService>();
            base.validate(ec, provider);
            foreach (var o in opsHighToLow) {
                operands.validateOperand(ec, o);
            }

            // Every ID operand must be a label or variable, checked with Bitwidth(24) rather than
            // the BitsMax limit used by the address steps.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Label, SymbolType.Variable).Bitwidth(24), opsHighToLow).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();
            var exprs = new NyasmExpressionCollection();
            // Each operand's expressions are added lowest part first, then the channel is appended
            // as the last entry.
            foreach (var op in opsHighToLow.Reverse<Operand>()) {
                exprs.Add(op.ToCodegenParameters(provider));
            }
            exprs.Add(ChannelIndex.AsExpression());
            return new NyasmCommand("M_QCI_SPIRDID", exprs);
        }
    }

    // has data
    // all operands can contain variables
    // all operands contain constants or operand ids up to 32bit length
    // the channel is always last entry in stack, respectively the only result
    class StepSpiWrite : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Data operands to send, most significant first.
        /// </summary>
        private List<Operand> opsHighToLow = new List<Operand>();
        public void Add(params Operand[] parameters) {
            opsHighToLow.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.validateOperand(ec, o));

            // Each data operand must be a single number from 0 to 255, or a label or variable of
            // at most 8 bits.
            ParameterRules.Apply(ParameterRules.OfType(
                ParameterRules.Or(
                     ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER).ExactOne(),
                     0, 255, "")),
                SymbolType.Label, SymbolType.Variable)
                .BitsMax(8),
                opsHighToLow
               ).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            var exprs = new List<INyasmExpression>();
            foreach (var op in opsHighToLow.Reverse<Operand>()) {
                exprs.AddRange(op.ToCodegenParameters(provider));
            }
            // With no data operands the loop adds two placeholder pairs; with two expressions it
            // adds one pair, giving four.
            while (exprs.Count < 4) {
                exprs.Add(FirmwareApi.RamPageNoUsed);
                exprs.Add(FirmwareApi.RamNoUsed);
            }
            exprs.Add(ChannelIndex.AsExpression());
            // M_QCI_SpiTx receives the data in low-to-high order, then any padding, then the
            // channel.
            return new NyasmCommand("M_QCI_SpiTx", exprs);
        }
    }

    // has data
    // the channel is always last entry in stack, respectively the only result
    class StepSpiRead : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Destinations for received bytes; validation accepts only labels and variables with a
        /// Bitwidth of 8.
        /// </summary>
        private List<Operand> opsHighToLow = new List<Operand>();
        public void Add(params Operand[] parameters) {
            opsHighToLow.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.validateOperand(ec, o));

            // 8 bits are read
            ParameterRules.Apply(ParameterRules
                .OfType(SymbolType.Label, SymbolType.Variable)
                .Bitwidth(8), opsHighToLow).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            var exprs = new NyasmExpressionCollection();
            // No padding here, so the argument count depends on how many destinations were added.
            foreach (var op in opsHighToLow.Reverse<Operand>()) {
                exprs.Add(op.ToCodegenParameters(provider));
            }
            exprs.Add(ChannelIndex.AsExpression());
            return new NyasmCommand("M_QCI_SpiRx", exprs);
        }
    }


    // no parameters
    class StepSpiDp : AbstractStepSpiCommandWithChannel {  
        /// <summary>
        /// The only argument is the channel, given as a number expression with the arguments 16 and
        /// 4.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {         
            return new NyasmCommand("M_QCI_SPIDP",
                new NyasmNumberExpression(ChannelIndex, 16, 4)
            );
        }
    }

    // has register targets
    // all operands may contain variables
    // up to 4 operands are possible, they are filled with operands not in use
    class StepSpiRdp : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Register targets in high-to-low order; the list may stay empty.
        /// </summary>
        private List<Operand> opsHigh2Low = new List<Operand>();
        public void Add(params Operand[] parameters) {
            opsHigh2Low.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            var operands = provider.GetService<IOperandService>();
            opsHigh2Low.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);
            var operands = provider.GetService<IOperandService>();
            opsHigh2Low.ForEach(o => operands.validateOperand(ec, o));

            // The type and width rule runs only when targets exist, because an empty list is
            // allowed and handled in codegen.
            if (opsHigh2Low.Count > 0) {
                ParameterRules.Apply(ParameterRules
                    .OfType(SymbolType.Label, SymbolType.Variable)
                    .Bitwidth(8),
                    opsHigh2Low
                    ).PopulateTo(ec);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();
            var targetExprs = new List<INyasmExpression>();

            // Targets that are given are emitted in reverse without padding, so a single target
            // yields only its own expressions before the channel.
            if (opsHigh2Low.Any()) {
                foreach (Operand op in opsHigh2Low.Reverse<Operand>()) {
                    targetExprs.AddRange(
                        op.ToCodegenParameters(provider)
                    );
                }
            } else {
                // Without targets, two placeholder pairs put four expressions before the channel.
                targetExprs.Add(FirmwareApi.RamPageNoUsed);
                targetExprs.Add(FirmwareApi.RamNoUsed);
                targetExprs.Add(FirmwareApi.RamPageNoUsed);
                targetExprs.Add(FirmwareApi.RamNoUsed);
            }

            targetExprs.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));
            return new NyasmCommand("M_QCI_SpiRDP",
                targetExprs.ToArray()
            );
        }
    }

    // has data
    // all operands may contain variables
    // one operand can contain a constant of any size, other operands can contain constants or variables or ops
    // up to 4 operands are possible, they are filled with operands not in use if needed
    class StepSpiWrSr : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Data operands in high-to-low order; codegen treats a single numeric operand differently
        /// from every other case.
        /// </summary>
        private List<Operand> opsHighToLow = new List<Operand>();
        public void Add(params Operand[] parameters) {
            opsHighToLow.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o=>operands.validateOperand(ec, o));

            // Each operand must be a single number from 0 to 255, or a label or variable of at
            // most 8 bits.
            ParameterRules.Apply(ParameterRules.OfType(
                ParameterRules.Or(ParameterRules
                          .Range(ParameterRules
                                      .OfType(SymbolType.NUMBER)
                                      .ExactOne(), 0, 255, "")),
                SymbolType.Label, SymbolType.Variable)
                .BitsMax(8),
                opsHighToLow
               ).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();
            var targetExprs = new List<INyasmExpression>();

            // A lone numeric operand is passed to ToCodegenParameters with a size argument of 4
            // instead of being padded with placeholders.
            if (opsHighToLow.Count() == 1 && opsHighToLow.First().Type == SymbolType.NUMBER) {
                // one constant operand
                // fill to 4 bytes
                targetExprs.AddRange(opsHighToLow.First().ToCodegenParameters(provider, 4));
            } else {
                // only h<4 bytes elements
                foreach (var op in opsHighToLow.Reverse<Operand>()) {
                    // Any other combination of operands is emitted low-to-high, as in the other
                    // steps.
                    targetExprs.AddRange(op.ToCodegenParameters(provider));
                }
                // fill to 4 bytes if < 4byte given
                if (targetExprs.Count() != 4) {
                    // Only one placeholder pair is added when the count is not four: two
                    // expressions become four, while zero expressions become two.
                    targetExprs.Add(FirmwareApi.RamPageNoUsed);
                    targetExprs.Add(FirmwareApi.RamNoUsed);
                }
            }
            // The channel always closes the list, whichever branch ran.
            targetExprs.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));

            return new NyasmCommand("M_QCI_SpiWRSR",
                targetExprs.ToArray());
        }
    }

    // has registers which contain the data
    // all operands may contain variables
    // one operand can contain a constant of any size, other operands can contain constants or variables or ops
    // up to 4 operands are possible, they are filled with operands not in use if needed
    class StepSpiRdSr : AbstractStepSpiCommandWithChannel {
        /// <summary>
        /// Registers that receive the status data; unlike the write variant, nothing is padded.
        /// </summary>
        private List<Operand> opsHighToLow = new List<Operand>();

        public void Add(params Operand[] parameters) {
            opsHighToLow.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.findOperand(o));
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);

            var operands = provider.GetService<IOperandService>();
            opsHighToLow.ForEach(o => operands.validateOperand(ec, o));

            // Each destination must be a label or variable, checked with a Bitwidth of 8.
            ParameterRules.Apply(ParameterRules
                .OfType(SymbolType.Label, SymbolType.Variable)
                .Bitwidth(8),
                opsHighToLow
               ).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService rsvc = provider.GetService<IRegisterService>();
            var targetExprs = new List<INyasmExpression>();

            // Operands are emitted lowest part first, and the argument count follows the operands
            // given.
            foreach (var op in opsHighToLow.Reverse<Operand>()) {
                targetExprs.AddRange(op.ToCodegenParameters(provider));
            }

            targetExprs.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));

            return new NyasmCommand("M_QCI_SpiRDSR",
                targetExprs.ToArray());
        }
    }

    // no parameters
    class StepSpiWrEn : AbstractStepSpiCommandWithChannel {       
        /// <summary>
        /// Takes no operands, so there is nothing to look up or validate; only the channel is
        /// emitted.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_SPIWREN",
                new NyasmNumberExpression(ChannelIndex, 16, 4)
            );
        }
    }

    // no parameters
    class StepSpiWrDis : AbstractStepSpiCommandWithChannel {      
        /// <summary>
        /// Same shape as the write-enable step: the channel is the sole argument of a different
        /// macro.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_SPIWRDIS",
                new NyasmNumberExpression(ChannelIndex, 16, 4)
          );
        }
    }


    /// <summary>
    /// A plain Step outside the SPI family. It switches the state of the action mark identified by
    /// Name and has no operands, so collectInformation does nothing.
    /// </summary>
    class StepChangeActionmarkState : Step {
        public override void collectInformation(IServiceProvider provider) {
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            // Inside an interrupt this step reports error F203 with the text "Actionmark state".
            if (InInterrupt) {
                ec.Add(Location, QCodeErrorId.F203, "Actionmark state");
            }
        }
        public override INyasmCode codegen(IServiceProvider provider) {            
            // The element id service maps the step's Name to a numeric action-mark id, which
            // becomes the only macro argument.
            var eid = provider.GetService<IElementIdService>();
            return new NyasmCommand("M_QCI_VioMarkState",
                new NyasmNumberExpression(eid.GetActionMarkId(Name), 16, 4)                       
            );
        }
    }
}
