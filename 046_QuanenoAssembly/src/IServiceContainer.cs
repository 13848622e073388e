using System;

namespace Quaneno.Assembly {
	/// <summary>
	/// Provides a mechanism for retrieving a service object; that is, an object that provides custom support to other objects.
	/// </summary>
	internal interface IServiceContainer : IServiceProvider {
		/// <summary>
		/// The service is registered under TService. It comes back through the GetService method
		/// inherited from IServiceProvider.
		/// </summary>
		void Set<TService>(object service);
	}
}
