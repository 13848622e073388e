/*
 * Copies the view file's EV data into a word buffer, repacks each pair of even and odd words, and
 * then clears bit 6 of words 0x55 and 0x57.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY6EvModify 逻辑
	/// </summary>
	internal class NY6EvModify : absEvModify
	{
		/// <summary>
		/// NY6EvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY6EvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY6Bin档案对象
		/// </summary>
		private NY6ViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY6ViewBinFile;
			}
		}

		internal override void Execute()
		{
			this.EvBuffer = new WordBuffer( this.ViewBinFile.EvBuffer );
			// One pass per word pair, rounded up; a Length of 10 gives Math.Ceiling(2.5) = 3
			// passes.
			long pairCount = Convert.ToInt64( Math.Ceiling( this.EvBuffer.Length / 4.0 ) );
			for ( long i = 0; i < pairCount; i++ )
			{
                // The top three bits of the even word move into bits 10..12 of the odd word, whose
                // low ten bits are kept; the odd word is skipped when it lies past Length. Even
                // 0xE123 and odd 0x0456 become 0x0123 and 0x1C56.
                if ( this.EvBuffer.Length > ( ( ( i * 2 ) + 1 ) * 2 ) )
                    ((IWordBuffer)this.EvBuffer)[ i * 2 + 1 ] = ( ((IWordBuffer)this.EvBuffer)[ i * 2 + 1 ] & 0x3FF ) | ( ( ((IWordBuffer)this.EvBuffer)[ i * 2 ] & 0xE000 ) >> 3 );
                ((IWordBuffer)this.EvBuffer)[ i * 2 ] = ((IWordBuffer)this.EvBuffer)[ i * 2 ] & 0x1FFF;
			}
			((IWordBuffer)this.EvBuffer)[ 0x55 ] &= 0xFFBF;	// 设定sineLutz和Hall复归
			((IWordBuffer)this.EvBuffer)[ 0x57 ] &= 0xFFBF;
		}
	}
}
