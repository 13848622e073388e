namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// QCode 编译单元, 管理代码段
	/// </summary>
	public class QCodeCodeCompilationUnit : CodeCompileUnit
	{
		#region Public Property
		/// <summary>
		/// 代码段列表
		/// </summary>
		public CodeSectionCollection Sections
		{
			get
			{
				return sections;
			}
		}

		#endregion
		
		#region Methods
		
		/// <summary>
		/// 尝试获取代码段
		/// </summary>
		/// <param name="sectionName"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public bool TryGetSection(string sectionName, out CodeSection section)
		{
			// The indexer result decides success: a null lookup means no section by that name, and
			// section is left null.
			if((section = this.Sections[sectionName]) == null)
				return false;
			return true;
		}

		/// <summary>
		/// 重载基类的访问器
		/// </summary>
		/// <param name="visitor"></param>
		/// <returns></returns>
		public override object Accept(ICodeVisitor visitor)
		{
			// Only visitors that also implement IQCodeCodeVisitor reach this unit; any other
			// visitor gets null without being called.
			if(visitor is IQCodeCodeVisitor)
				return ((IQCodeCodeVisitor)visitor).VisitCompilationUnit(this);
			return null;
		}

		#endregion
		#region Fields
		
		/// <summary>
		/// The collection is created once here and the property has no setter, so callers fill this
		/// same instance.
		/// </summary>
		CodeSectionCollection sections = new CodeSectionCollection();
		#endregion
	}
}
