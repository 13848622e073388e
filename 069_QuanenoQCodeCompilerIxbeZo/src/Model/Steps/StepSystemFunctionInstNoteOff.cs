/*
 * Models an InstNoteOff statement that stops an instrument note, given either as a note string or
 * by a melody channel, and compiles it to M_QCI_InstNoteOff. collectInformation parses the note
 * into pitch and octave and sets one note-on flag by layer. validate reads those parsed values, so
 * it must run afterwards. validate requires an MDB, then checks the octave range or the channel.
 * codegen picks one of two argument layouts depending on whether Channel is set.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
	/// <summary>
	/// InstNoteOffの命令を表現したクラス
	/// </summary>
	/// <seealso cref="StepSystemFunction" />
	internal class StepSystemFunctionInstNoteOff : StepSystemFunction {
		#region field
		/// <summary>
		/// 音名に対応する数値
		/// </summary>
		private int pitch = -1;

		/// <summary>
		/// オクターブに対応する数値
		/// </summary>
		private int octave = -1;

		/// <summary>
		/// 音名文字列
		/// </summary>
		private string note = String.Empty;
		#endregion

		#region khởi tạo
		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public StepSystemFunctionInstNoteOff() {
		}
		#endregion

		#region prop
		/// <summary>
		/// 音名文字列を取得または設定します。
		/// </summary>
		/// <value>音名文字列、もしくはオクターブ値</value>
		public string Note {
			get { return note; }
			set { note = value;
			}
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
			var config   = provider.GetService<IProgramConfigService>();

			// 音の解析
			if (!String.IsNullOrEmpty(this.note)) {
				// Parsing fills pitch and octave through out parameters. When Note is null or
				// empty, both keep their initial -1, which validate reports as an invalid note.
				Utility.convertNote(this.note, out this.pitch, out this.octave);
			}

			// フラグの設定
			if (IsFg) {
				config.Set(ConfigId.FG_NOTEON);
			} else if (IsBg1) {
				config.Set(ConfigId.BG1_NOTEON);
			} else if (IsBg2) {
				config.Set(ConfigId.BG2_NOTEON);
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
			IErrorCollect          errors = provider.GetService<IErrorCollect>();
			IMelodyDatabaseService mdb    = provider.GetService<IMelodyDatabaseService>();
			IProgramConfigService  config = provider.GetService<IProgramConfigService>();

			// MDB が無効な場合はエラー
			if (!mdb.Included()) {
				errors.Add(
					this.Location,
					QCodeErrorId.ForbiddenInCurrentMdb_0_1,
					"InstNoteOff"
				);
			}

			// チャンネルが指定されていない場合は音程がチェック
			if (this.Channel == null) {
				// A -1 in either value means no pitch or octave was obtained; the error carries
				// the raw note text.
				if (this.pitch == -1 || this.octave == -1) {
					errors.Add(
						this.Location,
						QCodeErrorId.InvalidNoteFormat_0,
						this.note
					);
				} else if (this.octave < 1 || this.octave > 8)  {
					errors.Add(
						this.Location,
						QCodeErrorId.InvalidNoteFormat_0,
						this.note
					);
				}
			} else { // チャンネルが指定された場合はナンバーがチェック
				// With a channel, the note string is not checked at all; only the channel is
				// checked against the supported melody channels.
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
			// Note form: the octave is shifted down by one, so 1 to 8 becomes 0 to 7 (octave 4
			// emits 3). It is followed by the pitch and the constant 4.
			if (this.Channel == null) {
				return new NyasmCommand(
					"M_QCI_InstNoteOff",
					this.FBG,
					(this.octave - 1).AsExpression(),
					this.pitch.AsExpression(),
					4.AsExpression()
				);
			} else {
				// Channel form: the octave and pitch slots are filled with 0, and the channel
				// number takes the last slot, which the note form fills with 4.
				return new NyasmCommand(
					"M_QCI_InstNoteOff",
					this.FBG,
					0.AsExpression(),
					0.AsExpression(),
					this.Channel.NumberValue.AsExpression()
				);
			}

		}

		/// <summary>
		/// このクラスで表現する文においては、サブルーチンコール（Call・CallWhen）を許可しません。
		/// </summary>
		/// <value>サブルーチンコール（Call・CallWhen）を示す定数を含んだリスト</value>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				// Each read returns a new array of nine call-related path types: every Call
				// variant plus CallWhen.
				return new[] {
					PathType.Call,
					PathType.CallAdx,
					PathType.CallAx,
					PathType.CallCx,
					PathType.CallIdx,
					PathType.CallNx,
					PathType.CallSx,
					PathType.CallVx,
					PathType.CallWhen,
				};
			}
		}
	}
}
