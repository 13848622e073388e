/*
 * Parses source text into the program model held by the service provider. Parse reads the whole
 * stream, normalizes it to UTF-8 with a trailing newline and runs QcParser. On syntax errors it
 * stops with a failed result. Otherwise it builds the model and calls postParsing, reporting
 * progress at 0, 5, 10 and 100.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    class Parser
    {
        internal void Parse(System.IO.Stream src, IServiceProvider provider, IxbeZoBuildingResult result)
        {
            ProgressHandler.ProgressChange(0);

            // The lock object is static, so parses run one at a time across all Parser instances.
            lock (parsingLock)
            {
                var bytes = new List<byte>();
                var buffer = new byte[512];
                int size = 0;
                while ((size = src.Read(buffer, 0, buffer.Length)) != 0)
                {
                    for (var i = 0; i < size; ++i)
                    {
                        bytes.Add(buffer[i]);
                    }
                }
                System.IO.Stream parseStream = null;
                // Input without a UTF-8 byte order mark is decoded with Encoding.Default and
                // re-encoded as UTF-8 without a mark; input of three bytes or fewer skips this
                // check and is passed through raw.
                if (bytes.Count > 3)
                {
                    if (bytes[0] != 0xEF || bytes[1] != 0xBB || bytes[2] != 0xBF)
                    {
                        var text = System.Text.Encoding.Default.GetString(bytes.ToArray());
                        // The added newline means the last line always ends in one, even when the
                        // source has none.
                        text = text + "\n";
                        parseStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                    }
                }
                if (null == parseStream)
                {
                    var additional = System.Text.Encoding.UTF8.GetBytes("\n");
                    for (var i = 0; i < additional.Length; ++i)
                    {
                        bytes.Add(additional[i]);
                    }
                    parseStream = new System.IO.MemoryStream(bytes.ToArray());
                }
                ProgressHandler.ProgressChange(5);

                var program = provider.GetService<QCodeProgram>();
                var check = new CheckErrorCollect(provider.GetService<IErrorCollect>());
                QcParser parser = new QcParser(check);
                Tree tree = parser.Parse(parseStream);
                // Messages are copied before the error check, so a failed parse still reports
                // them.
                result.Msgs.AddRange(program.Messages);
                if (check.HasError)
                {
                    result.Result = Quaneno.QCode.Compiler.CompileResultCode.Fail;
                    return;
                }
                // Runs only after a clean parse; model building and then postParsing fill the
                // program that the provider returned.
                ModelBuilder builder = new ModelBuilder(new BuilderFactory(provider));
                builder.Build(check, tree, program, new ModelInitializer(check, program));
                parseStream.Close();
                ProgressHandler.ProgressChange(10);

                program.postParsing(provider);

                ProgressHandler.ProgressChange(100);
            }
        }
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        private static readonly object parsingLock = new object();
    }
}
