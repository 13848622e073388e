/*
 * Builds the instrument data tables for export from a patch collection. The constructor clears the
 * static collections, puts the melodic patches in Id order and then the percussion patches in Id
 * order, and wraps each patch in an Instrument. Each Instrument creates its PatchTable entries.
 * Each PatchTable appends its own head, tail and env tables to the static collections, and either
 * reuses a matching freq table or fills the shared drum freq table. Because the collections are
 * static, building a new InstrumentTable wipes the tables of any earlier instance. Export and the
 * Accept methods then walk these collections by chip series or through a visitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using System.IO;

namespace Quaneno.MIDIConverter
{
	/// <summary>
	/// 这个类封装了数据表的生成，提供了生成的属性和操作方法
	/// 使用这个类生成Instrumet table
	/// 使用精确导出功能将数据表导出到文本文件中(Text file support)
	/// </summary>
	internal class InstrumentTable
	{
		#region Data Table struct

		#region Instrument

		/// <summary>
		/// 实例持有的数据结构
		/// </summary>
		public class Instrument
		{
			/// <summary>
			/// Assigns each PatchTable its zero-based position in this instrument's list as its
			/// Index, so the third table added gets Index 2.
			/// </summary>
			public class PatchTableCollection : EnumerableCollection<PatchTable>
			{
				internal void Add(PatchTable item)
				{
					InnerList.Add(item);
					item.Index = InnerList.Count - 1;
				}
			}

			/// <summary>
			/// These values are copied from the source patch at construction; only Name can change
			/// afterwards.
			/// </summary>
			private readonly int _id;
			private readonly bool _isPercussion;
			private string _name = string.Empty;
			private readonly PatchTableCollection _patchTables = new PatchTableCollection();
			/// <summary>
			/// 用指定的条件生成一个数据表,它可以生成一个InstrumentTable.Instrument结构，
			/// 可以将这个结构添加到InstrumentTable.InstrumnetCollection
			/// </summary>
			internal Instrument(Quaneno.Audio.Idb2.IdbFileV2Patch patch)
			{
				_name = patch.Name;
				_id = patch.Id;
				_isPercussion = patch.IsPercussion;

				// A percussion patch yields at most one PatchTable, built from patch.Content, and
				// only when that content has an AD patch; its SubPatches are ignored. A melodic
				// patch yields one PatchTable per sub-patch, in sub-patch order.
				if (_isPercussion)
				{
					if (patch.Content.HasAdPatch)
					{
						PatchTable patchTable = new PatchTable(this,new PatchTypeContentPair( patch.IsPercussion,patch.Content));
						_patchTables.Add(patchTable);
					}
					// The return keeps percussion patches out of the sub-patch loop below.
					return;
				}
				foreach (PatchContent content in patch.SubPatches)
				{
					PatchTable patchTable = new PatchTable(this, new PatchTypeContentPair(patch.IsPercussion, content));
					_patchTables.Add(patchTable);
				}
			}

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			public bool IsPercussion
			{
				get { return _isPercussion; }
			}

			public PatchTableCollection PatchTables
			{
				get { return _patchTables; }
			}


			public int Id
			{
				get { return _id; }
			}		

			public void Accept(IInstrumentTableVisitor visitor)
			{
				visitor.VisitInstrument(this);
			}

			/// <summary>
			/// InstrumentCollection.Add sets this. Percussion instruments count from zero again
			/// after the melodic ones.
			/// </summary>
			internal int Index
			{
				set;
				get;
			}
		}
		#endregion

		#region PatchTable

		/// <summary>
		/// 记录引用关系的数据结构
		/// </summary>
		public class PatchTable
		{
			private readonly ADSRMode _adsrMode;
			private readonly SubPatchMode _subPatchMode;


			/// <summary>
			/// 这个构造方法接收一个不为空的PatchTypeContentPair实例和一个不为空的Instrument实例。
			/// 它初始化用于扫描音色包以建立Instrument table的有效数据。
			/// </summary>
			public PatchTable(Instrument owner, PatchTypeContentPair patchContentPair)
			{
				// Owner must be set before the IsPercussion check further down, which reads it to
				// choose how the freq table is built.
				Owner = owner;
				PatchContent content = patchContentPair.PatchContent;

				Name = content.Name;
				this.PitchRange = new PitchRange(content.BasePitch,
					content.MinPitch, content.MaxPitch);
				_patchBase = content.PatchBase;

				// The AD (head) and SR (tail) encodings pick the mode. PCM/PCM gives AllPCM,
				// DPCM/PCM gives H_DPCM_T_PCM and PCM/DPCM gives H_PCM_T_DPCM. Any other pair,
				// including DPCM/DPCM, falls through to AllDPCM.
				if (content.AdPatchQulity == Core.VoiceEncodingFactor.PCM &&
					content.SrPatchQulity == Core.VoiceEncodingFactor.PCM)
				{
					_subPatchMode = SubPatchMode.AllPCM;
				}
				else if (content.AdPatchQulity == Core.VoiceEncodingFactor.DPCM &&
					content.SrPatchQulity == Core.VoiceEncodingFactor.PCM)
				{
					_subPatchMode = SubPatchMode.H_DPCM_T_PCM;
				}
				else if (content.AdPatchQulity == Core.VoiceEncodingFactor.PCM &&
					content.SrPatchQulity == Core.VoiceEncodingFactor.DPCM)
				{
					_subPatchMode = SubPatchMode.H_PCM_T_DPCM;
				}
				else
				{
					_subPatchMode = SubPatchMode.AllDPCM;
				}
				_adsrMode = GetAdsrMode(content.HasAdPatch, content.HasSrPatch);

				// Percussion tables all point to the one shared drum freq table. Melodic tables
				// share freq tables that compare equal.
				if (owner.IsPercussion)
				{
					FillPercussionFreqTable(patchContentPair);
				}
				else
				{
					GenerateFreqTable(patchContentPair);
				}

				// Every PatchTable appends a fresh tail, head and env table without checking for
				// duplicates, so each of those collections' Index values follows PatchTable
				// creation order. headTables is the same object that HeadTables returns.
				InstrumentTable.TailTables.Add(TailTable = new TailTable(patchContentPair));
				InstrumentTable.headTables.Add(HeadTable = new HeadTable(patchContentPair));
				InstrumentTable.EnvTables.Add(EnvTable = new EnvTable(patchContentPair));
			}

			/// <summary>
			/// generate Freqency table
			/// </summary>
			/// <param name="patchContentPair"></param>
			private void GenerateFreqTable(PatchTypeContentPair patchContentPair)
			{
				// Builds a candidate table and scans the existing non-drum freq tables for one
				// that == reports equal; the first match is reused. With no match, the candidate
				// is added and gets the next index. For example, two sub-patches whose candidates
				// compare equal both end up pointing at the first one's table.
				FreqTable calcFreqTabl = new FreqTable(patchContentPair);

				bool hasExist = false;
				foreach (var tmpFreqTable in InstrumentTable.FreqTables)
				{
					if (tmpFreqTable is DrumFreqTable)
					{
						continue;
					}
					if (tmpFreqTable == calcFreqTabl)
					{
						hasExist = true;
						FreqTable = tmpFreqTable;
						break;
					}
				}
				if (!hasExist)
				{
					InstrumentTable.FreqTables.Add(calcFreqTabl);
					FreqTable = calcFreqTabl;
				}
			}

			/// <summary>
			/// Fill Percussion Freq
			/// </summary>
			/// <param name="patchContentPair"></param>
			private void FillPercussionFreqTable(PatchTypeContentPair patchContentPair)
			{

				// The shared DrumFreqTable is updated with this pair and becomes this PatchTable's
				// FreqTable. A separate DrumFreqTable holding this patch's own drum values is also
				// added to the DrumFreqTables list, where it gets its own index.
				var drumFreqTabl = InstrumentTable.FreqTables.DrumFreqTable;
				drumFreqTabl.SetValue(patchContentPair);


				DrumFreqTable rawDrumTable = new DrumFreqTable();
				rawDrumTable.SetDrumFreqValue(patchContentPair);
				InstrumentTable.FreqTables.AddDrum(rawDrumTable);

				FreqTable = drumFreqTabl;
			}

			/// <summary>
			/// 记录名称
			/// </summary>
			public string Name
			{
				get;
				set;
			}
			internal int Index
			{
				get;
				set;
			}
			/// <summary>
			/// 记录音源的音域和偏移量
			/// </summary>
			public PitchRange PitchRange
			{
				get;
				private set;
			}

			/// <summary>
			/// 记录FREQ表的结构。
			/// </summary>
			public FreqTable FreqTable
			{
				get;
				private set;
			}
			/// <summary>
			/// Both flags give ADSR and only AD gives AD. Every other case returns SR, including
			/// when neither flag is set.
			/// </summary>
			private static ADSRMode GetAdsrMode(bool hasAd, bool hasSr)
			{
				if (hasAd && hasSr)
				{
					return ADSRMode.ADSR;
				}
				if (hasAd)
				{
					return ADSRMode.AD;
				}
				return ADSRMode.SR;
			}
			/// <summary>
			/// 记录当前实例所引用的instrument实例 
			/// </summary>
			public Instrument Owner
			{
				get;
				private set;
			}
			/// <summary>
			/// 记录当前实例的ADSR模式。
			/// </summary>
			public ADSRMode ADSRMode
			{
				get { return _adsrMode; }
			}
			/// <summary>
			/// 引用TailTable的实例
			/// </summary>
			public TailTable TailTable
			{
				get;
				private set;
			}
			/// <summary>
			/// 引用HeadTable的实例
			/// </summary>
			public HeadTable HeadTable
			{
				get;
				private set;
			}
			/// <summary>
			/// 引用EnvTable的实例
			/// </summary>
			public EnvTable EnvTable
			{
				get;
				private set;
			}

			/// <summary>
			/// 记录PatchContent的子音色编码方式
			/// </summary> 
			public SubPatchMode SubPatchMode
			{
				get { return _subPatchMode; }
			}
			private readonly Quaneno.Audio.Idb2.MetaData.PatchBase _patchBase;
			public Quaneno.Audio.Idb2.MetaData.PatchBase PatchBase
			{
				get { return _patchBase; }
			}
			public void Accept(IInstrumentTableVisitor visitor)
			{
				visitor.VisitPatchTable(this);
			}
		}
		#endregion

		#endregion

		#region Send data table content to text file
		/// <summary>
		/// 词法：
		///		所有关键字不区分大小写。
		/// 
		///		<dim1>:=	@"<", @"\s+", ((\s+)|(\nl))*;
		///		<dim2>:= @"\s*;", @ "(\s|\nl)*";
		///		<attr>:= @"\s*:";
		///  增加换行符增加易读性。
		/// <InstrumentTable>::=
		///		@"InstrumentTable", @"{";
		///			((<Instruments><TailTables>|
		///			  <TailTables><Instruments>)<HeadTable><FreqTable><EnvTable>)+
		///		@"};";
		/// 
		/// <Instruments>::=
		///		@"Instrument", @ "Instruments", @"{";
		///			(<Instrument>)+
		///		@"};";
		/// 
		/// <Instrument>::=
		///		@"PatchTable", <dim1>, @"{" <dim2>
		///				@"Index", <attr>, @"int literal" <dim2>
		///				@"Relative",  <attr>,
		///				@"{", <dim2>
		///					@"BasePitch",	<attr>, @"int literal";
		///					@"MinPitch", <attr>,	 @"int literal";
		///					@"MaxPitch", <attr>,	 @"int literal" <dim2>
		///				@"};" <dim2>
		///				@"HeadTable",	<attr>, @"head table name", <dim2>
		///				@"TailTable",	<attr>, @"tail table name", <dim2>
		///				@"FreqTable",	<attr>, @"freq table name", <dim2>
		///				@"EnvTable",	<attr>, @"env table name", <dim2>
		///				@"SubPatchMode",		<attr>, @"subpatchmode string", <dim2>
		///				@"ADSRMode",		<attr>, @"adsr mode string", <dim2>
		///				@"HasDrumFreqTable", <attr>, @"bollean expression"
		///				@"DrumFreqTable",	<attr>, @"drum freq table name"
		///		@"}"<dim2>
		/// </summary>
		public class InstrumentCollection : EnumerableCollection<Instrument>
		{
			/// <summary>
			/// Percussion items subtract instCount so that their indexes start at zero. This relies
			/// on all melodic instruments being added first, as the InstrumentTable constructor
			/// does. Example: with instCount 3, the first percussion item is the fourth entry, so
			/// Count 4 gives 4 - 3 - 1 = 0.
			/// </summary>
			internal void Add(Instrument item, int instCount)
			{
				InnerList.Add(item);
				if (item.IsPercussion)
				{
					item.Index = InnerList.Count - instCount - 1;
				}
				else
				{
					item.Index = InnerList.Count - 1;
				}
			}
		}
		//<TailTables>::=
		//    @"TailPatchTable", @"{";
		//		(expression)+
		//	@"}";
		public class TailTableCollection : EnumerableCollection<TailTable>
		{
			internal void Add(TailTable item)
			{
				InnerList.Add(item);
				item.Index = InnerList.Count - 1;
			}
		}

		//<TailPatchTable>::=     @"TailPatchTable", <dim1>,     @"{",<dim2>
		//      @"Index", <attr>, @"int literal",<dim2>
		//      @"Name",  <attr>, @"string literal", <dim2>
		//      @"Bytes", <attr>, @"byte size",<dim2>
		//    @"}",<dim2>
		//</TailPatchTable>
		public class HeadTableCollection : EnumerableCollection<HeadTable>
		{
			internal void Add(HeadTable item)
			{
				InnerList.Add(item);
				item.Index = InnerList.Count - 1;
			}
		}

		public class EnvTableCollection : EnumerableCollection<EnvTable>
		{
			internal void Add(EnvTable item)
			{
				InnerList.Add(item);
				item.Index = InnerList.Count - 1;
			}
		}

		/// <summary>
		/// Melodic freq tables go in freqTables, which is the only list enumeration yields.
		/// Per-patch drum tables go in a separate list, and the single shared DrumFreqTable sits in
		/// neither list.
		/// </summary>
		public class FreqTableCollection : IEnumerable<FreqTable>
		{
			private	List<FreqTable> freqTables = new List<FreqTable>();


			private readonly DrumFreqTable _drumFreqTable = new DrumFreqTable();
			public IEnumerator<FreqTable> GetEnumerator()
			{
				return freqTables.GetEnumerator();

			}
			System.Collections.IEnumerator
				System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();

			}
			internal void Add(FreqTable tab)
			{
				freqTables.Add(tab);
				tab.Index = freqTables.Count - 1;
			}
			private readonly List<DrumFreqTable> _drumFreqTables = new List<DrumFreqTable>();

			internal void AddDrum(DrumFreqTable tab)
			{
				_drumFreqTables.Add(tab);
				tab.Index = _drumFreqTables.Count - 1;
			}
			internal List<DrumFreqTable> DrumFreqTables
			{
				get { return _drumFreqTables; }
			}
			internal DrumFreqTable DrumFreqTable
			{
				get { return _drumFreqTable; }
			}

			/// <summary>
			/// Clear empties both lists but keeps the same shared DrumFreqTable instance and its
			/// contents.
			/// </summary>
			internal void Clear()
			{
				freqTables.Clear();
				_drumFreqTables.Clear();
			}
		}

		#endregion

		#region Include file style table

		/// <summary>
		/// Base class for the tables exported as separate include files; it keeps the source pair
		/// and derives file-style names from it.
		/// </summary>
		public abstract class IncludeFileTable
		{
			protected PatchTypeContentPair patchContentPair;

			protected IncludeFileTable(PatchTypeContentPair patchContentPair)
			{
				this.patchContentPair = patchContentPair;

				// Both names go through AssemblerDefect.RegenFileName. The first comes from the
				// patch name; the second comes from the wave source file name with its directory
				// and extension removed.
				_name = AssemblerDefect.RegenFileName(patchContentPair.PatchContent.Name);
				_wavName = AssemblerDefect.RegenFileName(Path.GetFileNameWithoutExtension(patchContentPair.PatchContent.PatchBase.WaveSourceFileName));
			}
			public PatchTypeContentPair PatchContentPair
			{
				get
				{
					return patchContentPair;
				}
			}
			public int Index
			{
				get;
				internal set;
			}
			private readonly string _name = string.Empty;
			public string Name
			{
				get { return _name; }
			}
			private readonly string _wavName = string.Empty;
			public string WavName
			{
				get { return _wavName; }
			}
			public abstract void Export(string fileName);

			public abstract void Accept(IInstrumentTableVisitor visitor);
		}

		public class TailTable : IncludeFileTable
		{
			internal TailTable(PatchTypeContentPair patchContentPair)
				: base(patchContentPair)
			{

			}
			/// <summary>
			/// Writes the tail (SR) part of the patch using the encoder for the configured chip
			/// series; any exception passes through unchanged.
			/// </summary>
			public override void Export(string fileName)
			{
				PatchContent patchContent = patchContentPair.PatchContent;
				try
				{
					// Any chip series other than NY6 is encoded in VALRATRA form.
					if (ConversionSettings.ChipSeries == ChipSeriesEnum.NY6)
					{
						patchContent.NY6EncodeSR(fileName);
					}
					else
					{
						patchContent.NY7EncodeSR(fileName);
					}
				}
				finally
				{
				}

			}
			public override void Accept(IInstrumentTableVisitor visitor)
			{
				visitor.VisitTailTable(this);
			}
		}
		//<HeadPatchTable>::=     @"HeadPatchTable", @"{",
		//										<dim2>
		//      @"Index", <attr>, @"int literal",<dim2>
		//      @"Name",  <attr>, @"string literal", <dim2>
		//      @"Bytes", <attr>, @"byte size",<dim2>
		//    @"};", <dim2>
		//</HeadPatchTable>

		public class HeadTable : IncludeFileTable
		{
			internal HeadTable(PatchTypeContentPair patchContentPair)
				: base(patchContentPair)
			{
			}

			/// <summary>
			/// Writes the head (AD) part using the encoder for the configured chip series. A
			/// failure reaches callers as a plain Exception that carries only the original message.
			/// </summary>
			public override void Export(string fileName)
			{
				PatchContent patchContent = patchContentPair.PatchContent;
				try
				{
					if (ConversionSettings.ChipSeries == ChipSeriesEnum.NY6)
					{
						patchContent.NY6EncodeAD(fileName);
					}
					else
					{
						patchContent.NY7EncodeAD(fileName);
					}
				}
				catch (Exception ex)
				{
					throw new Exception(ex.Message);
				}

			}

			public override void Accept(IInstrumentTableVisitor visitor)
			{
				visitor.VisitHeadTable(this);
			}

		}
		//<EnvTable>::=
		//    @"EnvPatchTable", @"{",<dim2>
		//      @"Index", @"int literal",<dim2>
		//      @"Name", @"string literal",<dim2>
		//      @"Bytes", @"byte size",<dim2>
		//    @"}",<dim2>
		//</EnvTable>
		public class EnvTable : IncludeFileTable
		{

			internal EnvTable(PatchTypeContentPair patchContentPair)
				: base(patchContentPair)
			{

			}

			public override void Accept(IInstrumentTableVisitor visitor)
			{
				visitor.VisitEnvTable(this);
			}
			/// <summary>
			/// Writes the envelope file for the configured chip series. A failure is rethrown with
			/// the "Env Copy Fail!" prefix followed by the full text of the original exception.
			/// </summary>
			public override void Export(string fileName)
			{
				try
				{
					if (ConversionSettings.ChipSeries == ChipSeriesEnum.NY6)
					{
						patchContentPair.PatchContent.ExportEn6File(fileName);
					}
					else
					{
						patchContentPair.PatchContent.ExportEn7File(fileName);
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Env Copy Fail!" + ex);
				}
			}
		}
		#endregion

		#region Solve legacy table
		/// <summary>
		/// These static collections are shared by every instance. The PatchTable constructor writes
		/// to them while instruments are being built.
		/// </summary>
		private static readonly InstrumentCollection instruments = new InstrumentCollection();
		private static readonly FreqTableCollection freqTables = new FreqTableCollection();
		private static readonly TailTableCollection tailTables = new TailTableCollection();
		private static readonly HeadTableCollection headTables = new HeadTableCollection();
		private static readonly EnvTableCollection envTables = new EnvTableCollection();

		public static FreqTableCollection FreqTables
		{
			get { return freqTables; }
		}
		public static TailTableCollection TailTables
		{
			get { return tailTables; }
		}

		public static HeadTableCollection HeadTables
		{
			get { return headTables; }
		}

		public static EnvTableCollection EnvTables
		{
			get { return envTables; }
		}

		/// <summary>
		/// table for instrumnet collection
		/// </summary>
		public IEnumerable<Instrument> Instruments
		{
			get { return instruments; }
		}

		/// <summary>
		/// 用指定数据生成一个数据表
		/// </summary>
		/// <param name="patches">音色包</param>
		public InstrumentTable(IPatchCollection patches)
		{
			// Clearing first makes every Index restart at zero for this build.
			instruments.Clear();
			freqTables.Clear();
			tailTables.Clear();
			headTables.Clear();
			envTables.Clear();

			// init used patch
			int instCount = 0;
			// The caller's collection is sorted by Id, cleared and refilled in place, melodic
			// patches first and then percussion. instCount ends up as the number of melodic
			// patches. Example: Ids 5 (drum), 3 and 1 become the order 1, 3, 5 with instCount 2.
			// The instruments then get Index 0 and 1, and the drum gets Index 0.
			var sortedUsedPatchs = patches.OrderBy(x => x.Id).ToList();
			patches.Clear();

			var instList = sortedUsedPatchs.Where(sortedUsedPatch => !sortedUsedPatch.IsPercussion).ToList();


			foreach (var sortedUsedPatch in instList)
			{
				patches.Add(sortedUsedPatch);
				instCount++;
			}
			var drumList = sortedUsedPatchs.Where(sortedUsedPatch => sortedUsedPatch.IsPercussion).ToList();
			foreach (var sortedUsedPatch in drumList)
			{
				patches.Add(sortedUsedPatch);
			}


			// Each entry is cast to IdbFileV2Patch, and instruments are created in the reordered
			// sequence.
			foreach (IdbFileV2Patch patch in patches)
			{
				var strumentTable = new Instrument(patch);
				instruments.Add(strumentTable, instCount);
			}
		}
		#endregion

		#region Export Method

		/// <summary>
		/// NY6 uses the NY6 exporter; every other chip series uses the VALRATRA exporter.
		/// </summary>
		public void Export(string outputFileName)
		{
			InstrumentTableExporter infoWriter = new InstrumentTableExporter(outputFileName);
			if (ConversionSettings.ChipSeries == ChipSeriesEnum.NY6)
			{
				infoWriter.ExportNY6(this);
			}
			else
			{
				infoWriter.ExportVALRATRA(this);
			}
		}


		#endregion

		public void Accept(IInstrumentTableVisitor visitor)
		{
			visitor.VisitInstrumentTable(this);
		}
		/// <summary>
		/// InnerList is protected so that subclasses can add items and set each item's Index from
		/// its position.
		/// </summary>
		public abstract class EnumerableCollection<T> : IEnumerable<T>
		{
			protected List<T> InnerList = new List<T>();


			public IEnumerator<T> GetEnumerator()
			{
				return InnerList.GetEnumerator();
			}

			System.Collections.IEnumerator
				System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			internal void Clear()
			{
				InnerList.Clear();
			}

			public int Count
			{
				get { return InnerList.Count; }
			}
		}
	}
}
