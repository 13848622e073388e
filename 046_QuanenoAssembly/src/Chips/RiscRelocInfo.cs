/*
 * Relocation details for one operand: bit offset and width are copied from the operand, the type
 * defaults to Absolute and the text offset to 0. InstBusWidth stays 0 until set, e.g. by
 * RiscInstructionMacro's Ic setter.
 */
namespace Quaneno.Assembly.Chips
{
	internal class RiscRelocInfo : IRelocInfo
	{
		public RiscRelocInfo(Operand operand, int wordLength)
		{
			Offset = operand.Offset;
			Width = operand.Width;
			InstWordLength = wordLength;
			RelType = RelocType.Absolute;
			TextOffset = 0;
		}

		#region IRelocInfo 成员

		public RelocType RelType { get; set; }

		public int TextOffset { get; set; }

		public int Offset { get; set; }

		public int Width { get; set; }

		public int InstBusWidth { get; set; }

		public int InstWordLength { get; set; }

		#endregion
	}
}
