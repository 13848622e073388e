/*
 * Turns a QCode source stream into a ParsingResult for the current program held in the build
 * environment. Parse reads the whole stream, normalizes it to UTF-8 text ending in a newline, and
 * parses it with QcParser. It then builds the program model with ModelBuilder and runs the
 * program's postParsing and a PostParsingProcessor, copying program messages into the result.
 * Finally it groups the program's user registers by page into sorted UserRamContext entries. A
 * static lock lets only one Parse run at a time, and progress is reported in rising steps from 0
 * to 100 through ProgressHandler.
 */
#region
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Builders;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Parse;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
#endregion

namespace Quaneno.QCode.Compiler.NY6
{
    internal class Parser
    {
        static readonly object parsingLock = new object();

        internal ParsingResult Parse(Stream src, BuildEnvironment env)
        {
            ProgressHandler.ProgressChange(0);
            
            var result = new ParsingResult();
            result.Context = env;
            result.Result = CompileResultCode.SUCCESS;
            lock (parsingLock)
            {                
                var byteList = new List<byte>();
                byte[] buffer = new byte[512];
                int readed = 0;

                // Copies the stream in 512-byte chunks until Read returns 0, so the whole source
                // is in memory before decoding.
                while ((readed = src.Read(buffer, 0, 512)) != 0)
                {
                    for (int i = 0; i < readed; i++)
                    {
                        byteList.Add(buffer[i]);
                    }
                }

                Stream stream = null;
                // Input longer than 3 bytes that lacks the UTF-8 byte order mark is decoded with
                // Encoding.Default and re-encoded as UTF-8. Input with the mark, or of 3 bytes or
                // fewer, passes through unchanged; a 2-byte file, for example, is never
                // re-encoded.
                if (byteList.Count > 3
                    && (byteList[0] != 0xef || byteList[1] != 0xbb || byteList[2] != 0xbf))
                {
                    var str = Encoding.Default.GetString(byteList.ToArray());
                    str += "\n";
                    stream = new MemoryStream(Encoding.UTF8.GetBytes(str));
                }
                else
                {
                    // As in the other branch, a newline is appended so the text always ends with
                    // one.
                    var newLineBytes = Encoding.UTF8.GetBytes("\n");
                    for( int i = 0, len = newLineBytes.Length; i < len; ++i ){
                        byteList.Add(newLineBytes[i]);
                    }
                    stream = new MemoryStream(byteList.ToArray());
                }

                ProgressHandler.ProgressChange(5);

                // The environment's CurrentProgram must be a QCodeProgram, or this cast throws.
                var currentProgram = (QCodeProgram)((BuildEnvironment)result.Context).CurrentProgram;
                var checkError = new CheckErrorCollect(currentProgram.Context.ServiceProvider.GetService<IErrorCollect>());
                var tree = new QcParser(checkError).Parse(stream);

                // Messages already on the program are copied now; earlyMsgCount lets the later
                // loop add only messages produced after this point.
                result.Msgs.AddRange(currentProgram.Messages);
                var earlyMsgCount = currentProgram.Messages.Count();
                // On a parse error the model is never built, and the result carries only the
                // messages gathered so far.
                if (checkError.HasError)
                {
                    result.Result = CompileResultCode.FAILED;
                    return result;
                }

                ModelBuilder builder = new ModelBuilder(new BuilderFactory(checkError,currentProgram));
                builder.Build(checkError, tree, currentProgram, new ModelInitializer(checkError, currentProgram));

                stream.Close();

                ProgressHandler.ProgressChange(10);

                currentProgram.postParsing();

                ProgressHandler.ProgressChange(15);

                // The processor's own progress is mapped into the 15 to 90 band of the overall
                // report.
                RangeProgressHandler rangeProgressHandler = new RangeProgressHandler(
                    ProgressHandler, 15, 90);

                PostParsingProcessor processor = new PostParsingProcessor();
                if (processor.Process(checkError, rangeProgressHandler, env))
                {
                    result.Result = CompileResultCode.SUCCESS;
                }
                else
                {
                    result.Result = CompileResultCode.FAILED;
                }

                ProgressHandler.ProgressChange(95);

                foreach (var msg in currentProgram.Messages.Skip(earlyMsgCount))
                {
                    result.Msgs.Add(msg);
                }


                if (result.Result != CompileResultCode.SUCCESS)
                {
                    result.Result = CompileResultCode.FAILED;
                }


                // SortedDictionary keeps pages in ascending order, so RAM contexts are added
                // starting from the lowest page.
                var ramMap = new SortedDictionary<int, List<UserRam>>();
                foreach (var reg in currentProgram.Registers)
                {
                    if (reg.IsUserRegister)
                    {
                        var page = reg.Page;
                        // Every "r" is stripped before parsing. If "r5" yields 5, sa becomes 2 and
                        // xt ODD, while 4 gives sa 2 and EVEN.
                        var value = StringUtils.ParseInteger(reg.Name.Replace("r", ""), 1024);
                        var sa = value / 2;
                        var xt = value % 2 == 0 ? UserRamXType.EVEN : UserRamXType.ODD;
                        UserRam userRam = new UserRam(reg.Name.ToLower(), value, sa, xt,reg.Address);
                        if (!ramMap.ContainsKey(page))
                        {
                            ramMap[page] = new List<UserRam>();
                        }
                        ramMap[page].Add(userRam);
                    }
                }

                foreach (var kv in ramMap)
                {
                    // Within a page, entries are ordered by IndexR before the context is built.
                    kv.Value.Sort((ram1, ram2) => ram1.IndexR.CompareTo(ram2.IndexR));
                    var ctx = new UserRamContext(kv.Key);
                    ctx.AddRange(kv.Value.ToArray());
                    result.AddRamContext(kv.Key, ctx);
                }


                ProgressHandler.ProgressChange(100);

                return result;
            }
        }
        public Quaneno.Core.IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
    }
}
