/*
 * A variant of the pin map that changes only which port A pins carry SuperSink and UltraDrive. The
 * base constructor builds all 22 pins first, then this constructor replaces PA0 to PA4 with
 * subclasses that override SUPPORT_SUPER_SINK only, keeping every address and bit.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
	#region NY8B
	internal class Map_NY8F2241_PinsOptionRegister : Map_NY8B_Second_PinsOptionRegister
	{
		#region 内部类
		/// <summary>
		/// 协议 <see cref="IOptionRegister"/> NY8B PA0选项寄存器实现类
		/// </summary>
		internal class Map_NY8F2241_PA0_OptionRegister : Map_NY8B_Second_PA0_OptionRegister
		{
			/// <summary>
			/// This turns off the SuperSink and UltraDrive entries that PA0 to PA3 get in the base
			/// pin map.
			/// </summary>
			protected override bool SUPPORT_SUPER_SINK { get { return false; } }
		}
		internal class Map_NY8F2241_PA1_OptionRegister : Map_NY8B_Second_PA1_OptionRegister
		{
			protected override bool SUPPORT_SUPER_SINK { get { return false; } }
		}
		internal class Map_NY8F2241_PA2_OptionRegister : Map_NY8B_Second_PA2_OptionRegister
		{
			protected override bool SUPPORT_SUPER_SINK { get { return false; } }
		}
		internal class Map_NY8F2241_PA3_OptionRegister : Map_NY8B_Second_PA3_OptionRegister
		{
			protected override bool SUPPORT_SUPER_SINK { get { return false; } }
		}
		internal class Map_NY8F2241_PA4_OptionRegister : Map_NY8B_Second_PA4_OptionRegister
		{
			/// <summary>
			/// Base PA4 does not register SuperSink or UltraDrive. Here PA4 becomes the only pin
			/// that has them.
			/// </summary>
			protected override bool SUPPORT_SUPER_SINK { get { return true; } }
		}
		#endregion
		/// <summary>
		/// The base constructor has already set PA0 to PA4. These assignments come afterwards,
		/// while PA5 to PC5 are not reassigned here.
		/// </summary>
		internal Map_NY8F2241_PinsOptionRegister() : base()
		{
			this[PinType.PA0] = new Map_NY8F2241_PA0_OptionRegister();
			this[PinType.PA1] = new Map_NY8F2241_PA1_OptionRegister();
			this[PinType.PA2] = new Map_NY8F2241_PA2_OptionRegister();
			this[PinType.PA3] = new Map_NY8F2241_PA3_OptionRegister();
			this[PinType.PA4] = new Map_NY8F2241_PA4_OptionRegister();
		}
	}
	#endregion
}
