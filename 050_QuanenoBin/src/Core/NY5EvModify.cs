/*
 * Copies the view file's EV data into a byte buffer and overwrites bytes 0x8E and 0x8F with one of
 * two fixed pairs. The pair is chosen by whether the revision's numeric value is at least 2, and
 * 0x8F is 0x01 in both pairs.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY5EvModify 逻辑
	/// </summary>
	internal class NY5EvModify : absEvModify
	{
		/// <summary>
		/// NY5EvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY5EvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY5Bin档案对象
		/// </summary>
		private NY5ViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY5ViewBinFile;
			}
		}

		internal override void Execute()
		{
			this.EvBuffer = new ByteBuffer( this.ViewBinFile.EvBuffer );
			if ((int)Revision >= 2)
			{
				this.EvBuffer[ 0x8E ] = 0xF7;
				this.EvBuffer[ 0x8F ] = 0x01;
			}
			else
			{
				this.EvBuffer[ 0x8E ] = 0x57;
				this.EvBuffer[ 0x8F ] = 0x01;
			}
		}
	}
}
