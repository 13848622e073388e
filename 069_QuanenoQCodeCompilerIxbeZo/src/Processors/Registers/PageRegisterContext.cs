/*
 * Tracks how much of one register page's address range has been handed out. The range runs from
 * StartAddress to EndAddress inclusive. reserveRegister places registers from the top end downward
 * and counts them in usage, which only grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
	class PageRegisterContext
	{
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="page">レジスタページ</param>
		/// <param name="startAddress">配置可能な先頭アドレス</param>
		/// <param name="endAddress">配置可能な最終アドレス</param>
		public PageRegisterContext(int page, int startAddress, int endAddress)
		{
			this.page = page;
			this.start = startAddress;
			this.end = endAddress;
			// The range is inclusive, so start 4 and end 15 give a capacity of 12.
			this.capacity = this.end - this.start + 1;
		}
		
		private int page;
		public int Page { get { return this.page; } }

		private int start;
		public int StartAddress { get { return this.start; } }

		private int end;
		public int EndAddress { get { return this.end; } }

		private int capacity;
		
		private int usage;
		public int Usage { get { return this.usage; } }
		

		/// <summary>
		/// レジスタを指定された個数確保する
		/// </summary>
		/// <param name="registers">配置の必要なレジスタの一覧</param>
		/// <param name="result">配置されたレジスタ一覧。配置できなかった場合は空の一覧</param>
		/// <returns>成功時はtrue</returns>
		internal bool reserveRegister(List<RegisterName> registers, out List<Register> result)
		{
			result = new List<Register>();
			int remain = this.capacity - this.usage;
			// Reservation is all-or-nothing: when the group exceeds the remaining space, usage is
			// unchanged and the result stays empty. With end 15 and usage 2, three names get
			// addresses 13, 12 and 11 in list order.
			if (registers.Count <= remain)
			{
				for (int i = 0; i < registers.Count; i++)
				{
					var reg = new Register();
					reg.Name = registers[i].ToString();
					reg.Page = this.page;
					//	末尾から前に向かって配置する
					if (this.capacity - this.usage > 0)
					{
						reg.Address = this.end - this.usage;
						this.usage++;
					}
					result.Add(reg);
				}
				
				return true;
			}
			return false;
		}
	}
}
