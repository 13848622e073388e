/*
 * Holds the core state behind the project GUI: a recent-project list per chip series kept in the
 * registry, project open/close status that switches menu commands, and localized option and column
 * tables. HistoryFile reads up to five project paths per enabled series from registry values under
 * the current user, builds menu items that open them, and writes the list back after each change.
 * ProjectStatus reads HistoryProject through the view model to enable Reopen. The dictionary
 * classes build their entries from enum values at construction and later only rename them in
 * LanguageChange when the thread culture changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using Quaneno.QTone.Command;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.QTone.Core
{
	public class HistoryFile : NotifyData
	{
		/// <summary>
		/// Cap on paths kept per series: ReadChipSeries reads slots 0 to 4 and Writer writes at
		/// most five.
		/// </summary>
		private const int _projectMaxCount = 5;
		/// <summary>
		/// Series whose list HistoryProject exposes; taken from the project's chip at construction.
		/// </summary>
		private ChipSeries _series;
		private readonly ViewModel _viewModel;
		/// <summary>
		/// One collection per chip series passing GetVisualStudioEnable; Read replaces the whole
		/// dictionary rather than the collections inside it.
		/// </summary>
		private ObservableDictionary<ChipSeries, ObservableCollection<ContextMenuItem>> _menuItems;
		public DateTime LastWriteTime { get; set; }
		/// <summary>
		/// Order matters: Initialization fills _menuItems with empty lists first, then _viewModel
		/// must be set before Read because ReadChipSeries passes it to each OpenProjectCommand; the
		/// final Writer writes the loaded list back.
		/// </summary>
		public HistoryFile(ViewModel viewModel)
		{
			Initialization();
			_viewModel = viewModel;
			_series = _viewModel.QToneProject.Chip.ICSeries;
			Read();
			Writer();
		}

		/// <summary>
		/// Calls Writer whenever LastWriteTime differs from the current time, then returns the
		/// current time; both branches return DateTime.Now.
		/// </summary>
		public DateTime GetThisDateTime
		{
			get
			{
				if (!LastWriteTime.Equals(DateTime.Now))
				{
					Writer();
					return DateTime.Now;
				}
				return DateTime.Now;
			}
		}

		/// <summary>
		/// Resets _series to its default value and _menuItems to empty lists for each enabled
		/// series.
		/// </summary>
		private void Initialization()
		{
			_series = default(ChipSeries);
			_menuItems = _menuItems = ReloadMenuItems;
		}

		/// <summary>
		/// Rebuilds _menuItems from the registry and stamps LastWriteTime; returns false if any
		/// step throws, leaving empty lists instead. It raises no change notification, so callers
		/// bound to HistoryProject must notify, as ReLoad and AddHistoryFile do.
		/// </summary>
		public bool Read()
		{
			try
			{
				_menuItems = new ObservableDictionary<ChipSeries, ObservableCollection<ContextMenuItem>>();
				foreach (var chipSeries in ChipSeriesWords.GetChipSeries.Where(ChipSeriesWords.GetVisualStudioEnable))
					_menuItems.Add(chipSeries, ReadChipSeries(chipSeries));

				LastWriteTime = LastWriteTime = DateTime.Now;
				return true;
			}
			catch
			{
				_menuItems = ReloadMenuItems;
				LastWriteTime = LastWriteTime = DateTime.Now;
				return false;
			}


		}

		/// <summary>
		/// Public refresh: re-reads, announces HistoryProject and re-evaluates Reopen's enabled
		/// state; the catch path does the same with empty lists.
		/// </summary>
		public bool ReLoad()
		{
			try
			{
				Read();
				OnPropertyChanged("HistoryProject");
				_viewModel.ProjectStatus.LoadStatus();
				return true;
			}
			catch
			{
				_menuItems = ReloadMenuItems;
				OnPropertyChanged("HistoryProject");
				_viewModel.ProjectStatus.LoadStatus();
				return false;
			}
		}

		/// <summary>
		/// Builds a fresh dictionary with an empty collection for each enabled series; each get
		/// returns new instances.
		/// </summary>
		private ObservableDictionary<ChipSeries, ObservableCollection<ContextMenuItem>> ReloadMenuItems
		{
			get
			{
				var menuItems = new ObservableDictionary<ChipSeries, ObservableCollection<ContextMenuItem>>();
				foreach (var chipSeries in ChipSeriesWords.GetChipSeries)
				{
					if (ChipSeriesWords.GetVisualStudioEnable(chipSeries))
						menuItems.Add(chipSeries, new ObservableCollection<ContextMenuItem>());
				}
				return menuItems;
			}
		}

		/// <summary>
		/// When _menuItems is null it calls Read first; if that read fails, a fresh empty
		/// collection for _series comes back, otherwise the stored one for _series.
		/// </summary>
		public ObservableCollection<ContextMenuItem> HistoryProject
		{
			get { return (_menuItems == null) && (!Read()) ? ReloadMenuItems[_series] : ((_menuItems == null) ? ReloadMenuItems[_series] : _menuItems[_series]); }
		}

		/// <summary>
		/// Re-reads the registry, moves Path to the front after removing earlier copies, then saves
		/// and returns Writer's result. Example: with [A, B, C], adding B gives [B, A, C]; with
		/// five entries, adding a new path gives six in memory but Writer stores only the first
		/// five.
		/// </summary>
		public bool AddHistoryFile(string Path)
		{
			Read();
			if (HistoryProject == null)
				return false;
			// Walks backward so RemoveAt does not shift entries not yet checked.
			for (var i = HistoryProject.Count - 1; i >= 0; i--)
			{
				if (HistoryProject[i].Title == Path)
					HistoryProject.RemoveAt(i);
			}
			HistoryProject.Insert(0, new ContextMenuItem { Title = Path, Command = new OpenProjectCommand(Path, _viewModel) });

			OnPropertyChanged("HistoryProject");
			_viewModel.ProjectStatus.LoadStatus();

			return Writer();
		}

		/// <summary>
		/// Stores each series' first five titles under Software\Quaneno\Q-Tone, naming values from
		/// the series description with "NY" removed and lowercased, plus ".mcu" and the slot; a
		/// description "NYab" gives "ab.mcu0" to "ab.mcu4". On an exception it returns false and
		/// LastWriteTime is not updated.
		/// </summary>
		private bool Writer()
		{
			try
			{
				foreach (var m in _menuItems)
				{
					for (var i = 0; i < m.Value.Count && i < _projectMaxCount; i++)
						Registry.SetValue(RegistryLocation.CurrentUser, string.Format(@"Software\Quaneno\Q-Tone"), string.Format("{0}.mcu{1}", m.Key.GetDescription().Replace("NY", string.Empty).ToLower(), i), m.Value[i].Title);
				}

				LastWriteTime = DateTime.Now;
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the same value names as Writer for one series, skipping empty slots and titles
		/// already added, so slot order is kept. Nothing is read unless ToolInfoManager finds the
		/// IC430Series tool; on an exception the items read so far are returned.
		/// </summary>
		private ObservableCollection<ContextMenuItem> ReadChipSeries(ChipSeries series)
		{
			var itms = new ObservableCollection<ContextMenuItem>();
			if (ToolInfoManager.TryGetInfo(ToolId.IC430Series, out IToolInfo info))
			{
				try
				{
					for (var i = 0; i < _projectMaxCount; i++)
					{

						var projectName = (string)Registry.GetValue(RegistryLocation.CurrentUser, string.Format(@"Software\Quaneno\Q-Tone"), string.Format("{0}.mcu{1}", series.GetDescription().Replace("NY", string.Empty).ToLower(), i));
						if (!string.IsNullOrEmpty(projectName))
						{
							bool append = false;
							// Sets append when projectName is already listed, so a path stored in
							// several slots appears once.
							foreach (var item in from recent in itms where recent.Title == projectName select recent)
							{
								append = true;
							}
							if (!append)
								itms.Add(new ContextMenuItem { Title = projectName, Command = new OpenProjectCommand(projectName, _viewModel) });
						}
					}
				}
				catch
				{
					return itms;
				}

			}
			return itms;
		}
	}




	/// <summary>
	/// Dispatcher timer preset to tick every second, with an IsActive flag that starts true;
	/// constructing it does not start it.
	/// </summary>
	public class LoadTimer : DispatcherTimer
	{
		public bool IsActive;

		public LoadTimer()
		{
			IsActive = true;
			Interval = TimeSpan.FromSeconds(1);
		}
	}

	/// <summary>
	/// Bindable scan line: its pin type is fixed at construction, while key name and key list raise
	/// change notifications when replaced.
	/// </summary>
	internal class MatrixScanLine : NotifyData
	{
		private ObservableCollection<MatrixKey> _matrixKeys;
		private string _keyName;

		internal MatrixScanLine(PinType pinType, string keyName)
		{
			PinType = pinType;
			_keyName = keyName;
			MatrixKeys = new ObservableCollection<MatrixKey>();
		}

		public ObservableCollection<MatrixKey> MatrixKeys
		{
			get { return _matrixKeys; }
			set
			{
				_matrixKeys = value;
				OnPropertyChanged("MatrixKeys");
			}
		}

		public PinType PinType { get; }

		public string KeyName
		{
			get { return _keyName; }
			set
			{
				_keyName = value;
				OnPropertyChanged("KeyName");
			}
		}
	}

	/// <summary>
	/// Option whose List holds one BaseOption per value of enum T, with text from the localized
	/// resource collection named after T's full name plus a dot, else the value's description, else
	/// its name. T must be an enum, since Enum.GetValues throws for any other type.
	/// </summary>
	public class ModeDictionary<T> : BaseOption<T>
	{
		private readonly string TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";
		private readonly MessageCollection COLLECTION;

		public Dictionary<T, BaseOption<T>> List { get; }

		internal ModeDictionary(T value)
			: base(value, true, string.Empty)
		{
			COLLECTION = new MessageCollection(Quaneno.QTone.Factory.GuiFactory.GetResourcesString(TYPE_COLLECTION_KEY_NAME));
			COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			var ts = (T[])Enum.GetValues(typeof(T));
			List = new Dictionary<T, BaseOption<T>>();
			foreach (var t in ts)
			{
				List[t] = new BaseOption<T>(t, true, COLLECTION.Items.ContainsKey(t.ToString())
					? COLLECTION.Items[t.ToString()]
					: t is Enum ? (t as Enum).GetDescription() : t.ToString());
			}
		}

		/// <summary>
		/// Switches the collection to the thread's current culture when none is set or its LCID
		/// differs, then rewrites each option's Text in place, keeping the same option objects.
		/// </summary>
		internal void LanguageChange()
		{
			if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
				COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			foreach (T t in Enum.GetValues(typeof(T)))
			{
				if (List.ContainsKey(t))
					List[t].Text = COLLECTION.Items.ContainsKey(t.ToString()) ? COLLECTION.Items[t.ToString()] : t is Enum ? (t as Enum).GetDescription() : t.ToString();
			}
		}
	}

	/// <summary>
	/// Tracks whether a project is open and its path, and turns the file commands on or off to
	/// match.
	/// </summary>
	public class ProjectStatus : NotifyData
	{

		/// <summary>
		/// Starts true and is set true again by each non-empty ProjectPath; InitializationDirectory
		/// clears it, so the project's folder seeds only the first open dialog after a path is set.
		/// </summary>
		internal bool DirectoryLock { get; private set; } = true;

		private bool _haveProject;
		private readonly ViewModel _viewModel;
		private string _projectPath;
		private int _projectCount;

		/// <summary>
		/// _viewModel is assigned first because setting HaveProject to false calls CloseStatus,
		/// which reads it; CloseStatus returns early while Commands is still null.
		/// </summary>
		public ProjectStatus(ViewModel viewModel)
		{
			_viewModel = viewModel;
			HaveProject = false;
			ProjectPath = string.Empty;
			TempProjectPath = new System.IO.MemoryStream();
		}

		/// <summary>
		/// False clears ProjectPath and disables Close, Save, SaveAs, Build and Export; true
		/// enables them. Both paths refresh Reopen through LoadStatus, and Visibility is
		/// re-announced.
		/// </summary>
		public bool HaveProject
		{
			get { return _haveProject; }
			set
			{
				_haveProject = value;

				if (!value)
				{
					ProjectPath = string.Empty;
					CloseStatus();
				}
				else
				{
					NewStatus();
				}
				OnPropertyChanged("Visibility");
				OnPropertyChanged("HaveProject");
				OnPropertyChanged("ProjectPath");
			}
		}

		/// <summary>
		/// An empty value leaves DirectoryLock as it was.
		/// </summary>
		public string ProjectPath
		{
			get { return _projectPath; }
			set
			{
				_projectPath = value;
				if (!string.IsNullOrEmpty(value))
				{
					DirectoryLock = true;
				}
				OnPropertyChanged("ProjectPath");
				OnPropertyChanged("HaveProject");
			}
		}

		public System.IO.MemoryStream TempProjectPath { get; set; }

		/// <summary>
		/// Advances the number used by DefaultProjectName.
		/// </summary>
		public void IncProjectCount()
		{
			_projectCount++;
			OnPropertyChanged("ProjectPath");
		}

		/// <summary>
		/// Pads the counter to at least three digits: 7 gives "QTone_007.prj", 1234 gives
		/// "QTone_1234.prj".
		/// </summary>
		public string DefaultProjectName => string.Format("QTone_{0:000}.prj", _projectCount);

		/// <summary>
		/// Hidden keeps the element's layout space, unlike Collapsed.
		/// </summary>
		public Visibility Visibility => HaveProject ? Visibility.Visible : Visibility.Hidden;

		/// <summary>
		/// Disables the project-bound commands after refreshing Reopen; returns early when the view
		/// model or its command table is absent.
		/// </summary>
		private void CloseStatus()
		{
			if (_viewModel?.Commands == null)
				return;
			LoadStatus();
			if (_viewModel.Commands.ContainsKey(MenuItemType.Close))
				_viewModel.Commands[MenuItemType.Close].IsEnabled = false;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Save))
				_viewModel.Commands[MenuItemType.Save].IsEnabled = false;
			if (_viewModel.Commands.ContainsKey(MenuItemType.SaveAs))
				_viewModel.Commands[MenuItemType.SaveAs].IsEnabled = false;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
				_viewModel.Commands[MenuItemType.Build].IsEnabled = false;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
				_viewModel.Commands[MenuItemType.Export].IsEnabled = false;
		}

		/// <summary>
		/// Mirror of CloseStatus that enables the same commands.
		/// </summary>
		private void NewStatus()
		{
			if (_viewModel?.Commands == null)
				return;
			LoadStatus();
			if (_viewModel.Commands.ContainsKey(MenuItemType.Close))
				_viewModel.Commands[MenuItemType.Close].IsEnabled = true;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Save))
				_viewModel.Commands[MenuItemType.Save].IsEnabled = true;
			if (_viewModel.Commands.ContainsKey(MenuItemType.SaveAs))
				_viewModel.Commands[MenuItemType.SaveAs].IsEnabled = true;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
				_viewModel.Commands[MenuItemType.Build].IsEnabled = true;
			if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
				_viewModel.Commands[MenuItemType.Export].IsEnabled = true;
		}

		public void LoadStatus()
		{
			// Reopen is updated only when both the Reopen key and HistoryFile are present.
			if (_viewModel.Commands.ContainsKey(MenuItemType.Reopen) && _viewModel.HistoryFile != null)
				_viewModel.Commands[MenuItemType.Reopen].IsEnabled = _viewModel.HistoryFile.HistoryProject.Count > 0;
		}

		public void DeleTempProject()
		{
		}

		/// <summary>
		/// Points the dialog at the open project's folder only when DirectoryLock is set, a project
		/// is open and its file exists; the lock is cleared either way. Returns whether the
		/// directory was set.
		/// </summary>
		internal bool InitializationDirectory(InvokerOpenFileDialog dialog)
		{
			var initializationDirectory = false;
			if (DirectoryLock && HaveProject && !string.IsNullOrEmpty(ProjectPath) && System.IO.File.Exists(ProjectPath))
			{
				dialog.InitialDirectory = System.IO.Path.GetDirectoryName(ProjectPath);
				initializationDirectory = true;
			}
			DirectoryLock = false;
			return initializationDirectory;
		}
	}

	/// <summary>
	/// Same scheme as ModeDictionary, fixed to RadixType and falling back straight to the
	/// description.
	/// </summary>
	public class RadixModeDictionary : BaseOption<RadixType>
	{
		private readonly string RADIXTYPE_TYPE_COLLECTION_KEY_NAME = typeof(RadixType).FullName + ".";
		private readonly MessageCollection COLLECTION;

		public Dictionary<RadixType, BaseOption<RadixType>> List { get; }

		internal RadixModeDictionary(RadixType value)
			: base(value, true, string.Empty)
		{
			COLLECTION = new MessageCollection(Quaneno.QTone.Factory.GuiFactory.GetResourcesString(RADIXTYPE_TYPE_COLLECTION_KEY_NAME));
			COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			var ts = (RadixType[])Enum.GetValues(typeof(RadixType));
			List = new Dictionary<RadixType, BaseOption<RadixType>>();
			foreach (var t in ts)
			{
				List[t] = new BaseOption<RadixType>(t, true, COLLECTION.Items.ContainsKey(t.ToString())
					? COLLECTION.Items[t.ToString()]
					: t.GetDescription());
			}



		}

		/// <summary>
		/// Re-localizes option texts in place when the culture changed.
		/// </summary>
		internal void LanguageChange()
		{
			if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
				COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			foreach (RadixType t in Enum.GetValues(typeof(RadixType)))
			{
				if (List.ContainsKey(t))
					List[t].Text = COLLECTION.Items.ContainsKey(t.ToString()) ? COLLECTION.Items[t.ToString()] : t.GetDescription();
			}
		}
	}

	/// <summary>
	/// Column settings for the Voice, Mute and Midi sections. Every ColumnType is added; ones
	/// the factory does not list for the chip series are hidden.
	/// </summary>
	public class SectionColumnDictionary : ObservableDictionary<SectionType, ObservableDictionary<ColumnType, Column>>
	{
		private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = typeof(ColumnType).FullName + ".";
		private readonly MessageCollection COLLECTION;

		/// <summary>
		/// For each section, a column is Visible only if the factory lists it for this chip series
		/// and section.
		/// </summary>
		public SectionColumnDictionary(ChipSeries chipSeries)
		{
			COLLECTION = new MessageCollection(Quaneno.QTone.Factory.GuiFactory.GetResourcesString(COLUME_TYPE_COLLECTION_KEY_NAME));
			COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);

			foreach (var p in new[] { SectionType.Voice, SectionType.Mute, SectionType.Midi })
			{
				Add(p, new ObservableDictionary<ColumnType, Column>());
				var items = Quaneno.QTone.Factory.ColumnFactory.GetItems<ColumnType, SectionType>(GuiItemType.SectionColumn, chipSeries, p);

				foreach (ColumnType type in Enum.GetValues(typeof(ColumnType)))
				{
					this[p].Add(type, new Column
					{
						Title = COLLECTION.Items.ContainsKey(type.ToString()) ? COLLECTION.Items[type.ToString()] : type.GetDescription(),
						Visibility = items.Exists(r => r == type) ? Visibility.Visible : Visibility.Hidden
					});
				}
			}
		}

		/// <summary>
		/// Only titles are refreshed; visibility set at construction is kept. Sections or columns
		/// absent from the table are skipped.
		/// </summary>
		internal void LanguageChange(ChipSeries icSeries)
		{
			if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
				COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			foreach (var sectionType in new[] { SectionType.Voice, SectionType.Mute, SectionType.Midi })
			{
				if (!ContainsKey(sectionType))
					continue;
				foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
				{
					if (this[sectionType].ContainsKey(columnType))
						this[sectionType][columnType].Title = COLLECTION.Items.ContainsKey(columnType.ToString())
							? COLLECTION.Items[columnType.ToString()]
							: columnType.GetDescription();
				}
			}
		}
	}

	/// <summary>
	/// Column table for the Sentence and SectionSentence pin types. Every ColumnType gets a Column;
	/// the factory lists for the chip series decide its visibility, a linked pin type and whether
	/// it is a BindingEnabledTarget.
	/// </summary>
	public class SentenceColumnDictionary : ObservableDictionary<PinType, ObservableDictionary<ColumnType, Column>>
	{
		private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = typeof(ColumnType).FullName + ".";
		private readonly MessageCollection COLLECTION;

		public SentenceColumnDictionary(ChipSeries chipSeries)
		{
			COLLECTION = new MessageCollection(Quaneno.QTone.Factory.GuiFactory.GetResourcesString(COLUME_TYPE_COLLECTION_KEY_NAME));
			COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			foreach (var p in new[] { PinType.Sentence, PinType.SectionSentence })
			{
				Add(p, new ObservableDictionary<ColumnType, Column>());

				var items = Quaneno.QTone.Factory.ColumnFactory.GetItems<ColumnType, PinType>(GuiItemType.PinColumn, chipSeries, p);

				// Turns the factory's (column, pin type) pairs into a lookup; ToDictionary throws
				// if a column appears twice. Columns without a pair get a null PinType.
				var linkItems = Quaneno.QTone.Factory.ColumnFactory.GetItems<Tuple<ColumnType, PinType>, PinType>(GuiItemType.ColumnToPinTypComparison, chipSeries, p).ToDictionary(keyValuePair => keyValuePair.Item1, keyValuePair => keyValuePair.Item2);
				var changeItem = Quaneno.QTone.Factory.ColumnFactory.GetItems<ColumnType, PinType>(GuiItemType.ColumnChangeTarget, chipSeries, p);
				foreach (ColumnType type in Enum.GetValues(typeof(ColumnType)))
				{
					this[p].Add(type, new Column
					{
						Title = COLLECTION.Items.ContainsKey(type.ToString()) ? COLLECTION.Items[type.ToString()] : type.GetDescription(),
						Visibility = items.Exists(r => r == type) ? Visibility.Visible : Visibility.Hidden,
						PinType = linkItems.ContainsKey(type) ? linkItems[type] : (PinType?)null,
						BindingEnabledTarget = changeItem.Exists(r => r == type),
					});
				}
			}
		}

		/// <summary>
		/// Updates titles only, leaving visibility, PinType and BindingEnabledTarget as built.
		/// </summary>
		internal void LanguageChange(ChipSeries chipSeries)
		{
			if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
				COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
			foreach (var pinType in new[] { PinType.Sentence, PinType.SectionSentence })
			{
				if (!ContainsKey(pinType))
					continue;
				foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
				{
					if (this[pinType].ContainsKey(columnType))
						this[pinType][columnType].Title = COLLECTION.Items.ContainsKey(columnType.ToString())
							? COLLECTION.Items[columnType.ToString()]
							: columnType.GetDescription();
				}
			}

		}
	}
}
