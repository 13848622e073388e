/*
 * Translates an NY9UB-family mask ROM's option settings into a packed configuration block and back
 * again. Convert and ConvertBack both branch on the ROM's Id: NY9UP02A has its own layout, and
 * every other Id uses the shared NY9UB layout, whose optional fields branch further on Series.
 * Each path builds a RegisterHelper over words 0x40–0x4e, writes or reads bit fields through the
 * static Register descriptors, and packs the pin list two pins per word. The Even/Odd IO register
 * arrays are static and carry a moving address, so every pass resets them to 0x41 before its pin
 * loop. ConvertBack writes the decoded values into the same mask ROM object that was given to the
 * constructor and returns it.
 */
using System;

namespace Quaneno.Core
{
	internal class NY9UBConfigBlockConverter : IConfigBlockConverter
	{
        private readonly NY9UBMaskRom _maskRom;
		/// <summary>
		/// Only an NY9UBMaskRom is accepted. Any other IMicronMaskRom, or null, fails the 'as' cast
		/// and throws ArgumentException, so later methods use _maskRom without a null check.
		/// </summary>
		public NY9UBConfigBlockConverter(IMicronMaskRom body)
		{
			_maskRom = body as NY9UBMaskRom;
			if (_maskRom == null)
			{
				throw new System.ArgumentException("NY9TConfigBlockConvert: not NY9UB");
			}
		}

		/// <summary>
		/// Dispatches on Id rather than Series. The NY9UP02A Id gets its own field layout, and
		/// every other Id goes through ConvertNY9UB.
		/// </summary>
		public byte[] Convert()
		{
			if (_maskRom.Id == MaskRomId.NY9UP02A)
			{
				return ConvertNY9UP02A();
			}
			else
			{
				return ConvertNY9UB();
			}
		}

		/// <summary>
		/// Starts with every word of 0x40–0x4e set to DefaultValue, so fields not written for the
		/// chosen series keep those bits. It then writes pin options, TX, key scan and
		/// series-specific fields, and returns 30 bytes.
		/// </summary>
		private byte[] ConvertNY9UB()
		{
			RegisterHelper reg = new RegisterHelper(UsedSegmentAddrStart, UsedSegmentAddrEnd, DefaultValue);
			reg.Set(Register40, Value40);
			// The IO descriptors are static and their Address is advanced inside the pin loop, so
			// both arrays must be reset to 0x41 here. Without the reset, a second call would
			// continue from the address where the previous call stopped.
			foreach(Register r in EvenIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			foreach(Register r in OddIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			// Pins are packed two per word: pin 0 goes to bits 0–2, 3 and 8 of 0x41, pin 1 to bits
			// 4–6, 7 and 9 of the same word, and pin 2 to 0x42. A pin that is not an
			// NY9UBMicronPin is skipped without advancing its parity's address, so the next pin of
			// that parity takes its slot.
			for (int i = 0; i < _maskRom.Pins.Count; i++)
			{
				NY9UBMicronPin pin = _maskRom.Pins[i] as NY9UBMicronPin;
				if (pin == null)
				{
					continue;
				}
				uint ts = pin.TScanEnable == OptionSwitch.DISABLE ? 0U : 1U;
				uint wk = pin.WakeupEnable == OptionSwitch.DISABLE ? 0U : 1U;
				// Type code: INPUT with OutputInitial LOW gives 3 for PULL_HIGH and 1 otherwise.
				// OUTPUT gives 4 for LOW and 5 otherwise. Other INPUT pins give 7 for PULL_HIGH
				// and 6 otherwise. Any other pin type keeps 3.
				uint type = IoPullHigh;
			    if (pin.PinType == MicronPinType.INPUT && pin.OutputInitial == OutputInitial.LOW)
			    {
					type = pin.InputType == MicronPinInputType.PULL_HIGH ? IoPullHigh: IoOpenDrain;
				}
			    else if (pin.PinType == MicronPinType.OUTPUT)
			    {
					type = pin.OutputInitial == OutputInitial.LOW ? IoInitialLowOutput : IoInitialHighOutput;
				}
			    else if (pin.PinType == MicronPinType.INPUT)
			    {
					type = pin.InputType == MicronPinInputType.PULL_HIGH ? IoInputPH : IoInputFloating;
				}
				if (i % 2 == 0)
				{
					reg.Set(EvenIoRegisters[0], type);
					reg.Set(EvenIoRegisters[1], ts);
					reg.Set(EvenIoRegisters[2], wk);
					
					// Advancing after the write moves this parity to the next word for its next
					// pin.
					foreach (Register r in EvenIoRegisters)
					{
						r.Address++;
					}
				}
				else
				{
					reg.Set(OddIoRegisters[0], type);
					reg.Set(OddIoRegisters[1], ts);
					reg.Set(OddIoRegisters[2], wk);
					
					foreach (Register r in OddIoRegisters)
					{
						r.Address++;
					}
				}
			}

			// Bits 0–1 of 0x4d hold the slew rate on NY9UP08A (0.5x → 1, 1.2x → 2, none → 0,
			// normal or other → 3). On NY9UP02A series only bit 7 of 0x4d is written. On the rest,
			// bits 0–1 hold TxOption (1.1 → 2, 0.5 → 1, 0.1 → 0, otherwise 3).
			if (_maskRom.Series == ChipSeries.NY9UP08A)
			{
				switch (_maskRom.TxSlewRate)
				{
					case TxSlewRate.Normal_X_0_5:
						reg.Set(TxOptionRegister, 1U);
						break;
					case TxSlewRate.Normal_X_1_2:
						reg.Set(TxOptionRegister, 2U);
						break;
					case TxSlewRate.No_Slew_Rate:
						reg.Set(TxOptionRegister, 0U);
						break;
					case TxSlewRate.Normal:
					default:
						reg.Set(TxOptionRegister, 3U);
						break;
				}
			}
			else
			{
				if (_maskRom.Series == ChipSeries.NY9UP02A)
				{
					// The sense is inverted: TxToPD0 ENABLE writes 0 and anything else writes 1.
					reg.Set(TxDataDumpRegister, (uint)(_maskRom.TxToPD0 == OptionSwitch.ENABLE ? 0U : 1U));
				}
				else
				{
					switch (_maskRom.TxOption)
					{
						case TxOption.Id_1_1:
							reg.Set(TxOptionRegister, 2U);
							break;
						case TxOption.Id_0_5:
							reg.Set(TxOptionRegister, 1U);
							break;
						case TxOption.Id_0_1:
							reg.Set(TxOptionRegister, 0U);
							break;
						case TxOption.Id_1:
						default:
							reg.Set(TxOptionRegister, 3U);
							break;
					}
				}
			}

			// Bits 4–5 of 0x4d: 125 → 0, 62.5 → 1, 31.25 → 2, and 15.625 or any other value → 3.
			// ConvertBack reads the same table in reverse.
			switch (_maskRom.KeyScanFreq)
			{
				case KeyScanFreq.FREQ_31_25:
					reg.Set(KeyScanFreqRegister, Freq3125);
					break;
				case KeyScanFreq.FREQ_62_5:
					reg.Set(KeyScanFreqRegister, Freq625);
					break;
				case KeyScanFreq.FREQ_125:
					reg.Set(KeyScanFreqRegister, Freq125);
					break;
				case KeyScanFreq.FREQ_15_625:
				default:
					reg.Set(KeyScanFreqRegister, Freq15625);
					break;
			}

			// Bits 8–9 of 0x4e get 1 for NY9UP01A and 2 for NY9UP02A and NY9UP08A; any other
			// series leaves the default bits there.
			if (_maskRom.Series == ChipSeries.NY9UP01A)
			{
				reg.Set(LvrVoltageRegister_9UP01, (uint)(_maskRom.LvrVoltage == LvrVoltage.V16 ? V16: V17));
				reg.Set(Ny9UCheckRegister, 1U);
			}

			if (_maskRom.Series == ChipSeries.NY9UP02A)
			{
				reg.Set(RomSizeRegister, Rom32K);
				reg.Set(Ny9UCheckRegister, 2U);
			}

			if (_maskRom.Series == ChipSeries.NY9UP08A)
			{
				reg.Set(Ny9UCheckRegister, 2U);
				// The sense is inverted: dump from PD0 writes 0 and any other choice writes 1.
				if (_maskRom.RxDataDump == RxDataDump.DumpFromPD0)
				{
					reg.Set(RxDataDumpRegister, 0U);
				}
				else
				{
					reg.Set(RxDataDumpRegister, 1U);
				}
				
			}

			// These three series share the Rx, LVR, LVD, clock and memory-size fields, and bit 9
			// of 0x48 is set to 1 for each of them.
			if (_maskRom.Series == ChipSeries.NY9UB || _maskRom.Series == ChipSeries.NY9US01A || _maskRom.Series == ChipSeries.NY9UP08A)
			{
				reg.Set(Pd3EnableRegister, 1U);

				// Rx table: U_2 → 2, U_8 → 0, U_10 → 1, and anything else, U_5 included, → 3.
				switch(_maskRom.RxOption)
				{
					case RxOption.U_2:
						reg.Set(RxOptionRegister, Option2U);
						break;
					case RxOption.U_8:	
						reg.Set(RxOptionRegister, Option8U);
						break;
					case RxOption.U_10:	
						reg.Set(RxOptionRegister, Option10U);
						break;
					default:
						reg.Set(RxOptionRegister, Option5U);
						break;
				}
				reg.Set(LvrEnableRegister, (uint)(_maskRom.LvrEnable == OptionSwitch.DISABLE ? Disable : Enable));

				// NY9UP08A writes 0 only for V155 and 1 otherwise; the other two series write 0
				// only for V22 and 1 otherwise. The voltage constants reuse 0 and 1, so each name
				// only has meaning within its own field.
				if (_maskRom.Series == ChipSeries.NY9UP08A)
				{
					reg.Set(LvrVoltageRegister, (uint)(_maskRom.LvrVoltage == LvrVoltage.V155 ? V155: 1U));
                }
				else
				{
					reg.Set(LvrVoltageRegister, (uint)(_maskRom.LvrVoltage == LvrVoltage.V22 ? V22: V24));
				}

				reg.Set(LvdVoltageRegister, (uint)(_maskRom.LvdVoltage == LvdVoltage.V23 ? V23: V24));
				reg.Set(SystemClockRegister, (uint)(_maskRom.SystemClock == SystemClock.CLOCK_16MHZ ?Clock16M: Clock8M));
				// Memory size follows Id, not Series: NY9U032B writes 0 to both bit 5 and bit 7 of
				// 0x4e, and every other Id writes 1 to both.
				reg.Set(RamSizeRegister, (uint)(_maskRom.Id == MaskRomId.NY9U032B ? Ram224: Ram448));
				reg.Set(RomSizeRegister, (uint)(_maskRom.Id == MaskRomId.NY9U032B ? Rom32K: Rom64K));
			}
			// Serializes the 15 words as 30 bytes, each word low byte first.
			return reg.ToBytes();
		}

		/// <summary>
		/// Reuses the word range and the two-pins-per-word IO packing, but gives the bits of 0x4d
		/// and 0x4e other meanings (TXS option, WDT, dump command, instruction clock, LVR
		/// debounce).
		/// </summary>
		private byte[] ConvertNY9UP02A()
		{
			RegisterHelper reg = new RegisterHelper(UsedSegmentAddrStart, UsedSegmentAddrEnd, DefaultValue);
			reg.Set(Register40, Value40);
			foreach (Register r in EvenIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			foreach (Register r in OddIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			for	(int i = 0; i < _maskRom.Pins.Count; i++)
			{
				NY9UBMicronPin pin = _maskRom.Pins[i] as NY9UBMicronPin;
				if (pin == null)
				{
					continue;
				}
				uint ts = pin.TScanEnable == OptionSwitch.DISABLE ? 0U : 1U;
				uint wk = pin.WakeupEnable == OptionSwitch.DISABLE ? 0U : 1U;
				// Every non-output pin gets type 6. Outputs get type 2, and their initial level
				// replaces the T-scan bit (LOW → 0, otherwise 1).
				uint type = IoPullHigh_9UP02;

				if (pin.PinType == MicronPinType.OUTPUT)
				{
					type = IoOutput;
					ts = pin.OutputInitial == OutputInitial.LOW ? 0U : 1U;
				}

				if (i % 2 == 0)
				{
					reg.Set(EvenIoRegisters[0], type);
					reg.Set(EvenIoRegisters[1], ts);
					reg.Set(EvenIoRegisters[2], wk);

					foreach (Register r in EvenIoRegisters)
					{
						r.Address++;
					}
				}
				else
				{
					reg.Set(OddIoRegisters[0], type);
					reg.Set(OddIoRegisters[1], ts);
					reg.Set(OddIoRegisters[2], wk);

					foreach (Register r in OddIoRegisters)
					{
						r.Address++;
					}
				}
			}

			// The integer is stored through a two-bit mask, so only its low two bits survive; for
			// example, 5 is stored as 1.
			reg.Set(TxsOptionRegister, (uint)_maskRom.TxsOption);
			uint v;
			// WDT overflow: 28 ms → 0, 56 → 1, 112 → 2, and 225 ms or anything else → 3.
			switch (_maskRom.WdtOverflowTime)
			{
				case TimeBase.Ms28:
					v = 0U;
					break;
				case TimeBase.Ms56:
					v = 1U;
					break;
				case TimeBase.Ms112:
					v = 2U;
					break;
				case TimeBase.Ms225:
				default:
					v = 3U;
					break;
			}
			reg.Set(WdtOverflowTimeRegister, v);

			switch (_maskRom.KeyScanFreq)
			{
				case KeyScanFreq.FREQ_31_25:
					reg.Set(KeyScanFreqRegister, Freq3125);
					break;
				case KeyScanFreq.FREQ_62_5:
					reg.Set(KeyScanFreqRegister, Freq625);
					break;
				case KeyScanFreq.FREQ_125:
					reg.Set(KeyScanFreqRegister, Freq125);
					break;
				case KeyScanFreq.FREQ_15_625:
				default:
					reg.Set(KeyScanFreqRegister, Freq15625);
					break;
			}

			// Both dump flags are inverted: ENABLE writes 0 and DISABLE writes 1.
			reg.Set(DumpCommandRegister, (uint)(_maskRom.DumpCommand == OptionSwitch.ENABLE ? 0U : 1U));
			reg.Set(TxDataDumpRegister, (uint)(_maskRom.TxToPD0 == OptionSwitch.ENABLE ? 0U : 1U));
			reg.Set(LvrEnableRegister, (uint)(_maskRom.LvrEnable == OptionSwitch.DISABLE ? Disable : Enable));
			// Writes 0 only for V15 and 1 for any other voltage.
			reg.Set(LvrVoltageRegister, (uint)(_maskRom.LvrVoltage == LvrVoltage.V15 ? V155 : V18));
			// Writes 0 for CLOCK_1MHZ and 1 for any other clock; ConvertBackNY9UP02A reads 1 back
			// as CLOCK_2MHZ.
			reg.Set(InstClockRegister, (uint)(_maskRom.SystemClock == SystemClock.CLOCK_1MHZ ? Clock16M: Clock8M));
			reg.Set(WdtEnableRegister, (uint)(_maskRom.WdtEnable == OptionSwitch.DISABLE ? Disable : Enable));
			uint bv;
			// The code runs opposite to the time: 8 µs → 0, 4 → 1, 2 → 2, and 1 µs or anything
			// else → 3.
			switch (_maskRom.LvrDebounceTime)
			{
				case TimeBase.Us1:
					bv = 3U;
					break;
				case TimeBase.Us2:
					bv = 2U;
					break;
				case TimeBase.Us4:
					bv = 1U;
					break;
				case TimeBase.Us8:
					bv = 0U;
					break;
				default:
					bv = 3U;
					break;
			}
			reg.Set(LvrDBTRegister, bv);
			reg.Set(TxDrivingLvrRegister, (uint)(_maskRom.TxDrivingLvr == OptionSwitch.DISABLE ? Disable : Enable));
			// This three-bit field spans bits 7–9 of 0x4e and is written last. The value 4 clears
			// bits 7 and 8 and sets bit 9.
			reg.Set(Ny9UBodyRegister, 4U);
			return reg.ToBytes();
		}

		/// <summary>
		/// index is the byte offset of word 0x40 inside block. The dispatch uses the Id of the ROM
		/// already held, not anything read from the bytes.
		/// </summary>
		public IMaskRom ConvertBack(byte[] block, int index)
		{
			if (_maskRom.Id == MaskRomId.NY9UP02A)
			{
				return ConvertBackNY9UP02A(block, index);
			}
			else
			{
				return ConvertBackNY9UB(block, index);
			}
		}

		/// <summary>
		/// Decodes into _maskRom in place. The number of pin slots read comes from the current Pins
		/// list, and RAM size, ROM size and PDEN3 are not read back.
		/// </summary>
		private IMaskRom ConvertBackNY9UB(byte[] block, int index)
		{
			// Word 0x40 is the little-endian pair block[index], block[index+1], and each later
			// word follows two bytes on.
			RegisterHelper reg = new RegisterHelper(block, index, UsedSegmentAddrStart);
			foreach (Register r in EvenIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			foreach (Register r in OddIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			for (int i = 0; i < _maskRom.Pins.Count; i++)
			{
				NY9UBMicronPin pin = _maskRom.Pins[i] as NY9UBMicronPin;
				if (pin == null)
				{
					continue;
				}

				uint type, ts, wk;
				if (i % 2 == 0)
				{
					type = reg.Get(EvenIoRegisters[0]);
					ts = reg.Get(EvenIoRegisters[1]);
					wk = reg.Get(EvenIoRegisters[2]);
					
					foreach (Register r in EvenIoRegisters)
					{
						r.Address++;
					}
				}
				else
				{
					type = reg.Get(OddIoRegisters[0]);
					ts = reg.Get(OddIoRegisters[1]);
					wk = reg.Get(OddIoRegisters[2]);
					
					foreach (Register r in OddIoRegisters)
					{
						r.Address++;
					}
				}

				// Any nonzero bit counts as enabled.
				pin.TScanEnable = ts == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
				pin.WakeupEnable = wk == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                // Each of the six codes restores the settings that ConvertNY9UB maps to it; for
                // example, 3 gives INPUT, LOW, PULL_HIGH. Codes 0 and 2 throw ArgumentException.
                switch (type)
                {
                    case IoPullHigh:
						pin.PinType = MicronPinType.INPUT;
						pin.OutputInitial = OutputInitial.LOW;
                        pin.InputType = MicronPinInputType.PULL_HIGH;
                            break;
                    case IoOpenDrain:
						pin.PinType = MicronPinType.INPUT;
						pin.OutputInitial = OutputInitial.LOW;
                        pin.InputType = MicronPinInputType.FLOATING;
                            break;
                    case IoInitialHighOutput:
						pin.PinType = MicronPinType.OUTPUT;
						pin.OutputInitial = OutputInitial.HIGH;
                        pin.InputType = MicronPinInputType.UNKNOWN;
                            break;
                    case IoInitialLowOutput:
						pin.PinType = MicronPinType.OUTPUT;
						pin.OutputInitial = OutputInitial.LOW;
                        pin.InputType = MicronPinInputType.UNKNOWN;
                            break;
                    case IoInputFloating:
						pin.PinType = MicronPinType.INPUT;
						pin.OutputInitial = OutputInitial.UNKNWON;
                        pin.InputType = MicronPinInputType.FLOATING;
                            break;
                    case IoInputPH:
						pin.PinType = MicronPinType.INPUT;
						pin.OutputInitial = OutputInitial.UNKNWON;
                        pin.InputType = MicronPinInputType.PULL_HIGH;
                        break;
                    default:
                        throw new System.ArgumentException("IO Option");
                }

            }

			// Bits 0–1 of 0x4d are read for every series but interpreted per series, mirroring the
			// write path.
			uint txOption = reg.Get(TxOptionRegister);
			if (_maskRom.Series == ChipSeries.NY9UP08A)
			{
				switch (txOption)
				{
					case 3:
						_maskRom.TxSlewRate = TxSlewRate.Normal;
						break;
					case 2:
						_maskRom.TxSlewRate = TxSlewRate.Normal_X_1_2;
						break;
					case 1:
						_maskRom.TxSlewRate = TxSlewRate.Normal_X_0_5;
						break;
					case 0:
						_maskRom.TxSlewRate = TxSlewRate.No_Slew_Rate;
						break;
					default:
						throw new System.ArgumentException("Tx Slew Rate");
				}
			}
			else
			{
				if (_maskRom.Series == ChipSeries.NY9UP02A)
				{
					_maskRom.TxToPD0 = reg.Get(TxDataDumpRegister) == 0U ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
				}
				else
				{
					switch (txOption)
					{
						case 3:
							_maskRom.TxOption = TxOption.Id_1;
							break;
						case 0:
							_maskRom.TxOption = TxOption.Id_0_1;
							break;
						case 2:
							_maskRom.TxOption = TxOption.Id_1_1;
							break;
						case 1:
							_maskRom.TxOption = TxOption.Id_0_5;
							break;
						default:
							throw new System.ArgumentException("Tx Option");
					}
				}
			}

			uint scanFreq = reg.Get(KeyScanFreqRegister);
			switch (scanFreq)
			{
				case 3:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_15_625;
					break;
				case 2:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_31_25;
					break;
				case 1:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_62_5;
					break;
				case 0:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_125;
					break;
				default:
					throw new System.ArgumentException("Key Scan Frequency");
			}

			// Only NY9UP01A reads bit 7 of 0x4b: 0 gives V16 and 1 gives V17.
			if (_maskRom.Series == ChipSeries.NY9UP01A)
			{
				uint v = reg.Get(LvrVoltageRegister_9UP01);
				_maskRom.LvrVoltage = v == 0 ? LvrVoltage.V16 : LvrVoltage.V17;
			}

			if (_maskRom.Series == ChipSeries.NY9UP08A)
			{
				uint v1 = reg.Get(RxDataDumpRegister);
				_maskRom.RxDataDump = v1 == 0U ? RxDataDump.DumpFromPD0 : RxDataDump.DumpFromRX;
			}

			// Uses the write path's tables in reverse; for example, Rx bits 0 give U_8 and 3 give
			// U_5, and voltage bits of 0 give V155 on NY9UP08A and V22 elsewhere.
			if (_maskRom.Series == ChipSeries.NY9UB || _maskRom.Series == ChipSeries.NY9US01A || _maskRom.Series == ChipSeries.NY9UP08A)
			{
				uint v2 = reg.Get(RxOptionRegister);
				switch (v2)
				{
					case 3:
						_maskRom.RxOption = RxOption.U_5;
						break;
					case 2:
						_maskRom.RxOption = RxOption.U_2;
						break;
					case 0:
						_maskRom.RxOption = RxOption.U_8;
						break;
					case 1:
						_maskRom.RxOption = RxOption.U_10;
						break;
					default:
						throw new System.ArgumentException("Rx Option");
				}

				uint v3 = reg.Get(LvrEnableRegister);
				_maskRom.LvrEnable = (v3 == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);

				uint v4 = reg.Get(LvrVoltageRegister);
				if(_maskRom.Series == ChipSeries.NY9UP08A)
				{
					_maskRom.LvrVoltage = (v4 == 0U ? LvrVoltage.V155 : LvrVoltage.V16);
				}
				else
				{
					_maskRom.LvrVoltage = (v4 == 0U ? LvrVoltage.V22 : LvrVoltage.V24);
				}


				uint v5 = reg.Get(LvdVoltageRegister);
				_maskRom.LvdVoltage = (v5 == 0? LvdVoltage.V23 : LvdVoltage.V24);

				uint v6 = reg.Get(SystemClockRegister);
				// 0 restores 16 MHz and 1 restores 8 MHz.
				_maskRom.SystemClock = v6 == 0U ? SystemClock.CLOCK_16MHZ : SystemClock.CLOCK_8MHZ;
			}
				// Returns the same object given to the constructor, now updated.
				return _maskRom;
		}

		/// <summary>
		/// Reverses ConvertNY9UP02A. Every input is written as type 6, so any non-output code comes
		/// back as BIDIR, with InputType and OutputInitial left as they were.
		/// </summary>
		private IMaskRom ConvertBackNY9UP02A(byte[] block, int index)
		{
			RegisterHelper reg = new RegisterHelper(block, index, UsedSegmentAddrStart);
			foreach (Register r in EvenIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			foreach (Register r in OddIoRegisters)
			{
				r.Address = IoRegisterStartAddress;
			}

			for (int i = 0; i < _maskRom.Pins.Count; i++)
			{
				NY9UBMicronPin pin = _maskRom.Pins[i] as NY9UBMicronPin;
				if (pin == null)
				{
					continue;
				}

				uint type, ts, wk;
				if (i %2 == 0)
				{
					type = reg.Get(EvenIoRegisters[0]);
					ts = reg.Get(EvenIoRegisters[1]);
					wk = reg.Get(EvenIoRegisters[2]);
					foreach (Register r in EvenIoRegisters)
					{
						r.Address++;
					}
				}
				else
				{
					type = reg.Get(OddIoRegisters[0]);
					ts = reg.Get(OddIoRegisters[1]);
					wk = reg.Get(OddIoRegisters[2]);
					foreach (Register r in OddIoRegisters)
					{
						r.Address++;
					}
				}
				pin.TScanEnable = ts ==0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
				pin.WakeupEnable = wk == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                // For outputs the T-scan bit holds the initial level, so that level is copied to
                // OutputInitial and TScanEnable is then forced to DISABLE.
                if (type != IoOutput)
                {
					pin.PinType = MicronPinType.BIDIR;
                }
				else
                {
					pin.PinType = MicronPinType.OUTPUT;
					pin.OutputInitial = (ts == 0U ? OutputInitial.LOW : OutputInitial.HIGH);
					pin.InputType = MicronPinInputType.UNKNOWN;
					pin.TScanEnable = OptionSwitch.DISABLE;

				}
			}

			// Comes back in the range 0–3, the two bits that were stored.
			_maskRom.TxsOption =(int) reg.Get(TxsOptionRegister);
			uint wdt = reg.Get(WdtOverflowTimeRegister);
			switch (wdt)
			{
				case 0:
					_maskRom.WdtOverflowTime = TimeBase.Ms28;
					break;
				case 1:
					_maskRom.WdtOverflowTime = TimeBase.Ms56;
					break;
				case 2:
					_maskRom.WdtOverflowTime = TimeBase.Ms112;
					break;
				case 3:
				default:
					_maskRom.WdtOverflowTime = TimeBase.Ms225;
					break;
			}
			uint keyScanFreq = reg.Get(KeyScanFreqRegister);
			switch (keyScanFreq)
			{
				case 0:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_125;
					break;
				case 1:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_62_5;
					break;
				case 2:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_31_25;
					break;
				case 3:
				default:
					_maskRom.KeyScanFreq = KeyScanFreq.FREQ_15_625;
					break;
			}
			// The inverted sense of the write path is undone here: 0 means ENABLE.
			_maskRom.DumpCommand = reg.Get(DumpCommandRegister) == 0U ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
			_maskRom.TxToPD0 = reg.Get(TxDataDumpRegister) == 0U ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
			_maskRom.LvrEnable = (reg.Get(LvrEnableRegister) == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
			_maskRom.LvrVoltage = (reg.Get(LvrVoltageRegister) == V155 ? LvrVoltage.V15 : LvrVoltage.V18);
			_maskRom.SystemClock = (reg.Get(InstClockRegister) == Clock16M ? SystemClock.CLOCK_1MHZ : SystemClock.CLOCK_2MHZ);
			_maskRom.WdtEnable = reg.Get(WdtEnableRegister) == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
			// Reverses the debounce table: 0 → 8 µs, 1 → 4, 2 → 2, and 3 → 1 µs.
			uint dbt = reg.Get(LvrDBTRegister);
			switch(dbt)
			{
				case 0:
					_maskRom.LvrDebounceTime = TimeBase.Us8;
					break;
				case 1:
					_maskRom.LvrDebounceTime = TimeBase.Us4;
					break;
				case 2:
					_maskRom.LvrDebounceTime = TimeBase.Us2;
					break;
				case 3:
				default:
					_maskRom.LvrDebounceTime = TimeBase.Us1;
					break;
			}
			_maskRom.TxDrivingLvr = reg.Get(TxDrivingLvrRegister) == 0U ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
			return _maskRom;
		}

		private const uint Value40 = 150U;

		/// <summary>
		/// Configuration words span 0x40–0x4e, which is 15 words. DefaultValue fills the low ten
		/// bits of each word before any field is written.
		/// </summary>
		private const int UsedSegmentAddrStart = 0x40;
		private const int UsedSegmentAddrEnd = 0x4e;
		private const uint DefaultValue = 0x3ffU;
		private const int IoRegisterStartAddress = 0x41;

		/// <summary>
		/// Each descriptor is (address, start bit, width, name): a field of that many bits starting
		/// at the start bit of that word.
		/// </summary>
		private static readonly Register Register40 = new Register(0x40, 0, 10, "Address 0x40");
		private static readonly Register Pd3EnableRegister = new Register(0x48, 9, 1, "PDEN3");
		/// <summary>
		/// 9UP01 Registers
		/// </summary>
		private static readonly Register LvrVoltageRegister_9UP01 = new Register(0x4b, 7, 1, "NY9UP01A LVR Voltage");

		#region Registers
		// cSpell:disable-next-line
		static readonly Register TxOptionRegister = new Register(0x4d, 0, 2, "Tx Option");
		// cSpell:disable-next-line
		static readonly Register TxsOptionRegister = new Register(0x4d, 0, 2, "Txs Option");
		// cSpell:disable-next-line
		static readonly Register RxOptionRegister = new Register(0x4d, 2, 2, "Rx Option");
		// cSpell:disable-next-line
		static readonly Register WdtOverflowTimeRegister = new Register(0x4d, 2, 2, "WDT Overflow Time");
		// cSpell:disable-next-line
		static readonly Register KeyScanFreqRegister = new Register(0x4d, 4, 2, "Key Scan Frequency");
		/// <summary>
		/// Several descriptors name the same bits: Tx/Txs option, Rx option/WDT overflow, RX data
		/// dump/dump command, LVD voltage/WDT enable, system clock/LVR debounce, RAM size/TX
		/// driving LVR. The NY9UB path uses one name of each pair and the NY9UP02A path uses the
		/// other.
		/// </summary>
		static readonly Register RxDataDumpRegister = new Register(0x4d, 6, 1, "RX Data Dump");
		// cSpell:disable-next-line
		static readonly Register DumpCommandRegister = new Register(0x4d, 6, 1, "Dump Command");
		// cSpell:disable-next-line
		static readonly Register TxDataDumpRegister = new Register(0x4d, 7, 1, "TX Data Dump");
		static readonly Register TxPullHighRegister = new Register(0x4d, 9, 1, "TX Pull High");
		static readonly Register LvrEnableRegister = new Register(0x4e, 0, 1, "LVR module Enable/Disable");
		static readonly Register LvrVoltageRegister = new Register(0x4e, 1, 1, "LVR Voltage");
		// cSpell:disable-next-line
		static readonly Register InstClockRegister = new Register(0x4e, 2, 1, "Instruction Clock");
		static readonly Register LvdVoltageRegister = new Register(0x4e, 3, 1, "LVD Voltage");
		static readonly Register WdtEnableRegister = new Register(0x4e, 3, 1, "WDT Enable");
		static readonly Register SystemClockRegister = new Register(0x4e, 4, 1, "System Clock");
		static readonly Register LvrDBTRegister = new Register(0x4e, 4, 2, "LVR Debounce Time");
		static readonly Register RamSizeRegister = new Register(0x4e, 5, 1, "RAMS");
		// cSpell:disable-next-line
		static readonly Register TxDrivingLvrRegister = new Register(0x4e, 6, 1, "TX Driving LVR");
		static readonly Register RomSizeRegister = new Register(0x4e, 7, 1, "ROMS");
		/// <summary>
		/// Overlaps the ROM size bit (bit 7) and the check field (bits 8–9) of the same word.
		/// </summary>
		static readonly Register Ny9UBodyRegister = new Register(0x4e, 7, 3, "NY9U Body Check");
		static readonly Register Ny9UCheckRegister = new Register(0x4e, 8, 2, "NY9U Check");
		#endregion
		// cSpell:disable-next-line
		static readonly Register[] EvenIoRegisters = new[]
		{
			new Register(0x41, 0, 3, "IO Type"),
			new Register(0x41, 3, 1, "T-Scan Enable/Disable"),
			new Register(0x41, 8, 1, "Wakeup Enable/Disable")
		};
		/// <summary>
		/// Odd pins use the other bits of the same word, so each pin pair shares one address. Both
		/// arrays start at 0x41 and are moved by the converters.
		/// </summary>
		static readonly Register[] OddIoRegisters = new[]
		{
			new Register(0x41, 4, 3, "IO Type"),
			new Register(0x41, 7, 1, "T-Scan Enable/Disable"),
			new Register(0x41, 9, 1, "Wakeup Enable/Disable")
		};

		/// <summary>
		/// The NY9UB layout uses type codes 1 and 3–7; the NY9UP02A layout uses only 6 and 2.
		/// </summary>
		private const uint IoInitialLowOutput = 4U;
		private const uint IoInitialHighOutput = 5U;
		private const uint IoPullHigh = 3U;
		private const uint IoOpenDrain = 1U;
		private const uint IoInputPH = 7U;
		private const uint IoInputFloating = 6U;
		private const uint IoPullHigh_9UP02 = 6U;
		private const uint IoOutput = 2U;
		private const uint Enable = 1U;
		private const uint Disable = 0U;

		private const uint Option1Id = 3U;
		private const uint Option11Id = 2U;
		private const uint Option05Id = 1U;
		private const uint OptionCmos = 0U;
		private const uint Option5U = 3U;
		private const uint Option2U = 2U;
		private const uint Option10U = 1U;
		private const uint Option8U = 0U;

		private const uint Freq15625 = 3U;
		private const uint Freq3125 = 2U;
		private const uint Freq625 = 1U;
		private const uint Freq125 = 0U;

		/// <summary>
		/// Many voltage, clock and size names share the value 0 or 1. Each is only the bit value
		/// for its own field.
		/// </summary>
		private const uint V155 = 0U;
		private const uint V16 = 0U;
		private const uint V17 = 1U;
		private const uint V18 = 1U;
		private const uint V22 = 0U;
		private const uint V24 = 1U;
		private const uint V23 = 0U;

		private const uint Clock8M = 1U;
		private const uint Clock16M = 0U;

		private const uint Rom64K = 1U;
		private const uint Rom32K = 0U;
		private const uint Ram448 = 1U;
		private const uint Ram224 = 0U;
	}
}
