/*
 * Compiles one QC source into an assembly listing, stopping at the first stage that fails and
 * reporting messages and a result code instead of throwing. Build parses the input, stops on parse
 * errors, builds the program model, then runs post-parsing, pre-codegen and rendering in that
 * order. Before rendering it groups user registers into per-page RAM contexts attached to the
 * result. Progress moves through fixed bands: 5 after the model, 10–80 post-parsing, 80–90
 * pre-codegen, 90–99 rendering, 100 on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Builders;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45
{
    internal class AsmBuilder
    {
        /// <summary>
        /// Defaults to a handler that ignores reports, so Build can report progress without a null
        /// check.
        /// </summary>
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        public AsmBuilder( )
        {
            this.ProgramRomOver16k = false;
        }

        /// <summary>
        /// Copied onto the Renderer before it renders, so it must be set before Build is called.
        /// </summary>
        public bool ProgramRomOver16k { get; set; }
         /// <summary>
         /// Returns a result rather than throwing: any exception is caught and turned into ERROR
         /// with an EXTERNAL_EXCEPTION message holding the stack trace.
         /// </summary>
         public BuildingResultImpl Build(string asmname ,  BuildEnvironmentOld context)
        {
            BuildingResultImpl result = new BuildingResultImpl();
            try
            {
                var program = (QCodeProgramOld)context.CurrentProgram;
		
                // Errors are collected rather than thrown, and HasError is checked after parsing
                // to decide whether to go on.
                var collect = new CheckErrorCollect(context.ServiceProvider.GetService<IErrorCollect>());
                
                var parser = new QcParser(collect);

                Quaneno.QCode.Syntax.Tree tree;
                // The input stream is closed once parsing ends, before any later stage runs.
                using(  var inputStream = context.QcInput.Open())
                {
                    tree = parser.Parse(inputStream);
                }
                result.Msgs.AddRange(program.Messages);
              
                if (collect.HasError)
                {
                    result.Result = CompileResultCode.ERROR;
                    return result;
                }
                // The model is built only when parsing gave no errors, since the early return
                // above skips this.
                new ModelBuilder(new BuilderFactory(collect, program)).Build(collect, tree, program, new ModelInitializer(collect, program));

                this.ProgressHandler.ProgressChange(5);
                program.Context = context;
                // The ROM size limit is reported only for mask ROM bodies; otherwise
                // MaxRomSizeInWord keeps its default.
                if(program.Option.Body is IMicronMaskRom)
                {
                    result.MaxRomSizeInWord = ((IMicronMaskRom)program.Option.Body).RomSizeInWord;
                }
                program.postParsing();

                bool r = new PostParsingProcessor
                {
                    ProgressHandler = new RangeProgressHandler(this.ProgressHandler, 10, 80)
                }.Process(program, context);

                // A failed post-parsing step marks the result as an error but does not return yet,
                // so the RAM context below is still built and injected.
                if (!r)
                {
                    result.Result = CompileResultCode.ERROR;
                }

                result.ClientName = program.Option.Client;

                foreach (QCodeMessage msg in program.Messages)
                {
                    result.Msgs.Add(msg);
                }

                #region Context¼³Á¤

                Dictionary<int, List<UserRam>> contextMap = new Dictionary<int, List<UserRam>>();
                RamContextBuildingResult ramResult = new RamContextBuildingResult();
                foreach (Register register in program.Registers)
                {
                    if (register.IsUserRegister)
                    {
                        int page = register.Page;
                        // The register number is taken from the name with every "r" removed, then
                        // split into a context address and a half flag. For example, r5 gives
                        // address 2 with XHALF, and r4 gives address 2 with XNONE, so each even
                        // and odd pair shares one address.
                        int indexR = StringUtils.ParseInteger(register.Name.Replace("r", ""), 1024);
                        int contextAddress = indexR / 2;
                        UserRamXType xtype = (indexR % 2 == 0) ? UserRamXType.XNONE : UserRamXType.XHALF;
                        var  ur = new UserRam(register.Name.ToLower(), indexR, contextAddress, xtype, register.Address);
                        if (!contextMap.ContainsKey( page))
                        {
                            contextMap[page] = new List<UserRam>();
                           
                        }
                        contextMap[page].Add(ur);
                        
                    }
                }
                foreach (KeyValuePair<int, List<UserRam>> pair in contextMap)
                {
                    // Within each page, registers are ordered by their number so the context lists
                    // them in ascending order whatever order program.Registers had.
                    pair.Value.Sort(delegate(UserRam ram1, UserRam ram2)
                    {
                        return ram1.IndexR.CompareTo(ram2.IndexR);
                    });
                    var c = new UserRamContext( pair.Key);
                    c.AddRange(pair.Value.ToArray());
                    ramResult.AddContext(pair.Key, c);
                    
                }

                // The context is injected even when post-parsing failed, because the failure
                // return comes after this.
                result.Inject(typeof(IRamContextBuildingResult), ramResult);

                #endregion Context ¼³Á¤
                // On failure, each garbage file is deleted here; a failed delete is ignored so the
                // remaining files are still tried.
                if (!r)
                {

                    foreach (string f in context.GarbageFiles)
                    {
                        try
                        {
                            File.Delete(f);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return result;
                }
			
                // Replaces the constructor's target directory with the folder of the output
                // assembly name.
                context.TargetDirectory = Path.GetDirectoryName(asmname);
               
                new PreCodeGenProcessorOld(context )
                {
                    ProgressHandler = new RangeProgressHandler(this.ProgressHandler, 80, 90)
                }.Process(program );
                // Pre-codegen can clear CanCodeGen; rendering is skipped and the messages so far
                // are copied into the result.
                if (!program .CanCodeGen )
                {
                    foreach (QCodeMessage msg in program.Messages)
                    {
                        result.Msgs.Add(msg);
                    }
                    result.Result = CompileResultCode.COMPLIE_ERROR;
                    return result;
                }
                   
                   using(TextWriter writer = context.AsmOutput.Open())
                {
                    Renderer renderer = new Renderer(program, context, writer)
                    {
                        ProgramRomOver16k = this.ProgramRomOver16k
                    };
                    renderer.render(new RangeProgressHandler(this.ProgressHandler, 90, 99));
                    // Files the renderer wants removed are recorded before the failure check, so
                    // they are still reported when code generation fails.
                    result.garbageFiles.AddRange(renderer.TobeDeleted);
                    if (renderer.CodegenFail)
                    {
                        foreach (QCodeMessage msg in renderer.Messages)
                        {
                            result.Msgs.Add(msg);
                        }
                        result.Result = CompileResultCode.COMPLIE_ERROR;
                        return result;
                    }
                }

                

                // Only reached on success; the environment's garbage files are passed to the
                // caller in the result.
                result.garbageFiles.AddRange(context.GarbageFiles);
                this.ProgressHandler.ProgressChange(100);
            }
            catch (Exception ex)
            {
                IMessageProvider provider = context.ServiceProvider.GetService<IMessageProvider>();
                result.Result = CompileResultCode.ERROR ;
                result.Msgs.Add(new QCodeError(Location.NO_LOCATION, string.Format (provider .GetMessage(QCodeErrorId.EXTERNAL_EXCEPTION),ex.StackTrace), QCodeErrorId.EXTERNAL_EXCEPTION));
            }

            return result;
        }
    }
}
