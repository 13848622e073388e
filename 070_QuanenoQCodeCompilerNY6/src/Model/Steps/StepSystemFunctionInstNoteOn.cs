/*
 * Compiles a melody note-on step into an M_QCI_InstNoteOn Nyasm command. collectInformation must
 * run first: it parses Note into pitch and octave, resolves instrument and velocity operands,
 * records whether each group is a literal, and sets path and INSTRUMENT_BY_REGISTER config flags.
 * validate checks the note, the operand shapes and, for a literal instrument, that the database
 * has a patch with that GM index which supports the note. codegen turns a literal instrument into
 * the patch's Order and lays out the instrument, note and velocity arguments in fixed-width
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;

using  Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	/// <summary>
	/// スブ処理＞メロディ音色ノートオン
	/// </summary>
	class StepSystemFunctionInstNoteOn : StepSystemFunction
	{
		List<Operand> instOps = new List<Operand>();

		List<Operand> velocityOps = new List<Operand>();

        /// <summary>
        /// -1 means not parsed; set by Utility.convertNote in collectInformation and checked in
        /// validate.
        /// </summary>
        int pitch = -1;

        int octave = -1;

        /// <summary>
        /// Computed in collectInformation and read by both validate and codegen, so those calls
        /// depend on it having run.
        /// </summary>
        bool instIsNumber;

        bool velocityIsNumber;

		#region Constructors
		public StepSystemFunctionInstNoteOn()
        {
        }
		#endregion Constructors

		#region OverridePropertiy

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]{
                    PathType.WHEN_LANGUAGE_ENGLISH,
                    PathType.WHEN_LANGUAGE_FRENCH,
                    PathType.WHEN_LANGUAGE_GERMAN,
                    PathType.WHEN_LANGUAGE_ITALIAN,
                    PathType.WHEN_LANGUAGE_JAPANESE,
                    PathType.WHEN_LANGUAGE_KOREAN,
                    PathType.WHEN_LANGUAGE_SPANISH
                };
            }
        }
		#endregion OverridePropertiy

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
		/// ノートに使う文字列
		/// </summary>
		string note = string.Empty;
		public string Note { get { return note; } set { note = value; } }
		#endregion Properties

		#region MethodsOverride

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();
            IOperandService operands = provider.GetService<IOperandService>();
            // These are separate ifs rather than else-if, so every path test that holds sets its
            // flag.
            if (IsFg)
            {
                pc.Set(ConfigId.FG_SINGLE_NOTE);
            }
            if (IsBg1)
            {
                pc.Set(ConfigId.BG1_SINGLE_NOTE);
            }
            if (IsBg2)
            {
                pc.Set(ConfigId.BG2_SINGLE_NOTE);
            }
            // Parsing runs even when Note is empty, unlike the note-off step, so an empty note
            // reaches validate's E246 check.
            Utility.convertNote(note, out pitch, out octave);

            instOps.ForEach((o) => { operands.FindOperand(o); });
            instIsNumber = instOps.Any((o) => { return o.Type == SymbolType.NUMBER; });

            velocityOps.ForEach((o) => { operands.FindOperand(o); });
            velocityIsNumber = velocityOps.Any((o) => { return o.Type == SymbolType.NUMBER; });

            // The flag is set whenever no operand is a NUMBER, including when the instrument list
            // is empty.
            if (!instIsNumber)
            {
                pc.Set(ConfigId.INSTRUMENT_BY_REGISTER);
            }
        }

		/// <summary>
		/// Syntaxの検査を実行し、問題があればエラーとして収集する。
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

			// データベースが存在しないとき
			if (!mdb.Exists())
			{
                ec.Add(Location, QCodeErrorId.E446, "InstNoteOn");
			}
            // Only parse failure is checked here; octave and pitch limits are left to
            // patch.Supports below, which runs for literal instruments only.
            if (pitch == -1 || octave == -1)
            {
                ec.Add(Location, QCodeErrorId.E246, note);
            }

            // Instrument rule: a single NUMBER in 0–127, or REGISTER/PAIR12 operands, within an
            // 8-bit width.
            var inst_spec = ParameterRules.Bitwidth(
                            ParameterRules.OfType(
                                ParameterRules.Or(
                                    ParameterRules.Range(
                                        ParameterRules.ExactOne(ParameterRules.OfType(new SymbolType[] { SymbolType.NUMBER })), 0, 127, "")),
                                new SymbolType[] { SymbolType.REGISTER, SymbolType.PAIR12 }),
                            8);

            ParameterRules.Apply(
                inst_spec,
                instOps
            ).PopulateTo(ec);

            if (instIsNumber)
            {
                // The literal is a GM index; it must match some instrument's GmIndex, otherwise
                // E197 (also when no converted info is found).
                int ins = instOps.First(o => o.Type == SymbolType.NUMBER).NumberValue;
                if (mdb.Exists())
                {
                    IConvertedMdbInfo info = provider.GetService<IConvertedResultService>()[mdb.AsMd3()];
                    if (info == null || info.Instruments.Any(o => o.GmIndex == ins) == false)
                    {
                        ec.Add(Location, QCodeErrorId.E197);
                    }
                    else 
                    {
                        var patch = info.Instruments.FirstOrDefault(o=>o.GmIndex==ins);
                        // Supports is only called after a successful parse, so a bad note yields
                        // E246 alone rather than also E247.
                        if (pitch != -1 && octave != -1 && patch.Supports(pitch, octave) == false)
                        {
                            ec.Add(Location, QCodeErrorId.E247, note);
                        }
                    }
                }
            }
            else
            {
                // For register instruments the info is fetched before Exists() is checked; E191 is
                // reported only when the database exists but holds no instruments.
                IConvertedMdbInfo info = provider.GetService<IConvertedResultService>()[mdb.AsMd3()];
                if (mdb.Exists() && !info.Instruments.Any())
                {
                    ec.Add(Location, QCodeErrorId.E191);
                }
            }

            var velocity_spec = ParameterRules.Bitwidth(
                            ParameterRules.OfType(
                                ParameterRules.Or(
                                    ParameterRules.Range(
                                        ParameterRules.ExactOne(ParameterRules.OfType(new SymbolType[] { SymbolType.NUMBER })), 0, 127, "")),
                                new SymbolType[] { SymbolType.REGISTER, SymbolType.PAIR12 }),
                            8);

            ParameterRules.Apply(
                velocity_spec,
                velocityOps
            ).PopulateTo(ec);
        }

		/// <summary>
		/// Nyasm コードを生成する。
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
            IRegisterService registers = provider.GetService<IRegisterService>();
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();
            // Fetched unconditionally; only the literal branch below reads it.
            IConvertedMdbInfo info = provider.GetService<IConvertedResultService>()[mdb.AsMd3()];

			List<INyasmExpression> args = new List<INyasmExpression>();
            args.Add(FBG);
            if (instIsNumber)
            {
                int instNo = instOps.First(o => o.Type == SymbolType.NUMBER).NumberValue;
                // The literal GM index is replaced by the matching instrument's Order. Example:
                // GmIndex 25 with Order 3 emits 3. First() throws on no match, a case validate
                // reports as E197.
                int order = info.Instruments.First(o => o.GmIndex == instNo).Order;
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(order.AsExpression());
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // Register operands go into their own list so padding to four entries counts only
                // this group, independent of FBG already in args.
                var instArgs = new List<INyasmExpression>();
                instOps.ForEach(o =>
                {
                    if (o.Type == SymbolType.REGISTER)
                    {
                        var reg = registers.GetRegisterByName(o.RegisterValue);
                        instArgs.Add(reg.Page.AsExpression());
                        instArgs.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.PAIR12)
                    {
                        var reg_l = registers.GetRegisterByName(o.RegisterValue + "l");
                        var reg_h = registers.GetRegisterByName(o.RegisterValue + "h");
                        instArgs.Add(reg_l.Page.AsExpression());
                        instArgs.Add((o.RegisterValue + "l").AsExpression());
                        instArgs.Add(reg_h.Page.AsExpression());
                        instArgs.Add((o.RegisterValue + "h").AsExpression());
                    }
                });
                while (instArgs.Count < 4)
                {
                    instArgs.Add(FirmwareApi.RamPageNoUsed);
                    instArgs.Add(FirmwareApi.RamNoUsed);
                }
                args.AddRange(instArgs);
            }

            // Octave is emitted zero-based and placed between the instrument and velocity groups.
            args.Add((octave-1).AsExpression());
            args.Add(pitch.AsExpression());

            if (velocityIsNumber)
            {
                int velocity = velocityOps.First(o => o.Type==SymbolType.NUMBER).NumberValue;
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(velocity.AsExpression());
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // Same register layout and four-entry padding as the instrument group.
                var velArgs = new List<INyasmExpression>();
                velocityOps.ForEach(o =>
                {
                    if (o.Type == SymbolType.REGISTER)
                    {
                        var reg = registers.GetRegisterByName(o.RegisterValue);
                        velArgs.Add(reg.Page.AsExpression());
                        velArgs.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.PAIR12)
                    {
                        var reg_h = registers.GetRegisterByName(o.RegisterValue + "h");
                        var reg_l = registers.GetRegisterByName(o.RegisterValue + "l");
                        velArgs.Add(reg_l.Page.AsExpression());
                        velArgs.Add((o.RegisterValue + "l").AsExpression());
                        velArgs.Add(reg_h.Page.AsExpression());
                        velArgs.Add((o.RegisterValue + "h").AsExpression());
                    }
                });
                while (velArgs.Count < 4)
                {
                    velArgs.Add(FirmwareApi.RamPageNoUsed);
                    velArgs.Add(FirmwareApi.RamNoUsed);
                }
                args.AddRange(velArgs);
            }

            // With four-entry groups the command has FBG, four instrument slots, octave − 1,
            // pitch, four velocity slots, then the constant 6.
            args.Add(6.AsExpression());
			return new NyasmCommand("M_QCI_InstNoteOn", args);
		}
		#endregion MethodsOverride
	}
}
