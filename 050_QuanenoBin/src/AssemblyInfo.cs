using System.Runtime.CompilerServices;

namespace Quaneno.Bin
{
	/// <summary>
	/// アセンブリ情報を作るClassです
	/// </summary>
	class AssemblyInfo
	{
		/// <summary>
		/// Major番号
		/// </summary>
		public const string Major = "1";

		/// <summary>
		/// Minor番号
		/// </summary>
		public const string Minor = "33";

		/// <summary>
		/// Build番号
		/// </summary>
		public const string Build = "0";

		/// <summary>
		/// Revision番号(Subversionのリビジョン番号を表示)
		/// </summary>
		public const string Revision = "32966";

		/// <summary>
		/// Major + Minor
		/// </summary>
		public const string MainVersion = Major + "." + Minor;

		/// <summary>
		/// Major + Minor + Build + Revision(Subversionのリビジョン番号を表示)
		/// </summary>
		public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

		/// <summary>
		/// ぬげっと用バージョン
		/// </summary>
		public const string NugetVersion = Major + "." + Minor + "." + Revision;

		/// <summary>
		/// Product 名
		/// </summary>
		public const string Product = "Quaneno.Bin";

		/// <summary>
		/// Description
		/// </summary>
		public const string Description = "Quaneno Library";

		/// <summary>
		/// 会社名
		/// </summary>
		public const string Company = "Quaneno Technology Co., Ltd.";
	}
}
