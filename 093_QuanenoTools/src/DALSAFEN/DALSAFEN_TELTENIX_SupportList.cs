/*
 * Supplies the support table for TELTENIX-family ICs from a fixed list of six ids, each marked
 * Normal. Unlike the NY8 list, the version argument is not used, and PatchOldVersion leaves the
 * map unchanged.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN
{
	class DALSAFEN_TELTENIX_SupportList
	{
		/// <summary>
		/// Six ids. A fresh map and new IcSupportSituation objects are built on every call, so
		/// callers may change the result freely.
		/// </summary>
		private static readonly MaskRomId[] List119 =
		{
			MaskRomId.NY8XP046D_2020,
			MaskRomId.NY8XP100E_2021,
			MaskRomId.TELTENIX110,
			MaskRomId.TELTENIX064D_2019,
			MaskRomId.TELTENIX050L_2019,
			MaskRomId.TELTENIX092E_2022,
		};

		/// <summary>
		/// 取得 1.19 版本IC列表
		/// </summary>
		/// <returns></returns>
		public static SortedDictionary<MaskRomId, IcSupportSituation> GetSupportIcBodyFromPresetList(ProductVersion version)
		{
			var map = new SortedDictionary<MaskRomId, IcSupportSituation>();

			foreach (var id in List119)
			{
				var ic = new Quaneno.Core.IcSupportSituation();
				ic.MaskId = id;
				ic.SupportType = IcSupportType.Normal;

				map[ic.MaskId] = ic;
			}

			return map;
		}

		/// <summary>
		/// 修正為舊版結果
		/// </summary>
		/// <param name="map"></param>
		/// <param name="version"></param>
		public static void PatchOldVersion(SortedDictionary<MaskRomId, IcSupportSituation> map, ProductVersion version)
		{

		}

		/// <summary>
		/// 設定不支援
		/// </summary>
		/// <param name="icbody"></param>
		/// <param name="map"></param>
		private static void SetNotSupport(MaskRomId icbody, SortedDictionary<MaskRomId, IcSupportSituation> map)
		{
			// Removing an absent id is a no-op.
			map.Remove(icbody);
		}
	}
}
