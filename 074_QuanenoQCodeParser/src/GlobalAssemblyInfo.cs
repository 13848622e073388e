using System;
using System.Diagnostics.CodeAnalysis;

// These suppressions sit before the class and cover it together with the constants it holds.
[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]
[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
#pragma warning disable SA1600 // Elements should be documented

	/// <summary>
	/// Contains AssemblyInfo version.
	/// </summary>
	internal class GlobalAssemblyInfo
	{
		/// <summary>
		/// Default <see cref="GlobalAssemblyInfo"/> constructor.
		/// </summary>
		public GlobalAssemblyInfo()
		{
		}

		public const string Major = "8";
		public const string Minor = "10";
		public const string QuanenoBuild = "250612";
		public const string QuanenoRevision = "00";
		public const string PeriodOfUse = "Unlimit";
		public const string MainVersion = Major + "." + Minor;
		/// <summary>
		/// The revision is placed third, before the fixed build number. With the values here this
		/// gives "8.10.00.8353", while MainVersion is "8.10".
		/// </summary>
		public const string FullVersion = Major + "." + Minor + "." + QuanenoRevision + ".8353";
		public const string Product       = "Q-Code";
		public const string Description   = "Quaneno Integrated Development Environment.";
		public const string Company       = "Quaneno Technology Co., Ltd.";
		/// <summary>
		/// Gives "Q-Code 8.10 Beta" with the current Major and Minor.
		/// </summary>
		public const string QuanenoProductName = "Q-Code " + MainVersion + " Beta";
	}

#pragma warning restore SA1600 // Elements should be documented
