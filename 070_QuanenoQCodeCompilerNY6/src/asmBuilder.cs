/*
 * Drives one build from source to assembly in three stages: parse, pre-codegen processing, then
 * rendering, each reporting progress into its own range of one shared handler. RAM contexts and
 * SPI flash size data are attached before the parse outcome is checked, so they are present even
 * when the build stops early. A failing stage copies its messages into the result, marks it as an
 * error and returns. An exception in these stages becomes an internal error in the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6
{
	internal class AsmBuilder
	{
		public IProgressHandler ProgressHandler;

		bool over16k;
		public bool ProgramRomOver16k 
		{
			get { return over16k;}
			set { over16k = value;}
		}

		internal NY6BuildingResult Build(string filename, BuildEnvironment context)
		{
			var result = new NY6BuildingResult();
			// A null ProgressHandler is replaced by a no-op handler, so the stages below can
			// report progress without checks.
			var hnd = ProgressHandler ?? new NullProgressHandler();
			try
			{
				ParsingResult pres;
				using(var src = context.QcInput.Open())
				{
					var par = new Parser();
					par.ProgressHandler = new RangeProgressHandler(hnd, 0, 70);
					pres = par.Parse(src, context);
				}
				result.Msgs.AddRange(pres.Msgs);
				result.ClientName = pres.Context.CurrentProgram.Client;

				var ctxBuildRes = new RamContextBuildingResult();
				foreach(var kv in pres.UserRamContexts)
				{
					ctxBuildRes.AddContext(kv.Key, kv.Value);
				}
				result.Inject(typeof(IRamContextBuildingResult), ctxBuildRes);
				attachSpiBuildResult(result, context.CurrentProgram as QCodeProgram);

				// Any parse result other than OK ends the build here without code generation.
				if(pres.Result != CompileResultCode.OK)
				{
					result.ClientName = pres.Context.CurrentProgram.Client;
					result.Result = pres.Result;
					return result;
				}

				var procProg = new PreCodeGenProcessor(context);
				procProg.ProgressHandler = new RangeProgressHandler(hnd, 80, 90);
				procProg.Process(context.CurrentProgram);

				var prog = context.CurrentProgram as QCodeProgram;
				if (!prog.CanCodeGen)
				{
					foreach (var msg in prog.Messages)
						result.Msgs.Add(msg);
					result.Result = CompileResultCode.ERROR;
					return result;
				}

				using(var writer = context.AsmOutput.Open())
				{
					var asmenv = new Renderer(prog, context, writer);
					// The 16k flag reaches code generation only through this copy, so it must be
					// set on the builder before Build is called.
					asmenv.ProgramRomOver16k = over16k;
					asmenv.render(new RangeProgressHandler(hnd, 85, 100));
					// Files the renderer marks for deletion are recorded even when rendering
					// failed, while the environment's own garbage list is added only after a
					// successful render.
					result.garbageFiles.AddRange(asmenv.TobeDeleted);
					if (asmenv.CodegenFail)
					{
						foreach (var msg in asmenv.Messages)
							result.Msgs.Add(msg);
						result.Result = CompileResultCode.ERROR;
						return result;
					}
				}

				result.garbageFiles.AddRange(context.GarbageFiles);

				hnd.ProgressChange(100);
			}
			catch(Exception bex)
			{
				var msp = context.ServiceProvider.GetService<IMessageProvider>();
				result.Result = CompileResultCode.INTERNAL_ERROR;
				// The text is the provider's template for this id, filled with the exception's
				// stack trace and tied to no source location.
				result.Msgs.Add(new QCodeError(Location.NO_LOCATION, string.Format(msp.GetMessage((QCodeErrorId)593), bex.StackTrace), (QCodeErrorId)593));
			}
			return result;
		}

		/// <summary>
		/// Adds an SPI flash result only when the program names an SPI file and its converted
		/// output exists. The used size is that file's length in bytes, and the maximum is set only
		/// when the converter reports a nonzero limit.
		/// </summary>
		private void attachSpiBuildResult(NY6BuildingResult result, QCodeProgram prog)
		{
			if(prog.SpiFile == null)
				return;
			var spiService = prog.Context.ServiceProvider.GetService<IConvertedResultService>();
			var convertResult = spiService[prog.SpiFile];
			if(convertResult == null || !File.Exists(convertResult.TargetFileName))
				return;
			var spiBuildResult = new SpiFlashBuildingResult();
			spiBuildResult.UsedSpiSizeInByte = (int)new FileInfo(convertResult.TargetFileName).Length;
			if(convertResult.MaxSpiFlashSize != 0)
				spiBuildResult.MaxSpiSizeInByte = (int)convertResult.MaxSpiFlashSize;

			result.InjectExtraResult(typeof(ISpiFlashBuildingResult), spiBuildResult);
		}
	}
}
