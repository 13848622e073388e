using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno
{
	public static class AssemblyVersions
	{
		public static List<string> Values{get;set;}
	 
		static AssemblyVersions()
		{
			Values = new List<string>();
		  
			// Dump all the product assemblies and their versions into a list
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Select (assembly => assembly.GetName()).Select (assemblyName => new { assemblyName, version = assemblyName.Version }).Where (b => b.assemblyName.Name.StartsWith("Quaneno")).Select (b => b.assemblyName.Name + ":" + b.version);
			 
			// add to list
		  	foreach (string s in assemblies)
		   		Values.Add(s);
  		}
	}
}
