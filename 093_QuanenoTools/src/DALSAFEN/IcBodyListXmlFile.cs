/*
 * Reads an XML list of supported ICs and tool functions. Each ic element carries a MaskRomId name,
 * an optional support type and optional library model names. Load fills SupportList and FuncList
 * from the root element's children. GetIcMap then gives just the support situations, and
 * GetLibraryName chooses the model for bank or non-bank builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN
{
	class IcBodyListXmlFile
	{
		public static IcBodyListXmlFile Load(string xmlFileName)
		{
			// Both a missing file and an XML load error give null, so callers must check.
			if (!File.Exists(xmlFileName)) return null;

			var dict = new IcBodyListXmlFile();


			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(xmlFileName);
			}
			catch (Exception ex)
			{
				Trace.TraceError("open DALSAFEN_NY8 properties xml error, " + ex.Message);
				return null;
			}

			var nsmgr = new XmlNamespaceManager(doc.NameTable);
			// SelectNodes only matches namespaced elements through a prefix, so x is bound to the
			// root element's namespace.
			nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);

			var icNodeList = doc.DocumentElement.SelectNodes("x:ic", nsmgr);
			foreach (XmlNode node in icNodeList)
			{
				SupportIc ic;
				ic = new SupportIc();

				var attr = node.Attributes["name"];
				if (attr == null) continue;
				// Entries whose name doesn't parse as a MaskRomId are skipped.
				if (!Enum.TryParse(attr.Value, out ic.Situation.MaskId))
				{
					continue;
				}

				ic.Situation.SupportType = ConvertToSupportType(node.Attributes["type"]);

				// Entries of type "no" are dropped, and so is any unrecognised type, because
				// ConvertToSupportType maps unknown values to NotSupport.
				if (ic.Situation.SupportType == IcSupportType.NotSupport) continue;

				if ((attr = node.Attributes["ms"]) != null)
					ic.ModelSmall = attr.Value;
				if ((attr = node.Attributes["mb2"]) != null)
					ic.ModelBank2 = attr.Value;

				// A later ic with the same name replaces an earlier one.
				dict.SupportList[ic.Situation.MaskId] = ic;
			}

			var toolFuncList = doc.DocumentElement.SelectNodes("x:tool-func", nsmgr);
			foreach (XmlNode node in toolFuncList)
			{
				int val;
				// A non-numeric id is skipped.
				if (int.TryParse(node.Attributes["id"].Value, out val))
				{
					dict.FuncList.Add((ToolFunction)val);
				}
			}

			return dict;
		}

		public readonly List<ToolFunction> FuncList = new List<ToolFunction>();

		public readonly SortedDictionary<Quaneno.Core.MaskRomId, SupportIc> SupportList =
			new SortedDictionary<MaskRomId, SupportIc>();

		public SortedDictionary<MaskRomId, IcSupportSituation> GetIcMap()
		{
			var dict = new SortedDictionary<MaskRomId, IcSupportSituation>();

			foreach (var ic in SupportList.Values)
			{
				dict[ic.Situation.MaskId] = ic.Situation;
			}

			return dict;
		}

		private static IcSupportType ConvertToSupportType(XmlAttribute attr)
		{
			if (attr == null) return IcSupportType.Normal;

			var value = attr.Value;

			if (value == "no") return IcSupportType.NotSupport;
			if (value == "experimental") return IcSupportType.Experimental;
			if (value == "deprecate") return IcSupportType.Deprecate;

			// Matching is case-sensitive, so "Experimental" falls here and the ic is dropped.
			return IcSupportType.NotSupport;
		}

		public string GetLibraryName(MaskRomId body, bool useBank)
		{
			SupportIc info;
			if (!SupportList.TryGetValue(body, out info))
			{
				return null;
			}

			// With useBank and no mb2 attribute, this falls back to ms. If ms is also missing, the
			// result is null, the same as for an unknown id.
			return useBank ? (info.ModelBank2 ?? info.ModelSmall) : info.ModelSmall;
		}
	}
}
