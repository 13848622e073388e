using System.Collections.Generic;

namespace Quaneno.CodeDom
{
	/// <summary>
	/// 代码对象列表
	/// </summary>
	/// <typeparam name="T">代码对象类型</typeparam>
	public class CodeObjectCollectrion<T> : List<T> where T : CodeObject
	{
		/// <summary>
		/// 空列表
		/// </summary>
		public CodeObjectCollectrion()
		{
		}

		/// <summary>
		/// 含有给定对象的列表
		/// </summary>
		/// <param name="items">对象</param>
		public CodeObjectCollectrion(IEnumerable<T> items) : base(items)
		{
		}
	}
}
