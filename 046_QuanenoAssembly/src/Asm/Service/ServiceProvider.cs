/*
 * Resolves services by type. A cached instance is returned when one exists; otherwise the service
 * is created once and cached. Services created here take the context stored by SetAsmContext at
 * creation time, so SetAsmContext should run before the first request for a context-based service.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.Service.TELTENIX;
using Quaneno.Assembly.Service;
using Quaneno.Assembly.Service.details;

namespace Quaneno.Assembly.Asm.Service
{
	class ServiceProvider : IServiceContainer, IServiceProvider
	{
		Dictionary<Type, object> serviceMap = new Dictionary<Type, object>();
		IAssemblingContext context;

		public void SetAsmContext(IAssemblingContext context) {
			this.context = context;
		}
		#region ServiceProvider

		/// <summary>
		/// For an unknown type, CreateInstance yields null, and that null is cached too. Later
		/// requests for the same type also return null unless Set replaces it.
		/// </summary>
		public object GetService(Type serviceType)
		{
			object service;
			if (serviceMap.TryGetValue(serviceType, out service)) {
				return service;
			} 

			service = CreateInstance(serviceType);
			serviceMap[serviceType] = service;
			return service;
		}

		#endregion
        #region IServiceContainer

		/// <summary>
		/// Overwrites any instance already cached or created for TService.
		/// </summary>
		public void Set<TService>(object service)
		{
			serviceMap[typeof(TService)] = service;
		}
		#endregion

		protected virtual object CreateInstance(Type t)
		{
			if (t == typeof(ICodeSpanService)) {
				return new CodeSpanService();
			} else if (t == typeof(IDebugInfoService)) {
				return new DebugInfoService(context);
			} else if (t == typeof(IDebugLineService)) {
				return new DebugLineService(context);
			} else if (t == typeof(INY8LAutoImportService)) {
				return new TELTENIXAutoImportService(context);
			} else if (t == typeof(IResetVectorMod)) {
				return new NullResetVectorMod();
			} else if (t == typeof(IRomAddressService)) {
				return new RomAddressService(context);
			} else if (t == typeof(ISourceFileService)) {
				return new SourceFileService(context);
			} else if (t == typeof(ISourceTextService)) {
				return new SourceTextService();
			} else if (t == typeof(AbsoluteInstValidateService)) {
				return new AbsoluteInstValidateService();
			}

			return null;

		}
	}
}
