/*
 * Holds the fixed per-chip-series lookup tables: chip series to core chip family, core channel
 * modes to GUI channel modes, series to default demo export names, series to option display text,
 * and series to GUI option lists. Each map fills itself in its constructor, so the entries exist
 * as soon as an instance is made. Option text passes through three levels: a per-series
 * CollectionText, then a per-type TextTree chosen by typeof(T), then the value itself. A miss at
 * any level falls back to the enum's Description through EnumEx.GetDescription.
 */
using System;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Gui;
using Quaneno.VoiceEncoder.Core.Factory;


namespace Quaneno.VoiceEncoder.Collection
{
	/// <summary>
	/// Maps each listed series one to one. A series without an entry makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	internal class ChipSeriesToChipFamilyCollection : Dictionary<ChipSeries, Quaneno.Core.ChipFamily>
	{
		internal ChipSeriesToChipFamilyCollection()
		{
			this[ChipSeries.NY2] = Quaneno.Core.ChipFamily.NY2;
			this[ChipSeries.NY3] = Quaneno.Core.ChipFamily.NY3;
			this[ChipSeries.NY4] = Quaneno.Core.ChipFamily.NY4;
			this[ChipSeries.NY5] = Quaneno.Core.ChipFamily.NY5;
			this[ChipSeries.IxbeZo] = Quaneno.Core.ChipFamily.IxbeZo;
			this[ChipSeries.NY6] = Quaneno.Core.ChipFamily.NY6;
			this[ChipSeries.VALRATRA] = Quaneno.Core.ChipFamily.VALRATRA;
			this[ChipSeries.NX1] = Quaneno.Core.ChipFamily.NX1;
		}
	}

	/// <summary>
	/// Pairs each core channel mode with the GUI channel mode of the same channel count.
	/// </summary>
	internal class ChModeTypesCollection : Dictionary<ChModeTypes, Audio.Gui.Core.ChModeTypes>
	{
		internal ChModeTypesCollection()
		{
				this[ChModeTypes.ChMode0] = Audio.Gui.Core.ChModeTypes.ChMode0;
				this[ChModeTypes.ChMode1] = Audio.Gui.Core.ChModeTypes.ChMode1;
				this[ChModeTypes.ChMode2] = Audio.Gui.Core.ChModeTypes.ChMode2;
				this[ChModeTypes.ChMode3] = Audio.Gui.Core.ChModeTypes.ChMode3;
				this[ChModeTypes.ChMode4] = Audio.Gui.Core.ChModeTypes.ChMode4;
				this[ChModeTypes.ChMode5] = Audio.Gui.Core.ChModeTypes.ChMode5;
				this[ChModeTypes.ChMode6] = Audio.Gui.Core.ChModeTypes.ChMode6;
				this[ChModeTypes.ChMode7] = Audio.Gui.Core.ChModeTypes.ChMode7;
				this[ChModeTypes.ChMode8] = Audio.Gui.Core.ChModeTypes.ChMode8;
				this[ChModeTypes.ChMode9] = Audio.Gui.Core.ChModeTypes.ChMode9;
				this[ChModeTypes.ChMode10] = Audio.Gui.Core.ChModeTypes.ChMode10;
				this[ChModeTypes.ChMode11] = Audio.Gui.Core.ChModeTypes.ChMode11;
				this[ChModeTypes.ChMode12] = Audio.Gui.Core.ChModeTypes.ChMode12;
				this[ChModeTypes.ChMode13] = Audio.Gui.Core.ChModeTypes.ChMode13;
				this[ChModeTypes.ChMode14] = Audio.Gui.Core.ChModeTypes.ChMode14;
				this[ChModeTypes.ChMode15] = Audio.Gui.Core.ChModeTypes.ChMode15;
				this[ChModeTypes.ChMode16] = Audio.Gui.Core.ChModeTypes.ChMode16;
				// After ChMode16 the keys step by four up to ChMode32. A core mode with no entry
				// makes the indexer throw KeyNotFoundException.
				this[ChModeTypes.ChMode20] = Audio.Gui.Core.ChModeTypes.ChMode20;
				this[ChModeTypes.ChMode24] = Audio.Gui.Core.ChModeTypes.ChMode24;
				this[ChModeTypes.ChMode28] = Audio.Gui.Core.ChModeTypes.ChMode28;
				this[ChModeTypes.ChMode32] = Audio.Gui.Core.ChModeTypes.ChMode32;
		}
	}

	/// <summary>
	/// Each option object is created once, when the map is built, and is then shared by every
	/// lookup. NY2 and NY3 give the PRJ extension and the other series give QC.
	/// </summary>
	internal class Map_DemoExportOption : Dictionary<ChipSeries, IDemoExportOption>
	{
		public Map_DemoExportOption()
		{
			this[ChipSeries.NY2] = new DemoExportOption_NY2();
			this[ChipSeries.NY3] = new DemoExportOption_NY3();
			this[ChipSeries.NY4] = new DemoExportOption_NY4();
			this[ChipSeries.NY5] = new DemoExportOption_NY5();
			this[ChipSeries.IxbeZo] = new DemoExportOption_IxbeZo();
			this[ChipSeries.NY6] = new DemoExportOption_NY6();
			this[ChipSeries.VALRATRA] = new DemoExportOption_VALRATRA();
			this[ChipSeries.NX1] = new DemoExportOption_NX1();
		}
	}

	/// <summary>
	/// A caller that appends the lowercased extension, as the playlist export dialog does, turns
	/// this into Demo_NY2.prj.
	/// </summary>
	internal class DemoExportOption_NY2 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "PRJ";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NY2";
			}
		}

		public DemoExportOption_NY2()
		{
		}
	}

	internal class DemoExportOption_NY3 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "PRJ";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NY3";
			}
		}

		public DemoExportOption_NY3()
		{
		}
	}

	/// <summary>
	/// From NY4 on, every series shown here uses the QC extension, so NY4 becomes Demo_NY4.qc.
	/// </summary>
	internal class DemoExportOption_NY4 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NY4";
			}
		}

		public DemoExportOption_NY4()
		{
		}
	}

	internal class DemoExportOption_NY5 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NY5";
			}
		}

		public DemoExportOption_NY5()
		{
		}
	}

	internal class DemoExportOption_IxbeZo : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_IxbeZo";
			}
		}

		public DemoExportOption_IxbeZo()
		{
		}
	}

	internal class DemoExportOption_NY6 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NY6";
			}
		}

		public DemoExportOption_NY6()
		{
		}
	}

	internal class DemoExportOption_VALRATRA : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_VALRATRA";
			}
		}

		public DemoExportOption_VALRATRA()
		{
		}
	}

	internal class DemoExportOption_NX1 : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return "QC";
			}
		}

		public string FileName
		{
			get
			{
				return "Demo_NX1";
			}
		}

		public DemoExportOption_NX1()
		{
		}
	}

	/// <summary>
	/// Both properties yield string.Empty, and this type has no entry in Map_DemoExportOption.
	/// </summary>
	internal class DemoExportOption_Null : IDemoExportOption
	{
		public string Extension
		{
			get
			{
				return string.Empty;
			}
		}

		public string FileName
		{
			get
			{
				return string.Empty;
			}
		}

		public DemoExportOption_Null()
		{
		}
	}

	internal class Map_OptionTextCollection
	{
		/// <summary>
		/// One CollectionText per series, all built in the constructor.
		/// </summary>
		private readonly Dictionary<ChipSeries, CollectionText> collection = new Dictionary<ChipSeries, CollectionText>();

		public Map_OptionTextCollection()
		{
			this.collection[ChipSeries.NY2] = new CollectionText_NY2();
			this.collection[ChipSeries.NY3] = new CollectionText_NY3();
			this.collection[ChipSeries.NY4] = new CollectionText_NY4();
			this.collection[ChipSeries.NY5] = new CollectionText_NY5();
			this.collection[ChipSeries.IxbeZo] = new CollectionText_IxbeZo();
			this.collection[ChipSeries.NY6] = new CollectionText_NY6();
			this.collection[ChipSeries.VALRATRA] = new CollectionText_VALRATRA();
			this.collection[ChipSeries.NX1] = new CollectionText_NX1();
		}

		/// <summary>
		/// Example: (NX1, Plus_0) reaches the NX1 tree and gives "+0 Default". (NY2, Plus_0) uses
		/// the default tree and gives "+0". (NY2, ChipSeries.IxbeZo) gives "NY5+".
		/// </summary>
		public string GetText<T>(ChipSeries series, T value)
		{
			if (this.collection.ContainsKey(series))
			{
				return this.collection[series].GetText(value);
			}
			// For a series with no entry, an enum falls back to its Description and anything else
			// to ToString, which throws on a null reference value.
			if ((object)value is Enum)
			{
				return EnumEx.GetDescription(value as Enum);
			}
			return value.ToString();
		}
		private class CollectionText_NY2 : CollectionText
		{
			public CollectionText_NY2()
			{
			}
		}

		private class CollectionText_NY3 : CollectionText
		{
			public CollectionText_NY3()
			{
			}
		}

		private class CollectionText_NY4 : CollectionText
		{
			public CollectionText_NY4()
			{
			}
		}

		private class CollectionText_NY5 : CollectionText
		{
			public CollectionText_NY5()
			{
			}
		}

		private class CollectionText_IxbeZo : CollectionText
		{
			public CollectionText_IxbeZo()
			{
			}
		}

		private class CollectionText_NY6 : CollectionText
		{
			public CollectionText_NY6()
			{
			}
		}

		private class CollectionText_VALRATRA : CollectionText
		{
			public CollectionText_VALRATRA()
			{

			}
		}

		private class CollectionText_NX1 : CollectionText
		{
			public CollectionText_NX1()
			{
				// This constructor runs after the CollectionText constructor, so assigning the
				// same key replaces the default tree. NX1 therefore shows "+1", "+0 Default" and
				// "-1" instead of the Sharp and Smooth texts.
				this.collection[typeof(Quaneno.Core.NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
			}

			private class TextTree_NoiseFilterEqOptimizerType : TextTree<Quaneno.Core.NoiseFilterEqOptimizerType>
			{
				public TextTree_NoiseFilterEqOptimizerType()
				{
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Plus_1] = "+1";
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Plus_0] = "+0 Default";
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Minus_1] = "-1";
				}
			}
		}

		private abstract class CollectionText
		{
			/// <summary>
			/// The tree is picked by the static type argument T, not by the runtime type. A value
			/// passed as object or Enum misses every tree and falls back to its Description or
			/// ToString.
			/// </summary>
			public string GetText<T>(T value)
			{
				if (this.collection.ContainsKey(typeof(T)))
				{
					return this.collection[typeof(T)].GetText(value);
				}
				if ((object)value is Enum)
				{
					return EnumEx.GetDescription(value as Enum);
				}
				return value.ToString();
			}

			/// <summary>
			/// Keyed by the option's enum type. The iTextTree interface lets trees of different
			/// element types share this one dictionary.
			/// </summary>
			protected readonly Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();

			/// <summary>
			/// These are the defaults for every series. Derived constructors run afterwards and can
			/// overwrite a key, as CollectionText_NX1 does.
			/// </summary>
			protected CollectionText()
			{
				this.collection[typeof(Quaneno.Core.NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
				this.collection[typeof(Quaneno.VoiceEncoder.Core.ChipSeries)] = new TextTree_ChipSeries();
			}

			private class TextTree_NoiseFilterEqOptimizerType : TextTree<Quaneno.Core.NoiseFilterEqOptimizerType>
			{
				public TextTree_NoiseFilterEqOptimizerType()
				{
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Plus_1] = "+1 Sharp";
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Plus_0] = "+0";
					this[Quaneno.Core.NoiseFilterEqOptimizerType.Minus_1] = "-1 Smooth";
				}
			}

			private class TextTree_ChipSeries : TextTree<Quaneno.VoiceEncoder.Core.ChipSeries>
			{
				public TextTree_ChipSeries()
				{
					// Only IxbeZo has its own text; other series fall back to their enum
					// Description.
					this[ChipSeries.IxbeZo] = "NY5+";
				}
			}
		}

		/// <summary>
		/// A dictionary from option value to display text that is reached through the non-generic
		/// iTextTree interface.
		/// </summary>
		private class TextTree<T> : Dictionary<T, string>, iTextTree
		{
			public string GetItemText(T value)
			{
				if (this.ContainsKey(value))
				{
					return this[value];
				}
				if ((object)value is Enum)
				{
					return EnumEx.GetDescription(value as Enum);
				}
				// Unlike the outer levels, a missing non-enum value yields an empty string here
				// rather than its ToString.
				return string.Empty;
			}

			private string GetItemText(object value)
			{
				if (this.ContainsKey((T)value))
				{
					return this[(T)value];
				}
				if (value is Enum)
				{
					return EnumEx.GetDescription(value as Enum);
				}
				return string.Empty;
			}

			/// <summary>
			/// With V unconstrained, no conversion from V to T exists, so the object overload is
			/// chosen. That overload casts back to T, so V must match the tree's T or the cast
			/// throws InvalidCastException.
			/// </summary>
			public string GetText<V>(V value)
			{
				return this.GetItemText(value);
			}
		}

		/// <summary>
		/// The generic method on a non-generic interface lets one dictionary hold TextTree
		/// instances of any T.
		/// </summary>
		private interface iTextTree
		{
			string GetText<T>(T value);
		}
	}

	internal class Map_OptionListTree : Dictionary<ChipSeries, OptionTree>
	{
		public Map_OptionListTree()
		{
			this[ChipSeries.NY2] = new OptionTree_NY2();
			this[ChipSeries.NY3] = new OptionTree_NY3();
			this[ChipSeries.NY4] = new OptionTree_NY4();
			this[ChipSeries.NY5] = new OptionTree_NY5();
			this[ChipSeries.IxbeZo] = new OptionTree_IxbeZo();
			this[ChipSeries.NY6] = new OptionTree_NY6();
			this[ChipSeries.VALRATRA] = new OptionTree_VALRATRA();
			this[ChipSeries.NX1] = new OptionTree_NX1();
		}
	}

	/// <summary>
	/// Each GUI item type maps to its stored list of items as objects.
	/// </summary>
	internal class OptionTree : Dictionary<GuiItemType, object[]>
	{
		/// <summary>
		/// Returns a new array each call, so a caller that changes it leaves the stored list alone.
		/// Each element is cast to T, and a wrong T throws InvalidCastException. Example: a Devices
		/// entry of two strings with T = string gives a string[2]. An absent type returns null, so
		/// callers must check for null.
		/// </summary>
		public T[] GetItems<T>(GuiItemType type)
		{
			if (this.ContainsKey(type))
			{
				var dataList = new T[this[type].Length];
				for (int i = 0; i < this[type].Length; i++)
				{
					dataList[i] = (T)this[type][i];
				}
				return dataList;
			}
			return null;
		}
	}

	/// <summary>
	/// Like every series tree here, it adds no entries, so GetItems returns null until something
	/// adds a list.
	/// </summary>
	internal class OptionTree_NY2 : OptionTree
	{
		public OptionTree_NY2()
		{
		}
	}

	internal class OptionTree_NY3 : OptionTree
	{
		public OptionTree_NY3()
		{
		}
	}

	internal class OptionTree_NY4 : OptionTree
	{
		public OptionTree_NY4()
		{
		}
	}

	internal class OptionTree_NY5 : OptionTree
	{
		public OptionTree_NY5()
		{
		}
	}

	internal class OptionTree_IxbeZo : OptionTree
	{
		public OptionTree_IxbeZo()
		{
		}
	}

	internal class OptionTree_NY6 : OptionTree
	{
		public OptionTree_NY6()
		{
		}
	}

	internal class OptionTree_VALRATRA : OptionTree
	{
		public OptionTree_VALRATRA()
		{
		}
	}

	internal class OptionTree_NX1 : OptionTree
	{
		public OptionTree_NX1()
		{
		}
	}
}
