using System;
using System.IO;

using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Project;
using Miviria.ValneBex.Internal.Templates;

using Quaneno.Core;

namespace Miviria.AsmNy9TBinding
{
	/// <summary>
	/// The Quaneno AsmNy9T language binding.
	/// </summary>
	public class AsmNy9TLanguageBinding : ILanguageBinding
	{
		public const string LanguageName = "AsmNy9T";
		
		/// <summary>The name the language this binding binds.</summary>
		public string Language 
		{
			get {return LanguageName;}
		}
		
		/// <summary>
		/// Loads a project from a project file.
		/// Called when a project is loaded.
		/// </summary>
		/// <param name='fileName'>The project file path the load from.</param>
		/// <param name='projectName'>The name of the project.</param>
		/// <param name='provider'>Optional, the engine provider.</param>
		/// <returns>The loaded project.</returns>
		public IProject LoadProject(string fileName, string projectName, IMSBuildEngineProvider provider = null)
		{
			return new AsmNy9TProject(provider, fileName, projectName);
		}
		
		/// <summary>
		/// Creates a project.
		/// Called when a project is being created.
		/// </summary>
		/// <param name='info'>The information of the project to be created.</param>
		/// <returns>The created project.</returns>
		public IProject CreateProject(ProjectCreateInformation info)
		{
			return new AsmNy9TProject(info);
		}
	}
	
	/// <summary>
	/// The Quaneno AsmNy9T compilable project.
	/// </summary>
	public class AsmNy9TProject : CompilableProject
	{
		/// <summary>
		/// Loads a project from a project file.
		/// Called when a project is loaded.
		/// </summary>
		/// <param name='fileName'>The project file path the load from.</param>
		/// <param name='projectName'>The name of the project.</param>
		/// <param name='provider'>The engine provider.</param>
		public AsmNy9TProject(IMSBuildEngineProvider provider, string fileName, string projectName) 
			: base(provider)
		{
			// The name is set before the file is read, because the loaded properties and items are
			// needed below.
			Name = projectName;
			LoadProject(fileName);
			
			// A null chip id or client name still produces a reference, with nothing after the
			// colon.
			string cb = null;
			string chipId = GetEvaluatedProperty("ChipId");
			// Only the first item ending in ".cb" counts; the check is case-sensitive, so a file
			// ending in ".CB" is not found.
			foreach(ProjectItem pi in Items) {
				if ( pi is FileProjectItem &&  pi.FileName.EndsWith(".cb")){
					cb = pi.FileName;
					break;
				}
			}
			
			//cb null
			if (cb == null)
				return;

			//reference	
			string clientName = GetEvaluatedProperty("ClientName");
			bool isAddClientName = false;
			bool isAddChipId = false;
			bool isAddCb = false;
			
			foreach(ProjectItem pi in Items) {
				// Matching is by substring, so one reference whose text holds both "Client" and
				// "IC Body" is renamed twice and only the last rename stays.
				if( pi is ReferenceProjectItem && pi.FileName.Contains("Client") )
				{
					pi.FileName = "Client: " + clientName;
					isAddClientName = true;
				}
				
				if( pi is ReferenceProjectItem && pi.FileName.Contains("IC Body") )
				{
					pi.FileName = "IC Body: " + chipId;
					isAddChipId = true;
				}
				
				if( pi is ReferenceProjectItem && pi.FileName.Contains("Config Block") )
				{
					// Several references may match "Config Block", and a later add may run again,
					// so the name is reduced to its file name each time; reducing an already bare
					// name leaves it unchanged.
					cb = Path.GetFileName(cb);
					pi.FileName = "Config Block: " + cb;
					isAddCb = true;
				}
			}
			
			// Each missing reference is added once, after the loop, so items are not added while
			// the collection is being enumerated.
			if(!isAddChipId)
			{
				ReferenceProjectItem r = new ReferenceProjectItem(this,  "IC Body: " + chipId);
				ProjectService.AddProjectItem(this, r);
			}
			
			if(!isAddCb)
			{
				cb = Path.GetFileName(cb);
				ReferenceProjectItem r = new ReferenceProjectItem(this,  "Config Block: " + cb);
				ProjectService.AddProjectItem(this, r);
			}
			
			if(!isAddClientName)
			{
				ReferenceProjectItem r = new ReferenceProjectItem(this,  "Client: " + clientName);
				ProjectService.AddProjectItem(this, r);
			}
		}
		
		/// <summary>
		/// Creates a project.
		/// Called when a project is being created.
		/// </summary>
		/// <param name='info'>The information of the project to be created.</param>
		public AsmNy9TProject(ProjectCreateInformation info) : base(info.Solution)
		{
			Create(info);
		}

		public override string Language {
			get {
				return AsmNy9TLanguageBinding.LanguageName;
			}
		}
			
		public override ItemType GetDefaultItemType(string fileName)
		{
			// Any case of ".asm" is compiled; other extensions get the base item type.
			if (string.Equals(".asm", Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
			{
				return ItemType.Compile;
			}
			return base.GetDefaultItemType(fileName);
		}
		
		/// <summary>
		/// Creates the configuration block for the project being created and returns
		/// nothing. This block overrides information declared by the micro mask
		/// ROM.
		/// </summary>
		/// <param name="info">
		/// The project creation information. Containing the MicroMaskRom object.
		/// </param>
		protected override void CreateConfigBlock(ProjectCreateInformation info)
		{
			// Create the config block.
			IMicronMaskRom MMR = info.MaskRom as IMicronMaskRom;
			if(MMR == null || MMR.Pins == null)
				throw new ArgumentNullException("Create config block error, invalid MicroMaskRom");
				
			// The block sits beside the project file, with the same base name and a ".cb"
			// extension, and an existing file there is overwritten.
			string fileName = Path.ChangeExtension(FileName, ".cb");
			byte[] cbRaw = ConfigBlockConverter.ConvertTo(MMR);
			File.WriteAllBytes(fileName, cbRaw);
		}
	}
}
