/*
 * Loads chip profiles through XmlChipLoader and keeps them in a per-name cache on one lazily
 * created instance, so later lookups of a name return the same IcProfile object. GetAvailableChips
 * bypasses the cache and runs a new loader on each call.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.Assembly.Chips
{
	internal class MicronChipManager
	{

		/// <summary>
		/// 获取所有可用的单片机
		/// </summary>
		/// <returns></returns>
		public static IcSupportSituation[] GetAvailableChips()
		{
			var loader = new XmlChipLoader();
			return loader.GetAvailableChips();
		}

		/// <summary>
		/// 根据MaskRomId获取单片机
		/// </summary>
		/// <param name="body"></param>
		/// <returns></returns>
		public static IcProfile GetChip(MaskRomId body)
		{
			// The MaskRomId's description text is the cache key, so both GetChip overloads share
			// entries.
			return Instance.GetChipUseCache(body.GetDescription());
		}

		/// <summary>
		/// 根据名称获取单片机
		/// </summary>
		/// <param name="bodyName"></param>
		/// <returns></returns>
		public static IcProfile GetChip(string bodyName)
		{
			return Instance.GetChipUseCache(bodyName);
		}

		private IcProfile GetChipUseCache(string bodyName)
		{
			IcProfile chip;
			if (_profileCache.TryGetValue(bodyName, out chip))
			{
				return chip;
			}

			var loader = new XmlChipLoader();
			chip = loader.Load(bodyName);
			// Keys are compared case-sensitively, and whatever the loader returns is stored as is.
			_profileCache[bodyName] = chip;
			return chip;
		}

		#region constructors
		private static MicronChipManager _instance = null;
		private static MicronChipManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MicronChipManager();
				}
				return _instance;
			}
		}

		#endregion

		Dictionary<string, IcProfile> _profileCache = new Dictionary<string, IcProfile>();
	}
}
