using System;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 代码段列表
	/// </summary>
	public class CodeSectionCollection : CodeObjectCollectrion<CodeSection>
	{
		/// <summary>
		/// 按段名取代码段 (不区分大小写); 没有该段时为 null
		/// </summary>
		/// <param name="name">段名</param>
		public CodeSection this[string name]
		{
			get
			{
				return Find(section => string.Equals(section.Name, name, StringComparison.OrdinalIgnoreCase));
			}
		}
	}
}
