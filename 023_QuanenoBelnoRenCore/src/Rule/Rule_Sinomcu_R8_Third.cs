/*
 * Turns one source instruction into a list of target instructions appended to
 * instruction.QuanenoInstructions, and picks the pattern from the kind of instruction: MOVAR,
 * CLRR, bit instructions, and everything else. Most patterns first save values into scratch slots
 * obtained from ReadNewDynamicRegisters. They then move bits between the fixed registers 3, 8 and
 * 15 and those slots, emit the operation, and write the results back. When Config.OneToOneConvert
 * is set, each multi-instruction pattern becomes a single NOP entry instead. Excuse succeeds only
 * if every slot recorded during the pattern holds a value, fails on any exception, and always
 * passes the instruction to SetComment on the way out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
	/// <summary>
	/// Conversion rule on top of Abstract_ConvertRule; the register status map and config go
	/// straight to the base constructor, and Excuse is the only behaviour added here.
	/// </summary>
	internal class Rule_Sinomcu_R8_Third : Abstract_ConvertRule
	{
		public Rule_Sinomcu_R8_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
		{
		}

		/// <summary>
		/// Appends the converted form of instruction to its QuanenoInstructions and returns whether
		/// that worked. The branches are tried in order, so MOVAR and CLRR never reach the bit
		/// checks. Anything that is neither of those nor a bit instruction with a Bit value falls
		/// through to the general pattern at the end.
		/// </summary>
		public override bool Excuse(Instruction instruction)
		{
			// The try covers every branch, so an exception from any Add or helper call becomes a
			// false result instead of propagating.
			try
			{
				if (instruction.IsInstruction(IrType.MOVAR))
				{
					// With OneToOneConvert, the whole sequence is replaced by one NOP whose two
					// trailing flags are both true, and the result is true without reading any
					// scratch slot.
					if (Config.OneToOneConvert)
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
					}
					else
					{
						// Created fresh for this sequence and shared by all of its
						// ReadNewDynamicRegisters calls; its values alone decide the return value.
						Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
						// MOVAR pattern: the accumulator is saved in slot 0 and its bits are
						// spread across registers 8 and 15.
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
						// The copy of register 3 taken into slot 2 here is put back only after
						// registers 8 and 15 have been written.
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
						// Slot 1 starts cleared and gets bit 5 set only when bit 0 of slot 0 is
						// set, so bit 0 of the value travels to bit 5.
						instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 5, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						// Register 8 is rebuilt from three masks that cover a byte exactly once:
						// 192 (bits 6–7) taken from slot 0, 32 (bit 5) from the BSR above, and 31
						// (bits 0–4) kept from the old register 8; 192 + 32 + 31 = 255.
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 192, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 31, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 8, null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						// Bits 1–5 of the value (mask 62) go into slot 1. 62 doubled is 124, and
						// 124 + 131 = 255, so once RLR moves these bits up one place they fill
						// exactly the positions that register 15 does not keep.
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 62, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 131, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
						// This SWAPR pair on slot 0, first with bit argument 1 and then 0, closes
						// the pattern that opened by saving the accumulator into slot 0.
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						// All returns true for an empty dictionary, so the result is false only
						// when some recorded slot holds null.
						return dynamicRegisters.Values.All((byte? value) => value.HasValue);
					}
					return true;
				}
				// CLRR pattern: register 3 is saved in slot 1, register 8 keeps only bits 0–4 (A
				// is loaded with 31 and ANDed into it), and register 15 keeps mask 131 and gets 64
				// ORed in. Register 3 is then put back.
				if (instruction.IsInstruction(IrType.CLRR))
				{
					if (Config.OneToOneConvert)
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
					}
					else
					{
						Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAI, null, 31, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAR, 8, null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 131, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORIA, null, 64, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						return dynamicRegisters.Values.All((byte? value) => value.HasValue);
					}
					return true;
				}
				// Bit instructions are routed by Bit.Value. A value of 0 is re-aimed at bit 5 of
				// the same register, 1–4 and 5 need multi-instruction patterns, 6 and 7 pass
				// through unchanged, and any other value reaches the fallback after the switch.
				if (instruction.Bit.HasValue && IsBitInstruction(instruction))
				{
					// In the IsBSCRInstruction group, the emitted code modifies register 15
					// directly. The other group copies register 15 into a slot and applies the
					// original instruction to that copy.
					if (IsBSCRInstruction(instruction))
					{
						switch (instruction.Bit.Value)
						{
							case 0:
								// Keeps the type (NewIrType when set), register and constant, and
								// only changes the bit index to 5; no slot is used, so the result
								// is always true.
								instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
								return true;
							case 1:
							case 2:
							case 3:
							case 4:
								if (Config.OneToOneConvert)
								{
									instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
								}
								else
								{
									Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
									// Slot 0 saves the accumulator and slot 1 saves register 3;
									// register 15 is then loaded for masking.
									instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
									if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
									{
										// For BSR, the bit at position Bit+1 of register 15 is
										// ORed in; for example, Bit 2 gives 1 << 3 = 8.
										instruction.QuanenoInstructions.Add(IrType.IORIA, null, (byte)(1 << (instruction.Bit.Value + 1)), null, false, false);
									}
									else
									{
										// Any other type in this group clears that position
										// instead: Bit 2 gives ~8, which the byte cast truncates
										// to 247.
										instruction.QuanenoInstructions.Add(IrType.ANDAI, null, (byte)~(1 << (instruction.Bit.Value + 1)), null, false, false);
									}
									// Register 15 is written back before register 3 is restored
									// from slot 1.
									instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
									instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
									return dynamicRegisters.Values.All((byte? value) => value.HasValue);
								}
								return true;
							case 5:
								if (Config.OneToOneConvert)
								{
									instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
								}
								else
								{
									Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
									instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
									// For bit 5 the target is bit 6 of register 15. Here BCR sets
									// it (OR 64) and the other types clear it (AND 191, which is
									// 255 − 64), the reverse of the BSR check used for bits 1–4.
									if ((instruction.NewIrType ?? instruction.IrType) == IrType.BCR)
									{
										instruction.QuanenoInstructions.Add(IrType.IORIA, null, 64, null, false, false);
									}
									else
									{
										instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 191, null, false, false);
									}
									instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
									instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
									instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
									instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
									instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
									return dynamicRegisters.Values.All((byte? value) => value.HasValue);
								}
								return true;
							case 6:
							case 7:
								// Bits 6 and 7 keep their number along with the instruction's own
								// register and constant.
								instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
								return true;
						}
						// Bit values above 7 in this group become a single NOP whose second flag
						// is false, unlike the OneToOneConvert NOPs.
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
						return true;
					}
					// Non-BSCR bit instructions use the same bit mapping, but the original
					// instruction runs on a copy of register 15 held in slot 1.
					switch (instruction.Bit.Value)
					{
						case 0:
							instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
							return true;
						case 1:
						case 2:
						case 3:
						case 4:
							if (Config.OneToOneConvert)
							{
								instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
							}
							else
							{
								Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
								// The SWAPR pair is emitted before the converted instruction,
								// which stays last in the sequence.
								instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
								instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
								instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
								instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
								instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
								// The bit index is shifted up by one, so for example Bit 3 makes
								// the instruction work on bit 4 of the slot 1 copy.
								instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, (byte)(instruction.Bit.Value + 1), true, false);
								return dynamicRegisters.Values.All((byte? value) => value.HasValue);
							}
							return true;
						case 5:
							if (Config.OneToOneConvert)
							{
								instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
							}
							else
							{
								Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
								instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
								instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
								instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
								// For bit 5, the copy in slot 1 is complemented by COMR first, and
								// the original instruction then works on bit 6 of that
								// complemented copy.
								instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1, false, false);
								instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
								instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
								instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, 6, true, false);
								return dynamicRegisters.Values.All((byte? value) => value.HasValue);
							}
							return true;
						case 6:
						case 7:
							instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
							return true;
					}
					// Fallback for bit values above 7: BTRSC becomes a GOTO to Index + 2 (Index 10
					// gives GOTO 12), and every other type becomes a single NOP.
					if (instruction.IsInstruction(IrType.BTRSC))
					{
						instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
					}
					else
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
					}
					return true;
				}
				// General pattern for every instruction that is neither MOVAR nor CLRR nor a bit
				// instruction with a Bit value.
				if (Config.OneToOneConvert)
				{
					instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
				}
				else
				{
					Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
					// Slot 0 is saved, and later used, only when the instruction loads an R or ACC
					// register according to IsLoadRRegister or IsLoadACCRegister.
					if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, null, false, false);
					}
					// Register 3 is copied into slot 3, which holds it until one of the later
					// restores.
					instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, null, false, false);
					// Slot 1 is assembled as the reverse of the MOVAR pattern. Bit 5 of register 8
					// becomes bit 0, bits 6–7 (192) keep their place, and bits 2–6 (124) of
					// register 15 come down through slot 2 by RRR. For example, if only bit 5 of
					// register 8 is set, slot 1 starts as 1.
					instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, null, false, false);
					instruction.QuanenoInstructions.Add(IrType.BTRSC, 8, null, 5, false, false);
					instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
					instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 192, null, false, false);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1, false, false);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
					instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 124, null, false, false);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, null, false, false);
					instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0, false, false);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1, false, false);
					// For an instruction that loads the status register, register 3 is restored
					// from slot 3 before the operation, so the operation sees the value saved at
					// the start.
					if (IsLoadStatusRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
					}
					// When the accumulator is an operand, the SWAPR pair on slot 0 runs before the
					// operation; the trailing block then adds only the bit-0 SWAPR for such
					// instructions.
					if (IsLoadACCRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
					}
					// INCRSZ and DECRSZ on a loaded R register become INCR and DECR on slot 1, and
					// their skip is rebuilt at the very end. Other instructions use NewIrType and
					// NewBit when set, and the originals otherwise.
					if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
					{
						instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
					}
					else
					{
						instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
					}
					if (IsLoadRRegister(instruction))
					{
						// When the operation changes register 3 (IsChangeStatus), slot 3 is
						// refreshed from it. The final restore then writes back the value after
						// the operation instead of the copy taken at the start.
						if (IsChangeStatus(instruction))
						{
							instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
							instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, null, false, false);
						}
						// Slot 1 is split back into the layout the MOVAR pattern writes. Bits 1–5
						// (62) go up by RLR into register 15 under its kept mask 131, bits 6–7
						// (192) go to register 8, and register 8 keeps its own bits 0–4 (31).
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 62, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 131, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, false, false);
						// A is cleared and gets 32 only when bit 0 of slot 1 is set, so that bit
						// lands on bit 5 of register 8 through slot 2.
						instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORIA, null, 32, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 192, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.ANDAI, null, 31, null, false, false);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 8, null, null, false, false);
						// Register 3 is restored from slot 3 only after both registers 15 and 8
						// have been written.
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0, false, false);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
						if (!IsLoadACCRegister(instruction))
						{
							instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1, false, false);
						}
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0, false, false);
						// The rebuilt skip comes last, after the restore, and tests bit 2 of slot
						// 3. That slot holds the post-operation register 3 only if IsChangeStatus
						// refreshed it.
						if (IsDECINCRSZInstruction(instruction))
						{
							instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 2, false, false);
						}
					}
					return dynamicRegisters.Values.All((byte? value) => value.HasValue);
				}
				return true;
			}
			catch
			{
				// Any exception from the branches makes the result false.
				return false;
			}
			finally
			{
				// Runs on every exit path, including the false return from the catch, so
				// SetComment is called with 224 and complementSet false whether or not the
				// conversion succeeded.
				SetComment(224, complementSet: false, instruction);
			}
		}
	}
}
