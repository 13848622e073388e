namespace Quaneno.CodeDom.QCode.Project
{
	/// <summary>
	/// 工程集合描述
	/// </summary>
	public class QCodeProjectContent
	{
		/// <summary>
		/// 工程集合
		/// </summary>
		public QCodeProjectContent()
		{
		}
	}
}
