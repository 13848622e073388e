/*
 * Section commands that open dialogs and rewrite parts of the edited code. The IR option command
 * seeds a view model from the project's IR options and pin capabilities, then hands the confirmed
 * values to a code generator. The IR receive command builds one Code[0x..] path per number in a
 * chosen range from the matching receive entries. The LED sentence command parses the editor text
 * with a code explorer and replaces or inserts the Sentence section in one undoable action. Two
 * commands jump to a section by name, and one of them creates the section at the end when it is
 * absent.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Opens the IR option dialog for VALRATRA chips and writes the chosen settings back as option
    /// statements.
    /// </summary>
    internal class NY7IrOptionCommand : SectionCommand
    {
        /// <summary>
        /// Cache behind DafaultRX, filled on first read from the chip series at that moment and
        /// never cleared for this command instance.
        /// </summary>
        private IoPin _DafaultRX;
        public override void Run()
        {
            var vm = new IRViewModel()
            {
                IRBit = CurrentProject.Options.IR.Bit,
                CarrierFreq = CurrentProject.Options.IR.CarrierFreq,
                IRActive = CurrentProject.Options.IR.Active,
                CRC = CurrentProject.Options.IR.CRC,
            };
            // Pin lists and TX/RX defaults are set here, before Initialize receives the stored TX
            // and RX settings.
            InitializePin(vm);
            vm.Initialize(CurrentProject.Options.IR.TX, CurrentProject.Options.IR.RX);
            // An enabled IR option with no stored bit count opens with 4 bits instead of 0;
            // IrReceiveCommand refuses to run while the bit count is 0.
            if (vm.Enabled && vm.IRBit == 0)
            {
                vm.IRBit = 4;
            }
            if (!this.ShowDialog<IRWindow_VALRATRA>(vm, true))
            { return; }
            // The generator is created even when IR is disabled; its properties then keep their
            // defaults when ReplaceStatements runs.
            var codegen = new IROption_Codegen();
            if (vm.Enabled)
            {
                codegen.RX_Mode = vm.RXEnabled;
                codegen.TX_Mode = vm.TXEnabled;
                // The RX pin is passed only when receive is enabled, otherwise null.
                codegen.RX = vm.RXEnabled ? vm.RX : null;
                codegen.Bit = vm.IRBit;
                codegen.Carrier = vm.CarrierFreq;
                codegen.Acive = vm.IRActive;
                codegen.CRC = vm.CRC;
            }
            codegen.ReplaceStatements();
        }

        private void InitializePin(IRViewModel vm)
        {
            vm.TXPins = PinManager.GetPinsByCapability(IOPinUsedType.IR_TX);
            vm.RXPins = PinManager.GetPinsByCapability(IOPinUsedType.IR_RX);
            // Defaults are the first pins already returned for the IR used type, or null when
            // there are none.
            var default_tx = PinManager.GetPins(IOPinUsedType.IR_TX).FirstOrDefault();
            var default_rx = PinManager.GetPins(IOPinUsedType.IR_RX).FirstOrDefault();
            // TX keeps its current pin if that pin is still IR_TX-capable, otherwise takes the
            // first capable pin, or null for an empty list.
            vm.TX = vm.TXPins.Contains(default_tx)
                ? default_tx : vm.TXPins.FirstOrDefault();
            // RX falls back first to the chip's default RX pin, but only when that pin differs from the
            // chosen TX pin and can do RX, and then to the first RX-capable pin that differs from
            // TX. This last lookup also works when TX is null.
            vm.RX = vm.RXPins.Contains(default_rx)
                ? default_rx
                : (!DafaultRX.Equals(vm.TX) && vm.RXPins.Contains(DafaultRX) ? DafaultRX :
                vm.RXPins.FirstOrDefault(pin => !pin.Equals(vm.TX)));
        }
        /// <summary>
        /// Chip-specific fallback RX pin: P03 for NY7P010, P05 for NY7C010 and P01 for any other
        /// series, each created with 1 as the second argument.
        /// </summary>
        public IoPin DafaultRX
        {
            get
            {
                if (_DafaultRX is null)
                {
                    _DafaultRX = CurrentProject.CurrentChip.Series == Quaneno.Core.ChipSeries.NY7P010
                     ? _DafaultRX = new IoPin(Quaneno.Core.MicronPort.P03, 1)
                     : CurrentProject.CurrentChip.Series == Quaneno.Core.ChipSeries.NY7C010
                     ? _DafaultRX = new IoPin(Quaneno.Core.MicronPort.P05, 1)
                        : _DafaultRX = new IoPin(Quaneno.Core.MicronPort.P01, 1);
                }
                return _DafaultRX;
            }
        }
    }
    internal class IrReceiveCommand : SectionCommand
    {
        private string SectionName
        {
            get { return "IR Receive"; }
        }
        public override void Run()
        {
            // Receive must be enabled and a bit count stored; otherwise a message is shown and
            // nothing is generated.
            if (!CurrentProject.Options.IR.RX)
            {
                MessageService.Show(Quaneno.QCode.Core.MessageKind.IRReceiveNotEnabled);
                return;
            }
            var Bit = CurrentProject.Options.IR.Bit;
            if (Bit == 0)
            {
                MessageService.Show(Quaneno.QCode.Core.MessageKind.IRBitNotSet);
                return;
            }
            // The dialog range starts at the lowest and highest numbers of the existing receive
            // entries.
            var vm = new ViewModel.IRReceive.IRReceiveViewModel(Bit)
            {
                Title = "Q-Code",
                Start = CurrentProject.IRReceives.Min,
                End = CurrentProject.IRReceives.Max,
            };
            if (!this.ShowDialog<View.IRReceive.IRReceiveWindow>(vm, true))
            { return; }
            var block = new Quaneno.CodeDom.CodeStatementCollection();
            // The range is inclusive and formatted in uppercase hex: Start 25, End 26 gives
            // Code[0x19] and Code[0x1A].
            for (int i = vm.Start; i <= vm.End; i++)
            {
                var stmt = new Quaneno.CodeDom.QCode.CodePathStatement(string.Format("Code[0x{0:X}]", i));
                block.Add(stmt);
                // Only the first entry whose Number matches contributes, null entries are skipped,
                // and a number with no entry yields an empty path.
                foreach (IRReceivePath data in CurrentProject.IRReceives)
                {
                    if (data is null)
                        continue;
                    if (data.Number == i)
                    {
                        foreach (IPathItem item in data.Items)
                        {
                            stmt.Statements.Add((item as Parser.PathCodeItem).Statement);
                        }
                        break;
                    }
                }
            }
            // The whole section is rebuilt from the block and replaces the existing one.
            var section = CodeGenerator.CreateSection(SectionName);
            section.Statements.AddRange(block);
            LayoutManager.ReplaceSection(SectionName, section);
        }
    }
    internal class JumpToSectionCommand : SectionCommandBase
    {
        public override void Execute(object parameter)
        {
            try
            {
                // The wait cursor is reset in finally, so it clears even if parsing or lookup
                // throws.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                WaitParsing();
                string name = parameter as string;
                if (name != null && RefactoringService.FindSection(name, out var section))
                {
                    LayoutManager.JumpTo(section.StartLocation.Line, section.StartLocation.Column);
                }
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Always enabled; a missing or unknown name is handled in Execute.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }
    }
    internal class LedSentenceCommand : SectionCommand
    {
        private string SectionName
        {
            get { return "Sentence"; }
        }
        public override void Run()
        {
            var outs = CurrentProject.IoPinManager.GetPins(IOPinUsedType.OUT, (IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput)).ToList();
            IList<IoPin> seged = CurrentProject.IoPinManager.GetPins(IOPinUsedType.SEGED);
            // At least one OUT or SEGED pin is needed before the dialog can offer any outputs.
            if (!outs.Any() && !seged.Any())
            {
                MessageService.Show(MessageKind.SegedGroupNothaveItemError);
                return;
            }
            var p = LayoutManager.Content as Quaneno.QCode.Parser.IParseableContent;
            // The working directory stays empty when GetDirectoryName throws, because the
            // exception is swallowed.
            string working_dir = string.Empty;
            try
            {
                working_dir = System.IO.Path.GetDirectoryName(CurrentProject.FileName);
            }
            catch
            {
            }
            var explorer = new Explorer.CodeExplorer()
            {
                WorkingDirectory = working_dir,
            };
            Explorer.Models.VioModelCollection vios;
            Explorer.Models.LedSentenceCollection sentences;
            // The editor's parseable text is encoded as UTF-8 for the explorer. Any exception
            // during loading or querying shows InvalidFileFormat with the message and section
            // name.
            using (var ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(p.ParseableText)))
            {
                try
                {
                    explorer.Load(ms);
                    vios = explorer.GetActionFiles();
                    // With no action files the command stops before sentences are read.
                    if (vios.Items.Count() <= 0)
                    {
                        MessageService.Show(MessageKind.NotFoundACT);
                        return;
                    }
                    sentences = explorer.GetLedSentences();
                }
                catch (System.Exception e)
                {
                    MessageService.Show(MessageKind.InvalidFileFormat, e.Message, SectionName);
                    return;
                }
            }
            var vm = new ViewModel.LedSentence.SentenceViewModel(
                vios, outs.ToArray(), seged.ToArray(), sentences);
            if (!this.ShowDialog<View.LedSentence.LedSentenceWindow>(vm, true))
                return;
            // Replacement or insertion happens between StartUndoableAction and EndUndoableAction,
            // so it is one undo step.
            var document = new TextEditorDocument(LayoutManager.Content.Document);
            var output = vm.ExportSentences();
            var codegen = explorer.Codegen(output);
            document.StartUndoableAction();
            // An existing Sentence section is overwritten in place; otherwise the code is inserted
            // as a new section.
            if (RefactoringService.FindSection(SectionName, out var section))
            {
                CodeGenerator.ReplaceCodeFrom(document, section, codegen);
            }
            else
            {
                CodeGenerator.InsertCodeWithNewSection(document, codegen);
            }
            document.EndUndoableAction();
            document.UpdateView();
        }
    }
    internal class ListBarTabCommand : SectionCommandBase
    {
        public override bool CanExecute(object parameter)
        {
            bool result = true;
            // result starts true and changes only if GetData invokes the callback before
            // returning.
            this.Service.GetData((project, e) =>
            {
                result = this.CanExecute(project, e);
            });
            return result;
        }
        /// <summary>
        /// Hook for derived commands; the base version allows every project and exception value.
        /// </summary>
        public virtual bool CanExecute(Quaneno.QCode.Core.Project.IProject project, System.Exception e)
        {
            return true;
        }
        public override void Execute(object parameter)
        {
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                this.WaitParsing();
                // A non-string parameter does nothing beyond waiting for parsing.
                if (parameter is string name)
                {
                    if (RefactoringService.FindSection(name, out var section))
                    {
                        LayoutManager.JumpTo(
                            section.StartLocation.Line,
                            section.StartLocation.Column);
                        // Returning after the jump keeps an existing section from being created
                        // again.
                        return;
                    }
                    {
                        // With no matching section and an open editor, an empty section named
                        // after the parameter is appended. The caret then jumps to line
                        // TotalNumberOfLines + 1, column 0.
                        if (LayoutManager.Content != null)
                        {
                            var codesection = CodeGenerator.CreateSection(name);
                            var document = new TextEditorDocument(LayoutManager.Content.Document);
                            document.StartUndoableAction();
                            CodeGenerator.InsertCodeEnd(document, codesection);
                            document.EndUndoableAction();
                            document.UpdateView();
                            LayoutManager.JumpTo(document.TotalNumberOfLines + 1, 0);
                        }
                    }
                }
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }
    }
}
