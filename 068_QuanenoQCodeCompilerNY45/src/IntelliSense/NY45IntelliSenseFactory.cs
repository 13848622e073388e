namespace Quaneno.QCode.Compiler.NY45.IntelliSense
{
	using Quaneno.Core;
	using Quaneno.QCode.Compiler.IntelliSense;
	using Quaneno.QCode.Compiler.NY45.IntelliSense.AutoComplete;

	/// <summary>
	/// This factory class generates intelliSense's info providers
	/// </summary>
	internal class NY45IntelliSenseFactory : IIntelliSenseFactory
	{
		#region Constructor
		/// <summary>
		/// NY45IntelliSenseFactory initial constructor
		/// </summary>
		/// <param name="body">target body</param>
		public NY45IntelliSenseFactory(IMaskRom body)
		{
			this.targetBody = body;
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Create and get auto complete info provider
		/// </summary>
		/// <returns>IAutoCompleteInfoProvider</returns>
		public IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider()
		{
			// With no body or an undefined family, auto-complete is turned off by returning null.
			if (this.targetBody == null || this.targetBody.Family == ChipFamily.Undefined)
				return null;

			// Only NY4A and NY5A families get a provider; other families return null.
			switch (this.targetBody.Family)
			{
				case ChipFamily.NY4A:
					return new NY4AutoCompleteInfoProvider(this.targetBody);

				case ChipFamily.NY5A:
					return new NY5AutoCompleteInfoProvider(this.targetBody);

				default:
					return null;
			}
		}

		/// <summary>
		/// Create and get keyword info provider
		/// </summary>
		/// <returns>IKeywordInfoProvider instance</returns>
		public IKeywordInfoProvider CreateKeywordInfoProvider()
		{
			// No keyword provider is created for this family.
			return null;
		}

		#endregion

		#region Private memebers
		
		/// <summary>
		/// QCode's maskrom body object
		/// </summary>
		private IMaskRom targetBody;

		#endregion
	}
}
