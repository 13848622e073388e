using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Quaneno.Assembly.Chips {
	/// <summary>
	/// Lazily parses each chip's entry from the embedded register table and keeps the result for
	/// the lifetime of this instance; not synchronized, so concurrent first loads can add duplicate
	/// entries.
	/// </summary>
	class NY8RegisterXmlSource {
		private List<NY8RegisterXmlIc> cacheList = new List<NY8RegisterXmlIc>();

		public List<int> GetFPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "F").Select(reg => reg.Address).ToList();
		}

		public List<int> GetRPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "R").Select(reg => reg.Address).ToList();
		}

		public NY8RegisterXmlReg GetRegister(MaskRomId body, string name) {
			return LoadIc(body).Registers.FirstOrDefault(register => register.Name == name);
		}

		public IEnumerable<NY8RegisterXmlReg> GetRegisters(MaskRomId body, params string[] name) {
			return LoadIc(body).Registers.Where(register => name.Contains(register.Name));
		}

		public List<int> GetSPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "S").Select(reg => reg.Address).ToList();
		}

		public List<int> GetTPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "T").Select(reg => reg.Address).ToList();
		}

		public bool HasINTE2(MaskRomId body) {
			foreach (NY8RegisterXmlReg list in this.LoadIc(body).Registers) {
				if (list.Name == "INTE2" || list.Name == "INTF2") {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Linear search of the cache by Id; a chip absent from the XML is still cached as an empty
		/// entry, so the document is not reparsed for it.
		/// </summary>
		public NY8RegisterXmlIc LoadIc(MaskRomId body) {
			foreach (NY8RegisterXmlIc ny8RegisterXmlIc in this.cacheList) {
				if (ny8RegisterXmlIc.Id != body) {
					continue;
				}
				return ny8RegisterXmlIc;
			}
			NY8RegisterXmlIc nY8RegisterXmlIc1 = this.LoadDataIcFromXml(body);
			this.cacheList.Add(nY8RegisterXmlIc1);
			return nY8RegisterXmlIc1;
		}

		private NY8RegisterXmlIc LoadDataIcFromXml(MaskRomId body) {
			XmlDocument xmlDocument = new XmlDocument();
			using (Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.Assembly.Resource.ny8-register.xml")) {
				xmlDocument.Load(manifestResourceStream);
			}
			NY8RegisterXmlIc nY8RegisterXmlIc = new NY8RegisterXmlIc();
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
			xmlNamespaceManager.AddNamespace("x", xmlDocument.DocumentElement.NamespaceURI);
			// The chip is matched by its ToString() text against the ic name attribute, under the
			// document's own default namespace bound to prefix "x".
			XmlNode xmlNodes = xmlDocument.DocumentElement.SelectSingleNode(string.Format("/x:register-define/x:ic[@name='{0}']", body.ToString()), xmlNamespaceManager);
			// Unknown chip: the returned object keeps its default Id, so later lookups of that
			// chip miss the cache and reload the XML every time.
			if (xmlNodes == null) {
				return nY8RegisterXmlIc;
			}
			nY8RegisterXmlIc.Id = body;
			// Hex values must carry a "0x" prefix; otherwise the field stays 0.
			this.TryGetHexValue(xmlNodes.Attributes["max-sfr"], out nY8RegisterXmlIc.MaxSfr);
			this.TryGetHexValue(xmlNodes.Attributes["max-user-ram"], out nY8RegisterXmlIc.MaxUserRam);
			// bank and stk are required attributes here, since reading Value on a missing one
			// throws.
			int.TryParse(xmlNodes.Attributes["bank"].Value, out nY8RegisterXmlIc.Bank);
			int.TryParse(xmlNodes.Attributes["stk"].Value, out nY8RegisterXmlIc.Stk);
			foreach (XmlNode selectNode in xmlNodes.SelectNodes("x:register", xmlNamespaceManager)) {
				NY8RegisterXmlReg nY8RegisterXmlReg = new NY8RegisterXmlReg();
				XmlAttribute item = selectNode.Attributes["name"];
				if (item != null) {
					nY8RegisterXmlReg.Name = item.Value;
				}
				item = selectNode.Attributes["page"];
				if (item != null) {
					nY8RegisterXmlReg.Page = item.Value;
				}
				item = selectNode.Attributes["address"];
				// A missing or malformed address leaves Address at 0.
				if (this.TryGetHexValue(selectNode.Attributes["address"], out int num)) {
					nY8RegisterXmlReg.Address = num;
				}
				item = selectNode.Attributes["access"];
				// An absent access attribute means read-write; any unrecognized value leaves
				// Access at its default.
				if (item == null) {
					nY8RegisterXmlReg.Access = SPageAccessRight.RW;
				} else if (item.Value == "write-only") {
					nY8RegisterXmlReg.Access = SPageAccessRight.WO;
				} else if (item.Value == "partial-write-only") {
					// Partial write-only is stored as both flags combined, so callers can test
					// either bit.
					nY8RegisterXmlReg.Access = SPageAccessRight.WO | SPageAccessRight.RW;
				}
				foreach (XmlNode xmlElement in selectNode.SelectNodes("x:bit", xmlNamespaceManager)) {
					// Bit stays null for registers without bit children, rather than an empty
					// list.
					if (nY8RegisterXmlReg.Bit == null) {
						nY8RegisterXmlReg.Bit = new List<NY8RegisterXmlRegBit>();
					}
					NY8RegisterXmlRegBit nY8RegisterXmlRegBit = new NY8RegisterXmlRegBit {
						Name = xmlElement.Attributes["name"].Value,
						Offset = int.Parse(xmlElement.Attributes["offset"].Value)
					};
					nY8RegisterXmlReg.Bit.Add(nY8RegisterXmlRegBit);
				}
				nY8RegisterXmlIc.Registers.Add(nY8RegisterXmlReg);
			}
			foreach (XmlNode selectNode1 in xmlNodes.SelectNodes("x:ram", xmlNamespaceManager)) {
				NY8RegisterXmlRam nY8RegisterXmlRam = new NY8RegisterXmlRam();
				XmlAttribute item1 = selectNode1.Attributes["bank"];
				// "all" is stored as -1 to mean the range applies to every bank.
				if (item1.Value == "all") {
					nY8RegisterXmlRam.Bank = -1;
				} else {
					nY8RegisterXmlRam.Bank = int.Parse(item1.Value);
				}
				item1 = selectNode1.Attributes["start"];
				nY8RegisterXmlRam.Start = StringUtils.ParseInteger(item1.Value, 1024);
				item1 = selectNode1.Attributes["end"];
				nY8RegisterXmlRam.End = StringUtils.ParseInteger(item1.Value, 1024);
				nY8RegisterXmlIc.Ram.Add(nY8RegisterXmlRam);
			}
			return nY8RegisterXmlIc;
		}

		private bool TryGetHexValue(XmlAttribute attr, out int value) {
			value = 0;
			if (attr == null || !attr.Value.StartsWith("0x")) {
				return false;
			}
			return int.TryParse(attr.Value.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out value);
		}
	}
}
