/*
 * Builds call trees from the code blocks for the main loop and the interrupt routine, and lists
 * the functions reachable from both. The result is stored on the link context, and the instruction
 * list is not changed, so Optimize always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Linker.Core;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
	internal class NY8CallGraphCollect : INY8OptimizeRule
	{
		private readonly LinkContext context;

		public NY8CallGraphCollect(LinkContext context)
		{
			this.context = context;
		}

		public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
		{
			log.Print(1, nameof(NY8CallGraphCollect));

			var blocks = CodeBlockAnalyzer.AnalyzeCodeBlock(iCodeList);

			// _mainの名前をさがす
			// _main命令がある ⇒ _mainはMainループ
			// __sdcc_interruptの名前をさがす
			// __sdcc_interrupt命令がある ⇒ __sdcc_interruptはInterruptルーチン
			CodeBlock mainBlock = null;
			CodeBlock interruptBlock = null;
			// Roots are recognised by a symbol at a block's first instruction. The search stops
			// once both are found; until then a later match replaces an earlier one.
			foreach (var block in blocks)
			{
				foreach (var symbol in block.StartNode.Value.SymbolList)
				{
					if (symbol.Name == "_main")
					{
						mainBlock = block;
					}
					else if (symbol.Name.EndsWith("__sdcc_interrupt"))
					{
						interruptBlock = block;
					}
				}

				if (mainBlock != null && interruptBlock != null)
				{
					break;
				}
			}

			// With neither root found, no call graph is set on the context.
			if (mainBlock == null && interruptBlock == null)
			{
				return 0;
			}

			context.NY8CallGraph = new NY8CallGraph();

			// Each seen set collects every block reachable from its root, and their intersection
			// gives the shared functions. One path stack serves both walks, because each call pops
			// what it pushes.
			var mainSeen = new HashSet<CodeBlock>();
			var interruptSeen = new HashSet<CodeBlock>();
			var path = new Stack<CodeBlock>();

			context.NY8CallGraph.Main = AnalyzeCallGraph(log, mainBlock, path, mainSeen);
			// A missing root gives a null tree.
			context.NY8CallGraph.Interrupt = AnalyzeCallGraph(log, interruptBlock, path, interruptSeen);
			context.NY8CallGraph.SharedFunction = AnalyzeSharedNode(mainSeen, interruptSeen);

			return 0;
		}

		private List<string> AnalyzeSharedNode(
			HashSet<CodeBlock> mainLoopNode,
			HashSet<CodeBlock> interruptNode
		)
		{
			// IntersectWith changes mainLoopNode in place, so after this it no longer holds the
			// full set reached from main.
			mainLoopNode.IntersectWith(interruptNode);
			var result = new List<string>();
			foreach (var node in mainLoopNode)
			{
				result.Add(GetName(node));
			}

			return result;
		}

		/// <summary>
		/// Depth-first. A block reached along several call paths is expanded again each time, so
		/// the result is a tree.
		/// </summary>
		private NY8CallGraphNode AnalyzeCallGraph(
			IOptimizeLogger log,
			CodeBlock block,
			Stack<CodeBlock> callStack,
			HashSet<CodeBlock> seen
		)
		{
			if (block == null)
			{
				return null;
			}

			var result = new NY8CallGraphNode();
			seen.Add(block);
			callStack.Push(block);
			result.Name = GetName(block);
			var callee = new List<string>();

			foreach (var edge in block.OutGoing)
			{
				// A target already on the current path is recursion: it is logged and not
				// followed, which keeps the walk finite.
				if (callStack.Contains(edge.TargetBlock))
				{
					log.Print(2, "recursive!");
				}
				else if (!callee.Contains(GetName(edge.TargetBlock)))
				{
					// Children are deduplicated by name, so two edges to blocks with the same
					// name, two unnamed ones included, give one child.
					var child = AnalyzeCallGraph(log, edge.TargetBlock, callStack, seen);
					result.Callee.Add(child);
					callee.Add(child.Name);
					// MaxLevel is one more than the deepest child's MaxLevel.
					result.MaxLevel = Math.Max(result.MaxLevel, child.MaxLevel + 1);
				}
			}

			callStack.Pop();
			return result;
		}

		private string GetName(CodeBlock block)
		{
			var nodeValueSymbol =
				block.StartNode.Value.SymbolList.FirstOrDefault();

			if (nodeValueSymbol != null)
			{
				return nodeValueSymbol.Name;
			}

			return "<unnamed>";
		}
	}
}
