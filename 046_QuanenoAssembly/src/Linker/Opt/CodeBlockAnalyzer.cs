/*
 * Splits the intermediate-code list into blocks, links each block's calls and gotos to the blocks
 * they land in, orders the blocks so callers come before callees, and writes the result as a
 * Graphviz call graph. AnalyzeCodeBlock must run before AnalyzeTopological, because the sort reads
 * the TargetBlock that the first pass fills in on each edge. PrintCodeBlock chains the two and
 * then calls DumpBlock. A block ends just before the next node marked as a block head, or at the
 * end of the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker.Opt
{
	/// <summary>
	/// コードブロックの分析です。
	/// </summary>
	internal class CodeBlockAnalyzer
	{
		/// <summary>逆アセンブルしたコードを分割し、依存関係を分析します。</summary>
		/// <returns>呼び出しの入口から順にリストにしたもの。</returns>
		public static List<CodeBlock> AnalyzeCodeBlock(LinkedList<IntermediateCode> iCodeList)
		{
			// ブロックごとに分割
			Dictionary<IntermediateCode, CodeBlock> block_dict = new Dictionary<IntermediateCode, CodeBlock>();
			// Each new block starts at the node right after the previous block's end, so every
			// node lands in exactly one block. The dictionary is keyed by each block's first
			// instruction.
			LinkedListNode<IntermediateCode> node = iCodeList.First;
			while (node != null) {
				CodeBlock block = CreateCodeBlock(node);
				block_dict[node.Value] = block;
				if (block.EndNode != null) {
					node = block.EndNode.Next;
				} else {
					node = null;
				}
			}
			List<CodeBlock> unsort_block = block_dict.Values.ToList();
			// エッジをつなげていく
			foreach (CodeBlock block in unsort_block) {
				List<CodeBlockEdge> remove_list = new List<CodeBlockEdge>();
				foreach (CodeBlockEdge edge in block.OutGoing) {
					// RefiCode is the instruction the jump points at. Walking back to the nearest
					// block head, or to the first node of the list, finds the block that contains
					// the target, even when the jump lands mid-block.
					LinkedListNode<IntermediateCode> top_icode = edge.CallerNode.Value.RefiCode;
					while (!top_icode.Value.IsBlockHead && top_icode.Previous != null) {
						top_icode = top_icode.Previous;
					}
					// A jump to the start of its own block would become a self-loop that the sort
					// could never release. Such edges are collected here and removed only after
					// the loop, because OutGoing cannot change while it is being enumerated.
					if (top_icode == block.StartNode) {
						remove_list.Add(edge);
					}
					// If the walk stops on a node that starts no block, the whole analysis returns
					// null, and PrintCodeBlock then writes nothing.
					if (!block_dict.TryGetValue(top_icode.Value, out edge.TargetBlock)) {
						return null;
					}
				}
				// ブロック先頭への呼び出しは除外する(ループ回避のため)
				foreach (CodeBlockEdge edge in remove_list) {
					block.OutGoing.Remove(edge);
				}
			}
			return unsort_block;
		}

		/// <summary>ブロックを呼び出し呼び出される関係順に並べ替えます。</summary>
		public static List<CodeBlock> AnalyzeTopological(List<CodeBlock> unsort_block)
		{
			// This is Kahn's algorithm: count incoming edges, start from blocks nothing jumps to,
			// and release a block once all of its callers are emitted. Blocks on a cycle never
			// reach zero and are left out. For example, A→B, B→C, C→B gives B a count of 2;
			// emitting A drops it to 1, so the result is only [A].
			Dictionary<CodeBlock, int> block_ref_count = new Dictionary<CodeBlock, int>();
			foreach (CodeBlock block in unsort_block) {
				block_ref_count[block] = 0;
			}
			foreach (CodeBlock block in unsort_block) {
				foreach (CodeBlockEdge edge in block.OutGoing) {
					block_ref_count[edge.TargetBlock]++;
				}
			}
			Queue<CodeBlock> queue = new Queue<CodeBlock>();
			foreach (CodeBlock block in unsort_block) {
				if (block_ref_count[block] == 0) {
					queue.Enqueue(block);
				}
			}
			List<CodeBlock> topological_sorted_block = new List<CodeBlock>();
			while (queue.Count > 0) {
				CodeBlock block = queue.Dequeue();
				topological_sorted_block.Add(block);
				foreach (CodeBlockEdge edge in block.OutGoing) {
					block_ref_count[edge.TargetBlock]--;
					if (block_ref_count[edge.TargetBlock] == 0) {
						queue.Enqueue(edge.TargetBlock);
					}
				}
			}
			return topological_sorted_block;
		}

		/// <summary>ブロックからラベル名を得る。</summary>
		public static string GetLabel(CodeBlock block)
		{
			// Uses the first symbol on the block's first instruction; otherwise it falls back to
			// "s" plus the serial, so serial 42 gives s42. One leading underscore is then removed.
			IntermediateCode top_iCode = block.StartNode.Value;
			LinkedList<IRelocSymbol> symList = top_iCode.SymbolList;
			string label;
			if (symList != null && symList.First != null) {
				label = symList.First.Value.Name;
			} else {
				label = String.Format("s{0}", top_iCode.Serial);
			}
			if (label.StartsWith("_")) {
				label = label.Substring(1);
			}
			if (label == "" && block.StartNode.Value.AbsoluteAddressInByte == 0x00) {
				label = "reset-vector";
			} else if (label == "" && block.StartNode.Value.AbsoluteAddressInByte == 0x10) {
				label = "int-vector";
			}
			return label;
		}

		public static void PrintCodeBlock(IOptimizeLogger log, LinkedList<IntermediateCode> iCodeList, bool showRomSize)
		{
			List<CodeBlock> blockList = AnalyzeCodeBlock(iCodeList);
			if (blockList == null) {
				return;
			}
			blockList = AnalyzeTopological(blockList);
			DumpBlock(log, blockList, showRomSize);
		}

		/// <summary>開始位置から終了位置までのブロックを作成します。
		/// </summary>
		static CodeBlock CreateCodeBlock(LinkedListNode<IntermediateCode> start)
		{
			// Adds ByteSize/2 per instruction, so a 4-byte code counts as 2 words. It records an
			// edge for each call, and for each goto not marked FakeRet. Only the next node's head
			// flag ends the block, so a block always holds at least its start node.
			CodeBlock block = new CodeBlock();
			block.StartNode = start;
			for (LinkedListNode<IntermediateCode> node = start; node != null; node = node.Next) {
				block.SizeInWord += node.Value.ByteSize / 2;
				switch (node.Value.Op) {
				case IntermediateOp.NY8_2WORD_FCALL:
				case IntermediateOp.NY8_LCALL:
					CodeBlockEdge edge = new CodeBlockEdge();
					edge.CallerNode = node;
					edge.TargetBlock = null;	// 参照解決するまでヌル
					block.OutGoing.Add(edge);
					break;
				case IntermediateOp.NY8_2WORD_FGOTO:
				case IntermediateOp.NY8_LGOTO:
					if (!node.Value.FakeRet) {
						edge = new CodeBlockEdge();
						edge.CallerNode = node;
						edge.TargetBlock = null;	// 参照解決するまでヌル
						edge.IsGoto = true;
						block.OutGoing.Add(edge);
					}
					break;
				}
				if (node.Next == null || node.Next.Value.IsBlockHead) {
					block.EndNode = node;
					break;
				}
			}
			return block;
		}

		/// <summary>ブロックの依存をダンプします。</summary>
		static void DumpBlock(IOptimizeLogger log, List<CodeBlock> blockList, bool showRomSize)
		{
			// Node lines are written before edge lines. A label with a colon keeps only the text
			// after the first colon and is drawn in italics. A byte address is shown halved, so
			// byte 0x20 prints ABS 0x10.
			string fileName = null;
			using (TextWriter out1 = log.Create("call-graph.dot", out fileName)) {
				out1.WriteLine("// call graph -*- mode:dot; coding:utf-8 -*-");
				out1.WriteLine();
				out1.WriteLine("digraph G {");
				out1.WriteLine("    rankdir=LR;");
				out1.WriteLine("fontname=\"Consolas\";");
				foreach (CodeBlock block in blockList) {
					IntermediateCode top_iCode = block.StartNode.Value;
					LinkedList<IRelocSymbol> symList = top_iCode.SymbolList;
					string serial = String.Format("s{0}", top_iCode.Serial);
					string label = GetLabel(block);
					string extArg = "";
					int pos = label.IndexOf(':');
					if (pos >= 0) {
						label = label.Substring(pos +1);
						extArg = " fontname=\"Consolas italic\"";
					}
					if (top_iCode.AbsoluteAddressInByte != null) {
						label += String.Format(" ABS 0x{0:X}", top_iCode.AbsoluteAddressInByte.Value >> 1);
					}
					if (showRomSize) {
						label += "\\n" + block.SizeInWord.ToString() + " word";
					}
					out1.WriteLine("    {0,-5} [label=\"{1}\"{2}];", serial, label.TrimStart(), extArg);
				}
				// Only one arrow is drawn per caller–target pair. The first edge in OutGoing
				// decides whether that arrow is labelled goto.
				HashSet<CodeBlock> temp = new HashSet<CodeBlock>();
				foreach (CodeBlock cb in blockList) {
					temp.Clear();
					IntermediateCode top_iCode = cb.StartNode.Value;
					string serial = String.Format("s{0}", top_iCode.Serial);
					foreach (CodeBlockEdge edge in cb.OutGoing) {
						if (!temp.Contains(edge.TargetBlock)) {
							temp.Add(edge.TargetBlock);
							IntermediateCode call_iCode = edge.TargetBlock.StartNode.Value;
							string target_serial = String.Format("s{0}", call_iCode.Serial);
							if (edge.IsGoto) {
								out1.WriteLine("    {0,-5} -> {1,-5} [label=\"goto\"];", serial, target_serial);
							} else {
								out1.WriteLine("    {0,-5} -> {1};", serial, target_serial);
							}
						}
					}
				}
				out1.WriteLine("}");
			}
			// When a file was created and dot.exe exists at this path, it renders a PNG next to
			// the file and the method waits for it. Any exception is swallowed, so rendering
			// cannot fail the dump.
			if (fileName != null) {
				string dot = @"C:\cygwin64\bin\dot.exe";
				if (File.Exists(dot)) {
					try {
						ProcessStartInfo pi = new ProcessStartInfo(dot, "-Tpng -O \""+ fileName +"\"");
						pi.CreateNoWindow = true;
						pi.UseShellExecute = false;
						Process p = Process.Start(pi);
						p.WaitForExit();
					} catch {
					}
				}
			}
		}
	} // class CodeBlockAnalyzer

	/// <summary>
	/// Records one call or goto: the instruction that jumps, and the block it lands in once
	/// AnalyzeCodeBlock resolves it.
	/// </summary>
	internal class CodeBlockEdge
	{
		/// <summary>呼び出し元</summary>
		public LinkedListNode<IntermediateCode> CallerNode;

		/// <summary>呼び出し先</summary>
		public CodeBlock TargetBlock;

		/// <summary>
		/// goto による呼び出しのときに真。
		/// </summary>
		public bool IsGoto;
	}
} // namespace Quaneno.Assembly.Linker.Opt
