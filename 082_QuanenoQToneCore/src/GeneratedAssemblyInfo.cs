#pragma warning disable 1591

    /// <summary>
    /// Application Wide Assembly Information
    /// </summary>
	internal class GlobalAssemblyInfo {
		public const string Major = "1";
		public const string Minor = "80";
		public const string Build = "00";		
		public const string Revision = "1549";
		public const string MainVersion = "1.80";
		public const string FullVersion = "1.80.00.1549";
		public const string Product = "Q-Tone";
		public const string Description = "Easy Tone Synthesizer Programmer";
		public const string Company = "Quaneno Technology Co., Ltd.";
    }
		
	/// <summary>
	/// Quaneno Shared Assembly Information
	/// </summary>
	internal class QuanenoAssemblyInfo {
		public const string QuanenoBuild = "241122";
		public const string QuanenoRevision = "00";
		
		public const string QuanenoBuildVersion = "[Build: 241122.00]";
		
		public const string QuanenoProductVersion = "1.80 [Build: 241122.00]";
		
		public const string QuanenoShortProductName = "Q-Tone 1.80";
		public const string QuanenoProductName = "Q-Tone 1.80";
		public const string QuanenoSpecialProductName = "Q-Tone {0} 1.80";
    }

    /// <summary>
    /// Assembly Specific Information
    /// </summary>
	internal class AssemblyInfo {
		public const string Major = "1";
		public const string Minor = "00";
		public const string Build = "0";		
		public const string Revision = "1549";
		public const string MainVersion = "1.00";
		public const string FullVersion = "1.00.0.1549";
		public const string Product = "Quaneno.QTone.Core";
		public const string Description = "Quaneno Library";
		public const string Company = "Quaneno Technology Co., Ltd.";
    }

	#region SVN shared
	internal class Global_SVN_Revision {
		public const string Revision = "1549";

		public const string Major = "1";
		public const string Minor = "80";
		public const string Build = "00";
	}

	internal class Quaneno_SVN_Revision {
		public const string QuanenoBuild = "241122";
		public const string QuanenoRevision = "00";
	}
	#endregion
