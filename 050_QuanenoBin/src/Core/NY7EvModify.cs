using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY7EvModify 逻辑
	/// </summary>
	internal class NY7EvModify : absEvModify
	{
		/// <summary>
		/// NY7EvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY7EvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY7Bin档案对象
		/// </summary>
		private NY7ViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY7ViewBinFile;
			}
		}

		/// <summary>
		/// 以 Bin 档案的 EV 程式产生 EV 缓冲区
		/// </summary>
		internal override void Execute()
		{
			this.EvBuffer = new WordBuffer( this.ViewBinFile.EvBuffer );
		}

		#region private

		/// <summary>
		/// 验证指定版本是否为当前晶片版本
		/// </summary>
		/// <param name="revision">要比对的晶片版本</param>
		/// <returns>是否为当前版本</returns>
		private bool IsCurrentRevision( ChipRevision revision )
		{
			// Compares against the revision held by the base class.
			return revision == Revision;
		}

		/// <summary>
		/// 验证指定版本是否与当前晶片版本相同
		/// </summary>
		/// <param name="revision">要比对的晶片版本</param>
		/// <returns>是否为当前版本</returns>
		private bool MatchesCurrentRevision( ChipRevision revision )
		{
			// Same check as IsCurrentRevision.
			return revision == Revision;
		}

		/// <summary>
		/// 验证指定系列是否为当前晶片系列
		/// </summary>
		/// <param name="series">系列</param>
		/// <returns>是否为当前系列</returns>
		private bool IsCurrentSeries( ChipSeries series )
		{
			return series == BinFile.Chip.ChipSeries;
		}

		/// <summary>
		/// 验证指定MaskID是否为当前晶片MaskID
		/// </summary>
		/// <param name="id">晶片MaskID</param>
		/// <returns>是否为当前MaskID</returns>
		private bool IsCurrentMaskId( MaskRomId id )
		{
			return id == BinFile.Chip.MaskPN;
		}

		#endregion private
	}
}
