/*
 * Holds the project-wide options of an encoder project, each bound to a RulesTable, plus one
 * information option per chip series in the ICBody list. The constructor builds them with
 * defaults, and Initialize puts values back for the stored series. ChangeRuleTable rebinds every
 * option and the stored series to a new table. The language, initialization, cancel and verify
 * calls forward to fixed subsets of the options.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Core
{
	public class ProjectInformation
	{
		/// <summary>
		/// Kept so Initialize can restore Chip after ChangeRuleTable has switched series.
		/// </summary>
		private ChipSeries _series;
		public ListRuleOption<ChipSeries> Chip { get; }
		public ListRuleOption<SPIFlashSize> SPIFlashSize { get; }
		public ListRuleOption<ExportTypes> Export { get; }
		public UndoRuleOption<string> PairingCode { get; }
		/// <summary>
		/// Keys are fixed at construction; ChangeRuleTable rebinds values but adds no series.
		/// </summary>
		public ObservableDictionary<ChipSeries, IOption> Options { get; }

		public UndoRuleOption<bool> N25QSeriesOnly { get; }
		public UndoRuleOption<bool> AntiCopy { get; }
		public ListRuleOption_ICBody ICBody { get; }
		public ListRuleOption_MaskRomBody MaskRomBody { get; }

		public ProjectInformation(ChipSeries series, RulesTable ruleTable)
		{
			_series = series;
			this.Chip = new ListRuleOption<ChipSeries>(series, true, ItemType.ICBody, ruleTable);
			// ICBody starts on NY7C whatever series is passed; Initialize replaces it with the
			// series' own starting body from OptionFactory.
			this.ICBody = new ListRuleOption_ICBody(ChipSeries.NY7C, series, true, ruleTable);
			this.MaskRomBody = new ListRuleOption_MaskRomBody(OptionFactory.NX1_DEFAULT_BODY, series, true, ruleTable);
			this.SPIFlashSize = new ListRuleOption<SPIFlashSize>(Quaneno.SpiEncoder.Core.SPIFlashSize.Unlimited, true, ItemType.SPIFlashSize, ruleTable);
			this.Export = new ListRuleOption<ExportTypes>(ExportTypes.WithBinFile, true, ItemType.DemoExport, ruleTable);
			this.PairingCode = new UndoRuleOption<string>("", false, ItemType.PairingCode, ruleTable);
			this.N25QSeriesOnly = new UndoRuleOption<bool>(false, true, ItemType.N25QSeriesOnly, ruleTable);
			this.AntiCopy = new UndoRuleOption<bool>(false, false, ItemType.AntiCopy, ruleTable);
			this.Options = new ObservableDictionary<ChipSeries, IOption>();

			// ChangeRuleTable skips any null entry added here.
			foreach (ChipSeries item in OptionFactory.GetList<ChipSeries>(ItemType.ICBody))
			{
				this.Options.Add(item, OptionFactory.GetInformationOptions(item, ruleTable));
			}
		}

		/// <summary>
		/// Export and MaskRomBody keep their current values here, while PairingCode and AntiCopy
		/// are also disabled.
		/// </summary>
		internal void Initialize()
		{
			this.Chip.Value = _series;
			this.ICBody.Value = OptionFactory.GetInitializeICBody(_series);
			this.SPIFlashSize.Value = Quaneno.SpiEncoder.Core.SPIFlashSize.Unlimited;
			this.PairingCode.Enabled = false;
			this.PairingCode.Value = "";
			this.N25QSeriesOnly.Value = false;
			this.AntiCopy.Enabled = false;
			this.AntiCopy.Value = false;
		}

		internal void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
		{
			_series = series;
			this.Chip.ChangeRuleTable(ruleTable);
			// MaskRomBody is switched here as well, so it no longer keeps the table it was built with.
			this.MaskRomBody.ChangeRuleTable(ruleTable);
			this.ICBody.ChangeRuleTable(ruleTable);
			this.SPIFlashSize.ChangeRuleTable(ruleTable);
			this.Export.ChangeRuleTable(ruleTable);
			this.PairingCode.ChangeRuleTable(ruleTable);
			this.N25QSeriesOnly.ChangeRuleTable(ruleTable);
			this.AntiCopy.ChangeRuleTable(ruleTable);

			// Null entries are filtered out so the loop can call ChangeRuleTable on each value.
			foreach (KeyValuePair<ChipSeries, IOption> option in this.Options.Where(option => option.Value != null))
			{
				option.Value.ChangeRuleTable(ruleTable);
			}
		}

		/// <summary>
		/// ICBody and MaskRomBody are not refreshed here.
		/// </summary>
		public void LanguageChange()
		{
			this.Chip.LanguageChange();
			this.SPIFlashSize.LanguageChange();
			this.Export.LanguageChange();
			this.PairingCode.LanguageChange();
			this.N25QSeriesOnly.LanguageChange();
			this.AntiCopy.LanguageChange();
		}

		/// <summary>
		/// Only the three UndoRuleOption members take part in this and in the cancel and verify
		/// calls.
		/// </summary>
		public void OptionInitialization()
		{
			this.PairingCode.OptionInitialization();
			this.N25QSeriesOnly.OptionInitialization();
			this.AntiCopy.OptionInitialization();
		}

		public void OptionCancel()
		{
			this.PairingCode.OptionCancel();
			this.N25QSeriesOnly.OptionCancel();
			this.AntiCopy.OptionCancel();
		}

		public void OptionVerify()
		{
			// The values passed match the constructor defaults: an empty pairing code and both
			// flags false.
			this.PairingCode.OptionVerify("");
			this.N25QSeriesOnly.OptionVerify(false);
			this.AntiCopy.OptionVerify(false);
		}
	}
}
