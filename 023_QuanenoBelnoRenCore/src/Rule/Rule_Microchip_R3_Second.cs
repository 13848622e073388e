/*
 * Expands one source instruction into a sequence of Quaneno instructions that is appended to
 * instruction.QuanenoInstructions, using register 3, register 10 and dynamic slots 0, 1 and 2.
 * Excuse picks one of several paths. In code-size mode it defers to WriteMaskRRegister. It has
 * dedicated sequences for MOVAR and CLRR, and shortcuts for bit instructions. Otherwise it emits a
 * general sequence that saves values into slots, masks them, runs the operation and writes the
 * values back. Each path resolves its slots through ReadNewDynamicRegisters with a dictionary that
 * is local to the call.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
	internal class Rule_Microchip_R3_Second : Abstract_ConvertRule
	{
		/// <summary>
		/// Bit mask that is ANDed with the copy of register 3 and passed to both IsNotMask and
		/// WriteMaskRRegister.
		/// </summary>
		protected byte Mask { get; }

		public Rule_Microchip_R3_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask) : base(
			registerStatus, config)
		{
			Mask = mask;
		}

		public override bool Excuse(Instruction instruction)
		{
			try
			{
				#region 转化开关

				// Code-size mode returns here, so every later branch runs only with
				// OptimizationCodeSize false.
				if (Config.OptimizationCodeSize)
				{
					// 优化代码大小模式
					return WriteMaskRRegister(instruction, 3, Mask);
				}

				if (instruction.IsInstruction(IrType.MOVAR))
				{
					var movarRegisterAddress = new Dictionary<int, byte?>();

					// Slot 0 receives A first. Register 3 is then copied into slot 1 through A,
					// and register 10 is reloaded into A for the bit merge below.
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movarRegisterAddress), null);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);

					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movarRegisterAddress), null);
					instruction.QuanenoInstructions.Add(IrType.MOVR, 10, null, 0);

					// A becomes register 10 with bit 0 cleared. The IORIA that sets bit 0 again is
					// guarded by a BTRSC on bit 5 of slot 0, and the result is stored back to
					// register 10.
					instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xFE);
					instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, movarRegisterAddress), null, 5);
					instruction.QuanenoInstructions.Add(IrType.IORIA, null, 1);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 10, null, null, true);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movarRegisterAddress), null, 0);

					instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);

					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movarRegisterAddress), null, 1);

					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movarRegisterAddress), null, 0);

					// All over an empty dictionary yields true, so the result is false only when
					// some recorded slot address is null.
					return movarRegisterAddress.Values.All(value => value != null);
				}

				if (instruction.IsInstruction(IrType.CLRR))
				{
					var clrrRegisterAddress = new Dictionary<int, byte?>();

					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, clrrRegisterAddress), null);

					instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0xFE);
					instruction.QuanenoInstructions.Add(IrType.ANDAR, 10, null, 1);
					instruction.QuanenoInstructions.Add(IrType.CLRR, 3, null, null, true);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, clrrRegisterAddress), null, 1);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, clrrRegisterAddress), null, 0);

					return clrrRegisterAddress.Values.All(value => value != null);
				}

				// A bit instruction whose bit lies outside Mask is emitted with NewIrType and
				// NewBit substituted where present. An access to bit 5 is redirected to bit 0 of
				// register 10.
				if (instruction.Bit != null && IsBitInstruction(instruction))
				{
					// 检查是否在设置寄存器外的掩码里面
					if (IsNotMask(instruction.NewBit ?? instruction.Bit.Value, Mask))
					{
						instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.NewBit ?? instruction.Bit.Value, true);
						return true;
					}

					// This test reads the original Bit, not NewBit, unlike the mask test above.
					if (instruction.Bit == 5)
					{
						instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 10, instruction.Constant, 0, true);
						return true;
					}

					if (!Config.OptimizationCodeSize)
					{
						// 在不是优化大小模式时候
						if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS))
						{
							instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
						}
						else
						{
							instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
						}

						return true;
					}
				}

				#endregion

				// In the general path, slot 0 holds A for R or ACC loads, slot 2 holds a copy of
				// register 3, and slot 1 holds the masked value the operation runs on.
				var registerAddress = new Dictionary<int, byte?>();

				#region 读取当前指令

				if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
				{
					instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerAddress), null);
				}

				instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);

				instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerAddress), null);

				// With Mask 0x1F and register 3 holding 0xA7, A becomes 0x07, or 0x27 when the
				// guarded IORIA executes.
				instruction.QuanenoInstructions.Add(IrType.ANDIA, null, Mask);

				#endregion

				#region 检查设置寄存器

				instruction.QuanenoInstructions.Add(IrType.BTRSC, 10, null, 0);
				instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x20);

				instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerAddress), null);

				#endregion

				#region 改变临时寄存器值

				// For status loads, the copy saved in slot 2 is written back to register 3 before
				// the operation is emitted.
				if (IsLoadStatusRegister(instruction))
				{
					// 指令是改变状态寄存器
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerAddress), null, 0);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
				}

				if (IsLoadACCRegister(instruction))
				{
					// 读取ACC寄存器
					//
					// SWAPR 0x{设备寄存器地址:X2}             ;0x{设备寄存器地址}
					// SWAPR 0x{设备寄存器地址:X2}
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerAddress), null, 1);
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerAddress), null, 0);
				}

				if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
				{
					// INCRSZ and DECRSZ are emitted as INCR or DECR on slot 1. Their test is
					// emitted separately as the BTRSS on bit 2 of slot 1 at the end of the
					// sequence.
					instruction.QuanenoInstructions.Add(
						instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, registerAddress), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
				}
				else
				{
					// 使用硬件的运算单元
					instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerAddress), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
				}

				// After the operation, slot 2 is refreshed from register 3 if the status changed.
				// A is then built from register 10 masked with 0xFE, with a BTRSC-guarded set of
				// bit 0. Slot 1 is stored to register 3, and slot 0 is swapped back.
				if (IsLoadRRegister(instruction))
				{
					if (IsChangeStatus(instruction))
					{
						// 拷贝状态到临时状态寄存器
						// MOVR 0x{状态寄存器地址:X2}      ;0x{状态寄存器地址}
						// MOVAR 0x{快速寄存器地址:X2}     ;0x{快速寄存器地址}
						instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
						instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerAddress), null);
					}

					instruction.QuanenoInstructions.Add(IrType.MOVR, 10, null, 0);
					instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xFE);
					instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerAddress), null, 5);
					instruction.QuanenoInstructions.Add(IrType.IORIA, null, 1);
					instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerAddress), null, 0);
					instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
					// For ACC loads the first SWAPR is left out here, so only the final SWAPR of
					// slot 0 with destination 0 follows the pair emitted earlier.
					if (!IsLoadACCRegister(instruction))
					{
						instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerAddress), null, 1);
					}
					instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerAddress), null, 0);

					if (IsDECINCRSZInstruction(instruction))
					{
						// 是DECRSZ和INCRSZ指令 添加了结果==0寄存器
						instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, registerAddress), null, 2);
					}
				}
				#endregion
				return registerAddress.Values.All(value => value != null);
			}
			catch
			{
				// Any exception makes the rule report false, and instructions appended before the
				// exception remain in QuanenoInstructions.
				return false;
			}
		}
	}
}
