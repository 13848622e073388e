/*
 * Holds a link script's memories, segments and symbols, which a parser fills from a file or a
 * stream. The parser receives this instance and stores its results through the Set methods. After
 * parsing, a memory named "cb" is removed and the "program" memory's size is tripled. GetMemory
 * finds memories by name through a dictionary built on its first call.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Linker.Script.Parser;

namespace Quaneno.Assembly.Linker.Script {
	sealed class LinkScript : ILinkScript {
		public List<IScriptMemory> Memorys { get; set; }
		public List<IScriptSegment> Segments { get; set; }
		public List<IScriptSymbol> Symbols { get; set; }

		// name をキーにしたメモリ定義の辞書。GetMemory() の初回呼び出しで作成する。
		private Dictionary<string, IScriptMemory> _memoryMap;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="filepath">ファイルへのパス</param>
		/// <exception cref="System.IO.FileNotFoundException">ファイルが存在しない</exception>
		/// <exception cref="LinkerException">構文規則に違反</exception>
		public LinkScript(string filepath) {
			using (var fs = new FileStream(filepath, FileMode.Open, FileAccess.Read)) {
				Parse(fs);
			}
		}

		public LinkScript(Stream stream) {
			Parse(stream);
		}

		public List<IScriptMemory> GetMemorys() {
			return Memorys;
		}

		public List<IScriptSymbol> GetSymbols() {
			return Symbols;
		}

		/// <summary>
		/// Throws LinkerException E13008 for an unknown name. Names must be unique, because
		/// Dictionary.Add throws ArgumentException on a repeated key while the map is built. The
		/// result is cast to ScriptMemory.
		/// </summary>
		public ScriptMemory GetMemory(string name) {
			if (_memoryMap == null) {
				_memoryMap = new Dictionary<string, IScriptMemory>();
				foreach (IScriptMemory mem in Memorys) {
					_memoryMap.Add(mem.Name, mem);
				}
			}

			IScriptMemory found;
			if (!_memoryMap.TryGetValue(name, out found)) {
				throw new LinkerException(MessageCode.E13008, new string[] { name });
			}

			return (ScriptMemory)found;
		}

		public void SetMemorys(List<ScriptMemory> list) {
			Memorys = new List<IScriptMemory>();
			Memorys.AddRange(list);
		}

		public void SetSegments(List<ScriptSegment> list) {
			Segments = new List<IScriptSegment>();
			Segments.AddRange(list);
		}

		public void SetSymbols(List<ScriptSymbol> list) {
			Symbols = new List<IScriptSymbol>();
			Symbols.AddRange(list);
		}

		void Parse(Stream stream) {
			var parser = new Parser.Parser(new Lexer(stream), this);
			parser.Parse();


			if (Memorys != null) {
				// A "cb" memory at any position is removed; removing it triples the
				// program size, e.g. 1024 becomes 3072.
				int index = Memorys.FindIndex(x => x.Name == "cb");  // "cb" メモリがあれば取り除き、"program" のサイズを 3 倍にする
				if (index >= 0) {
					Memorys.RemoveAt(index);

					// If there is no "program" memory, "cb" is still removed and no size changes.
					ScriptMemory programMemory = Memorys.Find(x => x.Name == "program") as ScriptMemory;

					if (programMemory != null) {
						programMemory.Size *= 3;
					}
				}
			}
		}
	}
}
