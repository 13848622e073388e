/*
 * Parses a RAM usage option into a RamUsageModel. The text is a comma-separated list of cases, and
 * each case is a plus-joined list of usage names. TryConvertFrom checks the whole form, then
 * splits it into cases; ConvertSingleCase splits each case into names, and ConvertToEnum looks
 * each name up in the map. Every case and item gets a location offset by its column inside the
 * option text, so later errors can point at the exact name.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System.Linq;
using System.Text.RegularExpressions;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class RamUsageConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			if (!CheckFormat(value))
			{
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				return false;
			}

			var model = new RamUsageModel { Location = location };
			// Split keeps the whitespace around each piece, so index stays a true character
			// offset: for "pcm, adpcm" the second case starts at column 4 (three letters plus the
			// comma) with text " adpcm".
			var cases = value.Split(',');
			var index = 0;
			foreach (var item in cases)
			{
				var loc = new OffsetColumnTextLocation(location, index, item.Length);
				model.Cases.Add(ConvertSingleCase(loc, item));
				index += item.Length + 1;
			}

			result = model;
			return true;
		}

		private bool CheckFormat(string text)
		{
			// Accepts word names joined by "+" into cases and cases joined by ",", with optional
			// whitespace around either separator, e.g. "pcm+adpcmx2, celp"; empty names, other
			// symbols and leading or trailing whitespace fail.
			var regexCorrect = new Regex(@"^\w+(\s*\+\s*\w+)*(\s*,\s*\w+(\s*\+\s*\w+)*)*$");
			if (text.EndsWith(","))
			{
				return false;
			}

			if (regexCorrect.Match(text).Success == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A name whose count is above one adds that many identical items to the scenario. For
		/// example, "adpcmx3+pcm" gives three Adpcm items sharing one location, followed by one Pcm
		/// item.
		/// </summary>
		private RamUsageConditionModel ConvertSingleCase(ITextLocation location, string text)
		{
			var model = new RamUsageConditionModel { Location = location };
			var cases = text.Split('+');
			var index = 0;
			foreach (var item in cases)
			{
				var loc = new OffsetColumnTextLocation(location, index, item.Length);
				var ramUsageItem = ConvertToEnum(item);
				for (var i = 0; i < ramUsageItem.count; i++)
					model.Scenario.Add(new RamUsageItemModel { RawText = ramUsageItem.text, Value = ramUsageItem.value, Location = loc });
				index += item.Length + 1;
			}

			return model;
		}

		/// <summary>
		/// Pairs a usage name with its RamUsageType and the number of items it stands for.
		/// </summary>
		struct key_t
		{
			public key_t(string text, RamUsageType value, int count)
			{
				this.text = text;
				this.value = value;
				this.count = count;
			}
			public string text;
			public RamUsageType value;
			public int count;
		}

		private RamUsageConverter.key_t ConvertToEnum(string text)
		{
			// The name is trimmed and compared ignoring case, so " ADPCMx2" matches "adpcmx2" and
			// the returned RawText is the map's lowercase spelling. An unknown name is not an
			// error here; it becomes one Unknown item that keeps its untrimmed text.
			var ret = map.Where(o => string.Compare(text.Trim(), o.text, true) == 0);
			if (ret.Any())
			{
				return ret.First();
			}
			
			return new key_t(text, RamUsageType.Unknown, 1);
		}

		/// <summary>
		/// A suffix "xN" means N items of that type, and each bare name equals its "x1" form, e.g.
		/// "melody" and "melodyx1" both give one Melody.
		/// </summary>
		readonly key_t[] map = new[]
		{
			new key_t("adpcm",RamUsageType.Adpcm,1),		
			new key_t("adpcmx1",RamUsageType.Adpcm,1),		
			new key_t("adpcmx2",RamUsageType.Adpcm,2),		
			new key_t("adpcmx3",RamUsageType.Adpcm,3),		
			new key_t("adpcmx4",RamUsageType.Adpcm,4),		
			new key_t("adpcmx5",RamUsageType.Adpcm,5),		
			new key_t("adpcmx6",RamUsageType.Adpcm,6),		
			new key_t("adpcmx7",RamUsageType.Adpcm,7),		
			new key_t("adpcmx8",RamUsageType.Adpcm,8),		
			new key_t("adpcm_qio",RamUsageType.Adpcm_Qio,1),
			new key_t("adpcm_sfx",RamUsageType.Adpcm_Sfx,1),
			new key_t("celp",RamUsageType.Celp,1),			
			new key_t("celpx1",RamUsageType.Celp,1),		
			new key_t("celp_sfx",RamUsageType.Celp_Sfx,1),	
			new key_t("melody",RamUsageType.Melody,1),		
			new key_t("melodyx1",RamUsageType.Melody,1),	
			new key_t("melodyx2",RamUsageType.Melody,2),	
			new key_t("pcm",RamUsageType.Pcm,1),			
			new key_t("pcmx1",RamUsageType.Pcm,1),			
			new key_t("pcmx2",RamUsageType.Pcm,2),			
			new key_t("pcmx3",RamUsageType.Pcm,3),			
			new key_t("pcm_sfx",RamUsageType.Pcm_Sfx,1),	
			new key_t("subband",RamUsageType.Subband,1),	
			new key_t("subbandx1",RamUsageType.Subband,1),	
			new key_t("subbandx2",RamUsageType.Subband,2),	
			new key_t("subband_qio",RamUsageType.Subband_Qio,1),
			new key_t("subband_sfx",RamUsageType.Subband_Sfx,1),
			new key_t("sbc2",RamUsageType.Subband2,1),		
			new key_t("sbc2x1",RamUsageType.Subband2,1),	
			new key_t("sbc2x2",RamUsageType.Subband2,2),	
			new key_t("sbc2_qio",RamUsageType.Subband2_Qio,1),
			new key_t("rt_play",RamUsageType.RtPlay,1),		
			new key_t("record",RamUsageType.Record,1),		
			new key_t("action",RamUsageType.Action,1),		
			new key_t("vt_train",RamUsageType.VtTrain,1),	
			new key_t("waveid",RamUsageType.WaveId,1),		
			new key_t("soundloc",RamUsageType.SoundLoc,1),	
			new key_t("pitchdetect",RamUsageType.PitchDetect,1),
			new key_t("animaltalk",RamUsageType.AdpcmAnimalTalk,1),	
			new key_t("animaltalks",RamUsageType.AdpcmAnimalTalk,1),
			new key_t("adm",RamUsageType.Adm,1),			
			new key_t("admx1",RamUsageType.Adm,1),			
			new key_t("admx2",RamUsageType.Adm,2),			
			new key_t("admx3",RamUsageType.Adm,3),			
			new key_t("admx4",RamUsageType.Adm,4),			
			new key_t("admx5",RamUsageType.Adm,5),			
			new key_t("admx6",RamUsageType.Adm,6),			
			new key_t("admx7",RamUsageType.Adm,7),			
			new key_t("admx8",RamUsageType.Adm,8),			
			new key_t("adm_sfx",RamUsageType.Adm_Sfx,1),	
			new key_t("adm_qio",RamUsageType.Adm_Qio,1),	
		};
	}
}
