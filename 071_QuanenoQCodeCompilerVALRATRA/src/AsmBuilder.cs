/*
 * Compiles one QCode source to assembly text for a BuildEnvironment. The source stream is parsed,
 * PreCodeGenProcessor then processes the environment's current program, and Renderer writes
 * assembly into the environment's AsmOutput writer. Each stage reports progress through a
 * RangeProgressHandler over the shared ProgressHandler, and adds its messages and cleanup files to
 * a single NY7BuildingResult. The first stage that fails ends the build with that result. An
 * exception thrown during the stages becomes an InternalError result instead of propagating.
 * ProgramRomOver16k is read only when the Renderer is created, so it must be set before Build.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class AsmBuilder
    {
        /// <summary>
        /// Defaults to a null handler so Build can report progress without checks. A real handler
        /// must be assigned before Build, because each stage wraps whatever is stored here at that
        /// moment.
        /// </summary>
        public IProgressHandler ProgressHandler = new NullProgressHandler();
        private bool over16k;

        public AsmBuilder()
        {
        }

        public bool ProgramRomOver16k
        {
            get
            {
                return over16k;
            }
            set
            {
                over16k = value;
            }
        }

        internal NY7BuildingResult Build(string filename, BuildEnvironment context)
        {
            var result = new NY7BuildingResult();
            try
            {
                // Parsing covers 0–70 of the overall progress range, pre-codegen covers 80–90 and
                // rendering covers 90–100.
                var parser = new Parser
                {
                    ProgressHandler = new RangeProgressHandler(ProgressHandler, 0, 70)
                };
                ParsingResult parsingResult;
                using (Stream inputStream = context.QcInput.Open())
                {
                    parsingResult = parser.Parse(inputStream, context);
                }
                // Later messages from the program check are appended after these, so parser
                // messages come first.
                result.Msgs.AddRange(parsingResult.Msgs);
                result.ClientName = parsingResult.Context.CurrentProgram.Client;

                // RAM contexts are injected under the IRamContextBuildingResult type before the
                // parse result is checked, so even a failed parse returns them.
                var NY7RamInformation = new RamContextBuildingResult();
                foreach (var pair in parsingResult.UserRamContexts)
                {
                    NY7RamInformation.AddContext(pair.Key, pair.Value);
                }
                result.Inject(typeof(Quaneno.QCode.Compiler.IRamContextBuildingResult), NY7RamInformation);

                // A non-zero parser Result ends the build here with the parse messages, client
                // name and RAM contexts, and pre-codegen is not run.
                if (parsingResult.Result != 0)
                {
                    result.ClientName = parsingResult.Context.CurrentProgram.Client;
                    result.Result = parsingResult.Result;
                    return result;
                }

                var prod = new PreCodeGenProcessor(context)
                {
                    progressHandler = new RangeProgressHandler(ProgressHandler, 80, 90)
                };
                prod.Process(context.CurrentProgram);

                var prog = context.CurrentProgram as QCodeProgram;
                // A program that cannot be code-generated returns its own messages with Error, and
                // AsmOutput is never opened.
                if (!prog.CanCodeGen)
                {
                    foreach (QCodeMessage msg in prog.Messages)
                    {
                        result.Msgs.Add(msg);
                    }
                    result.Result = CompileResultCode.Error;
                    return result;
                }
                using (TextWriter writer = context.AsmOutput.Open())
                {
                    var ren = new Renderer(prog, context, writer);
                    ren.ProgramRomOver16k = over16k;
                    ren.render(new RangeProgressHandler(ProgressHandler, 90, 100));
                    // Rendered leftovers are recorded before the failure check, so a failed render
                    // still reports its files for cleanup. context.GarbageFiles is added only on
                    // the success path.
                    result.garbageFiles.AddRange(ren.TobeDeleted);
                    if (ren.CodegenFail)
                    {
                        foreach (QCodeMessage msg in ren.Messages)
                        {
                            result.Msgs.Add(msg);
                        }
                        result.Result = CompileResultCode.Error;
                        return result;
                    }
                }
                result.garbageFiles.AddRange(context.GarbageFiles);
                if (prog.MdbFile != null)
                {
                    result.MidiMxFileResult = ((QCodeMd3File)prog.MdbFile).ConvertResult;
                }
                ProgressHandler.ProgressChange(100);
            }
            catch (Exception e)
            {
                // The message template is formatted with the exception's stack trace. Messages
                // gathered before the exception stay in the result.
                var ms = context.ServiceProvider.GetService<Service.IMessageProvider>();
                result.Result = CompileResultCode.InternalError;
                result.Msgs.Add(new QCodeError(Syntax.Location.NO_LOCATION, string.Format(ms.GetMessage(QCodeErrorId.InternalErrorOccoured), e.StackTrace), QCodeErrorId.InternalErrorOccoured));
            }
            return result;
        }
    }
}
