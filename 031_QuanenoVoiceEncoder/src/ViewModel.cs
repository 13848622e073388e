/*
 * Holds all state behind the encoder window: the project, its voice sections, one option object
 * per encoder setting, the command menu, a media player and the UI culture. The constructor wires
 * these in a fixed order: commands, player, project and sections, then the rules table, then the
 * options that look up their rules in it, and only then language setup and restoring the last chip
 * series. A chip-series change on the project is routed through the ICBody rule, which rewrites
 * option lists held here. Dispose releases the player, the demo list and the sections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Quaneno.Audio.Gui;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Properties;
using Quaneno.VoiceEncoder.Rules;
using Quaneno.Windows;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;

namespace Quaneno.VoiceEncoder
{
	public class ViewModel : NotifyData, IDisposable
	{
		private CultureInfo _cultureInfos;

		private CulturesHelper _culturesHelper;

		private AbstractFunction _functions;

		private Sentence _sentenceSelectedItem;

		private bool isDisposed;

		public VoiceSectionViewModel VoiceSectionViewModel { get; }

		public ContextMenuItemDictionary Commands { get; private set; }

		public VoiceEncoderProject VoiceEncoderProject { get; private set; }

		public MediaPlayer Player { get; private set; }

		public GuiListOption<VoiceEncodingAlgorithm> Algorithm { get; }

		public GuiListOption<VoiceEncodingFactor> Factor { get; }

		public GuiListOption<VoiceEncodingFactor> NY6Factor { get; }

		public GuiListOption<VoiceEncodingFactor> NY7Factor { get; }

		public GuiListOption<VoiceEncodingFactor> NX1Factor { get; }

		public GuiListOption<VoiceEncodingBandwidth> Bandwidth { get; }

		public GuiListOption<NY4VoiceFrameSize> FrameSize { get; }

		public GuiOption<bool> NoiseFilter { get; }

		public GuiListOption<NoiseFilterEqOptimizerType> Optimizer { get; }

		public GuiListOption<ChModeTypes> QioSignal { get; }

		public GuiOption<bool> Mark { get; }

		public GuiOption<bool> Loop { get; }

		public CultureInfo CultureInfo
		{
			get
			{
				return _cultureInfos;
			}
			internal set
			{
				// The full language switch runs on the first assignment or when the LCID differs.
				// The property-changed notification is raised in every case.
				if ((_cultureInfos == null) || (_cultureInfos.LCID != value.LCID))
				{
					// Status texts are collected before the thread culture changes, so they are
					// the texts obtained under the previous culture. They are then handed to the
					// project's LanguageChange.
					Dictionary<StatusType, string> statusInfos = (from status in Enum.GetValues(typeof(StatusType)).OfType<StatusType>()
																  select status).ToDictionary(status => status, status => Core.Factory.OptionFactory.GetOptionText(status));
					_cultureInfos = value;
					Thread.CurrentThread.CurrentCulture = value;
					Thread.CurrentThread.CurrentUICulture = value;
					Registry.SetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\Voice_Encoder", "Language", value.Name);
					Commands.LanguageChange();
					VoiceEncoderProject.LanguageChange(statusInfos);
					VoiceSectionViewModel.CultureInfo = value;
					XmlDataProvider dataProvider = (XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"];
					// The first switch builds the helper from the three bundled UI language
					// resources. Later switches ask the existing helper to change culture with
					// null.
					if (_culturesHelper == null)
					{
						IDictionary<string, string> respDatas = new Dictionary<string, string>
						{
							{ "en-US", Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_en_US },
							{ "zh-CN", Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_zh_CN },
							{ "zh-TW", Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_zh_TW }
						};
						_culturesHelper = new CulturesHelper(respDatas, dataProvider);
					}
					else
					{
						_culturesHelper.ChangeCulture(null);
					}
				}
				OnPropertyChanged("CultureInfo");
			}
		}

		internal AbstractFunction Functions
		{
			get
			{
				return _functions;
			}
			set
			{
				// TotalRomSizeUnit is derived from Functions, so its change is announced here.
				// Assigning the same object raises nothing.
				if (_functions != value)
				{
					_functions = value;
					OnPropertyChanged("TotalRomSizeUnit");
				}
			}
		}

		public string TotalRomSizeUnit
		{
			get
			{
				if (Functions == null)
				{
					return string.Empty;
				}
				return Functions.TotalRomSizeUnit;
			}
		}

		public DemoPlayList Demo { get; private set; }

		internal GuiRulesTable RulesTable { get; set; }

		public Sentence SentenceSelectedItem
		{
			get
			{
				return _sentenceSelectedItem;
			}
			set
			{
				_sentenceSelectedItem = value;
				OnPropertyChanged("SentenceSelectedItem");
			}
		}

		public ViewModel(ChipSeries series = ChipSeries.Unknow)
		{
			Commands = new ContextMenuItemDictionary(this);
			try
			{
				// Creating the player can fail with a COM error. Player is then null, and the
				// calls on it here use ?.
				Player = new MediaPlayer();
			}
			catch (COMException)
			{
				Player = null;
			}
			// The project always starts on series NY4; the requested series is applied at the end by
			// ReloadLastSeries.
			VoiceEncoderProject = new VoiceEncoderProject(ChipSeries.NY4);
			VoiceSectionViewModel = new VoiceSectionViewModel(Tools.ToolId.VoiceEncoder, OptionFactory.GetChipFamily(VoiceEncoderProject.Info.Chip.Value), VoiceEncoderProject.VoiceSection, false);
			VoiceEncoderProject.Initialize();
			VoiceEncoderProject.AddSentence();
			SentenceSelectedItem = VoiceEncoderProject.Sentences[0];
			Functions = OptionFactory.GetFunction(VoiceEncoderProject.Info.Chip.Value);
			RulesTable = new GuiRulesTable(this);
			// The handler mirrors the series' family onto the voice-section project and runs the
			// ICBody rule with the new value as Value and the old value as ExValue. That rule
			// reaches Factor, Optimizer and QioSignal, which are assigned only below, so the
			// series is changed only after they exist, by ReloadLastSeries.
			VoiceEncoderProject.Info.Chip.ValueChanged += delegate(ChipSeries value, ChipSeries newValue)
			{
				VoiceSectionViewModel.Project.Info.Chip.Value = OptionFactory.GetChipFamily(VoiceEncoderProject.Info.Chip.Value);
				// The as-cast yields null when the table returns a NullRule, and the rule is then
				// skipped.
				AbstractGuiRule<ChipSeries> rule = RulesTable.GetOnValueChangeRule(ItemType.ICBody) as AbstractGuiRule<ChipSeries>;
				if (rule != null)
				{
					rule.Value = newValue;
					rule.ExValue = value;
					rule.Excuse();
				}
			};
			Factor = new GuiListOption<VoiceEncodingFactor>(VoiceEncodingFactor.NY4_FR1k2, enabled: true, ItemType.Factor, RulesTable, true);
			NY6Factor = new GuiListOption<VoiceEncodingFactor>(VoiceEncodingFactor.NY6_HR2k0, enabled: true, ItemType.NY6Factor, RulesTable, true);
			NY7Factor = new GuiListOption<VoiceEncodingFactor>(VoiceEncodingFactor.VALRATRA_AMR4k75, enabled: true, ItemType.NY7Factor, RulesTable, true);
			NX1Factor = new GuiListOption<VoiceEncodingFactor>(VoiceEncodingFactor.NX1_2k0, enabled: false, ItemType.NX1Factor, RulesTable, true);
			Bandwidth = new GuiListOption<VoiceEncodingBandwidth>(VoiceEncodingBandwidth.Bandwidth_4kHz, enabled: false, ItemType.Bandwidth, RulesTable, true);
			FrameSize = new GuiListOption<NY4VoiceFrameSize>(NY4VoiceFrameSize.FrameSize_288, enabled: true, ItemType.FrameSize, RulesTable, true);
			NoiseFilter = new GuiListOption<bool>(value: true, enabled: true, ItemType.NoiseFilter, RulesTable, true);
			Mark = new GuiListOption<bool>(value: false, enabled: true, ItemType.Mark, RulesTable, true);
			Optimizer = new GuiListOption<NoiseFilterEqOptimizerType>(NoiseFilterEqOptimizerType.CEIGEN_4000_ED, enabled: true, ItemType.Optimizer, RulesTable, true);
			Algorithm = new GuiListOption<VoiceEncodingAlgorithm>(VoiceEncodingAlgorithm.NY4_EOP, enabled: true, ItemType.Algorithm, RulesTable, true);
			QioSignal = new GuiListOption<ChModeTypes>(ChModeTypes.ChMode0, enabled: true, ItemType.QioSignal, RulesTable, true);
			Loop = new GuiListOption<bool>(value: false, enabled: true, ItemType.Loop, RulesTable, true);
			Algorithm.OnValueChanged();
			Demo = new DemoPlayList();
			// Because _cultureInfos is still null, this first assignment always runs the full
			// language setup. That setup needs Commands, the project and VoiceSectionViewModel
			// already built.
			CultureInfo = Thread.CurrentThread.CurrentCulture;
			// Restores the series last, from the Factor option and the requested series, so the
			// chip-change handler above finds every option in place.
			GuiFactory.ReloadLastSeries(VoiceEncoderProject, Factor, series);
		}

		~ViewModel()
		{
			// The finalizer only marks the object disposed; managed cleanup happens only through
			// the public Dispose.
			Dispose(Diposing: false);
		}

		protected void Dispose(bool Diposing)
		{
			// Cleanup runs once and only for an explicit Dispose. isDisposed is set either way, so
			// a later Dispose call does nothing.
			if (!isDisposed && Diposing)
			{
				Demo.Delete();
				Player?.Stop();
				Commands = null;
				Demo = null;
				Player = null;
				VoiceEncoderProject = null;
				Functions = null;
				VoiceSectionViewModel?.Dispose();
			}
			isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(Diposing: true);
			// The finalizer is suppressed because cleanup has already run.
			GC.SuppressFinalize(this);
		}
	}
}
