/*
 * Holds the state behind the encoder's main window: the project being edited, the menu commands,
 * the per-chip encoding options, the per-section alignment and padding choices, the undo history
 * and a media player. The constructor builds these in dependency order. The project is created
 * first, because later objects read Project.Info.Chip.Value, and RulesTable is created before the
 * options that take it. Setting CultureInfo near the end pushes the thread culture through the
 * commands, columns, project and generator view model. Two change handlers keep state in sync: one
 * reacts to the chip body, the other to tone file selection. Dispose stops playback, calls
 * ProjectStatus.DeleTempProject and drops references.
 */
using Quaneno.Core;
using Quaneno.Action;
using Quaneno.Bin;
using Quaneno.MIDIConverter;
using Quaneno.SpiEncoder.Collection;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Properties;
using Quaneno.SpiEncoder.Rules;
using Quaneno.Tools;
using Quaneno.Undo;
using Quaneno.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Wpf = System.Windows;
using WinForms = System.Windows.Forms;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder.Gui
{
	/// <summary>
	/// Property changes reach the window's bindings through NotifyData's OnPropertyChanged. Dispose
	/// must be called explicitly for cleanup, because the finalizer path releases nothing.
	/// </summary>
	public class ViewModel : NotifyData, IDisposable
	{
		#region Member

		public Process process;
		/// <summary>
		/// Guards Dispose so that the cleanup branch runs at most once.
		/// </summary>
		private bool isDisposed;

		#endregion

		#region Dependence Member

		private bool _allowDrop;
		private long _totalRomSize;
		private string _checksum;
		private System.Globalization.CultureInfo _cultureInfos;
		private Quaneno.Globalization.CulturesHelper _culturesHelper;
		private bool _userEngineering;

		#endregion

		#region Property

		public MediaPlayer Player { get; private set; }
		public HistoryFile HistoryFile { get; private set; }
		public ContextMenuItemDictionary Commands { get; private set; }
		public SpiEncoderProject Project { get; private set; }
		public StepTableViewModel StepTableViewModel { get; }
		public GuiListOption<Quaneno.Core.VoiceEncodingFactor> FactorNY6 { get; }
		public GuiListOption<Quaneno.Core.VoiceEncodingFactor> FactorVALRATRA { get; private set; }
		public GuiListOption<Quaneno.Core.VoiceEncodingFactor> FactorNX1 { get; private set; }
		public GuiListOption<Quaneno.Core.VoiceEncodingFactor> Factor { get; private set; }
		public GuiListOption<Quaneno.Core.VoiceEncodingAlgorithm> Algorithm { get; private set; }
		public GuiListOption<Quaneno.Core.VoiceEncodingBandwidth> Bandwidth { get; }
		public GuiListOption<BitRateTypes> BitRate { get; }
		public GuiRuleOption<bool> Loop { get; }
		public GuiRuleOption<ChModeTypes> QIONumber { get; private set; }
		public GuiRuleOption<bool> NoiseFilter { get; private set; }
		public GuiListOption<Quaneno.Core.NoiseFilterEqOptimizerType> Optimizer { get; private set; }
		public BaseQuickChoice VoiceSectionQuickChoice { get; private set; }
		public BaseQuickChoice ActionSectionQuickChoice { get; private set; }
		public BaseQuickChoice MidiSectionQuickChoice { get; private set; }
		public BaseQuickChoice LEDStripSectionQuickChoice { get; private set; }
		public BaseQuickChoice CyberonVoiceRecognitionSectionQuickChoice { get; private set; }
		public BaseQuickChoice UserDefinedSectionQuickChoice { get; private set; }
		public GuiRuleOption<bool> Mark { get; private set; }
		public GuiListOption<Quaneno.Core.ActionEncodingLEDStripFormat> Format { get; private set; }
		public GuiListOption<Quaneno.Core.ActionEncodingColorOrder> FileColorOrder { get; private set; }
		public UserDefinedFileGenerateViewModel UserDefinedFileGenerateViewModel { get; private set; }
		public ActionChangeViewModel ActionChangeViewModel { get; }
		internal RecordViewModel<UndoCyberonVoiceRecognitionSection, ComboBox> CyberonVoiceRecognitionViewModel { get; private set; }
		internal RecordViewModel<UndoLEDStripSection, ComboBox> LEDStripViewModel { get; private set; }
		public LEDStripSettingsViewModel LEDStripSettingsViewModel { get; private set; }

		/// <summary>
		/// The setter shows or collapses the two download menu items to match the flag. It skips
		/// any item that Commands does not contain.
		/// </summary>
		public bool UserEngineering
		{
			get
			{
				return _userEngineering;
			}
			internal set
			{
				_userEngineering = value;
				MenuItemType[] types = new MenuItemType[2] { MenuItemType.SPIDataDownload, MenuItemType.SaveProgramDownload };
				foreach (var type in types)
				{
					if (Commands.ContainsKey(type))
					{
						Commands[type].Visibility = value ? Visibility.Visible : Visibility.Collapsed;
					}
				}
				OnPropertyChanged("UserEngineering");
				// Makes WPF re-evaluate CanExecute on bound commands, since visibility and
				// availability of the download commands have just changed.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public SectionColumnDictionary SentenceColumn { get; }


		internal GuiRulesTable RulesTable
		{
			get;
			set;
		}
		internal bool OnlySave
		{
			get;
			set;
		}
		internal bool ConfirmDataGridCell { get; set; }

		internal bool ConfirmDataGridTextBoxCell { get; set; }
		/// <summary>
		/// Created by the field initializer, so it already exists when the constructor body calls
		/// Clear.
		/// </summary>
		public UndoManager UndoManager = new UndoManager(100);
		public ProjectStatus ProjectStatus { get; }
		/// <summary>
		/// The view pushes its selected rows in through the public setters, while only code in this
		/// assembly can read them back.
		/// </summary>
		public IList VoiceSectionSelectedItems { internal get; set; }
		public IList MidiSectionSelectedItems { internal get; set; }
		public IList ActionSectionSelectedItems { internal get; set; }
		public IList UserDefinedSectionSelectedItems { internal get; set; }
		public IList CyberonVoiceRecognitionSectionSelectedItems { internal get; set; }
		public IList LEDStripSectionSelectedItems { internal get; set; }
		#endregion
		internal IVoiceSection_AddCommand GetVoiceSection_AddCommand
		{
			get
			{
				// The cast uses as, so this yields null if the command stored under
				// VoiceSection_Add does not implement IVoiceSection_AddCommand.
				return Commands[MenuItemType.VoiceSection_Add].Command as IVoiceSection_AddCommand;
			}

		}

		public long TotalRomSize
		{
			get { return _totalRomSize; }
			set
			{
				_totalRomSize = value;
				OnPropertyChanged("TotalRomSize");
			}
		}

		public bool AllowDrop
		{
			get { return _allowDrop; }
			set
			{
				_allowDrop = value;
				OnPropertyChanged("AllowDrop");
			}
		}

		public string Checksum
		{
			get { return _checksum; }
			set
			{
				_checksum = value;
				OnPropertyChanged("Checksum");
			}
		}

		public System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				return _cultureInfos;
			}
			internal set
			{
				// Work is done only when the culture really changes, compared by LCID; the first
				// assignment, while the field is still null, always goes through. Because
				// value.LCID is read, value must not be null.
				if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
				{
					_cultureInfos = value;
					Thread.CurrentThread.CurrentCulture = value;
					Thread.CurrentThread.CurrentUICulture = value;
					// Stores the culture name, for example "zh-TW", under HKEY_LOCAL_MACHINE, next
					// to the application's other settings.
					Registry.SetValue(RegistryLocation.LocalMachine, @"Software\Quaneno\SPI_Encoder", "Language", value.Name);
					XmlDataProvider xml = (XmlDataProvider)Wpf.Application.Current.Resources["XmlLanguageDataProvider"];
					// The helper is created once with the three language resources and the XML
					// data provider; later changes reuse it through ChangeCulture.
					if (_culturesHelper == null)
					{
						_culturesHelper = new Globalization.CulturesHelper(
							new Dictionary<string, string>()
							{
							   {"en-US",Properties.Resources.Quaneno_SpiEncoder_Ui_Language_en_US},
							   {"zh-CN",Properties.Resources.Quaneno_SpiEncoder_Ui_Language_zh_CN},
							   {"zh-TW",Properties.Resources.Quaneno_SpiEncoder_Ui_Language_zh_TW}
							},
							xml);
					}
					else
					{
						_culturesHelper.ChangeCulture(null);
					}
					// These calls need Commands, SentenceColumn, Project and
					// UserDefinedFileGenerateViewModel to exist, which is why the constructor sets
					// CultureInfo only after building all four.
					Commands.LanguageChange();
					SentenceColumn.ChangeSectionColumn(Project.Info.Chip.Value);
					Project.LanguageChange();
					UserDefinedFileGenerateViewModel.LanguageChange();
				}
				// Raised even when the LCID was unchanged and nothing else was done.
				OnPropertyChanged("CultureInfo");
			}
		}
		public ViewModel()
		{
			_allowDrop = false;
			_totalRomSize = 0;
			_checksum = string.Empty;
			UndoManager.Clear();
			ProjectStatus = new ProjectStatus(this);
			Commands = new ContextMenuItemDictionary(this);
			// If MediaPlayer cannot be created, the COMException leaves Player null. Any code
			// using it must allow for that, as Dispose does with ?.
			try
			{
				Player = new MediaPlayer();
			}
			catch (COMException)
			{
				Player = null;
			}
			StepTableViewModel = new StepTableViewModel();
			// The project starts on the NX1 chip series. Every chip-dependent object below reads
			// its chip from Project.Info.Chip.Value.
			Project = new SpiEncoderProject(ChipSeries.NX1, true, new Command.ActionChangeAction(this));
			SentenceColumn = new SectionColumnDictionary(Project.Info.Chip.Value);
			HistoryFile = new HistoryFile(this);
			// Add and Insert commands for voice sections are picked per chip by CommandFactory and
			// stored on the existing menu entries.
			Commands[MenuItemType.VoiceSection_Add].Command = CommandFactory.GetVoiceSection_AddCommand(Project.Info.Chip.Value, this);
			Commands[MenuItemType.VoiceSection_Insert].Command = CommandFactory.GetVoiceSection_InsertCommand(Project.Info.Chip.Value, this);
			RulesTable = new GuiRulesTable(this);
			// Each option gets its default value, the chip, the ItemType key it is looked up by
			// and the shared RulesTable. RulesTable must therefore be assigned before this line.
			FactorNY6 = new GuiListOption<Quaneno.Core.VoiceEncodingFactor>(Quaneno.Core.VoiceEncodingFactor.Y6C0, true, Project.Info.Chip.Value, ItemType.FactorNY6, RulesTable, true);
			FactorVALRATRA = new GuiListOption<Quaneno.Core.VoiceEncodingFactor>(Quaneno.Core.VoiceEncodingFactor.Y7C0, true, Project.Info.Chip.Value, ItemType.FactorVALRATRA, RulesTable, true);
			FactorNX1 = new GuiListOption<Quaneno.Core.VoiceEncodingFactor>(Quaneno.Core.VoiceEncodingFactor.X1C0, true, Project.Info.Chip.Value, ItemType.FactorNX1, RulesTable, true);
			Factor = new GuiListOption<Quaneno.Core.VoiceEncodingFactor>(Quaneno.Core.VoiceEncodingFactor.C0, true, Project.Info.Chip.Value, ItemType.Factor, RulesTable, true);
			Algorithm = new GuiListOption<Quaneno.Core.VoiceEncodingAlgorithm>(Quaneno.Core.VoiceEncodingAlgorithm.NY, true, Project.Info.Chip.Value, ItemType.Algorithm, RulesTable, true);
			Bandwidth = new GuiListOption<Quaneno.Core.VoiceEncodingBandwidth>(Quaneno.Core.VoiceEncodingBandwidth.Y9187, true, Project.Info.Chip.Value, ItemType.Bandwidth, RulesTable, true);
			BitRate = new GuiListOption<BitRateTypes>(BitRateTypes.K7200, true, Project.Info.Chip.Value, ItemType.BitRate, RulesTable, true);
			Loop = new GuiListOption<bool>(false, true, Project.Info.Chip.Value, ItemType.PlayLoop, RulesTable, true);
			QIONumber = new GuiListOption<ChModeTypes>(ChModeTypes.Auto, true, Project.Info.Chip.Value, ItemType.QIONumber, RulesTable, true);
			NoiseFilter = new GuiListOption<bool>(true, true, Project.Info.Chip.Value, ItemType.NoiseFilter, RulesTable, true);
			Optimizer = new GuiListOption<Quaneno.Core.NoiseFilterEqOptimizerType>(Quaneno.Core.NoiseFilterEqOptimizerType.Standard, true, Project.Info.Chip.Value, ItemType.Optimizer, RulesTable, true);
			// Every section starts with AlignmentTypes.Zero except the Cyberon voice recognition
			// section, which starts with AlignmentTypes.Four.
			VoiceSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Zero, ItemType.VoiceSectionAlignment, ItemType.VoiceSectionPadding, RulesTable);
			ActionSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Zero, ItemType.ActionSectionAlignment, ItemType.ActionSectionPadding, RulesTable);
			MidiSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Zero, ItemType.MidiSectionAlignment, ItemType.MidiSectionPadding, RulesTable);
			LEDStripSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Zero, ItemType.LEDStripSectionAlignment, ItemType.LEDStripSectionPadding, RulesTable);
			CyberonVoiceRecognitionSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Four, ItemType.CyberonVoiceRecognitionSectionAlignment, ItemType.CyberonVoiceRecognitionSectionPadding, RulesTable);
			UserDefinedSectionQuickChoice = new BaseQuickChoice(Project, AlignmentTypes.Zero, ItemType.UserDefinedSectionAlignment, ItemType.UserDefinedSectionPadding, RulesTable);

			Mark = new GuiListOption<bool>(false, true, Project.Info.Chip.Value, ItemType.Mark, RulesTable, true);
			Format = new GuiListOption<Quaneno.Core.ActionEncodingLEDStripFormat>(Quaneno.Core.ActionEncodingLEDStripFormat.LED, true, Project.Info.Chip.Value, ItemType.Format, RulesTable, true);
			FileColorOrder = new GuiListOption<Quaneno.Core.ActionEncodingColorOrder>(Quaneno.Core.ActionEncodingColorOrder.GRB, true, Project.Info.Chip.Value, ItemType.FileColorOrder, RulesTable, true);
			UserDefinedFileGenerateViewModel = new UserDefinedFileGenerateViewModel(Project.Info.Chip.Value, RulesTable);
			this.ActionChangeViewModel = new ActionChangeViewModel(this);
			CyberonVoiceRecognitionViewModel = new RecordViewModel<UndoCyberonVoiceRecognitionSection, ComboBox>();
			LEDStripViewModel = new RecordViewModel<UndoLEDStripSection, ComboBox>();

			LEDStripSettingsViewModel = new LEDStripSettingsViewModel(this);
			// Assigning the property, not the field, runs the full culture switch with the current
			// thread culture, including the registry write and the language refresh.
			CultureInfo = Thread.CurrentThread.CurrentCulture;

			// The handler receives the old and new values. The RomSizeCalculation menu item is
			// visible only while the new chip body is Hk40.
			Project.Info.ICBody.ValueChanged += (value, newValue) =>
			{
				Commands[MenuItemType.RomSizeCalculation].Visibility = newValue == Quaneno.Core.ChipSeries.Hk40 ? Visibility.Visible : Visibility.Collapsed;
			};

			Project.ToneFile.ValueChanged += (value, newValue) =>
			{
				// The old path, its virtual flag, each MIDI section's OriginalIndex and each step
				// paired with its section label are captured first. The rollback branches below
				// need them to restore the previous state. A step without a section gets an empty
				// label.
				var _oldToneFilePath = value;
				var _oldToneFilePathIsVirtualPath = Project.ToneFile.IsVirtualPath;

				var tempIndexs = Project.MidiSection.Items.Select(section => section.OriginalIndex).ToList();
				var _step = Project.Sentences.Items.Select(step => new Tuple<string, Step>(step.Section.Value == null ? string.Empty : step.Section.Value.Label, step)).ToList();
				// When a different real file is selected, not the Browse entry, the MIDI
				// quick-choice alignment and padding are applied to each MIDI section. Each value
				// is set only where the section's maximum allows it. For example, if GetAlignment
				// returns 4 and a section's MaxAlignment is 2, that section keeps its current
				// alignment.
				if (newValue != Project.ToneFile.Browse && value != newValue)
				{
					var align = OptionFactory.GetAlignment(MidiSectionQuickChoice.Alignment.Value);
					var padding = OptionFactory.GetPadding(MidiSectionQuickChoice.Padding.Value);
					foreach (var item in Project.MidiSection.Items)
					{
						if (item.MaxAlignment.Value >= align)
						{
							item.Alignment.Value = align;
						}
						if (item.MaxPadding.Value >= padding)
						{
							item.Padding.Value = padding;
						}
					}
				}

				// Choosing the Browse entry opens the MIDI database file dialog instead of
				// selecting a file.
				if (newValue == Project.ToneFile.Browse)
				{
					var openFileDialog = Settings.QMidiDatabaseFileDialog;
					// With no previous file, the dialog starts in ProjectStatus's default
					// directory. Otherwise it starts in the old file's folder, if that folder
					// still exists.
					if (string.IsNullOrEmpty(value))
					{
						ProjectStatus.InitializationDirectory(openFileDialog);
					}
					else
					{
						var directory = Path.GetDirectoryName(value);
						if (Directory.Exists(directory))
						{
							openFileDialog.InitialDirectory = directory;
						}
					}
					// On OK, adding the MIDI sections goes through the undo stack as a
					// MidiSection_AddAction holding the new file and the old path. The
					// quick-choice alignment and padding are then applied, with a wait cursor
					// shown meanwhile.
					if (openFileDialog.Invoke(Settings.GetWpf32Window) == WinForms.DialogResult.OK)
					{
						Mouse.OverrideCursor = Cursors.Wait;
						try
						{
							UndoManager.Push(new MidiSection_AddAction(this, openFileDialog.InvokeDialog.FileName, _oldToneFilePath));
							var align = OptionFactory.GetAlignment(MidiSectionQuickChoice.Alignment.Value);
							var padding = OptionFactory.GetPadding(MidiSectionQuickChoice.Padding.Value);
							foreach (var item in Project.MidiSection.Items)
							{
								if (item.MaxAlignment.Value >= align)
								{
									item.Alignment.Value = align;
								}
								if (item.MaxPadding.Value >= padding)
								{
									item.Padding.Value = padding;
								}
							}
						}
						catch (Exception exception)
						{
							// Rollback after a failed load: the new file is dropped from the list,
							// and an empty entry is restored if the old path was empty. The old
							// virtual flag and value are put back and the list is re-sorted.
							if (Project.ToneFile.List.ContainsKey(openFileDialog.InvokeDialog.FileName))
							{
								Project.ToneFile.List.Remove(openFileDialog.InvokeDialog.FileName);
							}
							if (_oldToneFilePath == string.Empty && !Project.ToneFile.List.ContainsKey(_oldToneFilePath))
							{
								Project.ToneFile.List.Add(_oldToneFilePath, new BaseOption<Quaneno.SpiEncoder.Core.ToneFileInfo>(new ToneFileInfo(_oldToneFilePath), true));
							}
							Project.ToneFile.IsVirtualPath = _oldToneFilePathIsVirtualPath;
							Project.ToneFile.Value = _oldToneFilePath;
							Project.ToneFile.Sort();
							// Steps are re-linked to their sections only if ReplaceMidiSections
							// reports success.
							if (ProjectFactory.ReplaceMidiSections(Project, tempIndexs))
							{
								ProjectFactory.ReplaceSteps(Project, _step);
							}
							MessageBoxFactory.ErrorMessageBoxShow(exception.Message, MessageBoxButton.OK);
						}
						// Reached after both success and failure, so the wait cursor is always
						// cleared once the dialog returned OK.
						Mouse.OverrideCursor = null;
					}
					else
					{
						// On cancel, Browse must not stay selected, so the previous file is
						// selected again.
						string message = string.Empty;
						// A real, non-virtual old file that no longer exists on disk is removed
						// from the list. An E0002 message naming it is prepared, and the selection
						// falls back to the empty entry, which is added if missing.
						if (_oldToneFilePathIsVirtualPath == false && !string.IsNullOrEmpty(_oldToneFilePath) && !File.Exists(_oldToneFilePath))
						{
							if (Project.ToneFile.List.ContainsKey(_oldToneFilePath))
							{
								Project.ToneFile.List.Remove(_oldToneFilePath);
							}
							message = MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(_oldToneFilePath));
							_oldToneFilePath = string.Empty;
							if (!Project.ToneFile.List.ContainsKey(_oldToneFilePath))
							{
								Project.ToneFile.List.Add(_oldToneFilePath, new BaseOption<Quaneno.SpiEncoder.Core.ToneFileInfo>(new ToneFileInfo(_oldToneFilePath), true));
							}
						}
						// Sorting happens before the value is restored, so the selection is set on
						// the final list order.
						Project.ToneFile.Sort();
						Project.ToneFile.Value = _oldToneFilePath;
						// MIDI sections are rebuilt from the saved original indexes, and steps are
						// re-linked only if that succeeds.
						if (ProjectFactory.ReplaceMidiSections(Project, tempIndexs))
						{
							ProjectFactory.ReplaceSteps(Project, _step);
						}
						// The missing-file error is shown only after the project state has been
						// restored.
						if (!string.IsNullOrEmpty(message))
						{
							MessageBoxFactory.ErrorMessageBoxShow(message, MessageBoxButton.OK);
						}
					}
				}
			};
			// Commands are re-queried once construction is complete, so their enabled states
			// reflect the freshly built objects.
			CommandManager.InvalidateRequerySuggested();
		}

		#region IDisposable

		/// <summary>
		/// The finalizer only marks the object disposed; managed references are left to the garbage
		/// collector.
		/// </summary>
		~ViewModel()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// After explicit disposal the finalizer has nothing left to do, so it is skipped.
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool diposing)
		{
			if (!isDisposed)
			{
				// The player may be null if its creation failed, hence ?.; the six quick choices
				// are disposed before their references are cleared. Checksum and AllowDrop are
				// reset through their properties, so bindings receive change notifications.
				if (diposing)
				{
					Player?.Stop();
					ProjectStatus.DeleTempProject();
					Algorithm = null;
					Factor = null;
					FactorVALRATRA = null;
					FactorNX1 = null;
					NoiseFilter = null;
					Optimizer = null;
					VoiceSectionQuickChoice.Dispose();
					ActionSectionQuickChoice.Dispose();
					MidiSectionQuickChoice.Dispose();
					LEDStripSectionQuickChoice.Dispose();
					CyberonVoiceRecognitionSectionQuickChoice.Dispose();
					UserDefinedSectionQuickChoice.Dispose();
					VoiceSectionQuickChoice = null;
					ActionSectionQuickChoice = null;
					MidiSectionQuickChoice = null;
					LEDStripSectionQuickChoice = null;
					CyberonVoiceRecognitionSectionQuickChoice = null;
					UserDefinedSectionQuickChoice = null;
					Mark = null;
					Format = null;
					FileColorOrder = null;
					QIONumber = null;
					Project = null;
					Commands = null;
					Checksum = string.Empty;
					AllowDrop = false;
					HistoryFile = null;
					Player = null;
					UserDefinedFileGenerateViewModel = null;
					CyberonVoiceRecognitionViewModel = null;
					LEDStripSettingsViewModel = null;
				}
			}
			// Set whether or not the disposing branch ran, so a later Dispose(true) after
			// Dispose(false) does nothing.
			isDisposed = true;
		}

		#endregion
	}
}
