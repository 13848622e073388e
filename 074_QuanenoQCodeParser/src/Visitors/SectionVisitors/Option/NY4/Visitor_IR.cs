/*
 * Parses the IR options: mode, receive pin, bit count, CRC, carrier frequency and active level.
 * Visit handles Mode first because the other handlers read the TX, RX and Enable state that Mode
 * sets, and RX_Pin only works once Mode has set RX. Several tokens are aliases: FREQ calls
 * CarrierFREQ, Carrier calls Active, and Carry repeats Active's logic. Each alias is rejected when
 * its preferred token is present, so only one form takes effect. Pins are claimed through the base
 * class SetPin.
 */
using System.Collections.Generic;

using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY4 {
	/// <summary>
	///   IR Visitor(For Option Section)
	/// </summary>
	internal class Visitor_IR : VisitorBase_IR {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_IR" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_IR.Bit, 
        Tokens_IR.CRC, 
        Tokens_IR.Carry, 
        Tokens_IR.Carrier, 
        Tokens_IR.Active, 
        Tokens_IR.FREQ, 
        Tokens_IR.CarrierFREQ, 
        Tokens_IR.Mode,
        Tokens_IR.RX_Pin
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(Mode, Tokens_IR.Mode);
			Visit(RX_Pin, Tokens_IR.RX_Pin);
			Visit(Bit, Tokens_IR.Bit);
			Visit(CRC, Tokens_IR.CRC);
			Visit(CarrierFREQ, Tokens_IR.CarrierFREQ);
			Visit(FREQ, Tokens_IR.FREQ);
			Visit(Active, Tokens_IR.Active);
			Visit(Carrier, Tokens_IR.Carrier);
			Visit(Carry, Tokens_IR.Carry);
		}

		#endregion

		#region Fields

		/// <summary>
		///   Mode
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Mode(CodeVariableAssignStatement stmt) {
			string strValue;
			if (!GetValue(stmt, out strValue)) {
				return;
			}
			// The three forms are tested in this order and the first match decides; the TX_RX form
			// sets both flags.
			if (TX(strValue)) {
				ParseInfo.Options.IR.TX = true;
			} else if (RX(strValue)) {
				ParseInfo.Options.IR.RX = true;
			} else if (TX_RX(strValue)) {
				ParseInfo.Options.IR.TX = true;
				ParseInfo.Options.IR.RX = true;
			} else {
				ERROR_INVALID_VALUE(stmt);
				return;
			}
			// TX
			if (ParseInfo.Options.IR.TX) {
				// The pin comes from the pin manager by capability. If SetPin fails, an error is
				// reported but the mode flags stay set.
				IoPin txPin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.IR_RX);
				if (SetPin(txPin, IOPinUsedType.IR_RX) == false) {
					ERROR_IR_TX_PIN_HAS_USED(stmt);
				}
			}
			// RX
			if (ParseInfo.Options.IR.RX) {
				#region 模式判断

				// RX mode cannot be combined with IR serial control; returning here also skips the
				// default RX pin claim.
				if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.Ir) {
					ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(stmt);
					return;
				}

				#endregion
				#region 默认RXPin及使用情况判断

				// An explicit RX_Pin statement is handled later by RX_Pin, so the series default
				// pin is claimed only when none is given. The dictionary indexer throws
				// KeyNotFoundException for a series that has no entry.
				if (!Service.Contains(Tokens_IR.RX_Pin)) {
					if (SetPin(RXPin[ParseInfo.CurrentChip.Series], IOPinUsedType.IR_RX) == false) {
						ERROR_IR_RX_PIN_NOT_SET(stmt); // 报错
					}
				}

				#endregion
			}
		}

		/// <summary>
		///   RX_Pin
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void RX_Pin(CodeVariableAssignStatement stmt) {
			// This depends on Mode having run earlier in Visit. Without RX mode the pin is never
			// claimed.
			if (!ParseInfo.Options.IR.RX) {
				ERROR_IR_MODE_IS_NOT_SET(stmt);
				return;
			}
			this.SetPin(stmt, IOPinUsedType.IR_RX, stmt.Name);
		}

		private void Bit(CodeVariableAssignStatement stmt) {
			int bit;
			if (GetValue(stmt, out bit)) {
				// The mode check only reports; the bit value is still checked and stored.
				if (!ParseInfo.Options.IR.Enable) {
					ERROR_IR_MODE_IS_NOT_SET(stmt);
				}
				// Only 4, 8, 12 and 16 are stored; any other number is reported as an invalid
				// value.
				switch (bit) {
					case 4:
					case 8:
					case 12:
					case 16:
						ParseInfo.Options.IR.Bit = bit;
						break;
					default:
						ERROR_INVALID_VALUE(stmt);
						break;
				}
			}
		}

		/// <summary>
		///   Carrier_ Freq
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void CarrierFREQ(CodeVariableAssignStatement stmt) {
			string freq;
			if (GetValue(stmt, out freq)) {
				if (!ParseInfo.Options.IR.Enable) {
					ERROR_IR_MODE_IS_NOT_SET(stmt);
				}
				// Two carrier frequencies are accepted, written with a k suffix and optional
				// whitespace before it. For example, "38.5k" stores 38500 and "55.5 k" stores
				// 55500.
				if (IsMatch(freq, @"38.5[ \t]*k")) {
					ParseInfo.Options.IR.CarrierFreq = 38500;
				} else if (IsMatch(freq, @"55.5[ \t]*k")) {
					ParseInfo.Options.IR.CarrierFreq = 55500;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   Freq
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void FREQ(CodeVariableAssignStatement stmt) {
			// FREQ is an alternative name for CarrierFREQ. When both appear, FREQ is reported and
			// ignored, and the CarrierFREQ value is used.
			if (Service.Contains(Tokens_IR.CarrierFREQ)) {
				ERROR_INVALID_VALUE(stmt);
				return;
			}
			CarrierFREQ(stmt);
		}

		/// <summary>
		///   Crc
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void CRC(CodeVariableAssignStatement stmt) {
			string crc;
			if (GetValue(stmt, out crc)) {
				if (!ParseInfo.Options.IR.Enable) {
					ERROR_IR_MODE_IS_NOT_SET(stmt);
				}
				// "Disable" stores 0. Otherwise only 2, 4 or 8 are accepted, so "4" stores 4 while
				// "6" or a non-number is reported.
				if (IsMatch(crc, "Disable")) {
					ParseInfo.Options.IR.CRC = 0;
				} else {
					int value;
					if (int.TryParse(crc, out value)
					    && (value == 2 || value == 4 || value == 8)) {
						ParseInfo.Options.IR.CRC = value;
					} else {
						ERROR_INVALID_VALUE(stmt);
					}
				}
			}
		}

		/// <summary>
		///   Carry
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Carry(CodeVariableAssignStatement stmt) {
			// Carry is an alternative to Active with the same High and Low mapping, and it is
			// rejected whenever Active is present.
			if (Service.Contains(Tokens_IR.Active)) {
				ERROR_INVALID_VALUE(stmt);
				return;
			}
			string carry;
			if (GetValue(stmt, out carry)) {
				if (!ParseInfo.Options.IR.Enable) {
					ERROR_IR_MODE_IS_NOT_SET(stmt);
				}
				if (IsMatch(carry, "High")) {
					ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
				} else if (IsMatch(carry, "Low")) {
					ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   Carrier_
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Carrier(CodeVariableAssignStatement stmt) {
			// Carrier is likewise rejected when Active is present; otherwise it runs Active's
			// logic on its own statement.
			if (Service.Contains(Tokens_IR.Active)) {
				ERROR_INVALID_VALUE(stmt);
				return;
			}
			Active(stmt);
		}

		/// <summary>
		///   Active
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Active(CodeVariableAssignStatement stmt) {
			string activeCarry;
			if (GetValue(stmt, out activeCarry)) {
				if (!ParseInfo.Options.IR.Enable) {
					ERROR_IR_MODE_IS_NOT_SET(stmt);
				}

				if (IsMatch(activeCarry, "High")) {
					ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
				} else if (IsMatch(activeCarry, "Low")) {
					ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		#region RXPin

		/// <summary>
		///   RXPin
		/// </summary>
		private static Dictionary<ChipSeries, IoPin> RXPin { get; } = new Dictionary<ChipSeries, IoPin> {
			{ChipSeries.QMOTOR, new IoPin(MicronPort.PORTA, 1)},
			{ChipSeries.QMAX, new IoPin(MicronPort.PORTB, 1)},
			{ChipSeries.QMAXLITE, new IoPin(MicronPort.PORTB, 1)}
		};

		#endregion

		#endregion
	}
}
