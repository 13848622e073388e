/*
 * Maps each known mask ROM id to the name of an embedded memory-model library, grouped into small,
 * bank2, small_8b, bank2_8b and bank2_type3 families. When banking isn't used, a bank2 name is
 * rewritten to its small counterpart.
 */
using System;
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN
{
	class MemoryModelEmbeddedList
	{
		/// <summary>
		/// 取得讀取的函式庫檔名
		/// 如果不支援就是 null
		/// </summary>
		/// <param name="body"></param>
		/// <param name="useBank"></param>
		/// <returns></returns>
		public static string GetLibraryName(MaskRomId body, bool useBank)
		{
			string readBody = null;

			switch (body)
			{
				case MaskRomId.NY82045_2010:
				case MaskRomId.NY8A050D_2008:
				case MaskRomId.NY8A051H_2009:
				case MaskRomId.NY8A053E_2011:
				case MaskRomId.NY8B034D_2019:
				case MaskRomId.NY8P030C_2009:
				case MaskRomId.NY8B088B_2021:
				case MaskRomId.NY8P062R_2020:
				case MaskRomId.NY8B0YY1_2311:
					readBody = "small";	
					break;

				case MaskRomId.NY8A036E_2009:
				case MaskRomId.NY8A058B_2021:
				case MaskRomId.NY8B058B_2021:
					readBody = "bank2";	
					break;

				case MaskRomId.NY8A035B_2002:
				case MaskRomId.NY8P074D_2020:
				case MaskRomId.NY8A076G_2021:
				case MaskRomId.NY8A056A_2023:
					readBody = "small_8b";
					break;
				
				case MaskRomId.NY8P062J_2012:
				case MaskRomId.NY8A147C_2019:
				case MaskRomId.NY8B062D_2022:
				case MaskRomId.NY8P178C_2019:
				case MaskRomId.NY8A054D_2020:
				case MaskRomId.NY8A057G_2010:
				case MaskRomId.NY8B090B_2023:
				case MaskRomId.NY8P178D_2019:
				case MaskRomId.NY8A035G_2009:
				case MaskRomId.NY8B060D_2020:
				case MaskRomId.NY8B064A_2022:
					readBody = "bank2_8b"; 
					break;

				case MaskRomId.NY8A058C_2008:
					readBody = "bank2_type3";
					break;
			}

			// Ids not listed in the switch mean no library, reported as null.
			if (readBody == null) return null;

			// For example, NY8A058C_2008 without banking gives "small_type3", and NY8B062D_2022
			// gives "small_8b".
			if (!useBank && readBody.StartsWith("bank2"))
			{
				// 替換成 small
				readBody = readBody.Replace("bank2", "small");
			}

			return readBody;
		}
	}
}
