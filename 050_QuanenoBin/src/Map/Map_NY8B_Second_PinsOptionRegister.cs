/*
 * Builds, for each of 22 port pins (PA0–PA7, PB0–PB7, PC0–PC5), a table that ties pin options to
 * bit positions in configuration registers. Every per-pin class inherits one abstract builder
 * whose constructor fills the table from six address and offset properties, so a pin class only
 * supplies numbers. Its port base fixes the three addresses, and the leaf class fixes the bit.
 * Clock and reset options use fixed bits that every pin shares, while the comparator, OPA and
 * drive/sink options depend on the pin. The outer constructor then stores one instance per pin in
 * its pin-keyed indexer.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
	#region NY8B
	/// <summary>
	/// Pin-level option map for this chip family. Each pin gets its own option-register object,
	/// created once in the constructor below.
	/// </summary>
	internal class Map_NY8B_Second_PinsOptionRegister : Map_NY8_PinsOptionRegister
	{
		#region 内部类
		#region 抽象类
		/// <summary>
		/// Shared builder for one pin's options. Subclasses only override the address and offset
		/// properties, and the option entries are created from them when the object is constructed.
		/// </summary>
		internal abstract class Abstract_Map_NY8B_Second_OptionRegister: BaseOptionRegister
		{
			#region 抽象属性（私有实现）
			/// <summary>
			/// 驱动或灌电流状态寄存器第一个地址
			/// </summary>
			protected abstract int DRIVE_SINK_FIRST_ADDRESS { get; }
			/// <summary>
			/// 驱动或灌电流状态寄存器第一个偏移
			/// </summary>
			protected abstract int DRIVE_SINK_FIRST_OFFSET { get; }
			/// <summary>
			/// 驱动或灌电流状态寄存器第二个地址
			/// </summary>
			protected abstract int DRIVE_SINK_SECOND_ADDRESS { get; }
			/// <summary>
			/// 驱动或灌电流状态寄存器第二个偏移
			/// </summary>
			protected abstract int DRIVE_SINK_SECOND_OFFSET { get; }
			/// <summary>
			/// 模拟输入状态寄存器地址
			/// </summary>
			protected abstract int COMPARATOR_INPUT_ADDRESS { get; }
			/// <summary>
			/// 模拟输入状态寄存器偏移
			/// </summary>
			protected abstract int COMPARATOR_INPUT_OFFSET { get; }
			#endregion
			#region 虚拟属性
			/// <summary>
			/// 是否支持超大灌电流
			/// </summary>
			protected virtual bool SUPPORT_SUPER_SINK { get { return false; } }
			#endregion
			#region 构造
			/// <summary>
			/// 构造
			/// </summary>
			internal Abstract_Map_NY8B_Second_OptionRegister()
			{
				// Initialization runs inside the base constructor, so the overridden properties
				// are read before any derived constructor body runs. Overrides must therefore
				// return constants; a value assigned in a derived constructor body would still be
				// 0 or false here.
				Initialization();
			}
			#endregion
			#region 方法
			/// <summary>
			/// Registers every option item for this pin in the object's own indexer. SuperSink and
			/// UltraDrive are added only when SUPPORT_SUPER_SINK is true.
			/// </summary>
			private void Initialization()
			{
				// InstructionClock and Reset do not use the pin properties (address 0, bits 6 and
				// 11), so every pin object describes the same two bits for them.
				this[OptionItem.InstructionClock] = new Register<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Disabled },
						{ 1, SwitchType.Enabled },
					},
					address: 0,
					startBit: 6
				);
				// Polarity is inverted here: a stored 0 means Enabled and a stored 1 means
				// Disabled.
				this[OptionItem.Reset] = new Register<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Enabled },
						{ 1, SwitchType.Disabled },
					},
					address: 0,
					startBit: 11
				);
				// Uses the pin's own comparator address and bit, with the same inverted polarity
				// as Reset (0 means Enabled).
				this[OptionItem.ComparatorInput] = new Register<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Enabled },
						{ 1, SwitchType.Disabled}
					},
					address: COMPARATOR_INPUT_ADDRESS,
					startBit: COMPARATOR_INPUT_OFFSET
				);
				// OPA is given exactly the same address, bit and value mapping as ComparatorInput,
				// so both items describe one and the same bit of the pin.
				this[OptionItem.OPA] = new Register<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Enabled },
						{ 1, SwitchType.Disabled }
					},
					address: COMPARATOR_INPUT_ADDRESS,
					startBit: COMPARATOR_INPUT_OFFSET
				);
				// The drive/sink items each combine one bit from the first drive/sink address and
				// one from the second into a code from 0 to 3. All of them read that same shared
				// code. LargeSink is Enabled only for code 2.
				this[OptionItem.LargeSink] = new MultiRegister<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Disabled },
						{ 1, SwitchType.Disabled },
						{ 2, SwitchType.Enabled },
						{ 3, SwitchType.Disabled },
					},
					new IntRegister(address: DRIVE_SINK_FIRST_ADDRESS, startBit: DRIVE_SINK_FIRST_OFFSET),
					new IntRegister(address: DRIVE_SINK_SECOND_ADDRESS, startBit: DRIVE_SINK_SECOND_OFFSET)
				);
				// UltraSink is Enabled only for code 3, so it and LargeSink are never Enabled
				// together.
				this[OptionItem.UltraSink] = new MultiRegister<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Disabled },
						{ 1, SwitchType.Disabled },
						{ 2, SwitchType.Disabled },
						{ 3, SwitchType.Enabled },
					},
					new IntRegister(address: DRIVE_SINK_FIRST_ADDRESS, startBit: DRIVE_SINK_FIRST_OFFSET),
					new IntRegister(address: DRIVE_SINK_SECOND_ADDRESS, startBit: DRIVE_SINK_SECOND_OFFSET)
				);
				// LargeDrive is Enabled for both code 2 and code 3, so it reports Enabled whenever
				// LargeSink or UltraSink does. Code 0 disables every drive/sink item.
				this[OptionItem.LargeDrive] = new MultiRegister<SwitchType>(
					SwitchType.Disabled,
					new Dictionary<int, SwitchType>
					{
						{ 0, SwitchType.Disabled },
						{ 1, SwitchType.Disabled },
						{ 2, SwitchType.Enabled },
						{ 3, SwitchType.Enabled },
					},
					new IntRegister(address: DRIVE_SINK_FIRST_ADDRESS, startBit: DRIVE_SINK_FIRST_OFFSET),
					new IntRegister(address: DRIVE_SINK_SECOND_ADDRESS, startBit: DRIVE_SINK_SECOND_OFFSET)
				);
				// When this is false, the pin's table gets no SuperSink or UltraDrive entry at
				// all, rather than an entry fixed at Disabled.
				if (SUPPORT_SUPER_SINK)
				{
					// Code 1 is the only code that none of the other three drive/sink items map to
					// Enabled. SuperSink and UltraDrive both claim it with identical tables, so
					// they always read the same.
					this[OptionItem.SuperSink] = new MultiRegister<SwitchType>(
						SwitchType.Disabled,
						new Dictionary<int, SwitchType>
						{
							{ 0, SwitchType.Disabled },
							{ 1, SwitchType.Enabled },
							{ 2, SwitchType.Disabled },
							{ 3, SwitchType.Disabled },
						},
						new IntRegister(address: DRIVE_SINK_FIRST_ADDRESS, startBit: DRIVE_SINK_FIRST_OFFSET),
						new IntRegister(address: DRIVE_SINK_SECOND_ADDRESS, startBit: DRIVE_SINK_SECOND_OFFSET)
					);
					this[OptionItem.UltraDrive] = new MultiRegister<SwitchType>(
						SwitchType.Disabled,
						new Dictionary<int, SwitchType>
						{
							{ 0, SwitchType.Disabled },
							{ 1, SwitchType.Enabled },
							{ 2, SwitchType.Disabled },
							{ 3, SwitchType.Disabled },
						},
						new IntRegister(address: DRIVE_SINK_FIRST_ADDRESS, startBit: DRIVE_SINK_FIRST_OFFSET),
						new IntRegister(address: DRIVE_SINK_SECOND_ADDRESS, startBit: DRIVE_SINK_SECOND_OFFSET)
					);
				}
			}
			#endregion
		}
		/// <summary>
		/// 协议 <see cref="IOptionRegister"/> NY8B PA选项寄存器抽象类
		/// </summary>
		internal abstract class Abstract_Map_NY8B_Second_PA_OptionRegister : Abstract_Map_NY8B_Second_OptionRegister
		{
			#region 实现属性
			/// <summary>
			/// Port A uses addresses 1 and 10 for the two drive/sink bits and address 18 for the
			/// comparator bit. Each PA pin supplies its bit, so PAn uses bit n in all three
			/// registers.
			/// </summary>
			protected override int DRIVE_SINK_FIRST_ADDRESS { get { return 1; } }
			protected override int DRIVE_SINK_SECOND_ADDRESS { get { return 10; } }
			protected override int COMPARATOR_INPUT_ADDRESS { get { return 18; } }
			#endregion
			protected Abstract_Map_NY8B_Second_PA_OptionRegister() : base()
			{
			}
		}
		/// <summary>
		/// PA0 to PA3 switch SUPPORT_SUPER_SINK on. PA4 to PA7 keep the base default of false.
		/// </summary>
		internal class Map_NY8B_Second_PA0_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 0; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 0; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 0; } }
			protected override bool SUPPORT_SUPER_SINK { get { return true; } }
			#endregion
		}
		internal class Map_NY8B_Second_PA1_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 1; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 1; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 1; } }
			protected override bool SUPPORT_SUPER_SINK { get { return true; } }
			#endregion
		}
		internal class Map_NY8B_Second_PA2_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 2; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 2; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 2; } }
			protected override bool SUPPORT_SUPER_SINK { get { return true; } }
			#endregion
		}
		internal class Map_NY8B_Second_PA3_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 3; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 3; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 3; } }
			protected override bool SUPPORT_SUPER_SINK { get { return true; } }
			#endregion
		}
		/// <summary>
		/// From PA4 onward there is no SUPPORT_SUPER_SINK override, so these pins get no SuperSink
		/// or UltraDrive entries.
		/// </summary>
		internal class Map_NY8B_Second_PA4_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 4; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 4; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 4; } }
			#endregion
		}
		internal class Map_NY8B_Second_PA5_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 5; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 5; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 5; } }
			#endregion
		}

		internal class Map_NY8B_Second_PA6_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 6; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 6; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 6; } }
			#endregion
		}
		internal class Map_NY8B_Second_PA7_OptionRegister : Abstract_Map_NY8B_Second_PA_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 7; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 7; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 7; } }
			#endregion
		}
		/// <summary>
		/// 协议 <see cref="IOptionRegister"/> NY8B PB选项寄存器抽象类
		/// </summary>
		internal abstract class Abstract_Map_NY8B_Second_PB_OptionRegister : Abstract_Map_NY8B_Second_OptionRegister
		{
			#region 实现属性 
			/// <summary>
			/// Port B uses the same three addresses as port A. PB pins use offsets 8 to 15 where PA
			/// pins use 0 to 7, so PBn uses bit n+8; for example, PB3 maps to bit 11 in addresses
			/// 1, 10 and 18.
			/// </summary>
			protected override int DRIVE_SINK_FIRST_ADDRESS { get { return 1; } }
			protected override int DRIVE_SINK_SECOND_ADDRESS { get { return 10; } }
			protected override int COMPARATOR_INPUT_ADDRESS { get { return 18; } }
			#endregion
			protected Abstract_Map_NY8B_Second_PB_OptionRegister() : base()
			{
			}
		}
		/// <summary>
		/// No port B pin overrides SUPPORT_SUPER_SINK, so none of them has SuperSink or UltraDrive
		/// entries.
		/// </summary>
		internal class Map_NY8B_Second_PB0_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 8; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 8; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 8; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB1_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 9; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 9; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 9; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB2_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 10; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 10; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 10; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB3_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 11; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 11; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 11; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB4_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 12; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 12; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 12; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB5_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 13; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 13; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 13; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB6_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 14; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 14; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 14; } }
			#endregion
		}
		internal class Map_NY8B_Second_PB7_OptionRegister : Abstract_Map_NY8B_Second_PB_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 15; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 15; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 15; } }
			#endregion
		}
		/// <summary>
		/// 协议 <see cref="IOptionRegister"/> NY8B PC选项寄存器抽象类
		/// </summary>
		internal abstract class Abstract_Map_NY8B_Second_PC_OptionRegister : Abstract_Map_NY8B_Second_OptionRegister
		{
			#region 实现属性
			/// <summary>
			/// Port C moves to addresses 2, 11 and 19 and starts its offsets at 0 again. Only six
			/// pins, PC0 to PC5, are defined.
			/// </summary>
			protected override int DRIVE_SINK_FIRST_ADDRESS { get { return 2; } }
			protected override int DRIVE_SINK_SECOND_ADDRESS { get { return 11; } }
			protected override int COMPARATOR_INPUT_ADDRESS { get { return 19; } }
			#endregion
			protected Abstract_Map_NY8B_Second_PC_OptionRegister() : base()
			{
			}
		}
		/// <summary>
		/// The same bit index as PA0, but at port C's addresses, so the two pins do not overlap.
		/// </summary>
		internal class Map_NY8B_Second_PC0_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 0; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 0; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 0; } }
			#endregion
		}
		internal class Map_NY8B_Second_PC1_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 1; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 1; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 1; } }
			#endregion
		}
		internal class Map_NY8B_Second_PC2_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 2; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 2; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 2; } }
			#endregion
		}
		internal class Map_NY8B_Second_PC3_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 3; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 3; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 3; } }
			#endregion
		}
		internal class Map_NY8B_Second_PC4_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 4; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 4; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 4; } }
			#endregion
		}
		internal class Map_NY8B_Second_PC5_OptionRegister : Abstract_Map_NY8B_Second_PC_OptionRegister
		{
			#region 实现属性
			protected override int DRIVE_SINK_FIRST_OFFSET { get { return 5; } }
			protected override int DRIVE_SINK_SECOND_OFFSET { get { return 5; } }
			protected override int COMPARATOR_INPUT_OFFSET { get { return 5; } }
			#endregion
		}
		#endregion
		#endregion
		/// <summary>
		/// The base constructor runs first. Each assignment below then creates a new per-pin
		/// object, and that object builds its whole option table in its own constructor.
		/// </summary>
		internal Map_NY8B_Second_PinsOptionRegister() : base()
		{
			// Each PinType key gets the leaf class whose offsets match that pin; swapping two
			// lines here would point both pins at the other's bits.
			this[PinType.PA0] = new Map_NY8B_Second_PA0_OptionRegister();
			this[PinType.PA1] = new Map_NY8B_Second_PA1_OptionRegister();
			this[PinType.PA2] = new Map_NY8B_Second_PA2_OptionRegister();
			this[PinType.PA3] = new Map_NY8B_Second_PA3_OptionRegister();
			this[PinType.PA4] = new Map_NY8B_Second_PA4_OptionRegister();
			this[PinType.PA5] = new Map_NY8B_Second_PA5_OptionRegister();
			this[PinType.PA6] = new Map_NY8B_Second_PA6_OptionRegister();
			this[PinType.PA7] = new Map_NY8B_Second_PA7_OptionRegister();
			this[PinType.PB0] = new Map_NY8B_Second_PB0_OptionRegister();
			this[PinType.PB1] = new Map_NY8B_Second_PB1_OptionRegister();
			this[PinType.PB2] = new Map_NY8B_Second_PB2_OptionRegister();
			this[PinType.PB3] = new Map_NY8B_Second_PB3_OptionRegister();
			this[PinType.PB4] = new Map_NY8B_Second_PB4_OptionRegister();
			this[PinType.PB5] = new Map_NY8B_Second_PB5_OptionRegister();
			this[PinType.PB6] = new Map_NY8B_Second_PB6_OptionRegister();
			this[PinType.PB7] = new Map_NY8B_Second_PB7_OptionRegister();
			this[PinType.PC0] = new Map_NY8B_Second_PC0_OptionRegister();
			this[PinType.PC1] = new Map_NY8B_Second_PC1_OptionRegister();
			this[PinType.PC2] = new Map_NY8B_Second_PC2_OptionRegister();
			this[PinType.PC3] = new Map_NY8B_Second_PC3_OptionRegister();
			this[PinType.PC4] = new Map_NY8B_Second_PC4_OptionRegister();
			this[PinType.PC5] = new Map_NY8B_Second_PC5_OptionRegister();
		}
	}
	#endregion
}
