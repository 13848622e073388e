/*
 * Reads per-chip register and RAM definitions from an XML resource embedded in the executing
 * assembly and answers queries about them. Every public query goes through LoadIc, which returns a
 * matching entry from a list kept across calls, or parses the XML and appends the result. The page
 * queries filter registers by a page letter and return only their addresses, in the order the XML
 * lists them.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Quaneno.Assembly.Chips {
	class NY8RegisterXmlSource {
		/// <summary>
		/// Searched linearly by Id in LoadIc; entries are only added, never removed.
		/// </summary>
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

		/// <summary>
		/// A register is returned when its name equals any argument; results follow the XML order,
		/// not the argument order, and an empty argument list yields nothing.
		/// </summary>
		public IEnumerable<NY8RegisterXmlReg> GetRegisters(MaskRomId body, params string[] name) {
			return LoadIc(body).Registers.Where(register => name.Contains(register.Name));
		}

		public List<int> GetSPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "S").Select(reg => reg.Address).ToList();
		}

		public List<int> GetTPageList(MaskRomId body) {
			return LoadIc(body).Registers.Where(reg => reg.Page == "T").Select(reg => reg.Address).ToList();
		}

		/// <summary>
		/// True if the chip defines either INTE2 or INTF2.
		/// </summary>
		public bool HasINTE2(MaskRomId body) {
			foreach (NY8RegisterXmlReg reg in this.LoadIc(body).Registers) {
				if (reg.Name == "INTE2" || reg.Name == "INTF2") {
					return true;
				}
			}
			return false;
		}

		public NY8RegisterXmlIc LoadIc(MaskRomId body) {
			foreach (NY8RegisterXmlIc cached in this.cacheList) {
				if (cached.Id != body) {
					continue;
				}
				return cached;
			}
			// On a miss the whole resource is loaded and queried again.
			NY8RegisterXmlIc loaded = this.LoadDataIcFromXml(body);
			this.cacheList.Add(loaded);
			return loaded;
		}

		private NY8RegisterXmlIc LoadDataIcFromXml(MaskRomId body) {
			XmlDocument xmlDocument = new XmlDocument();
			using (Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.Assembly.Resource.ny8-register.xml")) {
				xmlDocument.Load(manifestResourceStream);
			}
			NY8RegisterXmlIc ic = new NY8RegisterXmlIc();
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
			xmlNamespaceManager.AddNamespace("x", xmlDocument.DocumentElement.NamespaceURI);
			// The chip is selected by matching the ic element's name attribute against
			// body.ToString().
			XmlNode icNode = xmlDocument.DocumentElement.SelectSingleNode(string.Format("/x:register-define/x:ic[@name='{0}']", body.ToString()), xmlNamespaceManager);
			// With no matching ic element, the returned object has no registers or RAM and its Id
			// is left unassigned.
			if (icNode == null) {
				return ic;
			}
			ic.Id = body;
			// These two attributes are hex and need a "0x" prefix; otherwise the fields stay 0.
			this.TryGetHexValue(icNode.Attributes["max-sfr"], out ic.MaxSfr);
			this.TryGetHexValue(icNode.Attributes["max-user-ram"], out ic.MaxUserRam);
			// Bank and stk are parsed as decimal, and the attributes are read without a null
			// check.
			int.TryParse(icNode.Attributes["bank"].Value, out ic.Bank);
			int.TryParse(icNode.Attributes["stk"].Value, out ic.Stk);
			foreach (XmlNode regNode in icNode.SelectNodes("x:register", xmlNamespaceManager)) {
				NY8RegisterXmlReg reg = new NY8RegisterXmlReg();
				XmlAttribute attr = regNode.Attributes["name"];
				if (attr != null) {
					reg.Name = attr.Value;
				}
				attr = regNode.Attributes["page"];
				if (attr != null) {
					reg.Page = attr.Value;
				}
				attr = regNode.Attributes["address"];
				if (this.TryGetHexValue(regNode.Attributes["address"], out int address)) {
					reg.Address = address;
				}
				// A missing access attribute means RW, "write-only" means WO, and
				// "partial-write-only" sets both flags; any other value leaves Access at its
				// default.
				attr = regNode.Attributes["access"];
				if (attr == null) {
					reg.Access = SPageAccessRight.RW;
				} else if (attr.Value == "write-only") {
					reg.Access = SPageAccessRight.WO;
				} else if (attr.Value == "partial-write-only") {
					reg.Access = SPageAccessRight.WO | SPageAccessRight.RW;
				}
				foreach (XmlNode bitNode in regNode.SelectNodes("x:bit", xmlNamespaceManager)) {
					// Bit stays null for registers that have no bit children.
					if (reg.Bit == null) {
						reg.Bit = new List<NY8RegisterXmlRegBit>();
					}
					NY8RegisterXmlRegBit bit = new NY8RegisterXmlRegBit {
						Name = bitNode.Attributes["name"].Value,
						Offset = int.Parse(bitNode.Attributes["offset"].Value)
					};
					reg.Bit.Add(bit);
				}
				ic.Registers.Add(reg);
			}
			foreach (XmlNode ramNode in icNode.SelectNodes("x:ram", xmlNamespaceManager)) {
				NY8RegisterXmlRam ram = new NY8RegisterXmlRam();
				XmlAttribute attr = ramNode.Attributes["bank"];
				// A bank of "all" is stored as -1.
				if (attr.Value == "all") {
					ram.Bank = -1;
				} else {
					ram.Bank = int.Parse(attr.Value);
				}
				attr = ramNode.Attributes["start"];
				ram.Start = StringUtils.ParseInteger(attr.Value, 1024);
				attr = ramNode.Attributes["end"];
				ram.End = StringUtils.ParseInteger(attr.Value, 1024);
				ic.Ram.Add(ram);
			}
			return ic;
		}

		/// <summary>
		/// Accepts only a lowercase "0x" prefix and parses the rest as hex; for example "0x1A"
		/// gives 26, while "1A" or a missing attribute returns false with value 0.
		/// </summary>
		private bool TryGetHexValue(XmlAttribute attr, out int value) {
			value = 0;
			if (attr == null || !attr.Value.StartsWith("0x")) {
				return false;
			}
			return int.TryParse(attr.Value.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out value);
		}
	}
}
