/*
 * Converts one source Instruction into a sequence of target instructions appended to its
 * QuanenoInstructions list, choosing the sequence by opcode and bit. MOVAR and CLRR get fixed
 * sequences. Bit instructions with a Bit other than 7 are retargeted to 0x0F or 0x0E, or replaced
 * by a NOP or an LGOTO. Every other instruction is wrapped: 0x03 is copied into register index 3,
 * the contents of 0x0F, 0x0E and 0x0C are merged into index 1, the instruction runs on index 1,
 * and register loads are written back afterwards. In one-to-one mode a single NOP replaces the
 * MOVAR, CLRR and wrapped sequences, and each branch checks one shared loadIndices dictionary for
 * nulls before it reports success.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Rule
{
	/// <summary>
	/// Only Excuse is overridden, and Config.OneToOneConvert is the only config flag it reads.
	/// </summary>
	internal class Rule_Alpha_RD_Third : Abstract_ConvertRule
	{
		public Rule_Alpha_RD_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
		{
		}

		/// <summary>
		/// Branches are tried in order: MOVAR, CLRR, bit instructions, then everything else, and
		/// the first match decides the result.
		/// </summary>
		public override bool Excuse(Instruction instruction)
		{
			// Any exception yields false, but instructions appended before the throw remain in
			// QuanenoInstructions.
			try
			{
				if (instruction.IsInstruction(IrType.MOVAR))
				{
					// The one-to-one path reads no register index, so loadIndices is never created
					// here.
					if (Config.OneToOneConvert)
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
						return true;
					}

					// A fresh dictionary for each branch is shared by all its
					// ReadNewDynamicRegisters calls, so the check at the return covers every index
					// read in this branch.
					var loadIndices = new Dictionary<int, byte?>();
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, loadIndices));
					// This MOVR 0x03 / MOVAR index 2 pair is mirrored by MOVR index 2 / MOVAR 0x03
					// near the end, so 0x03 is moved out before the blocks below and back after
					// them.
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X03, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, loadIndices));
					// Three similar blocks follow, using the MOVIA constants 0x40, 0x20 and 0x80
					// on index 1, each combined with 0xEF by IORAR and stored to 0x0E, 0x0F and
					// 0x0C in turn.
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X40);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0E, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0E);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X20);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0F, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0F, null, null, true);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X80);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.IOST, 0X0C);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.IOSTR, 0X0C);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X03);
					// This SWAPR pair on index 0, last argument 1 then 0, also closes the CLRR and
					// accumulator-load sequences.
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					// LINQ All is true on an empty dictionary, so only a null value fails. For
					// example, {0: 5, 1: null} returns false even though the whole sequence is
					// already appended.
					return loadIndices.Values.All(value => value != null);
				}


				// This is the shorter variant: ANDIA 0xEF / ANDAR 0x0E replace the IORAR blocks,
				// only indices 0 and 1 are read, and 0x03 is saved in index 1 rather than index 2.
				if (instruction.IsInstruction(IrType.CLRR))
				{
					if (Config.OneToOneConvert)
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
						return true;
					}

					var loadIndices = new Dictionary<int, byte?>();
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X03, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0XEF);
					instruction.QuanenoInstructions.Add(IrType.ANDAR, 0X0E, null, 0X01, true);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0F);
					instruction.QuanenoInstructions.Add(IrType.IOST, 0X0C);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
					instruction.QuanenoInstructions.Add(IrType.IOSTR, 0X0C);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X03);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					return loadIndices.Values.All(value => value != null);
				}

				// A null Bit or bit 7 falls through to the general wrapper. Every path here
				// returns true without touching loadIndices.
				if (instruction.Bit != null && IsBitInstruction(instruction) && instruction.Bit != 7)
				{
					switch (instruction.Bit)
					{
						// The guarded case must come before the plain case 5, or C# rejects that
						// case as already handled.
						case 5 when instruction.IsInstruction(IrType.BCR):
							// Outside one-to-one mode, no BCR opcode is emitted: MOVIA 0xEF then
							// MOVAR 0x0F take its place.
							if (!Config.OneToOneConvert)
							{
								instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
								instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0F, null, null, true);
							}
							else
							{
								instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
								// The comment is added to the first emitted instruction. This
								// relies on this rule being the only one that has added to
								// QuanenoInstructions so far.
								instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
							}
							return true;
						// For bit 5 on any other bit instruction, a set-register form becomes a
						// NOP carrying E0016 whatever the one-to-one setting.
						case 5:
							if (IsSetRegister(instruction))
							{
								instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
								instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
								return true;
							}
							// The opcode is kept, with NewIrType preferred, but retargeted to 0x0F
							// bit 4, and this happens even in one-to-one mode.
							instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 0x0F, instruction.Constant, 0X04, true);
							return true;
						// Bit 6 maps the same way onto 0x0E bit 4, with no set-register check.
						case 6:
							instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 0x0E, instruction.Constant, 0X04, true);
							return true;

					}
					// Any bit other than 5, 6 or 7 leaves the switch: BSCR-type and BTRSS
					// instructions become a NOP, and all others become an LGOTO.
					if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS))
					{
						instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
					}
					else
					{
						// The target is two past the instruction's own Index; for example, Index
						// 40 gives 42. The ushort cast keeps only the low 16 bits of the sum.
						instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
					}

					return true;
				}

				// In one-to-one mode only the NOP is emitted, and control reaches the final return
				// true.
				if (Config.OneToOneConvert)
				{
					instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
				}
				else
				{
					var loadIndices = new Dictionary<int, byte?>();
					// Index 0 is read only for register or accumulator loads, and every later use
					// of index 0 sits under those same conditions.
					if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, loadIndices));
					}
					// 0x03 is copied into index 3 before anything else, and the MOVR index 3 /
					// MOVAR 0x03 pairs below write it back.
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X03, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0F, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X10);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0E, null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X10);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X00);
					// Index 1 is the IORAR target of both merges and the operand the converted
					// instruction acts on.
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					instruction.QuanenoInstructions.Add(IrType.IOST, 0X0C);
					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X08);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, loadIndices));
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X00);
					instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X01);
					// For status loads, index 3 is written back to 0x03 before the converted
					// instruction is emitted.
					if (IsLoadStatusRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X03);
					}

					// Accumulator loads emit the closing SWAPR pair here, so the restore below
					// adds only the bit-0 SWAPR for them.
					if (IsLoadACCRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X01);
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);
					}
					// Skip-on-zero forms that load a register are split. INCRSZ becomes INCF and
					// any other DECINCRSZ match becomes DECF, and the skip is rebuilt by the BTRSS
					// at the end.
					if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
					{
						instruction.QuanenoInstructions.Add(
							instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCF : IrType.DECF,
							ReadNewDynamicRegisters(1, instruction, loadIndices), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
					}
					else
					{
						// The opcode and bit are kept, with NewIrType and NewBit preferred, but
						// the instruction acts on index 1 instead of its own operand.
						instruction.QuanenoInstructions.Add(
							instruction.NewIrType ?? instruction.IrType,
							ReadNewDynamicRegisters(1, instruction, loadIndices), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
					}

					// This write-back mirrors the MOVAR expansion, with indices 1 and 2 in place
					// of 0 and 1, and 0xF7 in place of 0xEF for the 0x0C merge.
					if (IsLoadRRegister(instruction))
					{
						// 0x03 is copied into index 3 again, so the restore below writes the
						// post-operation value rather than the one saved at the start.
						if (IsChangeStatus(instruction))
						{
							instruction.QuanenoInstructions.Add(IrType.MOVR, 0X03, null, 0X00);
							instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, loadIndices));
						}

						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X40);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, loadIndices));
						instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X01);
						instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X01);
						instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0E, null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0E);
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X80);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, loadIndices));
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X01);
						instruction.QuanenoInstructions.Add(IrType.IOST, 0X0C);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XF7);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.IOSTR, 0X0C);
						// The bit 4 of 0x0F is taken from bit 5 of the result: rotating right once
						// puts it at 0x10, where the 0x10 mask picks it out.
						instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0X10);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, loadIndices));
						instruction.QuanenoInstructions.Add(IrType.MOVR, 0X0F, null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0XEF);
						instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X0F);
						// Index 3 returns to 0x03 only after 0x0E, 0x0C and 0x0F are rebuilt.
						instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, loadIndices), null, 0X00);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, 0X03);
						// Accumulator loads skip this because their bit-1 SWAPR was emitted before
						// the operation.
						if (!IsLoadACCRegister(instruction))
						{
							instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X01);
						}

						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, loadIndices), null, 0X00);

						if (IsDECINCRSZInstruction(instruction))
						{
							// This BTRSS tests bit 2 of index 3, which holds the post-operation
							// value only when IsChangeStatus refreshed it.
							instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, loadIndices), null, 0X02);
						}
					}

					// This is the same null check as in the MOVAR branch, covering every index
					// read on this path.
					return loadIndices.Values.All(value => value != null);
				}
			}
			catch
			{
				return false;
			}
			// Only the one-to-one NOP of the general path reaches this return.
			return true;
		}
	}
}
