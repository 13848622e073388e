namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core.Options;
	using Quaneno.Core;
	using System.Collections.Generic;

	/// <summary>
	/// Key-matrix combinations per series. Only NY8A051H_TypeS and NY2C (Q-Tone) have an entry, so
	/// a lookup for any other series throws unless TryGetValue or ContainsKey is used.
	/// </summary>
	internal class Map_SeriesMatrixSentenceTypeList : Dictionary<ChipSeries, MatrixSentenceType[]>
	{
		internal Map_SeriesMatrixSentenceTypeList()
		{
			// Ten combinations: VDD with IO1 and IO2, then IO3 and IO4 each paired with OKY1,
			// OKY2, IO1 and IO2.
			this[ChipSeries.NY2C] = this[ChipSeries.NY8A051H_TypeS] = new[]
			{
				MatrixSentenceType.Matrix_VDD_IO1,
				MatrixSentenceType.Matrix_VDD_IO2,
				MatrixSentenceType.Matrix_IO3_OKY1,
				MatrixSentenceType.Matrix_IO3_OKY2,
				MatrixSentenceType.Matrix_IO3_IO1,
				MatrixSentenceType.Matrix_IO3_IO2,
				MatrixSentenceType.Matrix_IO4_OKY1,
				MatrixSentenceType.Matrix_IO4_OKY2,
				MatrixSentenceType.Matrix_IO4_IO1,
				MatrixSentenceType.Matrix_IO4_IO2,
			};
		}
	}
}
