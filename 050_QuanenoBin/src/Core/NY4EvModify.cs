using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY4EvModify 逻辑
	/// </summary>
	internal class NY4EvModify : absEvModify
	{
		/// <summary>
		/// NY4EvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY4EvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY4Bin档案对象
		/// </summary>
		private NY4ViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY4ViewBinFile;
			}
		}

		/// <summary>
		/// 以 Bin 档案的 EV 程式产生 EV 缓冲区
		/// </summary>
		internal override void Execute()
		{
			this.EvBuffer = new WordBuffer( this.ViewBinFile.EvBuffer );
		}

		/// <summary>
		/// 验证指定系列是否为当前晶片系列
		/// </summary>
		/// <param name="series">系列</param>
		/// <returns>是否为当前系列</returns>
		private bool IsCurrentSeries( ChipSeries series )
		{
			// The series comes from the chip of the bin file.
			return series == BinFile.Chip.ChipSeries;
		}

		/// <summary>
		/// 验证指定MaskID是否为当前晶片MaskID
		/// </summary>
		/// <param name="id">晶片MaskID</param>
		/// <returns>是否为当前MaskID</returns>
		private bool IsCurrentMaskId( MaskRomId id )
		{
			// Compares with the mask ROM id of the bin file's chip.
			return id == BinFile.Chip.MaskPN;
		}
	}
}
