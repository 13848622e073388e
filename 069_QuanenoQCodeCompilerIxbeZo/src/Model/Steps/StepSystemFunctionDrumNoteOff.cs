/*
 * Models a DrumNoteOff statement and compiles it to an M_QCI_DrumNoteOff command.
 * collectInformation has to run before validate and codegen: it looks up each instrument operand,
 * records in instAsNumber whether any of them is a literal Address, and sets a note-on flag and
 * the drum-by-register flag. validate requires an MDB, then checks either the instrument operands
 * against the converted drum list or, when Channel is set, only the channel. codegen reads
 * instAsNumber to choose between a direct drum index and indirect register names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Infos;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
	/// <summary>
	/// DrumNoteOffの命令を表現したクラス
	/// </summary>
	/// <seealso cref="StepSystemFunction" />
	internal class StepSystemFunctionDrumNoteOff : StepSystemFunction {

		#region field
		/// <summary>
		/// 楽器ナンバーに対応するオペランドたち
		/// </summary>
		private readonly List<Operand> instOps = new List<Operand>();

		/// <summary>
		/// 楽器ナンバーがハードコードされているか
		/// </summary>
		private bool instAsNumber;
		#endregion

		#region khởi tạo
		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public StepSystemFunctionDrumNoteOff() {}
		#endregion

		#region prop
		/// <summary>
		/// 楽器ナンバーに対応するオペランドを取得します。
		/// </summary>
		/// <value>楽器ナンバーに対応するオペランドたち</value>
		public List<Operand> InstrumentOperands {
			// The live list is returned rather than a copy, so callers fill in the instrument
			// operands by adding to it; the field itself is readonly and is never replaced.
			get { return instOps; }
		}

		/// <summary>
		/// メロディーに利用するチャンネルを取得訂正します。
		/// </summary>
		/// <value>メロディーに利用するチャンネル</value>
		public Operand Channel {
			get; set;
		}
		#endregion

		/// <summary>
		/// コード生成器から利用することが出来る情報を集めます。
		/// </summary>
		/// <param name="provider">プロバイダー</param>
		public override void collectInformation(IServiceProvider provider) {
			var config = provider.GetService<IProgramConfigService>();
			var operands = provider.GetService<IOperandService>();
			// Only the first matching layer is used: FG wins over BG1, and BG1 over BG2. If none
			// matches, no note-on flag is set.
			if (this.IsFg) {
				config.Set(ConfigId.FG_NOTEON);
			} else if (this.IsBg1) {
				config.Set(ConfigId.BG1_NOTEON);
			} else if (this.IsBg2) {
				config.Set(ConfigId.BG2_NOTEON);
			}

			// Each instrument operand is passed to the operand service before its Type is read
			// below; the return value of the lookup is discarded.
			this.instOps.ForEach(o => operands.FindOperand(o));

			// validate and codegen both branch on this flag, so it must be set here before either
			// of them runs.
			this.instAsNumber = InstrumentOperands.Any(o => SymbolType.Address == o.Type);

			// 楽器ナンバーの指定にレジスタかレジスタ変数しか包含されていない場合
			if (this.instOps
				.All(op =>
					SymbolType.Register      == op.Type ||
					SymbolType.VariableByteL == op.Type)
			) {
				// All is true for an empty list, so a statement with no instrument operands also
				// sets this flag; a single Address operand among the operands prevents it.
				config.Set(ConfigId.DRUM_BY_REGISTER);
			}
		}

		/// <summary>
		/// コードの生成前にさまざまな検証処理を行います。
		/// </summary>
		/// <remarks>
		/// 検証に失敗した場合は、例外 <see cref="ValidateException" />
		/// として詳細な検証エラーの情報が追加されます。検証エラーの内容は
		/// <see cref="ValidateException.Errors" /> を参照してください。
		/// </remarks>
		/// <param name="provider">プロバイダー</param>
		public override void validate(IServiceProvider provider) {
			IErrorCollect      errors = provider.GetService<IErrorCollect>();
			IProgramConfigService   config = provider.GetService<IProgramConfigService>();
			IMelodyDatabaseService  mdb    = provider.GetService<IMelodyDatabaseService>();

			// MDB が無効な場合はエラー
			if (!mdb.Included()) {
				// The error is recorded but validation continues, so the operand and channel
				// checks below still add their own errors.
				errors.Add(
					this.Location,
					QCodeErrorId.ForbiddenInCurrentMdb_0_1,
					"DrumNoteOff"
				);
			}

			// チャンネルが指定されていない場合はナンバーがチェック
			if (this.Channel == null) {
				// The composed rule is applied to the whole instrument list: a literal Address,
				// Register or VariableByteL operand, held to an 8-bit width. Its failures are
				// copied into the error collector.
				ParameterRules.Apply(
					ParameterRules.Bitwidth(
						ParameterRules.OfType(
							ParameterRules.Or(
								ParameterRules.ExactOne(
									ParameterRules.OfType(SymbolType.Address)
								)
							),
							SymbolType.Register,
							SymbolType.VariableByteL
						),
						8
					),
					this.InstrumentOperands
				)
				.PopulateTo(errors);

				// MDBが有効場合は楽器配列を取得し、指定が適切がチェック
				if (mdb.Included()) {
					IConvertedMdbInfo info = provider.GetService<IConvertedResultService>().GetMdbInfo();

					// 楽器ナンバーが数値の場合
					if (instAsNumber) {
						// The first Address operand's value must appear in the MDB's drum list.
						// For drums [35, 38, 42], a literal 40 is missing, so OutOfDrumNumberRange
						// is reported over the span from the first to the last instrument operand.
						int instNum = InstrumentOperands.First(o => o.Type == SymbolType.Address).NumberValue;
						if (!info.Drums.Contains(instNum)) {
							errors.Add(
								TextLocationUtil.Merge(
									InstrumentOperands.First().Location,
									InstrumentOperands.Last().Location
								),
								QCodeErrorId.OutOfDrumNumberRange
							);
						}
					// 楽器ナンバーが数値以外の場合
					} else {
						// For register or variable instruments, only an empty drum list is an
						// error; with a non-empty list their values are not checked here.
						if (!info.Drums.Any()) {
							// 任意の楽器ナンバーを指定できない MDB を利用して場合は追加エラー
							errors.Add(
								this.Location,
								QCodeErrorId.CannotAssignDrumNumberByRegisterVariable
							);
						}
					}
				} // MDB有効場合のendif
			} else { // チャンネルが指定された場合はナンバーがチェック
				// When a channel is given, only the channel is validated against the supported
				// melody channels, and the instrument operands are skipped entirely.
				ParameterRules.Apply(
					ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly),
					this.Channel
				).PopulateTo(errors);
			}
		}

		/// <summary>
		/// コード生成処理を行います。
		/// </summary>
		/// <param name="provider">プロバイダー</param>
		public override INyasmCode codegen(IServiceProvider provider) {
			var registers        = provider.GetService<IRegisterService>();
			IMelodyDatabaseService  mdb = provider.GetService<IMelodyDatabaseService>();
			IConvertedMdbInfo info = provider.GetService<IConvertedResultService>()
										 .GetMdbInfo();

			var expressions = new List<INyasmExpression>();
			// FBG is always the first argument, and the constant 4 is always the last.
			expressions.Add(this.FBG);

			if (instAsNumber) {
				int drumNum  = InstrumentOperands.First(o => o.Type == SymbolType.Address).NumberValue;
				// Each drum is paired with its position, and the position of the first entry equal
				// to the literal is emitted. With drums [35, 38, 42] and literal 38, index 1 is
				// emitted. If nothing matches, FirstOrDefault gives a default pair whose Key is 0.
				var convNum  = info
					.Drums
					.Select((o, i) => new KeyValuePair<int, int>(i, o))
					.FirstOrDefault(o => o.Value == InstrumentOperands.First(p => p.Type == SymbolType.Address).NumberValue);
				int ruledNum = convNum.Key;

				// Direct form: mode marker, converted index, then RamNoUsed for the unused second
				// slot.
				expressions.Add(FirmwareApi.Direct);
				expressions.Add(ruledNum.AsExpression());
				expressions.Add(FirmwareApi.RamNoUsed);
			} else {
				var regNames = new List<INyasmExpression>();
				foreach (var op in this.InstrumentOperands) {
					if (op.Type == SymbolType.Register) {
						registers.GetRegisterByName(op.RegisterValue);
						regNames.Add(op.RegisterValue.AsExpression());
					} else if (op.Type == SymbolType.VariableByteL) {
						registers.GetRegisterByName(op.RegisterValue + "h");
						registers.GetRegisterByName(op.RegisterValue + "l");
						// A byte variable contributes two names, the low half first and then the
						// high half, built by appending l and h to its register name.
						regNames.Add((op.RegisterValue + "l").AsExpression());
						regNames.Add((op.RegisterValue + "h").AsExpression());
					}
				}
				// Pads the list to two register slots, so a single Register operand is followed by
				// one RamNoUsed. With one or two names, both forms pass five arguments.
				while (regNames.Count < 2) {
					regNames.Add(FirmwareApi.RamNoUsed);
				}

				expressions.Add(FirmwareApi.Indirect);
				expressions.AddRange(regNames);
			}
			expressions.Add(4.AsExpression());

			return new NyasmCommand(
				"M_QCI_DrumNoteOff",
				expressions
			);
		}
	}
}
