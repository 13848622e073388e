/*
 * Filters typed text in step parameter boxes so that only digits get through. It runs on preview
 * text input: CanExecute captures the composition arguments and finds the step table grid, and
 * Execute marks the event handled whenever the text fails the digit pattern, which keeps it from
 * reaching the control.
 */
using System.Text.RegularExpressions;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	internal class Parameter_PreviewTextInputCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.Input.TextCompositionEventArgs TextCompositionEventArgs { get; private set; }
		protected internal StepTableDataGrid DataGrid { get; private set; }

		public Parameter_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			/*
			\d 匹配任何十进制数字。等价于 [0-9]。
			+ 匹配前面的字符或子表达式的一个或多个实例。例如，“zo+”匹配“zo”以及“zoo”，但不匹配“z”。+ 等效于 {1,}。
			^ 匹配输入字符串的开头，除非在方括号表达式中使用，当该符号在方括号表达式中使用时，表示不接受该方括号表达式中的字符集合。要匹配 ^ 字符本身，请使用 \^。
			$ 匹配输入字符串的结尾。
			*/
			var regex = new Regex("^\\d+$");
			// The pattern needs one or more digits and nothing else: "7" and "42" pass, while "-"
			// and "4a" fail.
			if (!regex.IsMatch(TextCompositionEventArgs.Text)) {
				// Marking the event handled rejects the input, so a non-digit keystroke never
				// changes the box's text.
				TextCompositionEventArgs.Handled = true;
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				TextCompositionEventArgs = EventArgs as System.Windows.Input.TextCompositionEventArgs;
				if (TextCompositionEventArgs == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
				}
				if (DataGrid == null) {
					return false;
				}
				return Window != null;
			} catch {
				return false;
			}
		}

		protected override void CancelUiEdit() {
		}
	}
}
