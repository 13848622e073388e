/*
 * Keystroke filters for text fields. Each command runs on a PreviewTextInput event and marks the
 * event handled when the typed text contains a character its pattern matches, so the text never
 * reaches the field. The abstract base checks the event arguments and does the matching; each
 * subclass only picks a pattern from Settings and the element that must be present. Alignment and
 * padding filters come in pairs for the voice, MIDI, action, user-defined, voice-recognition and
 * LED strip grids, and two more filters serve the fields of UserDefinedFileGenerateForm.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	/// <summary>
	/// Filters preview text input: the typed text is rejected when the pattern, which matches any
	/// character the field does not allow, finds one in it.
	/// </summary>
	internal abstract class Abstract_PreviewTextInputCommand : Abstract_EventArg_WindowCommand {
		/// <summary>
		/// Set by CanExecute from the event arguments and read by Execute, so Execute needs a
		/// CanExecute that succeeded first.
		/// </summary>
		protected internal TextCompositionEventArgs TextCompositionEventArgs { get; private set; }

		protected Abstract_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		/// <summary>
		/// The pattern of the characters the field does not allow.
		/// </summary>
		protected abstract string Pattern { get; }

		/// <summary>
		/// The element the field belongs to must be in the window.
		/// </summary>
		protected abstract bool HasElement();

		protected override void Execute() {
			// IsMatch searches the whole text, so one disallowed character in a multi-character
			// input rejects all of it; a new Regex is built from the pattern on every call.
			if (new Regex(Pattern).IsMatch(TextCompositionEventArgs.Text)) {
				// Marking the routed event handled stops it, so the control never inserts the
				// text.
				TextCompositionEventArgs.Handled = true;
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				// The as-cast gives null for any other kind of event arguments, and that disables
				// the command.
				TextCompositionEventArgs = EventArgs as TextCompositionEventArgs;
				return TextCompositionEventArgs != null && HasElement();
			} catch {
				// Any exception, for example from HasElement, disables the filter instead of
				// reaching the caller.
				return false;
			}
		}

		/// <summary>
		/// Overridden with an empty body, so running this filter cancels no edit and the field
		/// being typed into stays in edit.
		/// </summary>
		protected override void CancelUiEdit() {
		}
	}

	/// <summary>
	/// Alignment filter for the voice grid; it is active only while the window contains a
	/// VoiceDataGrid.
	/// </summary>
	internal class VoiceSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public VoiceSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window) != null;
	}

	/// <summary>
	/// The padding counterpart uses the padding pattern on the same grid; each of the remaining
	/// grid pairs follows this layout with its own grid type.
	/// </summary>
	internal class VoiceSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public VoiceSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window) != null;
	}

	internal class MidiSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public MidiSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<MidiDataGrid>(Window) != null;
	}

	internal class MidiSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public MidiSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<MidiDataGrid>(Window) != null;
	}

	internal class ActionSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public ActionSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(Window) != null;
	}

	internal class ActionSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public ActionSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(Window) != null;
	}

	internal class UserDefinedSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public UserDefinedSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<UserDefinedDataGrid>(Window) != null;
	}

	internal class UserDefinedSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public UserDefinedSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<UserDefinedDataGrid>(Window) != null;
	}

	internal class CyberonVoiceRecognitionSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public CyberonVoiceRecognitionSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window) != null;
	}

	internal class CyberonVoiceRecognitionSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public CyberonVoiceRecognitionSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window) != null;
	}

	internal class LEDStripSection_Alignment_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public LEDStripSection_Alignment_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.ALIGNMENT_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<LEDStripDataGrid>(Window) != null;
	}

	internal class LEDStripSection_Padding_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public LEDStripSection_Padding_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.PADDING_REGEX;

		protected override bool HasElement() => DependencyFactory.GetFirstChildOfTypes<LEDStripDataGrid>(Window) != null;
	}

	/// <summary>
	/// Unlike the grid filters, these two depend on the window's type rather than on a child
	/// element it contains.
	/// </summary>
	internal class UserDefinedFileNewLength_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public UserDefinedFileNewLength_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.NEW_USER_DEFINED_FILE_LENGTH_REGEX;

		protected override bool HasElement() => Window is UserDefinedFileGenerateForm;
	}

	internal class UserDefinedFileNewDefaultValue_PreviewTextInputCommand : Abstract_PreviewTextInputCommand {
		public UserDefinedFileNewDefaultValue_PreviewTextInputCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override string Pattern => Settings.NEW_USER_DEFINED_FILE_DEFAULT_VALUE_REGEX;

		protected override bool HasElement() => Window is UserDefinedFileGenerateForm;
	}
}
