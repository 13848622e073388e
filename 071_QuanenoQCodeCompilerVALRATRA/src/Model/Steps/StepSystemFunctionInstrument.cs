using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Changes the instrument of a melody channel; channel 10 is the drum channel. The instrument
    /// is a General MIDI number of the MDB or a register holding one.
    /// </summary>
    class StepSystemFunctionInstrument : StepSystemFunction
    {
        private List<Operand> instOps = new List<Operand>();

        /// <summary>
        /// Set in collectInformation and read by validate and codegen.
        /// </summary>
        private bool instIsNumber = false;

        public Operand Channel { get; set; }

        public List<Operand> InstrumentOperands
        {
            get { return instOps; }
        }

        private bool IsDrumChannel
        {
            get { return Channel != null && Channel.NumberValue == 10; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pcMgr = provider.GetService<IProgramConfig>();
            var operandSvc = provider.GetService<IOperandService>();

            pcMgr.Set(ConfigId.INSTRUMENT);
            instOps.ForEach(o => operandSvc.findOperand(o));
            instIsNumber = instOps.Any(o => o.Type == SymbolType.Number);

            // A register instrument needs the drum or instrument register feature, chosen by the
            // channel.
            if (!instIsNumber && Channel != null)
            {
                pcMgr.Set(IsDrumChannel ? ConfigId.DRUM_BY_REGISTER : ConfigId.INSTRUMENT_BY_REGISTER);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            if (!mdbSvc.HasMdb)
            {
                ec.Add(Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "Instrument");
            }

            if (!provider.GetService<IProgramConfig>().IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }

            ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly), Channel).PopulateTo(ec);

            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 0, 127, "")),
                        SymbolType.Register, SymbolType.Hex),
                    8),
                instOps).PopulateTo(ec);

            // A literal must name an instrument, or on the drum channel a drum, of the MDB.
            if (instIsNumber && mdbSvc.HasMdb)
            {
                int number = instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                bool found = IsDrumChannel ? mdbSvc.HasDrum(number) : (mdbSvc.Md3 != null && mdbSvc.Md3.Instruments.Any(o => o.GmIndex == number));
                if (!found)
                {
                    ec.Add(Location, IsDrumChannel ? QCodeErrorId.NoMdbDrumForSpecifiedInstrumentNumber : QCodeErrorId.InstrumentNumberIsNotSpecifiedInMdb);
                }
            }
        }

        /// <summary>
        /// Emits the zero-based channel, then two page/RAM pairs for the instrument: a literal is
        /// mapped to its place in the MDB, a register is passed as page and name.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();
            var o = new List<INyasmExpression>();
            o.Add(new NyasmNumberExpression(Channel.NumberValue - 1, 16, 4));

            if (instIsNumber)
            {
                int number = instOps.First(i => i.Type == SymbolType.Number).NumberValue;
                int code = IsDrumChannel ? mdbSvc.Md3.InternalDrumIndex(number) : mdbSvc.Md3.Instruments.First(i => i.GmIndex == number).Order;

                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(new NyasmNumberExpression(code, 16, 4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                foreach (var i in instOps)
                {
                    o.AddRange(OperandHelper.ToParameters(i, provider, true));
                }
                while (o.Count < 5)
                {
                    o.Add(FirmwareApi.RamPageNoUsed);
                    o.Add(FirmwareApi.RamNoUsed);
                }
            }

            return new NyasmCommand(FirmwareApi.Instrument, o.ToArray());
        }
    }
}
