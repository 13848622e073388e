/*
 * Turns a QCode source stream into a ParsingResult for the environment's current VALRATRA program.
 * Under one lock shared by all instances it reads the whole stream, rewinds it, runs the syntax
 * parser, and stops with ExceptionError if the error collector saw any error; otherwise it builds
 * the model into that program, runs postParsing and the post-parsing processor, copies the
 * program's messages, and groups the user registers into one RAM context per page. Progress goes
 * out as 0, 5, 10, 15, then the 15 to 90 band from the processor, then 95 and 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Parse;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class Parser
    {
        /// <summary>
        /// Static, so parses from separate Parser instances never overlap.
        /// </summary>
        static readonly object parsingLock = new Object();

        internal ParsingResult Parse(Stream src, BuildEnvironment env)
        {
            ProgressHandler.ProgressChange(0);
            var retResult = new ParsingResult();
            retResult.Context = env;
            retResult.Result = CompileResultCode.NoError;
            lock (parsingLock)
            {
                //check file encoding
                var content = new List<byte>();
                byte[] bytes = new byte[512];
                int readSize = 0;
                while ((readSize = src.Read(bytes, 0, 512)) != 0)
                {
                    for (int i = 0; i < readSize; i++)
                    {
                        content.Add(bytes[i]);
                    }
                }
                // The stream was read to its end above, so it is rewound for QcParser; this needs
                // a seekable stream.
                src.Seek(0, SeekOrigin.Begin);

                // Streams of three bytes or fewer skip the byte-order-mark check.
                if (content.Count > 3)
                {
                    if (content[0] != 0xEF || content[1] != 0xBB || content[2] != 0xBF)
                    {
                        //this is not a utf8 bom encoding
                        var str = Encoding.Default.GetString(content.ToArray()) + "\n";
                    }
                }
                
                ProgressHandler.ProgressChange(5);
                // The environment's current program must be the VALRATRA model type, or this cast
                // throws.
                var qcodeProgram = (VALRATRA.Model.QCodeProgram)retResult.Context.CurrentProgram;
                // The wrapper is what HasError is read from after parsing; the model builders
                // below get the same one.
                var errorCollect = new CheckErrorCollect(qcodeProgram.Context.ServiceProvider.GetService<IErrorCollect>());
                var parser = new Syntax.QcParser(errorCollect);
                var program = parser.Parse(src);
                retResult.Msgs.AddRange(qcodeProgram.Messages);
                // Syntax errors return before model building, with only the messages copied above.
                if (errorCollect.HasError)
                {
                    retResult.Result = CompileResultCode.ExceptionError;
                    return retResult;
                }

                var modelBuilder = new Compiler.Builders.ModelBuilder
                    (
                        new VALRATRA.Builders.BuilderFactory(errorCollect, qcodeProgram));
                modelBuilder.Build(errorCollect, program, qcodeProgram
                    , new VALRATRA.Builders.ModelInitializer(errorCollect, qcodeProgram));
                // The caller's stream is closed here, once the model is built.
                src.Close();
                ProgressHandler.ProgressChange(10);
                
                
                qcodeProgram.postParsing();
                ProgressHandler.ProgressChange(15);

                var rangeProgress = new RangeProgressHandler(ProgressHandler,15, 90);
                var postParsingProc = new PostParsingProcessor(env, rangeProgress);
                // Process takes the program by ref and may replace it; the loops below read
                // whatever it leaves.
                if (postParsingProc.Process(ref qcodeProgram))
                {
                    retResult.Result = CompileResultCode.NoError;
                }
                else
                {
                    retResult.Result = CompileResultCode.ExceptionError;
                }

                ProgressHandler.ProgressChange(95);
                
                foreach (var e in qcodeProgram.Messages)
                {
                    retResult.Msgs.Add(e);
                }
                if (retResult.Result != CompileResultCode.NoError)
                {
                    retResult.Result = CompileResultCode.ExceptionError;
                }
                //handle ram address information for user ram
                var ramGroups = new SortedDictionary<int, List<UserRam>>();
                foreach (var item in qcodeProgram.Registers)
                {
                    // Only user registers get RAM entries; other registers are skipped.
                    if (item.IsUserRegister)
                    {
                        var page = item.Page;
                        // The index comes from the register name with every "r" or "R" removed, e.g. "r7"
                        // gives 7, so indexX is 3 and it is the high half because 7 is odd.
                        var index = StringUtils.ParseInteger(item.Name.ToLower().Replace("r", ""), 1024);
                        var indexX = index / 2;
                        var xType = index % 2 == 0 ? UserRamXType.Low : UserRamXType.High;
                        var userRam = new UserRam(item.Name.ToLower(), index, indexX, xType, item.Address);
                        if (!ramGroups.ContainsKey(page))
                        {
                            ramGroups[page] = new List<UserRam>();
                        }
                        ramGroups[page].Add(userRam);

                    }
                }
                foreach (var item in ramGroups)
                {
                    // Within a page the UserRams are put in ascending IndexR order before the
                    // context is built.
                    item.Value.Sort((ram1, ram2) => { return ram1.IndexR.CompareTo(ram2.IndexR); });
                    var ctx = new UserRamContext(item.Key);
                    ctx.AddRange(item.Value.ToArray());
                    retResult.AddRamContext(item.Key, ctx);
                    

                }
                ProgressHandler.ProgressChange(100);
                return retResult;
            }

        }

        /// <summary>
        /// Defaults to a handler that ignores reports, so Parse can run without one; set it before
        /// calling Parse to see progress.
        /// </summary>
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();





    }
}
