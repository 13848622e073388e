/*
 * Maps item types to the rules run when a project value changes. A RulesTable holds one dictionary
 * of rules run after a value changes and one of rules run before it, plus an initialize rule and a
 * section reload rule; lookups for unregistered items return a NullRule, so callers can always
 * call Excuse. RuleTable_NX1 registers the NX1 rules, each holding the project it edits, and the
 * section-level rules combine the NX1Rule helpers with GlobalRule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Collection;

namespace Quaneno.Audio.Gui.Rules                                                   {
	public abstract class RulesTable                                                {
		protected VoiceSectionProject Project { get;                                 }
		protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get;         }
		protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get;     }
		public abstract IRule InitializeRule { get; protected set;                   }
		public abstract IRule VoiceSectionReloadRule { get; protected set;           }
		protected RulesTable(VoiceSectionProject project)                           {
			Project = project;
			RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
			RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
		}
		/// <summary>
		/// A missing entry yields a fresh NullRule, so callers need no lookup check.
		/// </summary>
		internal IRule GetOnValueChangeRule(ItemType item)                          {
			if (!RuleTable_OnValueChange.ContainsKey(item)) {
				return new NullRule();
			}
			return RuleTable_OnValueChange[item];
		}
		internal IRule GetBeforeValueChangeRule(ItemType item)                      {
			if (!RuleTable_BeforeValueChange.ContainsKey(item)) {
				return new NullRule();
			}
			return RuleTable_BeforeValueChange[item];
		}
	}
	/// <summary>
	/// No rules are registered here, so every lookup and both fixed rules resolve to NullRule.
	/// </summary>
	internal class NullRulesTable : RulesTable                                      {
		public NullRulesTable(VoiceSectionProject project) : base(project) { }
		public sealed override IRule InitializeRule { get; protected set;  }             = new NullRule();
		public sealed override IRule VoiceSectionReloadRule { get; protected set;  }     = new NullRule();
	}
	internal class RuleTable_NX1 : RulesTable                                       {
		/// <summary>
		/// SectionPath has both a before rule, which can reject the new path by throwing, and an
		/// after rule; the Info_ items here have only before rules.
		/// </summary>
		public RuleTable_NX1(VoiceSectionProject project) : base(project)           {
			InitializeRule = new NX1Rule_Initialize(project);
			VoiceSectionReloadRule = new NX1Rule_ReloadSection(project);
			RuleTable_OnValueChange[ItemType.ICBody] = new NX1Rule_ICBodyChange(project);
			RuleTable_OnValueChange[ItemType.SectionPath] = new NX1Rule_SectionPathChanged(project);
			RuleTable_OnValueChange[ItemType.Loop] = new NX1Rule_SectionLoopChanged(project);
			RuleTable_OnValueChange[ItemType.NX1Factor] = new NX1Rule_SectionFactorChanged(project);
			RuleTable_OnValueChange[ItemType.Algorithm] = new NX1Rule_SectionAlgorithmChanged(project);
			RuleTable_OnValueChange[ItemType.Bandwidth] = new NX1Rule_SectionBandwidthChanged(project);
			RuleTable_OnValueChange[ItemType.BitRate] = new NX1Rule_SectionBitRateChanged(project);
			RuleTable_OnValueChange[ItemType.RemoveSection] = new NX1Rule_RemoveSectionChanged(project);
			RuleTable_OnValueChange[ItemType.Split] = new NX1Rule_SectionSplitChanged(project);
			RuleTable_OnValueChange[ItemType.NoiseFilter] = new NX1Rule_SectionNoiseFilterChanged(project);
			RuleTable_OnValueChange[ItemType.Optimizer] = new NX1Rule_SectionOptimizerChanged(project);
			RuleTable_OnValueChange[ItemType.QioSignal] = new NX1Rule_SectionQioSignalChanged(project);
			RuleTable_OnValueChange[ItemType.Mark] = new NX1Rule_SectionMarkChanged(project);
			RuleTable_OnValueChange[ItemType.IsSelected] = new NX1Rule_SectionIsSelectedChanged(project);
			RuleTable_BeforeValueChange[ItemType.SectionPath] = new NX1Rule_BeforeSectionPathChanged(project);
			RuleTable_BeforeValueChange[ItemType.Info_Loop] = new NX1Rule_InfLoopChanged(project);
			RuleTable_BeforeValueChange[ItemType.Info_Split] = new NX1Rule_InfSplitChanged(project);
			RuleTable_BeforeValueChange[ItemType.Info_NoiseFilter] = new NX1Rule_InfNoiseFilterChanged(project);
			RuleTable_BeforeValueChange[ItemType.Info_Mark] = new NX1Rule_InfMarkChanged(project);
		}
		public sealed override IRule InitializeRule { get; protected set;  }
		public sealed override IRule VoiceSectionReloadRule { get; protected set;  }
	}
	internal class NX1Rule_Initialize : IRule                                       {
		protected VoiceSectionProject Project { get;                                 }
		public NX1Rule_Initialize(VoiceSectionProject project)                      {
			Project = project;
		}
		public void Excuse() {
			Project.Info.Initialize();
			Project.VoiceSection.Initialize();
		}
	}
	internal class NX1Rule_ICBodyChange : AbstractRule<ChipFamily>                  {
		public NX1Rule_ICBodyChange(VoiceSectionProject project) : base(project) { }
		public override void Excuse()                                               {
			// Value is the new chip family; the rule table is switched first, then the global
			// rules run, some taking Value and some reading Project.Info.Chip.
			Project.ChangeRuleTable(Value);
			GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);
			GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);
			GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value, false);
			GlobalRule.Section_AD5Rule(Project.VoiceSection, false);
			GlobalRule.Section_PCTRule(Project.VoiceSection, false);
			GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, true);
			GlobalRule.Section_FactorRule(Project.VoiceSection, Value);
			GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);
			GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);
			GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
		}
	}
	internal class NX1Rule_ReloadSection : AbstractRule<string>                     {
		public NX1Rule_ReloadSection(VoiceSectionProject project) : base(project) { }
		public override void Excuse()                                               {
			// Sections to drop are collected and removed after the loop, not while Items is being
			// enumerated.
			var sectionList = new List<Section>();
			foreach (var section in Project.VoiceSection.Items) {
				// A missing file, an unsupported file or any exception while reloading drops the
				// section; an unchanged write time leaves it untouched.
				if (!File.Exists(section.Path.Value)) {
					sectionList.Add(section);
					continue;
				}
				try {
					var time = File.GetLastWriteTime(section.Path.Value);
					if (section.LastWriteTime == time)
						continue;
					// Only the PCM tool reads a Vnx file, passing its own sample rate; otherwise
					// the file is read as raw audio.
					var vnxFile = Project.VoiceSection.ToolId == ToolId.PCM ? ReadVnxFile(section.Path.Value) : null;
					if (vnxFile != null) {
						section.ModifySectionData(vnxFile, vnxFile.FileInfo.SamplesPerSecond);
						section.Reload(time, vnxFile.FileInfo.SamplesPerSecond);
						UpdateOption(section);
						continue;
					}
					var rawData = ReadRawAudioSource(section.Path.Value);
					var chip = Project.Info.Chip.Value;
					// Raw audio is kept only when the chip has a constant entry and the file
					// config built from it is reported as supported.
					if (rawData != null && EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(chip)
						&& VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[chip].GenerateFileConfig(section.Path.Value, rawData))) {
						section.ModifySectionData(rawData);
						section.Reload(time, rawData);
						UpdateOption(section);
					}
					else
						sectionList.Add(section);
				}
				catch {
					sectionList.Add(section);
				}
			}
			// Removal runs from the last collected section back to the first, so a removal that
			// renumbers later sections cannot affect those still pending.
			sectionList.Reverse();
			if (sectionList.Count > 0) {
				foreach (var item in sectionList)
					Project.RemoveVoiceSection(item.Index);
			}
		}
		/// <summary>
		/// A cached source for the path is returned when present, null if it is not a VnxFile;
		/// otherwise the file is read as Vnx and cached.
		/// </summary>
		private static VnxFile ReadVnxFile(string path)                             {
			var record = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(path);
			if (record.Item2 != null)
				return record.Item2.Source as VnxFile;
			var vnxFile = AudioManager.Read(path, new AudioReadConfigure(null, CancellationToken.None) { FileType = FileType.Vnx }).AudioSource as VnxFile;
			if (vnxFile != null)
				EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(path, vnxFile);
			return vnxFile;
		}
		/// <summary>
		/// Same lookup-then-read-and-cache path as ReadVnxFile, for raw audio sources.
		/// </summary>
		private static IRawAudioSource ReadRawAudioSource(string path)              {
			var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(path);
			if (record.Item2 != null)
				return record.Item2.Source;
			var rawData = AudioManager.Read(path, new AudioReadConfigure(null, CancellationToken.None)).AudioSource as IRawAudioSource;
			if (rawData != null)
				EncodeFactory.AUDIO_SOURCE_RECORDS.Add(path, rawData);
			return rawData;
		}
		/// <summary>
		/// FactorRule reads the subband bandwidth set just before it, and BitRateRule and
		/// BandwidthRule read the factor it picks, so this order matters; false keeps current
		/// choices where they are still valid.
		/// </summary>
		private void UpdateOption(Section section)                                  {
			GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);
			GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
			NX1Rule.SubbandBandwidthRule(section, false);
			NX1Rule.SubbandBitRateRule(section);
			NX1Rule.FactorRule(section, false);
			NX1Rule.BitRateRule(section);
			NX1Rule.BandwidthRule(section);
			GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);
		}
	}
	internal class NX1Rule_BeforeSectionPathChanged : AbstractSectionRule<string>   {
		public NX1Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project) { }
		public override void Excuse()                                               {
			// A path to a nonexistent file skips the duplicate and support checks.
			if (!File.Exists(Value))
				return;
			var path = Project.VoiceSection.IsDuplicatedFile(Value);
			// A file already used by another section is rejected with E0005, built from both
			// paths.
			if (path != null)
				throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, Value, path));
			EncodeFactory.IsSupportFile(Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
		}
	}
	internal class NX1Rule_InfLoopChanged : AbstractSectionRule<bool>               {
		public NX1Rule_InfLoopChanged(VoiceSectionProject project) : base(project) { }
		public override void Excuse()                                               {
			// Value is the new loop setting; both branches pass the project's loop enabled flag.
			if (Value)
				GlobalRule.Section_Loop_EnabledRule(Project.VoiceSection, Project.Info.Loop.Enabled);
			else
				GlobalRule.Section_Loop_DisabledRule(Project.VoiceSection, Project.Info.Loop.Enabled);
		}
	}
}
