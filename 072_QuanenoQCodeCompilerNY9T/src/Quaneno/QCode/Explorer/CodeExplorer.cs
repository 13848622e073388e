/*
 * Parses QCode source from a file or stream for analysis only, with code generation disabled, and
 * keeps the resulting program. From that program it builds LED models and renders them back as
 * text. Calls must come in order: Load, then GetActionFiles, then GetLedSentences, then Codegen
 * with the sentences returned. Each later call reads state left by an earlier one: prog is set by
 * Load, and actionFiles is cached by GetActionFiles and read by GetLedSentences. WorkingDirectory
 * is the base folder for the parse's user-file lookup and can come from the loaded file's path.
 */
namespace Quaneno.QCode.Explorer
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.NY9T;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Service.details;
    using Quaneno.QCode.Explorer.Models;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// compile the qc file and explore the code.
    /// </summary>
    public class CodeExplorer
    {
        /// <summary>
        /// Program produced by the last Load; every other method reads it, so Load has to run
        /// first.
        /// </summary>
        private QCodeProgram prog;

        /// <summary>
        /// Cached by GetActionFiles and handed to LedSentencesLoader by GetLedSentences, so those
        /// two must be called in that order.
        /// </summary>
        private VioModelCollection actionFiles;

        /// <summary>
        /// An empty value makes Load(Stream) fall back to the process current directory.
        /// </summary>
        public string WorkingDirectory { get; set; } = string.Empty;

        public CodeExplorer()
        {
        }

        /// <summary>
        /// A rooted path replaces WorkingDirectory with the file's folder, while a relative path
        /// keeps whatever was set before. The file is opened read-only and disposed once parsing
        /// returns.
        /// </summary>
        public void Load(string filename)
        {
            if (Path.IsPathRooted(filename))
            {
                // specify the workingfolder.
                this.WorkingDirectory = Path.GetDirectoryName(filename);
            }

            using (FileStream input = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                this.Load(input);
            }
        }

        public void Load(Stream input)
        {
            // To solve the QFile find.
            if (string.IsNullOrEmpty(this.WorkingDirectory))
            {
                // Runs only when nothing was set, so a folder taken from a rooted filename or set
                // by the caller wins.
                this.WorkingDirectory = Environment.CurrentDirectory;
            }

            // Compiler messages are produced with the Chinese language setting and collected on
            // the current program below.
            MessageProvider provider = new MessageProvider(Lang.Chinese);

            // Create build environment.
            var temppath = Path.Combine(Path.GetTempPath(), "qc_parser", "temp.qc");
            // The environment is given temp.qc under a "qc_parser" folder in the system temp path,
            // and that folder is created on first use.
            if (!Directory.Exists(Path.GetDirectoryName(temppath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(temppath));
            }

            // PhysicalModel combined with DisableCodeGeneration keeps the parse to building the
            // program model without producing output code.
            var env = new BuildEnvironment(
                temppath,
                this.WorkingDirectory,
                CompileOption.PhysicalModel | CompileOption.DisableCodeGeneration);
            // Services are registered before Parse so the parser can resolve user files relative
            // to WorkingDirectory.
            env.ServiceProvider.Set(typeof(IFindUserFileService),
                 new FindUserFileService(this.WorkingDirectory));
            env.ServiceProvider.Set(typeof(IMessageProvider), provider);
            // Resources are collected against the environment's target directory, not the working
            // directory.
            env.ServiceProvider.Set(typeof(IResourceCollectService),
                       new ResourceCollectService(env.TargetDirectory));
            ((QCodeProgram)env.CurrentProgram).Messages = new MessageCollector(provider);

            var parser = new Parser();
            var parsResult = parser.Parse(input, env);
            // Any other result type, including null, ends the load with ArgumentException, and
            // prog keeps its previous value.
            if (!(parsResult is NY9TParsingResult))
            {
                throw new ArgumentException("parser internal error");
            }

            var result = parsResult as NY9TParsingResult;
            // Takes the program from the parser's context; the as-cast yields null if that program
            // is not a QCodeProgram.
            prog = result.Context.CurrentProgram as QCodeProgram;
        }

        /// <summary>
        /// Rebuilds the collection from prog on every call and replaces the cached copy that
        /// GetLedSentences uses.
        /// </summary>
        public VioModelCollection GetActionFiles()
        {
            this.actionFiles = ActionFilesLoader.Load(this.prog);
            return this.actionFiles;
        }

        /// <summary>
        /// Passes the cached action files, so channel and model names resolve against the
        /// collection from the latest GetActionFiles call.
        /// </summary>
        public LedSentenceCollection GetLedSentences()
        {
            return LedSentencesLoader.Load(this.actionFiles, this.prog);
        }
        /// <summary>
        /// Renders a "[Sentence]" header, then an "Ln:" block per sentence numbered from 1, with
        /// one step per line and continuation lines tab-indented. Example: steps [MuteStep(100),
        /// LedStep] give "L1: DELAY(100ms), ", a newline and a tab, then the LED text with no
        /// trailing separator, a newline, and a blank line ending the sentence.
        /// </summary>
        public string Codegen(LedSentenceCollection sentences)
        {
            var sb = new StringBuilder("[Sentence]");
            sb.AppendLine();
            for (int i = 0; i < sentences.Count; i++)
            {
                sb.Append("L" + (i + 1) + ": ");
                foreach (var step in sentences[i].Steps)
                {
                    // Compares each step with the sentence's final element by identity, so the
                    // final step gets no trailing ", " and no tab.
                    bool isLast = step == sentences[i].Steps.Last();
                    if(step is MuteStep)
                    {
                        // MuteStep.Length holds milliseconds, taken from the delay's TimeInMs by
                        // the loader.
                        sb.Append(string.Format("DELAY({0}ms)", (step as MuteStep).Length));
                        if (!isLast)
                        {
                            sb.Append(", ");
                        }
                        //delay
                    }
                    else
                    {
                        // led step.
                        LedStep ledStep = step as LedStep;

                        // there are PWM code.
                        bool pwmPlayA = ledStep.ActVio != null && ledStep.ActVio != VioModel.Unset 
                            && ledStep.PwmVio != null && ledStep.PwmVio != VioModel.Unset;

                        // pwm channels
                        if (ledStep.PwmVio != null && ledStep.PwmVio != VioModel.Unset)
                        {
                            // Each flag is inserted at the front, so the first PWM channel ends up
                            // rightmost. Example: [true, false, false] gives "001".
                            var sbPwmChannels = new StringBuilder();
                            foreach (var channel in ledStep.PwmChannels)
                            {
                                if (channel)
                                {
                                    sbPwmChannels.Insert(0, "1");
                                }
                                else
                                {
                                    sbPwmChannels.Insert(0, "0");
                                }
                            }

                            // Uses PLAYPWMS when an action model is also set and PLAYPWM
                            // otherwise, as in "PLAYPWMS(@001, $name, 2)".
                            sb.Append(string.Format(
                                "{3}(@{0}, ${1}, {2})",
                                sbPwmChannels.ToString(),
                                ledStep.PwmVio.Name,
                                ledStep.PwmExt,
                                pwmPlayA ? "PLAYPWMS" : "PLAYPWM"));
                        }

                        // act port output channels
                        if (ledStep.ActVio != null && ledStep.ActVio != VioModel.Unset)
                        {
                            // Separates the PWM command from the port assignments that follow when
                            // both parts are present.
                            if(pwmPlayA)
                            {
                                // line end.
                                sb.Append(", ");
                            }

                            // Direct-output pins in mapping order; ActChannels[k] belongs to
                            // pins[k], because LedSentencesLoader sizes and fills ActChannels from
                            // the same filtered list.
                            List<Pin> pins = new List<Pin>();

                            // 查找浮点输出端.
                            foreach (var pin in this.prog.IOPinMapping.Pins
                                .Where((o) => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
                            {
                                pins.Add(pin);
                            }

                            // Each port gets four slots indexed by the pin's Feet. Slots no pin
                            // fills stay null and print "x", a -1 channel stores an empty string
                            // and prints "0", and any other value stores the channel's name.
                            var dicPortChannels = new Dictionary<MicronPort, string[]>();
                            for (int pinIndex = 0; pinIndex < ledStep.ActChannels.Length; pinIndex++)
                            {
                                // Relies on ActChannels being no longer than the direct-output pin
                                // list.
                                var pin = pins[pinIndex];

                                if (!dicPortChannels.ContainsKey(pin.Port))
                                {
                                    dicPortChannels[pin.Port] = new string[4];
                                }

                                if (ledStep.ActChannels[pinIndex] == -1)
                                {
                                    dicPortChannels[pin.Port][pin.Feet] = string.Empty;
                                }
                                else
                                {
                                    // The loader stores channel indexes minus one, so adding one
                                    // recovers the position in Channels. Example: a name found at
                                    // Channels[2] was stored as 1 and is read back from
                                    // Channels[2].
                                    dicPortChannels[pin.Port][pin.Feet] = ledStep.ActVio.Channels[ledStep.ActChannels[pinIndex] + 1].Name;
                                }
                            }

                            // 多个端口输出.
                            // P1 3 2 1 0
                            Func<string, string> wrapNull = (string o) => o == null ? "x" : (string.IsNullOrEmpty(o) ? "0" : o);
                            // Ports appear in dictionary enumeration order, and each lists feet 3
                            // down to 0, as in "P1=[a 0 x b], ", followed by the PLAYA command.
                            foreach (var pair in dicPortChannels)
                            {
                                sb.Append(string.Format("{0}=[{1} {2} {3} {4}], ",
                                    pair.Key.ToString(),
                                    wrapNull(pair.Value[3]),
                                    wrapNull(pair.Value[2]),
                                    wrapNull(pair.Value[1]),
                                    wrapNull(pair.Value[0])));
                            }

                            // PLAYA ch1 ...
                            sb.Append(string.Format(
                                "{0}(ch1,${1},{2})", "PLAYA", ledStep.ActVio.Name, ledStep.ActExt));
                        }

                        // add sync command.
                        if (pwmPlayA)
                        {
                            // WAITPN follows only when the step played both a PWM and an action
                            // model.
                            sb.Append(", WAITPN");
                        }

                        // step end.
                        if (!isLast)
                        {
                            // This separator is followed by the newline below, so the next step
                            // starts on its own line.
                            sb.Append(", ");
                        }
                    }

                    // led step.
                    sb.AppendLine();
                    // Only the final step's line is left without the tab that indents the next
                    // step.
                    if (!isLast)
                    {
                        sb.Append("\t");
                    }
                }

                // Adds a blank line after each sentence's last step.
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
