/*
 * Builds the NY8 table of supported ICs, keyed and ordered by mask ROM id. It takes the table
 * either from a fixed preset list trimmed to an older tool version, or from a binary support file
 * parsed by NyasmSupportIcFile. PatchOldVersion then removes ids that a given version or build
 * number lacks. Every removal goes through Dictionary.Remove, so ids already absent are ignored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.DALSAFEN
{
	class DALSAFEN_NY8_SupportList
	{
		/// <summary>
		/// Ids supported from version 1.32 on. Each one is entered with Normal support, and older
		/// versions lose some of them in RemoveNotSupportIcBefore132.
		/// </summary>
		private static readonly MaskRomId[] List132 =
		{
			MaskRomId.NY8P030C_2009,
			MaskRomId.NY82045_2010,
			MaskRomId.NY8A050D_2008,
			MaskRomId.NY8A051H_2009,
			MaskRomId.NY8A053E_2011,
			MaskRomId.NY8B034D_2019,
			MaskRomId.NY8B088B_2021,
			MaskRomId.NY8P062R_2020,
			MaskRomId.NY8A036E_2009,
			MaskRomId.NY8A058B_2021,
			MaskRomId.NY8B058B_2021,
			MaskRomId.NY8A058C_2008,
			MaskRomId.NY8P062J_2012,
			MaskRomId.NY8A147C_2019,
			MaskRomId.NY8B0YY1_2311,
			MaskRomId.NY8P074D_2020,
			MaskRomId.NY8B062D_2022,
			MaskRomId.NY8P178C_2019,
			MaskRomId.NY8A054D_2020,
			MaskRomId.NY8A035B_2002,
			MaskRomId.NY8A057G_2010,
			MaskRomId.NY8B090B_2023,
		};

		/// <summary>
		/// 取得 1.32 版本IC列表
		/// </summary>
		/// <returns></returns>
		public static SortedDictionary<MaskRomId, IcSupportSituation> GetSupportIcBodyFromPresetList(ProductVersion version)
		{
			var map = new SortedDictionary<MaskRomId, IcSupportSituation>();

			foreach (var id in List132)
			{
				var ic = new Quaneno.Core.IcSupportSituation();
				ic.MaskId = id;
				ic.SupportType = IcSupportType.Normal;

				// The indexer is used instead of Add, so a repeated id replaces the earlier entry
				// instead of throwing.
				map[ic.MaskId] = ic;
			}

			// Only versions below 1.32 are trimmed. Version 1.32 and newer keep the whole list.
			if (version.CompareTo(1,32) < 0)
			{
				RemoveNotSupportIcBefore132(version, map);
			}

			return map;
		}

		/// <summary>
		/// 從 nyasm 工具取得支援 IC 列表
		/// </summary>
		/// <param name="fileName">MemoryFormat.db</param>
		public static SortedDictionary<MaskRomId, IcSupportSituation> ReadSupportListFromDbFile(string fileName)
		{
			// Returned even when the file can't be read or Load reports failure, so the caller
			// gets an empty map instead of null.
			var dict = new SortedDictionary<MaskRomId, IcSupportSituation>();

			BinaryReader reader = null;
			try
			{
				reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read));

				var file = new NyasmSupportIcFile();
				if (file.Load(reader))
				{
					foreach (var ic in file.SupportSituation)
					{
						// A later entry for the same id replaces the earlier one.
						dict[ic.MaskId] = ic;
					}
				}

			}
			catch (Exception ex)
			{
				// Any exception is only logged. The method still returns dict, which is empty if
				// the failure came before the loop.
				System.Diagnostics.Trace.TraceError("DALSAFEN_NY8_Installation: read support ic with error: " + ex.Message);
			}
			finally
			{
				// Disposing the BinaryReader also closes the FileStream it wraps.
				reader?.Dispose();
			}

			return dict;
		}



		/// <summary>
		/// 修正為舊版結果
		/// </summary>
		/// <param name="map"></param>
		/// <param name="version"></param>
		public static void PatchOldVersion(SortedDictionary<MaskRomId, IcSupportSituation> map, ProductVersion version)
		{
			// The comparison is <= 0, so 1.33 itself also loses NY8A076G_2021.
			if (version.CompareTo(1,33) <= 0)
			{
				SetNotSupport(MaskRomId.NY8A076G_2021, map);
			}

			// Each build threshold is checked on its own. For example, build 210101 keeps
			// NY8A058C_2008 and NY8A035G_2009 (210101 is not below 200806 or 200914), but loses
			// NY8B048A_2020, NY8B058E_2011 and NY8A061H_2022.
			if (version.BuildNumber < 200806)
			{
				SetNotSupport(MaskRomId.NY8A058C_2008, map);
			}

			if (version.BuildNumber < 200914)
			{
				SetNotSupport(MaskRomId.NY8A035G_2009, map);
			}

			if (version.BuildNumber < 210812)
			{
				SetNotSupport(MaskRomId.NY8B048A_2020, map);
				SetNotSupport(MaskRomId.NY8B058E_2011, map);
			}

			if (version.BuildNumber < 220815)
			{
				SetNotSupport(MaskRomId.NY8A061H_2022, map);
			}
		}

		/// <summary>
		/// 設定不支援
		/// </summary>
		/// <param name="icbody"></param>
		/// <param name="map"></param>
		private static void SetNotSupport(MaskRomId icbody, SortedDictionary<MaskRomId, IcSupportSituation> map)
		{
			// Removing an id that isn't in the map does nothing.
			map.Remove(icbody);
		}

		/// <summary>
		/// 移除以前版本不支援的 IC Body
		/// 當使用以前版本的 code load工具時
		/// </summary>
		/// <param name="version"></param>
		/// <param name="map"></param>
		private static void RemoveNotSupportIcBefore132(ProductVersion version, SortedDictionary<MaskRomId, IcSupportSituation> map)
		{
			// The steps cascade from newest to oldest: each version returns after losing the ids
			// added after it. For 1.21, NY8B090B_2023, NY8P062R_2020, NY8P030C_2009, NY8P074D_2020
			// and NY8P178C_2019 are removed. A version that matches none of the checks, such as
			// 1.25, runs to the end.
			map.Remove(MaskRomId.NY8B090B_2023);
			if (version.CompareTo(1, 31) == 0) return;

			map.Remove(MaskRomId.NY8P062R_2020);
			if (version.CompareTo(1, 30) == 0) return;

			map.Remove(MaskRomId.NY8P030C_2009);
			map.Remove(MaskRomId.NY8P074D_2020);
			map.Remove(MaskRomId.NY8P178C_2019);
			if (version.CompareTo(1, 21) == 0) return;

			map.Remove(MaskRomId.NY8B088B_2021);
			if (version.CompareTo(1, 20) == 0) return;

			map.Remove(MaskRomId.NY8B062D_2022);
			if (version.CompareTo(1, 11) == 0) return;

			map.Remove(MaskRomId.NY8A057G_2010);
			if (version.CompareTo(1, 10) == 0) return;
			// 1.10 and 1.2 stop at the same point, so both keep NY8A054D_2020 and NY8B034D_2019.
			if (version.CompareTo(1, 2) == 0) return;

			map.Remove(MaskRomId.NY8A054D_2020);
			if (version.CompareTo(1, 1) == 0) return;

			map.Remove(MaskRomId.NY8B034D_2019);
		}
	}
}
