/*
 * Models a DrumNoteOn statement that sounds a drum at a velocity, and compiles it to an
 * M_QCI_DrumNoteOn command. collectInformation looks up the instrument and velocity operands,
 * records in instIsNumber and velocityIsNumber whether each list has a literal Address, and sets
 * note-on and drum-by-register flags. validate and codegen read those flags, so it has to run
 * first. validate checks the MDB, an optional channel, the instrument against the drum list and
 * the velocity range. codegen builds an instrument triple and a velocity triple between FBG and a
 * trailing 4.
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
	/// DrumNoteOnの命令を表現したクラス
	/// </summary>
	/// <seealso cref="StepSystemFunction" />
	internal class StepSystemFunctionDrumNoteOn : StepSystemFunction {

		#region field
		/// <summary>
		/// 楽器ナンバーに対応するオペランドたち
		/// </summary>
		private readonly List<Operand> instOps = new List<Operand>();

		/// <summary>
		/// ベロシティーに対応するオペランドたち
		/// </summary>
		private readonly List<Operand> velocityOps = new List<Operand>();

		/// <summary>
		/// 楽器ナンバーがハードコードされているか
		/// </summary>
		private bool instIsNumber;

		/// <summary>
		/// ベロシティがハードコードされているか
		/// </summary>
		private bool velocityIsNumber;
		#endregion

		#region khởi tạo
		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public StepSystemFunctionDrumNoteOn() {}
		#endregion

		#region prop
		/// <summary>
		/// 楽器ナンバーに対応するオペランドを取得します。
		/// </summary>
		/// <value>楽器ナンバーに対応するオペランドたち</value>
		public List<Operand> InstrumentOperands {
			// The live list is returned, so operands added by callers are the same ones looked up,
			// validated and emitted later.
			get { return instOps; }
		}

		/// <summary>
		/// ベロシティーに対応するオペランドを取得します。
		/// </summary>
		/// <value>ベロシティーに対応するオペランドたち</value>
		public List<Operand> VelocityOperands {
			get { return velocityOps; }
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
			if (this.IsFg) {
				config.Set(ConfigId.FG_NOTEON);
			} else if (this.IsBg1) {
				config.Set(ConfigId.BG1_NOTEON);
			} else if (this.IsBg2) {
				config.Set(ConfigId.BG2_NOTEON);
			}

			this.instOps.ForEach(o => operands.FindOperand(o));
			this.velocityOps.ForEach(o => operands.FindOperand(o));

			this.instIsNumber = InstrumentOperands.Any(o => SymbolType.Address == o.Type);
			this.velocityIsNumber = VelocityOperands.Any(o => SymbolType.Address == o.Type);

			// 楽器ナンバーの指定に引数の指定にレジスタかレジスタ変数が包含されている場合
			if (this.instOps.Any(o =>
				SymbolType.Register      == o.Type ||
				SymbolType.VariableByteL == o.Type)
			) {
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
				// Recorded without stopping, so the channel, instrument and velocity checks still
				// run.
				errors.Add(
					this.Location,
					QCodeErrorId.ForbiddenInCurrentMdb_0_1,
					"DrumNoteOn"
				);
			}

			// チャンネルが指定された場合はナンバーをチェック
			if (this.Channel != null) {
				// The channel is checked only when it is set. Unlike DrumNoteOff, the instrument
				// and velocity checks below run whether or not a channel is given.
				ParameterRules.Apply(
					ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly),
					this.Channel
				).PopulateTo(errors);
			}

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
				), this.InstrumentOperands
			)
			.PopulateTo(errors);

			// MDB が有効な場合は楽器配列を取得し、指定が適切がチェック
			if (mdb.Included()) {
				IConvertedMdbInfo info = provider.GetService<IConvertedResultService>().GetMdbInfo();

				// 楽器ナンバーが数値の場合
				if (instIsNumber) {
					int instNum = InstrumentOperands.First(o => o.Type == SymbolType.Address).NumberValue;
					// For drums [35, 38, 42], a literal 40 is missing and the error spans all
					// instrument operands; a literal 38 passes.
					if (!info.Drums.Contains(instNum)) {
						errors.Add(
							TextLocationUtil.Merge(InstrumentOperands.First().Location, InstrumentOperands.Last().Location),
							QCodeErrorId.OutOfDrumNumberRange
						);
					}
				// 楽器ナンバーが数値以外の場合
				} else {
					// Register or variable instruments are accepted whenever the drum list is
					// non-empty; their values are not checked here.
					if (!info.Drums.Any()) {
						// 任意の楽器ナンバーを指定できない MDB を利用して場合は追加エラー
						errors.Add(
							this.Location,
							QCodeErrorId.CannotAssignDrumNumberByRegisterVariable
						);
					}
				}
			}

			// Same composed rule as the instrument, with a 0 to 127 range attached to the literal
			// Address branch only. A literal 127 passes and 128 is an error.
			ParameterRules.Apply(
				ParameterRules.Bitwidth(
					ParameterRules.OfType(
						ParameterRules.Or(
							ParameterRules.Range(
								ParameterRules.ExactOne(
									ParameterRules.OfType(SymbolType.Address)
								),
								0,
								127
							)
						),
						SymbolType.Register,
						SymbolType.VariableByteL
					),
					8
				),
				this.VelocityOperands
			)
			.PopulateTo(errors);
		}

		/// <summary>
		/// コード生成処理を行います。
		/// </summary>
		/// <param name="provider">プロバイダー</param>
		public override INyasmCode codegen(IServiceProvider provider) {
			IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();
			// The list is built without FBG, so the padding counts below are exact slot positions.
			// FBG is inserted at the front only at the end.
			var expressions = new List<INyasmExpression>();

			// 楽器ナンバーが数値の場合
			if (this.instIsNumber) {
				IConvertedResultService    cret = provider.GetService<IConvertedResultService>();
				var                       info = cret.GetMdbInfo();

				// Same index conversion as DrumNoteOff: with drums [35, 38, 42] and literal 42,
				// the value 2 is emitted; an unmatched literal yields Key 0.
				var convNum  = info
					.Drums
					.Select((o, i) => new KeyValuePair<int, int>(i, o))
					.FirstOrDefault(o => o.Value == InstrumentOperands.First(p => p.Type == SymbolType.Address).NumberValue);
				int ruledNum = convNum.Key;

				expressions.Add(FirmwareApi.Direct);
				expressions.Add(ruledNum.AsExpression());
				expressions.Add(FirmwareApi.RamNoUsed);
			} else {
				expressions.Add(FirmwareApi.Indirect);

				foreach (var op in this.InstrumentOperands) {
					if (op.Type == SymbolType.Register) {
						expressions.Add(op.RegisterValue.AsExpression());
					} else if (op.Type == SymbolType.VariableByteL) {
						expressions.Add((op.RegisterValue + "l").AsExpression());
						expressions.Add((op.RegisterValue + "h").AsExpression());
					}
				}
				// The count includes the Indirect marker, so padding to 3 leaves two register
				// slots; a single Register operand gets one RamNoUsed after it.
				while (expressions.Count < 3) {
					expressions.Add(FirmwareApi.RamNoUsed);
				}
			}

			// The velocity triple begins at index 3. It is either Direct, the literal value and
			// RamNoUsed, or Indirect followed by register names.
			if (this.velocityIsNumber) {
				expressions.Add(FirmwareApi.Direct);
				expressions.Add(
					this.VelocityOperands.First(o => o.Type == SymbolType.Address).NumberValue.AsExpression()
				);
				expressions.Add(FirmwareApi.RamNoUsed);
			} else {
				expressions.Add(FirmwareApi.Indirect);
				foreach (var op in this.VelocityOperands) {
					if (op.Type == SymbolType.Register) {
						expressions.Add(op.RegisterValue.AsExpression());
					} else if (op.Type == SymbolType.VariableByteL) {
						expressions.Add((op.RegisterValue + "l").AsExpression());
						expressions.Add((op.RegisterValue + "h").AsExpression());
					}
				}
				// Padding to six gives the velocity its two register slots, so there are 3 plus 3
				// entries before FBG and the trailing 4 are added.
				while (expressions.Count < 6) {
					expressions.Add(FirmwareApi.RamNoUsed);
				}
			}

			// 最後に、FBG 生やして、 Now Sounding の検索をオフにする
			expressions.Insert(0, this.FBG);
			// Example final layout for a literal drum and a velocity in register r0: FBG, Direct,
			// index, RamNoUsed, Indirect, r0, RamNoUsed, 4.
			expressions.Add(4.AsExpression());

			return new NyasmCommand(
				"M_QCI_DrumNoteOn",
				expressions
			);
		}
	}
}
