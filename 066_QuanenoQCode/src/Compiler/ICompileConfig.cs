/*
 * Settings passed to ICompiler.Build: directory and name strings, output switches, a resource
 * session, and service instances stored as type and object pairs.
 */
using Quaneno.Resources;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler
{
	internal interface ICompileConfig
	{
		string ApplicationName { get; }
		string BuildingDirectory { get; }
		string ClientName { get; }
		bool GenerateBinFile { get; }
		bool GenerateChecklist { get; }
		bool KeepIntermediateFiles { get;}
		bool MandatoryOptionCheck { get; }
		bool PackSpiFlashData { get;  }
		string QCodeVersion { get; }
		ResourceSession ResourceSession { get; }
		List<Tuple<Type, object>> ServiceInstance { get; }
		bool ShowAssemblerError { get; }
		bool ShowNYASMDialog { get; }
		bool UseBuiltinKernel { get; }
		/// <summary>
		/// Only ReleaseBuild, Lang and ResourcePoolPath can be set through this interface. All
		/// other members are read-only.
		/// </summary>
		bool ReleaseBuild { get; set; }
		string Lang { get; set; }
		string ResourcePoolPath { get; set; }
	}
}
