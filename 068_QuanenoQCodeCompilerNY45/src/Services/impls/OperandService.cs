/*
 * Resolves and checks the operands of QCode instructions against the program held in
 * QCodeProgramOld. findOperand turns a Symbol or SymbolBit operand into a concrete kind. It tries
 * the program's symbol table first, then built-in patterns for ports, registers and built-in
 * variables, and it changes and returns the same Operand. validateOperand then runs an ordered
 * chain of small validators that stops at the first one to claim the operand. After that it
 * applies type-specific register, bit-range and chip-support checks, and every problem is reported
 * through IErrorCollect. The validators share the option service taken from the program's service
 * provider when this service is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using System.Text.RegularExpressions;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class OperandService : IOperandService
	{
		/// <summary>
		/// Resolves a Symbol operand through an ISymbolService by copying the symbol's type and
		/// value onto the operand. It returns false, leaving the operand untouched, when the
		/// operand is not a Symbol or the name is unknown.
		/// </summary>
		class SymbolResolver : IOperandResolver
		{
			private ISymbolService symbols;

			public SymbolResolver(ISymbolService symbols)
			{
				this.symbols = symbols;
			}

			public bool Resolve(Operand op)
			{
				if (op.Type != SymbolType.Symbol) return false;
				if (!symbols.Contains(op.RegisterValue)) return false;

				var symbol = symbols.GetSymbol(op.RegisterValue);
				op.Type = symbol.Type;
				switch (op.Type)
				{
					case SymbolType.Number: op.NumberValue = symbol.NumberValue; break;
					case SymbolType.Port: op.PortValue = symbol.PortValue; break;
					// For register and built-in kinds the operand takes the symbol's Name as its
					// RegisterValue. Other symbol types only change op.Type.
					case SymbolType.Register:
					case SymbolType.Register8:
					case SymbolType.Builtin:
					case SymbolType.BuiltinReadOnly: op.RegisterValue = symbol.Name; break;
				}
				return true;
			}
		}

		/// <summary>
		/// Claims every Port operand by returning true, so no later validator runs. It reports
		/// QCODE0406 when the chip options are not a mask ROM description, or when the mask lists
		/// no pin on that port.
		/// </summary>
		class PortValidator : IOperandValidator
		{
			private IOptionService service;

			public PortValidator(IOptionService options)
			{
				service = options;
			}

			public bool Validate(IErrorCollect ec, Operand op)
			{
				Quaneno.Core.IMicronMaskRom mask = null;

				if (service.Body != null && service.Body is Quaneno.Core.IMicronMaskRom)
				{
					mask = service.Body as Quaneno.Core.IMicronMaskRom;
				}

				// Only Port operands go further. Any other type returns false so the next
				// validator in the chain is tried.
				if (op.Type != SymbolType.Port) return false;

				if (mask == null)
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0406, op.PortValue.ToString());
					return true;
				}

				if (!mask.Pins.Any(o => o.Port == op.PortValue))
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0406, op.PortValue.ToString());
					return true;
				}
				return true;
			}
		}

		/// <summary>
		/// Built the same way as PortValidator, but for single-pin PortIO operands. A pin passes
		/// only when the mask lists one with both the same Port and the same Feet value; otherwise
		/// QCODE0386 is reported.
		/// </summary>
		class PinValidator : IOperandValidator
		{
			private IOptionService service;

			public PinValidator(IOptionService options)
			{
				service = options;
			}

			public bool Validate(IErrorCollect ec, Operand op)
			{
				Quaneno.Core.IMicronMaskRom mask = null;

				if (service.Body != null && service.Body is Quaneno.Core.IMicronMaskRom)
				{
					mask = service.Body as Quaneno.Core.IMicronMaskRom;
				}

				if (op.Type != SymbolType.PortIO) return false;

				if (mask == null)
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0386, op.PinValue.ToString());
					return true;
				}

				if (!mask.Pins.Any(o => o.Port == op.PinValue.Port && o.Feet == op.PinValue.Feet))
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0386, op.PinValue.ToString());
				}
				return true;
			}
		}

		/// <summary>
		/// Claims any Builtin operand named vol in any letter case. On Isolated-series chips it
		/// reports QCODE0359 unless OPT_VOL_MODE is set to Yes; on other series it accepts the
		/// operand without a report.
		/// </summary>
		class VolOperandValidator : IOperandValidator
		{
			private IOptionService options;

			public VolOperandValidator(IOptionService options)
			{
				this.options = options;
			}

			public bool Validate(IErrorCollect ec, Operand op)
			{
				if (op.Type != SymbolType.Builtin) return false;
				if (string.Compare("vol", op.RegisterValue, true) != 0) return false;
				if (options.Body.Series == Quaneno.Core.ChipSeries.Isolated)
				{
					var volSeting = options.GetValue(OptionId.OPT_VOL_MODE);
					if (Quaneno.Core.OptionSwitch.Yes.Equals(volSeting) == false)
					{
						ec.Add(op.Location, QCodeErrorId.QCODE0359, OptionId.OPT_VOL_MODE.QcText());
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Catches whatever findOperand could not resolve, which is still Symbol or SymbolBit, and
		/// reports QCODE0502. A bit operand is reported as name.bit, for example foo.2.
		/// </summary>
		class UnknownOperandValidator : IOperandValidator
		{
			public bool Validate(IErrorCollect ec, Operand op)
			{
				if (op.Type == SymbolType.Symbol)
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0502, op.RegisterValue);
					return true;
				}
				if (op.Type == SymbolType.SymbolBit)
				{
					ec.Add(op.Location, QCodeErrorId.QCODE0502, op.RegisterValue + "." + op.RegisterBitValue);
					return true;
				}

				return false;
			}
		}

		interface IOperandResolver
		{
			bool Resolve(Operand op);
		}

		/// <summary>
		/// Validate returns true when it has claimed the operand, whether or not it added an error;
		/// validateOperand stops at the first true.
		/// </summary>
		interface IOperandValidator
		{
			bool Validate(IErrorCollect ec, Operand op);
		}

		QCodeProgramOld prog;

		public OperandService(QCodeProgramOld prog)
		{
			this.prog = prog;

			// The same option service is handed to the port, pin and vol validators. They read
			// Body and option values from it on each call rather than keeping copies.
			var io = prog.Context.ServiceProvider.GetService<IOptionService>();

			// Each rule claims a different set of operand types, so at most one of them reports on
			// a given operand. A new rule inserted earlier would pre-empt the later ones for the
			// types it claims.
			validateRules.Add(new PortValidator(io));
			validateRules.Add(new PinValidator(io));
			validateRules.Add(new VolOperandValidator(io));
			validateRules.Add(new UnknownOperandValidator());
		}

		/// <summary>
		/// Filled by its field initializer, which runs before the constructor body adds the rules.
		/// </summary>
		List<IOperandValidator> validateRules = new List<IOperandValidator>();

		/// <summary>
		/// Changes op in place and returns it. Builtin and BuiltinBit are first turned back into
		/// Symbol and SymbolBit so an operand that was already classified is classified again from
		/// its text; any other type is returned untouched. Names that match nothing stay Symbol or
		/// SymbolBit for UnknownOperandValidator to report.
		/// </summary>
		public Operand findOperand(Operand op)
		{
			if (op.Type == SymbolType.Builtin) op.Type = SymbolType.Symbol;
			else if (op.Type == SymbolType.BuiltinBit) op.Type = SymbolType.SymbolBit;

			if (op.Type != SymbolType.Symbol && op.Type != SymbolType.SymbolBit)
			{
				return op;
			}


			var ioinfo = prog.Context.ServiceProvider.GetService<INY45IoInfo>();


			// Every pattern is tested against the lowercased value. r_pm_state therefore accepts
			// only pam and pbm.
			Regex r_point_value = new Regex("^[Pp][a-hA-H]$");
			Regex r_register, r_register_bank2, r_register2;
			{
				r_register = new Regex("^[Rr](?<Index>[0-9]+)$");
				r_register_bank2 = new Regex("^[Xx](?<Index>[0-9]+)(?<LH>[LlHh])$");
				r_register2 = new Regex("^[Xx](?<Index>[0-9]+)$");
			}
			Regex r_pm_state;
			{
				r_pm_state = new Regex("^[Pp][AaBb][Mm]$");
			}


			// Lowercased and trimmed so the lowercase switch cases and name lists below match
			// whatever letter case the source used.
			string value = op.RegisterValue.ToLower().Trim();

			// if the item is symbol then find symbol table entry.
			if (op.Type == SymbolType.Symbol && prog.Symbols.ContainsKey(value))
			{
				// A user symbol is checked before the built-in names, so a symbol named pa or r1
				// resolves through the table. A symbol type not listed here leaves the operand as
				// a Symbol.
				var sym = prog.Symbols[value];
				switch (sym.Type)
				{
					case SymbolType.Number:
						op.Type = SymbolType.Number;
						op.NumberValue = sym.NumberValue;
						break;
					case SymbolType.Port:
						op.Type = SymbolType.Port;
						op.PortValue = sym.PortValue;
						break;
					case SymbolType.Register:
						op.Type = SymbolType.Register;
						op.RegisterValue = sym.RegisterValue.ToLower();
						break;
					case SymbolType.Register8:
						op.Type = SymbolType.Register8;
						op.RegisterValue = sym.RegisterValue.ToLower();
						break;
				}
				return op;
			}
			else if (op.Type == SymbolType.SymbolBit && prog.Symbols.ContainsKey(value))
			{
				var sym = prog.Symbols[value];
				switch (sym.Type)
				{
					case SymbolType.Number:
						op.Type = SymbolType.Number;
						// A Number symbol with a bit picks out that single bit as 0 or 1. For
						// value 5 (binary 101), bit 2 gives 1 and bit 1 gives 0.
						if ((sym.NumberValue & (1 << op.RegisterBitValue)) == 0)
						{
							op.NumberValue = 0;
						}
						else
						{
							op.NumberValue = 1;
						}
						break;
					case SymbolType.Port:
						// A port symbol with a bit becomes one pin: a symbol for PB used with .3
						// gives the pin for port PB, bit 3.
						op.Type = SymbolType.PortIO;
						op.PinValue = PinName.Get(sym.PortValue, op.RegisterBitValue);
						break;
					case SymbolType.Register:
						op.Type = SymbolType.RegisterBit;
						op.RegisterValue = sym.RegisterValue.ToLower();
						break;
					case SymbolType.Register8:
						op.Type = SymbolType.Register8Bit;
						op.RegisterValue = sym.RegisterValue.ToLower();
						break;
				}
				return op;
			}


			// if the item is valid symbol then update operand information. 
			if (op.Type == SymbolType.Symbol) // try point
			{
				// pa to ph map to the matching MicronPort. Because value is lowercase, one of the
				// eight cases always applies once the pattern matches.
				if (r_point_value.IsMatch(value))
				{
					op.Type = SymbolType.Port;
					switch (value)
					{
						case "pa": op.PortValue = Quaneno.Core.MicronPort.PA; break;
						case "pb": op.PortValue = Quaneno.Core.MicronPort.PB; break;
						case "pc": op.PortValue = Quaneno.Core.MicronPort.PC; break;
						case "pd": op.PortValue = Quaneno.Core.MicronPort.PD; break;
						case "pe": op.PortValue = Quaneno.Core.MicronPort.PE; break;
						case "pf": op.PortValue = Quaneno.Core.MicronPort.PF; break;
						case "pg": op.PortValue = Quaneno.Core.MicronPort.PG; break;
						case "ph": op.PortValue = Quaneno.Core.MicronPort.PH; break;
					}

				}
				else if (r_register.IsMatch(value))
				{
					// The index is reparsed so r05 becomes r5, one canonical name that
					// validateOperand looks up in registerMap. A digit run too large for int makes
					// int.Parse throw.
					op.Type = SymbolType.Register;
					var m = r_register.Match(value);
					var bank1 = int.Parse(m.Groups["Index"].Value);
					op.RegisterValue = string.Format("r{0}", bank1);
				}
				else if (r_register_bank2.IsMatch(value))
				{
					op.Type = SymbolType.Register;
					var m = r_register_bank2.Match(value);
					var bank2 = int.Parse(m.Groups["Index"].Value);
					// "x3h" names one half of a pair and is typed as a plain Register, while "x3"
					// below names the whole pair as Register8 (the core's 8-bit register).
					op.RegisterValue = string.Format("x{0}{1}", bank2, m.Groups["LH"].Value);
				}
				else if (r_register2.IsMatch(value))
				{
					op.Type = SymbolType.Register8;
					var m = r_register2.Match(value);
					var bank2 = int.Parse(m.Groups["Index"].Value);
					op.RegisterValue = string.Format("x{0}", bank2);
				}
				else if (r_pm_state.IsMatch(value))
				{
					// Both names become Builtin but keep the operand's original RegisterValue
					// text, which is why the Builtin check in validateOperand lowercases before
					// comparing.
					if (string.Compare("pam", value, true) == 0)
					{
						op.Type = SymbolType.Builtin;
					}
					else if (string.Compare("pbm", value, true) == 0)
					{
						op.Type = SymbolType.Builtin;
					}
				}
				else
				{
					// Read-only built-ins store the lowercased name, because validateOperand
					// compares them case-sensitively against its per-chip lists.
					string[] C_V_TIMBROR_READONLY = { "@voice", "voice"
				, "@voice0", "@voice1", "@voice2", "@voice3"
				, "@pausev", "@pausev0", "@pausev1", "@pausev2", "@pausev3"
				, "@melody", "melody", "@pausem", "@tone", "tone", "@pauset", "@delay"
				, "@vol"
                , "checksum"
				};
					string[] C_V_TIMBROR = { "random", "randomh", "randoml", "vol", "tempo", "mixctrl" };


					if (C_V_TIMBROR_READONLY.Any(o => string.Compare(value, o, true) == 0))
					{
						op.Type = SymbolType.BuiltinReadOnly;
						op.RegisterValue = value;
					}
					else if (C_V_TIMBROR.Any(o => string.Compare(value, o, true) == 0))
					{
						// Writable built-ins keep the original text, as with pam and pbm above.
						op.Type = SymbolType.Builtin;
					}
				}
			}
			else if (op.Type == SymbolType.SymbolBit)
			{
				if (r_point_value.IsMatch(value))
				{
					op.Type = SymbolType.PortIO;
					// Placeholder until the switch assigns a port. The pattern match guarantees
					// that one of the cases applies.
					Quaneno.Core.MicronPort port = (Quaneno.Core.MicronPort)(-1);
					switch (value)
					{
						case "pa": port = Quaneno.Core.MicronPort.PA; break;
						case "pb": port = Quaneno.Core.MicronPort.PB; break;
						case "pc": port = Quaneno.Core.MicronPort.PC; break;
						case "pd": port = Quaneno.Core.MicronPort.PD; break;
						case "pe": port = Quaneno.Core.MicronPort.PE; break;
						case "pf": port = Quaneno.Core.MicronPort.PF; break;
						case "pg": port = Quaneno.Core.MicronPort.PG; break;
						case "ph": port = Quaneno.Core.MicronPort.PH; break;
					}
					var idx = op.RegisterBitValue;
					op.PinValue = PinName.Get(port, idx);
				}
				else if (r_register.IsMatch(value))
				{
					op.Type = SymbolType.RegisterBit;
					var m = r_register.Match(value);
					var bank1 = int.Parse(m.Groups["Index"].Value);
					op.RegisterValue = string.Format("r{0}", bank1);
				}
				else if (r_register_bank2.IsMatch(value))
				{
					op.Type = SymbolType.RegisterBit;
					var m = r_register_bank2.Match(value);
					var bank2 = int.Parse(m.Groups["Index"].Value);
					op.RegisterValue = string.Format("x{0}{1}", bank2, m.Groups["LH"].Value);
				}
				else if (r_register2.IsMatch(value))
				{
					op.Type = SymbolType.Register8Bit;
					var m = r_register2.Match(value);
					var bank2 = int.Parse(m.Groups["Index"].Value);
					op.RegisterValue = string.Format("x{0}", bank2);
				}
				else if (r_pm_state.IsMatch(value))
				{
					// Unlike the plain-symbol branch, the bit form stores the lowercased name, and
					// the pam/pbm bit-range check in validateOperand compares against it exactly.
					op.Type = SymbolType.BuiltinBit;
					op.RegisterValue = value;
				}
			}

			return op;
		}

		/// <summary>
		/// The validator chain runs first. The type switch below runs afterwards whichever
		/// validator claimed the operand, adding register existence, bit range and chip-support
		/// checks; all findings go into ec.
		/// </summary>
		public void validateOperand(IErrorCollect ec, Operand op)
		{
			foreach (var item in validateRules)
			{
				if (item.Validate(ec, op)) break;
			}

			switch (op.Type)
			{
				case SymbolType.Register:
				case SymbolType.RegisterBit:
					// A plain register missing from registerMap gets an error chosen by
					// prog.maxRegister. The value -1 gives QCODE0355, 0 gives QCODE0354, and 1
					// gives QCODE0353 with R1. Larger values give QCODE0352 with the highest R and
					// X names: maxRegister 7 gives R7 and X3, and 8 also gives X3.
					if (op.RegisterValue.StartsWith("r", StringComparison.OrdinalIgnoreCase))
					{
						if (prog.registerMap.ContainsKey(op.RegisterValue.ToLower()) == false)
						{
							switch (prog.maxRegister)
							{
								case -1:
									ec.Add(op.Location, QCodeErrorId.QCODE0355, op.RegisterValue);
									break;
								case 0:
									ec.Add(op.Location, QCodeErrorId.QCODE0354, op.RegisterValue);
									break;
								case 1:
									ec.Add(op.Location, QCodeErrorId.QCODE0353, op.RegisterValue, "R" + prog.maxRegister.ToString());
									break;
								default:
									if (prog.maxRegister % 2 == 0)
									{
										ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
									}
									else
									{
										ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
									}
									break;
							}
						}

						// Bits 0 to 3 are valid here. Bit 4 or above is reported as QCODE0161 with
						// 3 as the limit.
						if (op.Type == SymbolType.RegisterBit && op.RegisterBitValue > 3)
						{
							ec.Add(op.Location, QCodeErrorId.QCODE0161, op.RegisterValue, "3");
						}
					}
					else if (op.RegisterValue.StartsWith("x", StringComparison.OrdinalIgnoreCase))
					{
						// A pair half such as x3h is checked through the first register of its
						// pair, since 3 * 2 gives r6. A name starting with x but without an h or l
						// suffix gets no check in this branch.
						if (op.RegisterValue.EndsWith("h", StringComparison.OrdinalIgnoreCase) ||
							op.RegisterValue.EndsWith("l", StringComparison.OrdinalIgnoreCase))
						{
							int idx = Quaneno.Core.StringUtils.ParseInteger(op.RegisterValue
								.ToLower().Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
							idx = idx * 2;
							if (prog.registerMap.ContainsKey("r" + idx) == false)
							{
								switch (prog.maxRegister)
								{
									case -1:
										ec.Add(op.Location, QCodeErrorId.QCODE0355, op.RegisterValue);
										break;
									case 0:
										ec.Add(op.Location, QCodeErrorId.QCODE0354, op.RegisterValue);
										break;
									case 1:
										ec.Add(op.Location, QCodeErrorId.QCODE0353, op.RegisterValue, "R" + prog.maxRegister.ToString());
										break;
									default:
										if (prog.maxRegister % 2 == 0)
										{
											ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
										}
										else
										{
											ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
										}
										break;
								}
							}

							if (op.Type == SymbolType.RegisterBit && op.RegisterBitValue > 3)
							{
								ec.Add(op.Location, QCodeErrorId.QCODE0161, op.RegisterValue, "3");
							}
						}
					}
					break;
				case SymbolType.Register8:
				case SymbolType.Register8Bit:
					{
						// Uses the same pair mapping as the halves, so x5 is checked as r10. Bits
						// 0 to 7 are allowed here against 0 to 3 for plain registers.
						int idx = Quaneno.Core.StringUtils.ParseInteger(op.RegisterValue.Replace("x", ""), 1024);
						idx = idx * 2;
						if (prog.registerMap.ContainsKey("r" + idx) == false)
						{
							switch (prog.maxRegister)
							{
								case -1:
									ec.Add(op.Location, QCodeErrorId.QCODE0355, op.RegisterValue);
									break;
								case 0:
									ec.Add(op.Location, QCodeErrorId.QCODE0354, op.RegisterValue);
									break;
								case 1:
									ec.Add(op.Location, QCodeErrorId.QCODE0353, op.RegisterValue, "R" + prog.maxRegister.ToString());
									break;
								default:
									if (prog.maxRegister % 2 == 0)
									{
										ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
									}
									else
									{
										ec.Add(op.Location, QCodeErrorId.QCODE0352, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
									}
									break;
							}
						}

						if (op.Type == SymbolType.Register8Bit && op.RegisterBitValue > 7)
						{
							ec.Add(op.Location, QCodeErrorId.QCODE0161, op.RegisterValue, "7");
						}
					}
					break;
				case SymbolType.BuiltinReadOnly:
					{

						var opt = prog.Option;

						// The allowed read-only names depend on the chip group. F2xxx and F5xxx
						// accept only @voice, @pausev, @delay, checksum, rfc and irrx. OTPROM also
						// accepts @tone, @pauset, vol and @vol, and every other group rejects only
						// @tone and @pauset. The comparisons are case-sensitive and rely on
						// findOperand having lowercased the name.
						switch (opt.ChipGroup)
						{
							case Quaneno.QCode.ChipGroup.F2xxx:
							case Quaneno.QCode.ChipGroup.F5xxx:
								if (op.RegisterValue != "@voice" && op.RegisterValue != "@pausev"
									&& op.RegisterValue != "@delay" && op.RegisterValue != "checksum" && op.RegisterValue != "rfc"
									&& op.RegisterValue != "irrx")
								{
									ec.Add(op.Location, QCodeErrorId.QCODE0464, op.RegisterValue);
									return;
								}
								break;
							case Quaneno.QCode.ChipGroup.OTPROM:
								if (op.RegisterValue != "@voice" && op.RegisterValue != "@pausev"
									&& op.RegisterValue != "@tone" && op.RegisterValue != "@pauset"
									&& op.RegisterValue != "@delay"
									&& op.RegisterValue != "vol" && op.RegisterValue != "@vol"
									&& op.RegisterValue != "checksum" && op.RegisterValue != "rfc"
									&& op.RegisterValue != "irrx")
								{
									ec.Add(op.Location, QCodeErrorId.QCODE0464, op.RegisterValue);
									return;
								}
								break;
							default:
								if (op.RegisterValue == "@tone" || op.RegisterValue == "@pauset")
								{
									ec.Add(op.Location, QCodeErrorId.QCODE0464, op.RegisterValue);
									return;
								}
								break;
						}
					}
					break;
				case SymbolType.Builtin:
				case SymbolType.BuiltinBit:
					{

						// Builds the writable built-in names this chip supports. random, randoml
						// and randomh are always included. OTPROM adds pam, adds pbm only when the
						// mask has a pin on port PB, and adds vol on Isolated-series chips.
						// MaskROM adds vol, plus tempo unless the series is MelodyDatabase.
						List<string> consts = new List<string>();
						{
							consts.Add("random");
							consts.Add("randoml");
							consts.Add("randomh");

							if (prog.Option.ChipFamily == Quaneno.Core.ChipFamily.OTPROM)
							{
								consts.Add("pam");
								if ((prog.Option.Body as Quaneno.Core.IMicronMaskRom).Pins.Any(pin => pin.Port == Quaneno.Core.MicronPort.PB))
								{
									consts.Add("pbm");
								}
								if (prog.Option.Body.Series == Quaneno.Core.ChipSeries.Isolated)
								{
									consts.Add("vol");
								}
							}
							else if (prog.Option.ChipFamily == Quaneno.Core.ChipFamily.MaskROM)
							{
								consts.Add("vol");
								if (prog.Option.Series != Quaneno.QCode.ChipGroup.MelodyDatabase) consts.Add("tempo");
							}
						}
						// The name is lowercased here because findOperand keeps the original text
						// for writable built-ins; a name outside the list gets QCODE0474.
						if (consts == null || consts.Contains(op.RegisterValue.ToLower()) == false)
						{
							ec.Add(op.Location, QCodeErrorId.QCODE0474, op.RegisterValue);
						}

						if (op.Type == SymbolType.BuiltinBit)
						{
							// pam and pbm allow bits 0 to 3. Other built-in bit operands get no
							// range check.
							if (op.RegisterValue == "pam" || op.RegisterValue == "pbm")
							{
								if (op.RegisterBitValue > 3)
								{
									ec.Add(op.Location, QCodeErrorId.QCODE0161, op.RegisterValue, "3");
								}
							}
						}
					}
					break;
			}

		}
	}
}
