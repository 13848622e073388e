/*
 * Holds the parsed AIO configuration: option values keyed by OptionId, pins, and named configs.
 * ActionIoModel decides whether each config is single or multi. When every config label follows
 * the old "svio"/"mvio" plus digits naming, it goes by the label prefix; otherwise it goes by how
 * many items the config holds.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Model
{
	class QCodeAioOption
	{
		public object Value { get; set; }
		public ITextLocation Location { get; set; }
	}

	class QCodeAioConfigItem
	{
		public PinName Pin { get; set; }
		public NameModel VioFile { get; set; }
		public NameModel SignalName { get; set; }
		public ITextLocation Location { get; set; }

		/// <summary>
		/// An item has output only when both the file and the signal name are set, and ToString
		/// prints "file.signal" in that case and "X" otherwise.
		/// </summary>
		public bool HasOutput()
		{
			return VioFile != null && SignalName != null;
		}

		public override string ToString()
		{
			if (HasOutput())
			{
				return VioFile.Text + "." + SignalName.Text;
			}
			return "X";
		}
	}


	class ActionIoModel
	{
		public readonly Dictionary<OptionId,QCodeAioOption> Options = new Dictionary<OptionId, QCodeAioOption>();
		public readonly List<PinModel> Pins = new List<PinModel>();
		public readonly List<QCodeAioConfig> Configs = new List<QCodeAioConfig>();
		
		/// <summary>
		/// In compatible mode a config labeled "svio3" counts as single whatever its item count,
		/// and one labeled "mvio0" as multi.
		/// </summary>
		public bool IsSingle(QCodeAioConfig config)
		{
			if (IsCompatibleMode)
				return config.Label.StartsWith("svio", System.StringComparison.OrdinalIgnoreCase);
			return config.Items.Count == 1;
		}
		public bool IsMulti(QCodeAioConfig config)
		{
			if (IsCompatibleMode)
				return config.Label.StartsWith("mvio", System.StringComparison.OrdinalIgnoreCase);
			return config.Items.Count > 1;
		}
		//旧フォーマット（svio0とmvio0）か
		public bool IsCompatibleMode
		{
			// All() returns true for an empty Configs list, so a model with no configs counts as
			// compatible mode.
			get { return Configs.All(c => oldNaming.IsMatch(c.Label)); }
		}

		/// <summary>
		/// Matches "svio" or "mvio" followed by one or more digits, ignoring case, e.g. "MVIO12"
		/// but not "svio" or "svio1a".
		/// </summary>
		System.Text.RegularExpressions.Regex oldNaming = new System.Text.RegularExpressions.Regex(@"^(s|m)vio\d+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }
}
