/*
 * Compiles a drum note-on step into an M_QCI_DrumNoteOn Nyasm command. collectInformation has to
 * run first: it resolves every instrument and velocity operand through the operand service,
 * records whether each group holds a literal number, and sets program config flags for the step's
 * path and for register-driven drums. validate then checks the path, the melody database, the
 * optional channel, the operand shapes and whether a literal drum exists in the converted
 * database. codegen reads the same two flags to choose between a literal drum index and register
 * page/name pairs for each argument group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;

using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	/// <summary>
	/// スブ処理＞リズム音色ノートオン
	/// </summary>
	class StepSystemFunctionDrumNoteOn : StepSystemFunction
	{
		/// <summary>
		/// Same list instance that InstrumentOperands returns, so callers fill it through that
		/// property before collectInformation runs.
		/// </summary>
		List<Operand> instOps = new List<Operand>();

		List<Operand> velocityOps = new List<Operand>();

        /// <summary>
        /// Set only by collectInformation and false until then; validate and codegen both branch on
        /// it, so they rely on collectInformation having run first.
        /// </summary>
        bool instIsNumber;

        bool velocityIsNumber;

        public StepSystemFunctionDrumNoteOn()
        {
        }


		#region Properties
		/// <summary>
		/// 音色に対応したオペランド群。
		/// </summary>
		public List<Operand> InstrumentOperands { get { return instOps; } }

		/// <summary>
		/// ベロシティに対応したオペランド群。
		/// </summary>
		public List<Operand> VelocityOperands { get { return velocityOps; } }

		/// <summary>
		/// チャンネルに対応したオペランド
		/// </summary>
		public Operand Channel { get; set; }
		#endregion Properties

        #region IStep メンバ

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();
            IOperandService operands = provider.GetService<IOperandService>();
            // The chain is else-if, so only the first matching path flag is set, and a step on
            // none of these paths sets no single-note flag.
            if (IsFg)
            {
                pc.Set(ConfigId.FG_SINGLE_NOTE);
            }
            else if (IsBg1)
            {
                pc.Set(ConfigId.BG1_SINGLE_NOTE);
            }
            else if (IsBg2)
            {
                pc.Set(ConfigId.BG2_SINGLE_NOTE);
            }

            // Operands are looked up before the Type tests below, which read each operand's Type
            // after the lookup.
            instOps.ForEach((o) => { operands.FindOperand(o); });
            velocityOps.ForEach((o) => { operands.FindOperand(o); });

            // Any() means a list that contains at least one NUMBER counts as literal, even if
            // other operands are registers.
            instIsNumber = instOps.Any((o) => { return o.Type == SymbolType.NUMBER; });
            velocityIsNumber = VelocityOperands.Any((o) => o.Type == SymbolType.NUMBER);

            // Only instrument operands decide DRUM_BY_REGISTER; register velocities do not set it.
            bool exists_indirect = instOps.Any((o) => o.Type == SymbolType.REGISTER || o.Type == SymbolType.PAIR12);
            if (exists_indirect)
            {
                pc.Set(ConfigId.DRUM_BY_REGISTER);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            // A missing FgPath is accepted; any other path type than FG or FGB is reported with
            // the path's name.
            if (!(FgPath == null || (FgPath.Type == PathType.FG || FgPath.Type == PathType.FGB)))
            {
                ec.Add(Location, QCodeErrorId.E448, FgPath.Name);
            }

            // A missing database is reported but validation continues; the database-dependent drum
            // checks below are skipped by their own Exists() guard.
            if (!mdb.Exists())
            {
                ec.Add(Location, QCodeErrorId.E446, "DrumNoteOn");
            }

            // The channel is optional and is checked against the supported melody channels only
            // when present.
            if (this.Channel != null)
            {
                var spec = ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly);
                ParameterRules.Apply(spec, new Operand[] { this.Channel }).PopulateTo(ec);
            }

            // Instrument rule: a single NUMBER, or REGISTER/PAIR12 operands, within an 8-bit
            // width. No 0–127 Range is applied here, unlike velocity; a literal is checked against
            // the database's drum list instead.
            var inst_spec = ParameterRules.Bitwidth(
                                ParameterRules.OfType(
                                    ParameterRules.Or(ParameterRules.ExactOne(ParameterRules.OfType(new SymbolType[] { SymbolType.NUMBER }))),
                                    new SymbolType[] { SymbolType.REGISTER, SymbolType.PAIR12 }),
                                8);
            ParameterRules.Apply(
                inst_spec,
                instOps
            ).PopulateTo(ec);
            if (mdb.Exists())
            {
                IConvertedMdbInfo info = provider.GetService<IConvertedResultService>()[mdb.AsMd3()];
                if (instIsNumber)
                {
                    // The first NUMBER operand's value must appear in info.Drums; E179 is reported
                    // over the span from the first to the last instrument operand.
                    var object_num = instOps.First(o => o.Type == SymbolType.NUMBER).NumberValue;
                    if (!info.Drums.Contains(object_num))
                    {
                        ec.Add(TextLocationUtil.Merge(instOps.First().Location, instOps.Last().Location), QCodeErrorId.E179);
                    }
                }
                else
                {
                    // With register operands the drum value is not known here, so the only check
                    // is that the database has at least one drum (E178).
                    if (!info.Drums.Any())
                    {
                        ec.Add(Location, QCodeErrorId.E178);
                    }
                }
            }

            // Velocity rule: a single NUMBER in 0–127, or REGISTER/PAIR12 operands, within an
            // 8-bit width.
            var velocity_spec = ParameterRules.Bitwidth(
                                    ParameterRules.OfType(
                                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(new SymbolType[] { SymbolType.NUMBER })), 0, 127, "")),
                                        new SymbolType[] { SymbolType.REGISTER, SymbolType.PAIR12 }),
                                    8);
            ParameterRules.Apply(
                velocity_spec,
                velocityOps
            ).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService reg = provider.GetService<IRegisterService>();
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            List<INyasmExpression> args = new List<INyasmExpression>();

            // A literal drum is emitted as its position in info.Drums, not its value. Example:
            // Drums = [35, 38, 42] and operand 38 gives pairs (0,35),(1,38),(2,42), so index 1.
            if (instIsNumber)
            {
                var info = provider.GetService<IConvertedResultService>()[mdb.AsMd3()];
                var drum_map = info.Drums.Select((o, i)=>new KeyValuePair<int,int>(i,o));
                var matches = drum_map.FirstOrDefault(o => o.Value ==
                    instOps.First(p => p.Type == SymbolType.NUMBER).NumberValue);
                // When no drum matches, FirstOrDefault returns the default pair and Key is 0;
                // validate reports E179 for that case.
                int index = matches.Key;
                // The literal fills the same four slots a register layout uses: unused page,
                // value, unused page, unused RAM.
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(index.AsExpression());
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // A REGISTER adds its page and name (two entries); a PAIR12 adds the "l" half then
                // the "h" half, each with its page (four entries).
                foreach (var o in instOps)
                {
                    if (o.Type == SymbolType.REGISTER)
                    {
                        var reg_info = reg.GetRegisterByName(o.RegisterValue);
                        args.Add(reg_info.Page.AsExpression());
                        args.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.PAIR12)
                    {
                        var reg_h = reg.GetRegisterByName(o.RegisterValue + "h");
                        var reg_l = reg.GetRegisterByName(o.RegisterValue + "l");
                        args.Add(reg_l.Page.AsExpression());
                        args.Add((o.RegisterValue + "l").AsExpression());
                        args.Add(reg_h.Page.AsExpression());
                        args.Add((o.RegisterValue + "h").AsExpression());
                    }
                }
                // Pads in page/RAM pairs up to four entries. Example: one REGISTER gives 2
                // entries, plus one padding pair makes 4.
                while (args.Count < 4)
                {
                    args.Add(FirmwareApi.RamPageNoUsed);
                    args.Add(FirmwareApi.RamNoUsed);
                }
            }

            // Velocity uses the same four-slot layout as the instrument, with the literal value in
            // the second slot.
            if (velocityIsNumber)
            {
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(VelocityOperands.First(o => o.Type == SymbolType.NUMBER).NumberValue.AsExpression());
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                foreach (var o in VelocityOperands)
                {
                    if (o.Type == SymbolType.REGISTER)
                    {
                        var reg_info = reg.GetRegisterByName(o.RegisterValue);
                        args.Add(reg_info.Page.AsExpression());
                        args.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.PAIR12)
                    {
                        var reg_h = reg.GetRegisterByName(o.RegisterValue + "h");
                        var reg_l = reg.GetRegisterByName(o.RegisterValue + "l");
                        args.Add(reg_l.Page.AsExpression());
                        args.Add((o.RegisterValue + "l").AsExpression());
                        args.Add(reg_h.Page.AsExpression());
                        args.Add((o.RegisterValue + "h").AsExpression());
                    }
                }
                // args already holds the four instrument slots and FBG is not inserted yet, so
                // padding to 8 makes the velocity group four entries.
                while (args.Count < 8)
                {
                    args.Add(FirmwareApi.RamPageNoUsed);
                    args.Add(FirmwareApi.RamNoUsed);
                }
            }

            // FBG goes in front only after both padding loops, so their thresholds of 4 and 8
            // count instrument and velocity slots alone. The final list is FBG, four instrument
            // slots, four velocity slots, then the constant 6.
            args.Insert(0, FBG);
            args.Add(6.AsExpression());
            return new NyasmCommand("M_QCI_DrumNoteOn", args);
        }
        #endregion
    }
}
