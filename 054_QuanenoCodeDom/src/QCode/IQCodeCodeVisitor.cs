namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 为 QCode 扩展的编译器访问器.
	/// </summary>
	public interface IQCodeCodeVisitor : ICodeVisitor
	{
        /// <summary>
        /// 访问代码编译单元
        /// </summary>
        /// <param name="cu"></param>
        /// <returns></returns>
		object VisitCompilationUnit(QCodeCodeCompilationUnit cu);
	}
}
