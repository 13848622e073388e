using System.Collections.Generic;
using Quaneno.QCode.Core;

namespace Quaneno.CodeDom.QCode.Project
{
	/// <summary>
	/// 路径的描述
	/// 为了便于计算
	/// </summary>
	public interface IPath
	{
		/// <summary>
		/// 子项列表
		/// </summary>
		List<IPathItem> Items
		{
			// The list is settable, so holders of an earlier Items reference may be looking at a
			// list that was replaced.
			get;
			set;
		}
		
		/// <summary>
		/// 名称
		/// </summary>
		string Name
		{
			get;
			set;
		}
	}
}
