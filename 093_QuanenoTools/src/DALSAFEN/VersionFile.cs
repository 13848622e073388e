/*
 * Reads a version text file to get the minimum assembler version and to fill in the build details
 * of DALSAFEN_NY8_Version. Each value is found by a multiline, case-insensitive regex anchored at
 * a line start. Load passes the field's current value to LoadDetailVersion, so whatever version
 * was set before Load is the one completed.
 */
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.DALSAFEN
{
	/// <summary>
	/// 從 version.txt 檔讀入 指定 DALSAFEN 工具版本
	/// </summary>
	class VersionFile
	{
		public ProductVersion MiniNYASM_Version;
		/// <summary>
		/// Not parsed whole from the file: only its release type, build and revision can be filled
		/// in by Load.
		/// </summary>
		public ProductVersion DALSAFEN_NY8_Version;

		/// <summary>
		/// 讀入檔案
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public bool Load(string fileName)
		{
			// A missing file leaves both fields untouched.
			if (!File.Exists(fileName))
				return false;

			string content = File.ReadAllText(fileName);
			MiniNYASM_Version = GetMinNYASM_Version(content);
			DALSAFEN_NY8_Version = LoadDetailVersion(DALSAFEN_NY8_Version, content);

			return true;
		}

		/// <summary>
		/// 分析 version 字串
		/// </summary>
		/// <param name="content"></param>
		private ProductVersion GetMinNYASM_Version(string content)
		{
			// For example, "min_asm_version: X 2.15 beta [Build: 123456.07]" gives version 2.15,
			// Beta, build 123456, revision 07. The colon after Build is optional here.
			Regex reg = new Regex(@"^min_asm_version:\s*\w+\s*(?<V1>\d+)\.(?<V2>\d+)(\s+((?<SA>alpha)|(?<SB>beta)))?(\s+\[Build:?\s*(?<BD>\d{6})\.(?<BR>\d{2})\])?",
				RegexOptions.IgnoreCase | RegexOptions.Multiline);

			var m = reg.Match(content);
			if (!m.Success)
			{
				// The fallback "assembler:" line requires the colon after Build.
				reg = new Regex(@"^assembler:\s*\w+\s*(?<V1>\d+)\.(?<V2>\d+)(\s+((?<SA>alpha)|(?<SB>beta)))?(\s+\[Build:\s*(?<BD>\d{6})\.(?<BR>\d{2})\])?",
					RegexOptions.IgnoreCase | RegexOptions.Multiline);

				m = reg.Match(content);
				// With neither line present, the minimum defaults to 2.10.
				if (!m.Success) return new ProductVersion("2","10","0","00");
			}

			ProductVersion ver = new ProductVersion(m.Groups["V1"].Value, m.Groups["V2"].Value, "0", "00");
			
			if (m.Groups["SA"].Success)
			{
				ver.ReleaseType = ProductReleaseType.Alpha;
			}
			else if (m.Groups["SB"].Success)
			{
				ver.ReleaseType = ProductReleaseType.Beta;
			}
			if (m.Groups["BD"].Success)
			{
				ver.Build = m.Groups["BD"].Value;
			}
			if (m.Groups["BR"].Success)
			{
				ver.Revision = m.Groups["BR"].Value;
			}

			return ver;
		}

		/// <summary>
		/// 載入 詳細版本字串
		/// </summary>
		/// <param name="version"></param>
		/// <param name="content"></param>
		/// <returns></returns>
		private ProductVersion LoadDetailVersion(ProductVersion version, string content)
		{
			// A six-character build is taken as already complete, and the file is not consulted.
			if (version.Build.Length == 6)
				return version;

			// This pattern takes no colon after Build. The V1 and V2 groups are matched but never
			// used, so the major and minor numbers stay as passed in.
			Regex reg = new Regex(@"^ny_version:\s*\w+\s*(?<V1>\d+)\.(?<V2>\d+)(\s+((?<SA>alpha)|(?<SB>beta)))?(\s+\[Build\s*(?<BD>\d{6})\.(?<BR>\d{2})\])?",
				RegexOptions.IgnoreCase | RegexOptions.Multiline);

			var m = reg.Match(content);
			if (!m.Success)
			{
				// Without an ny_version line, only 1.0, 1.1 and 1.2 get a fixed build. Other
				// versions come back unchanged.
				if (version.MajorNumber == 1)
				{
					if (version.MinorNumber == 0) version.Build = "083017";
					else if (version.MinorNumber == 1) version.Build = "111017";
					else if (version.MinorNumber == 2) version.Build = "180223";
				}
				return version;	
			}

			if (m.Groups["SA"].Success)
			{
				version.ReleaseType = ProductReleaseType.Alpha;
			}
			else if (m.Groups["SB"].Success)
			{
				version.ReleaseType = ProductReleaseType.Beta;
			}
			if (m.Groups["BD"].Success)
			{
				version.Build = m.Groups["BD"].Value;
			}
			if (m.Groups["BR"].Success)
			{
				version.Revision = m.Groups["BR"].Value;
			}
			return version;
		}


	}
}
