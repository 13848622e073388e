/*
 * Keeps one main window and its view model for the process and sets them up for each way the
 * program can start. Initialize builds the window, fits it to the primary screen, binds a new
 * ViewModel and disposes that model when the window closes. The other entry points build on it:
 * one opens a file once the window is first activated, one opens a file in a disabled security
 * window, and one feeds a new project from standard input on a background thread. QCodeInitialize
 * runs with no window, reading and answering on the console. Each entry point replaces the shared
 * MainForm and ViewModel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.Core;
using System.Linq;
using Quaneno.Tools.SPI_Encoder;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Gui
{
    public static class FormSingleton
    {
        /// <summary>
        /// Set by Initialize and SecurityInitialize; QCodeInitialize never sets it, so it keeps
        /// whatever an earlier call left.
        /// </summary>
        public static Window MainForm { get; private set; }

        public static ViewModel ViewModel { get; private set; }

        /// <summary>
        /// Builds the window first, then waits for it to become active before opening the file, so
        /// the open command gets a shown window as owner. Activated fires every time the window
        /// regains focus, so the captured openFileCheck flag limits the open to the first
        /// activation.
        /// </summary>
        public static void Initialize(string filePath, bool supportMinimize = false)
        {
            Initialize(supportMinimize);

            var openFileCheck = true;
            MainForm.Activated += (object sender, EventArgs eventArgs) =>
            {
                if (openFileCheck is not true)
                {
                    return;
                }
                openFileCheck = false;
                // DataContext is the ViewModel that Initialize just bound, so the command fills
                // the same model that the window shows.
                new OpenProjectCommand(filePath, (ViewModel)MainForm.DataContext, isSecurity: false).Execute((Window)MainForm);
            };
        }
        /// <summary>
        /// Reached from the file-path overload with newProject left false, so only
        /// ExternalInitialize asks for the New command on first render.
        /// </summary>
        public static void Initialize(bool supportMinimize = false, bool newProject = false)
        {
            var newProjectCheck = true;

            MainForm = new DefaultForm(supportMinimize);
            // A window wider than the screen is cut to the screen width and maximized; for
            // example, a 1600-wide window on a 1366-wide screen becomes 1366 wide.
            if (SystemParameters.PrimaryScreenWidth < MainForm.Width)
            {
                MainForm.Width = SystemParameters.PrimaryScreenWidth;
                MainForm.WindowState = WindowState.Maximized;
            }
            // The height limit is the screen height less 33; on a 768-high screen a taller window
            // is cut to 735 and maximized.
            if (SystemParameters.PrimaryScreenHeight - 33 < MainForm.Height)
            {
                MainForm.Height = SystemParameters.PrimaryScreenHeight - 33;
                MainForm.WindowState = WindowState.Maximized;
            }
            // The minimum sizes are clamped to the same limits, so the window can never demand
            // more room than the screen offers.
            if (SystemParameters.PrimaryScreenWidth < MainForm.MinWidth)
            {
                MainForm.MinWidth = SystemParameters.PrimaryScreenWidth;
            }
            if (SystemParameters.PrimaryScreenHeight - 33 < MainForm.MinHeight)
            {
                MainForm.MinHeight = SystemParameters.PrimaryScreenHeight - 33;
            }
            ViewModel = new ViewModel();
            MainForm.DataContext = ViewModel;
            // The model is disposed when the window starts closing, so nothing should use
            // ViewModel after the window is gone.
            MainForm.Closing += (object s, CancelEventArgs e) =>
            {
                ViewModel.Dispose();
            };

            // On the first render, runs the New menu command only when the model registers one and
            // it can execute; the flag keeps any later ContentRendered from running it again.
            if (newProject is true)
            {
                MainForm.ContentRendered += (object sender, EventArgs eventArgs) =>
                {
                    if (newProjectCheck is not true)
                    {
                        return;
                    }
                    newProjectCheck = false;

                    if (ViewModel.Commands.ContainsKey(MenuItemType.New) is true && ViewModel.Commands[MenuItemType.New].Command.CanExecute(MainForm) is true)
                    {
                        ViewModel.Commands[MenuItemType.New].Command.Execute(MainForm);
                    }
                };
            }
        }
        /// <summary>
        /// Unlike the file-path Initialize, this opens the project at once, before the window is
        /// shown, and it neither sizes the window to the screen nor enables it.
        /// </summary>
        public static void SecurityInitialize(string filePath)
        {
            MainForm = new SecuritySettingsWindow() { IsEnabled = false };
            ViewModel = new ViewModel();
            MainForm.DataContext = ViewModel;
            MainForm.Closing += (object s, CancelEventArgs e) =>
            {
                ViewModel.Dispose();
            };
            new OpenProjectCommand(filePath, ViewModel, isSecurity: true).Execute((Window)MainForm);
        }
        /// <summary>
        /// Q-Code mode (/q), without a window: answers "msg: ready" on standard output, then builds
        /// the project of each "setfile" line read from standard input into its output file and
        /// answers with the project's files, until "msg: transfer complete" or the end of input.
        /// </summary>
        public static void QCodeInitialize()
        {
            // Each message sets transfer, so only a TRANSFER code stops the loop and any later
            // message code clears the flag again.
            var transfer = false;
            var handler = new RelaySpiEncoderConsoleMessageHandler
            {
                MessageCallback = message => transfer = message.ControlCode == SpiEncoderMessageCode.TRANSFER,
                SetFileCallback = file =>
                {
                    // A file that fails to load or build writes only its error text to standard
                    // error, and the loop goes on with the next line.
                    try
                    {
                        var series = Core.Factory.ProjectFactory.GetChipSeries(file.InputFilePath);
                        var document = Core.Factory.ProjectFactory.ReaderXml(file.InputFilePath);
                        var project = new SpiEncoderProject(series);
                        // The project is initialized before the XML is loaded into it, so its
                        // defaults exist for XmlDocumentToProject to fill.
                        project.Initialize();
                        Core.Factory.ProjectFactory.XmlDocumentToProject(project, document, series, false);
                        // Builds a single output file without the HTML report and with the
                        // over-ROM-size message turned off.
                        project.Build(file.OutputFilePath, new BuildProjectConfigure { Generatehtm = false, MultiFile = false, ShowOverRomSizeMessage = false });
                        // The reply gives the input path, then the first listed voice-recognition
                        // file that exists on disk, then the tone file if the MIDI section is on
                        // and the file exists. A section that is off, or a file that is missing,
                        // gives an empty string.
                        Console.WriteLine(new SpiEncoderConsoleReturnFile(file.InputFilePath,
                            project.CyberonVoiceRecognitionSection.Enabled ? project.CyberonVoiceRecognitionSection.Items.Select(section => section.Path.Value).FirstOrDefault(System.IO.File.Exists) ?? string.Empty : string.Empty,
                            project.MidiSection.Enabled && System.IO.File.Exists(project.ToneFile.Value) ? project.ToneFile.Value : string.Empty).GetConsoleText());
                    }
                    catch (Exception exception)
                    {
                        Console.Error.WriteLine(exception.Message);
                    }
                }
            };
            var parser = new SpiEncoderConsoleParser(handler);
            // The READY line goes out before any input is read, so the caller knows when it may
            // start sending.
            Console.WriteLine(new Quaneno.Tools.SPI_Encoder.SpiEncoderMessage(SpiEncoderMessageCode.READY).GetConsoleText());
            string line;
            // Stops after a TRANSFER message or at the end of input, whichever comes first.
            while (!transfer && (line = Console.ReadLine()) != null)
                parser.Parse(line);
        }

        /// <summary>
        /// External mode (/e): the window opens with a new project, answers "msg: ready" on standard
        /// output and fills the project with the chip family, voice files and steps read from
        /// standard input until "msg: transfer complete". Saving the project then answers with its
        /// files.
        /// </summary>
        public static void ExternalInitialize()
        {
            // newProject is true, so the New command's handler is subscribed first. Handlers run
            // in subscription order, so on that same render the New command runs before the reader
            // thread below starts.
            Initialize(false, true);
            var started = false;
            MainForm.ContentRendered += (sender, args) =>
            {
                if (started)
                    return;
                started = true;
                // The window and model are copied into locals, so the thread keeps using these two
                // even if the static properties are replaced later.
                var window = MainForm;
                var viewModel = ViewModel;
                // ReadLine blocks, so input is read off the UI thread. As a background thread it
                // does not keep the process alive once the window closes.
                new System.Threading.Thread(() =>
                {
                    var transfer = false;
                    var handler = new RelaySpiEncoderConsoleMessageHandler
                    {
                        MessageCallback = message => transfer = message.ControlCode == SpiEncoderMessageCode.TRANSFER,
                        SetChipFamilyCallback = message => window.Dispatcher.Invoke(() => SetChipFamily(viewModel, message.ChipFamily)),
                        SectionCallback = message => window.Dispatcher.Invoke(() => AddVoiceSection(viewModel, message)),
                        StepCallback = message => window.Dispatcher.Invoke(() => AddStep(viewModel, message))
                    };
                    var parser = new SpiEncoderConsoleParser(handler);
                    Console.WriteLine(new Quaneno.Tools.SPI_Encoder.SpiEncoderMessage(SpiEncoderMessageCode.READY).GetConsoleText());
                    string line;
                    while (!transfer && (line = Console.ReadLine()) != null)
                        parser.Parse(line);
                }) { IsBackground = true }.Start();
            };
        }

        /// <summary>
        /// The first chip series of the project's list that belongs to the family.
        /// </summary>
        private static void SetChipFamily(ViewModel viewModel, ChipFamily family)
        {
            // Keys are visited in the list's own order; if no series belongs to the family, the
            // chip is left unchanged.
            foreach (var series in viewModel.Project.Info.Chip.List.Keys)
            {
                if (Core.Factory.OptionFactory.GetChipFamily(series) != family)
                    continue;
                viewModel.Project.Info.Chip.Value = series;
                return;
            }
        }

        /// <summary>
        /// A voice section of the file, with the voice options the caller gives; a file that
        /// cannot be read leaves no section.
        /// </summary>
        private static void AddVoiceSection(ViewModel viewModel, SpiEncoderConsoleSection message)
        {
            var project = viewModel.Project;
            var command = viewModel.GetVoiceSection_AddCommand;
            // Adding is skipped when no add command is available or one more section would pass
            // Max; for example, with Max 8 and 8 sections, 9 > 8 returns.
            if (command == null || project.VoiceSection.Items.Count + 1 > project.VoiceSection.Max)
                return;
            command.AddVoiceSection();
            // The command is expected to append, so the new section is taken to be the last item.
            var section = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1];
            try
            {
                section.Path = message.FilePath;
                // Only the first option type found is set: NX1 takes algorithm, bandwidth and
                // factor, while NY7 and NY6 take only the factor.
                if (section.Options.GetOption<NX1Option>() is { } nx1)
                {
                    nx1.Algorithm.Value = message.Algorithm;
                    nx1.SubbandBandwidth.Value = message.Bandwidth;
                    nx1.Factor.Value = message.Factor;
                }
                else if (section.Options.GetOption<NY7Option>() is { } ny7)
                    ny7.Factor.Value = message.Factor;
                else if (section.Options.GetOption<NY6Option>() is { } ny6)
                    ny6.Factor.Value = message.Factor;
                section.NoiseFilter.Value = message.NoiseFilter;
                section.Optimizer.Value = message.Optimizer;
                // Loop and Mark are written only while the section allows them.
                if (section.Loop.Enabled)
                    section.Loop.Value = message.Loop;
                if (section.Mark.Enabled)
                    section.Mark.Value = message.Mark;
                section.ReloadQioNumberOption(QioSignalConverter.Convert(message.QioSignal));
            }
            catch (Exception exception)
            {
                // Any failure removes the section just added, so a bad file leaves no half-filled
                // section behind.
                project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);
                Console.Error.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// A step of the sentence playing the voice section of the file, or a mute step of the
        /// given length when the step names no file.
        /// </summary>
        private static void AddStep(ViewModel viewModel, SpiEncoderConsoleStep message)
        {
            var project = viewModel.Project;
            // Returns without adding when the sentence item count plus one exceeds MaxStepCount.
            if (project.Sentences.Items.Count + 1 > project.Sentences.Items.MaxStepCount)
                return;
            // An empty path makes a mute section of the given length; otherwise the first voice
            // section with an equal path is used, and if none matches, no step is added.
            ISection section = string.IsNullOrEmpty(message.FilePath)
                ? project.GenerateMuteSection(message.Mute)
                : project.VoiceSection.Items.FirstOrDefault(item => item.Path == message.FilePath);
            // A sentence index past the last sentence opens the next one.
            if (section != null)
                project.AddStep(Math.Min(message.SectenceIndex, project.Sentences.Items.SentenceCount), section);
        }

        private static class QioSignalConverter
        {
            /// <summary>
            /// Maps each channel mode to its number. Only 0 to 16, 20, 24, 28 and 32 appear in the
            /// table.
            /// </summary>
            private static readonly Dictionary<ChModeTypes, int> COLLECTION = new Dictionary<ChModeTypes, int>
                {
                { default(ChModeTypes), 0 },
                { ChModeTypes.ChMode1, 1 },
                { ChModeTypes.ChMode2, 2 },
                { ChModeTypes.ChMode3, 3 },
                { ChModeTypes.ChMode4, 4 },
                { ChModeTypes.ChMode5, 5 },
                { ChModeTypes.ChMode6, 6 },
                { ChModeTypes.ChMode7, 7 },
                { ChModeTypes.ChMode8, 8 },
                { ChModeTypes.ChMode9, 9 },
                { ChModeTypes.ChMode10, 10 },
                { ChModeTypes.ChMode11, 11 },
                { ChModeTypes.ChMode12, 12 },
                { ChModeTypes.ChMode13, 13 },
                { ChModeTypes.ChMode14, 14 },
                { ChModeTypes.ChMode15, 15 },
                { ChModeTypes.ChMode16, 16 },
                { ChModeTypes.ChMode20, 20 },
                { ChModeTypes.ChMode24, 24 },
                { ChModeTypes.ChMode28, 28 },
                { ChModeTypes.ChMode32, 32 },
                };

            /// <summary>
            /// Searches the table by value; a number not in it, such as 18, returns
            /// default(ChModeTypes), the same result as 0, while 20 gives ChMode20.
            /// </summary>
            internal static ChModeTypes Convert(int type)
            {
                return COLLECTION.Where(list => list.Value == type).Select(list => list.Key).FirstOrDefault();
            }
        }
    }
}
