/*
 * Holds the register collectors and joins their groups in registration order. Only
 * SubroutineRegisterCollector is registered, so Collect returns exactly its groups, as a fully
 * built list rather than a lazy sequence.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Processors.Registers.Collectors;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
	/// <summary>
	/// RegisterGroupCollectorの一覧
	/// </summary>
	internal class RegisterCollectorCollection
	{
		private List<IRegisterCollector> collectors = new List<IRegisterCollector>();
		
		public RegisterCollectorCollection()
		{
			this.collectors.Add(new SubroutineRegisterCollector());
		}

		/// <summary>
		/// 全コレクターからレジスタグループを収集(連結)する
		/// </summary>
		/// <param name="provider"></param>
		/// <returns></returns>
		public IEnumerable<RegisterGroupIxbeZo> Collect(IServiceProvider provider)
		{
			var groups = new List<RegisterGroupIxbeZo>();
			
			foreach (var collector in this.collectors)
			{
				groups.AddRange(collector.Collect(provider));
			}
			
			return groups;
		}
	}
}
