/*
 * Holds one memory block of a link script. Its properties start at the constructor defaults and
 * are changed by parsed option setters through Set, keyed by ScriptOptionType. Segments are
 * attached with AddSegment and read through GetSegmentList.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Script {
	class ScriptMemory : IScriptMemory, ISetable {
		public List<IScriptSegment> SegmentsImp = new List<IScriptSegment>();

		public ScriptMemory(string name) {
			Name = name;
			Define = false;
			File = string.Empty;
			Fill = false;
			FillVal = 0;
			Size = 0;
			Start = -1;
			Type = ScriptMemType.Ro;
			PageSize = 0;
			Output = true;
		}

		public string Name { get; set; }

		public bool Define { get; set; }

		public string File { get; set; }

		public bool Fill { get; set; }

		public int FillVal { get; set; }

		public int PageSize { get; set; }

		public int Size { get; set; }

		public int Start { get; set; }

		public bool Output { get; set; }

		public bool Omission { get; set; }

		public ScriptMemType Type { get; set; }

		public IList<IScriptSegment> GetSegmentList() {
			// AsReadOnly wraps the same list rather than copying it. Segments added later
			// therefore show up in a wrapper already returned, but callers cannot add through it.
			return SegmentsImp.AsReadOnly();
		}

		public void AddSegment(ScriptSegment seg) {
			// A segment inherits the memory's Type only if that Type is already set when the
			// segment is added. A segment whose Load names another memory keeps None.
			SegmentsImp.Add(seg);
			
			// Load メモリと紐付けられたセグメントの場合には、セグメントタイプの初期値をメモリタイプと同じに設定する。
			if (seg.Load == Name && seg.Type == ScriptMemType.None) {
					seg.Type = Type;
			}
		}

		/// <summary>
		/// Options a memory lacks, such as Load, Offset or Run, have no case and are ignored. Each
		/// cast requires value to have the matching type, or InvalidCastException is thrown.
		/// </summary>
		public void Set(ScriptOptionType option, object value) {
			switch (option) {
				case ScriptOptionType.Name:
					Name = (string)value;
					break;

				case ScriptOptionType.Define:
					Define = (bool)value;
					break;

				case ScriptOptionType.File:
					File = (string)value;
					break;

				case ScriptOptionType.Fill:
					Fill = (bool)value;
					break;

				case ScriptOptionType.FillVal:
					FillVal = (int)value;
					break;

				case ScriptOptionType.PageSize:
					PageSize = (int)value;
					break;

				case ScriptOptionType.Size:
					Size = (int)value;
					break;

				case ScriptOptionType.Start:
					Start = (int)value;
					break;

				case ScriptOptionType.Output:
					Output = (bool)value;
					break;

				case ScriptOptionType.Type:
					Type = (ScriptMemType)value;
					break;

				case ScriptOptionType.Omission:
					Omission = (bool)value;
					break;
			}
		}

		public override string ToString() { return Name; }
	}
}
