namespace Quaneno.QCode.Compiler.NY45.IntelliSense
{
	using Quaneno.Core;
	using Quaneno.QCode.Compiler.IntelliSense;

	/// <summary>
	/// Keyword provider with no section recognition; every section name maps to the default
	/// SectionId.
	/// </summary>
	internal class NY45KeywordInfoProvider : AbstractKeywordInfoProvider
	{
		#region Constructor

		/// <summary>
		/// NY45KeywordInfoProvider initial constructor
		/// </summary>
		public NY45KeywordInfoProvider()
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Get the sectionId that entered
		/// </summary>
		/// <param name="sectionName">section name</param>
		/// <returns>sectionID</returns>
		public override SectionId EnterSection(string sectionName)
		{
			return default(SectionId);
		}

		#endregion
	}
}
