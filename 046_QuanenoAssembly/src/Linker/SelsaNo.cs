/*
 * Drives a link run. The caller sets the config, adds object, library, config block and touch
 * sensitivity files, opens a link script, then calls Execute, which settles the IC body, sets up
 * symbol adders and outputs, and hands the script to LinkerImp. Messages from every step land in
 * one LinkerResult, whose map result also stores the errors. Adding files records state that
 * Execute uses later: config block chunks, the no-config-block flag and ROM modifiers. SetConfig
 * must come first, because path search and file parsing read the config.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.MapFile;
using Quaneno.Assembly.Linker.Core.ObjData;
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.Assembly.Linker.MemMap;
using Quaneno.Assembly.Linker.Script;
using Quaneno.Assembly.Service.details;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Tools;

namespace Quaneno.Assembly.Linker
{
	public sealed class SelsaNo
	{
		public SelsaNo()
		{
			_result = new LinkerResult();
			context = new LinkContext();
			// This default collector is kept only until SetConfig supplies another message service
			// or a warning filter.
			context.Error = new ErrorCollect(_result.MapImp, new Service.details.ErrorMessageService());

			_imp = new LinkerImp(context)
			       {
				       MapPrinter = new MapResultPrinter(_result.MapImp)
			       };
		}

		public ILinkerResult AddFile(string path)
		{
			path = SearchFile(path);

			// Paths are compared after the search, as exact strings, and marking a file before
			// recursing stops a library that depends on itself, directly or indirectly, from
			// looping.
			if (addedFileSet.Contains(path))
			{
				return _result;
			}

			addedFileSet.Add(path);

			IObjFile obj = CreateObjFile(path);

			// Null means the file adds nothing to link, such as a config block under NoLinker for
			// a non-NY8 body.
			if (obj == null)
			{
				return _result;
			}

			_imp.AddObj(obj);

			List<string> dependLib = obj.GetDependLib();

			if (dependLib == null)
			{
				return _result;
			}

			// Dependent libraries go through the same search, duplicate check and recursion.
			foreach (string lib in dependLib)
			{
				AddFile(lib);
			}

			return _result;
		}

		public void AddSymbol(string key, int value)
		{
			context.GlobalSymbol.AddSymbol(new AbsSymbol(key, SymbolType.Normal, value));
		}

		public ILinkerResult Execute()
		{
			// Errors recorded while adding files stop the run here; warnings alone do not.
			if (!_result.Success)
			{
				return _result;
			}

			if (_linkScript == null)
			{
				context.Error.AddError(MessageCode.E13002);
			}

			if (config.OutFileType.HasFlag(OutputFileType.Map))
			{
				_imp.MapPrinter = new MapFile(config, config.OutFilePath + ".map", _imp.MapPrinter);
			}

			if (config.Icbody == MaskRomId.NotSpecifiedValue)
			{
				// Must run before the symbol adders and output files below, because both are
				// chosen from config.Icbody.
				config.Icbody = _imp.GetIcBody();
			}

			if (_nocfgblk)
			{
				// _nocfgblk was set earlier when an added object file asked for no config block.
				_imp.RemoveConfigBlock();
			}

			// Set before SymbolAdderFactory.Create, which adds the cinit symbol adder only when
			// this is true.
			context.Generate_cinit = config.GenerateCinit;

			if (!NY8PostLinkOptimize.SetupOptimizeFlag(context, config))
				return _result;

			_imp.SymbolAdder = SymbolAdderFactory.Create(config.Icbody, context);             
			_imp.GenDebugInfo = config.GenerateDebugInfo;

			var outputFactory = new OutputFileFactory(context, modifier);
			IOutputFile outputFile = outputFactory.GetOutputFile(_extChunk);

			_imp.SetIcbody(config.Icbody);

			_imp.Execute(_linkScript, outputFile);

			return _result;
		}

		public void OpenScript(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new System.ArgumentNullException("path");
			}

			path = SearchFile(path);
			_linkScript = new LinkScript(path);
		}

		public void OpenScript(MaskRomId icBody, bool useLinker)
		{
			if (useLinker)
			{
				// useLinker selects a generated per-body link script; otherwise a single
				// all-in-one script is generated.
				_linkScript = AutoScript.ScriptGenerator.GetLinkScript(icBody);
			}
			else
			{
				_linkScript = AutoScript.ScriptGenerator.CreateAllInOneScript(icBody);
			}
		}

		public void SetConfig(LinkerConfig config)
		{
			this.config = config;
			context.Config = config;

			if (config.ErrorMessageService != null)
			{
				// The new collector writes to the same map result, and the warning filter below
				// then wraps whichever collector is current.
				context.Error = new ErrorCollect(_result.MapImp, config.ErrorMessageService);
			}

			if (config.DisableWarning.Count > 0)
			{
				context.Error = new FilterErrorCollect(context.Error, config);
			}

			if (config.Icbody != MaskRomId.NotSpecifiedValue)
			{
				// Left unset for an unspecified body, even though CreateObjFile reads
				// context.IcBody when it handles config blocks.
				context.IcBody = MaskRomManager.GetBody(config.Icbody);
			}
		}

		internal ILinkerResult AddFile(IObjFile file)
		{
			_imp.AddObj(file);
			return _result;
		}

		internal void OpenScript(Stream stream)
		{
			_linkScript = new LinkScript(stream);
		}

		internal void OpenScript(ILinkScript linkScript)
		{
			_linkScript = linkScript;
		}

		private IObjFile CreateObjFile(string path)
		{
			string ext = Path.GetExtension(path);

			FileExt fileType;

			try
			{
				// Path.GetExtension keeps the dot, so '.cb' matches ConfigBlock; if the lookup
				// throws, the type becomes Unknown, which, like '.o', is read as an object file.
				fileType = (FileExt) EnumEx.GetValueFromDescription(ext, typeof(FileExt));
			}
			catch
			{
				fileType = FileExt.Unknown;
			}

			switch (fileType)
			{
				case FileExt.StaticLib: return new StaticLibFile(path, context);

				case FileExt.ConfigBlock:
				{
					var cbFile = new ConfigBlockFile(path, config.Icbody, context.Error);

					// Kept for the RIFF binary output built in Execute; a later config block
					// replaces an earlier block's chunks.
					_extChunk = cbFile.ChunkList;

					if (config.NoLinker && context.IcBody.Family != ChipFamily.NY8)
					{
						return null;
					}

					if (cbFile.CompatibleBody && context.Config.ToolId != ToolId.IDE)
					{
						context.Error.AddError(MessageCode.E13015, "config block");
					}
				    
					if (context.IcBody.Family == ChipFamily.NY8 || context.IcBody.Family == ChipFamily.NY8N)
					{
						// For NY8 and NY8N, the block is also appended to the ROM image through
						// the shared modifier collection.
						modifier.Add(new NY8AppendConfigBlock(cbFile, context.IcBody));
					}

					return cbFile;
				}

				case FileExt.T9XFile:
				{
					var tsFile = new TouchSensitivityFile(path, config.Icbody, context.Error);
					// The touch sensitivity file both modifies the ROM image and is linked as an
					// object.
					modifier.Add(tsFile);
					return tsFile;
				}

				default:
				{
					var objFile = new ObjFile(path, context);

					if (objFile.NoCfgBlk)
					{
						_nocfgblk = true;
					}

					return objFile;
				}
			}
		}

		private string SearchFile(string path)
		{
			if (File.Exists(path))
			{
				return path;
			}

			//avoid search if the path is rooted path.
			if (Path.IsPathRooted(path))
			{
				throw new FileNotFoundException("rooted path not found", path);
			}

			List<string> searchPaths;

			string ext = Path.GetExtension(path);

			// Only static libraries are searched for; other missing relative paths come back
			// unchanged. For 'm.a' with search paths 'lib' and 'ext', the code tries 'lib/m.a',
			// then 'ext/m.a', and returns 'm.a' if neither exists.
			if (ext == ".a")
			{
				searchPaths = config.LibSearchPath;
			}
			else
			{
				return path;
			}

			foreach (string s in searchPaths)
			{
				string tempPath = Path.Combine(s, path);

				if (File.Exists(tempPath))
				{
					path = tempPath;
					break;
				}
			}

			return path;
		}

		private readonly LinkerImp _imp;

		private readonly LinkerResult _result;

		private List<IExternalRiffSerializable> _extChunk;

		private readonly HashSet<string> addedFileSet = new HashSet<string>();

		private ILinkScript _linkScript;

		private bool _nocfgblk;

		private LinkerConfig config;

		private LinkContext context;

	    private readonly RomDataModifierCollection modifier = new RomDataModifierCollection();

		private enum FileExt
		{
			Unknown,

			[Description(".o")]
			Object,

			[Description(".a")]
			StaticLib,

			[Description(".cb")]
			ConfigBlock,

			[Description(".t9x")]
			T9XFile
		}

		private class LinkerResult : ILinkerResult
		{
			public LinkerResult()
			{
				MapImp = new MapResult();
			}

			public IMapResult Map => MapImp;

			public List<LinkerMessage> Messages => MapImp.GetErrors();

		    /// <summary>
		    /// Recomputed from the stored messages on every read.
		    /// </summary>
		    public bool Success
		    {
		        get
		        {
		            foreach (LinkerMessage m in MapImp.GetErrors())
		            {
		                if (m.Id < MessageCode.WarningStart)
		                {
		                    return false;
		                }
		            }

		            return true;
		        }
		    }

		    public readonly MapResult MapImp;
		}
	}
}
