using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 主版本号为BB时的修正逻辑
	/// </summary>
	internal class NY3BBEvModify : absEvModify
	{
		/// <summary>
		/// NY3BBEvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY3BBEvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY3Bin档案对象
		/// </summary>
		private NY3BViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY3BViewBinFile;
			}
		}

		/// <summary>
		/// 以 Bin 档案的 EV 程式产生 EV 缓冲区
		/// </summary>
		internal override void Execute()
		{
			this.EvBuffer = new ByteBuffer( this.ViewBinFile.EvBuffer );
		}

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
	}
}
