/*
 * Holds one abbreviation declaration: a tag, a has-children flag and an ordered list of attribute
 * name/form pairs. Load reads the tag as LEB128, one children byte, then pairs until one whose
 * name and form are both null_. Serialize writes the same layout and ends with two null bytes.
 * Die.Decode reads attribute values in the order of these pairs.
 */
using System.Collections.Generic;
using Quaneno.ElfFormat.Core;
using System.IO;
using System.Collections;
using System.Linq;

namespace Quaneno.ElfFormat.DwarfFormat
{
	public class AbbrevItem : IElfFormatData, IEnumerable<AttrPair>
	{
		private List<AttrPair> _attrPairs;

		public AbbrevItem()
		{
			Initialization();
		}

		public bool HasChildren { get; set; }

		public AttrPair this[int idx]
		{
			get { return _attrPairs[idx]; }
		}

		public int Count
		{
			get { return _attrPairs.Count; }
		}

		public DwarfTag Tag { get; set; }

		public IEnumerator<AttrPair> GetEnumerator()
		{
			return _attrPairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(DwarfAttrName attrTag, DwarfForm form)
		{
			_attrPairs.Add(new AttrPair(attrTag, form));
		}

		public void Initialization()
		{
			HasChildren = false;
			Tag = DwarfTag.hi_user;
			_attrPairs = new List<AttrPair>();
		}

		public void Serialize(BinaryWriter writer)
		{
			byte[] leb = LEB128.Encode((int)Tag).ToArray();
			writer.Write(leb);
			if (HasChildren)
				writer.Write((byte)DwarfConst.DW_children_yes);
			else
				writer.Write((byte)DwarfConst.DW_children_no);
			foreach (AttrPair item in _attrPairs)
			{
				item.Serialize(writer);
			}
			writer.Write((byte)DwarfConst.DW_AT_null);
			writer.Write((byte)DwarfConst.DW_FORM_null);
		}

		public void Load(BinaryReader reader)
		{
			Tag = (DwarfTag)LEB128.Decode(reader);
			HasChildren = reader.ReadByte() == DwarfConst.DW_children_yes;
			while (true)
			{
				var pair = new AttrPair();
				pair.Load(reader);
				// The terminating null pair is read from the stream but not stored, so Count
				// covers only real attributes.
				if (pair.Name == DwarfAttrName.null_ && pair.DataForm == DwarfForm.null_)
					break;
				_attrPairs.Add(pair);
			}
		}
	}
}
