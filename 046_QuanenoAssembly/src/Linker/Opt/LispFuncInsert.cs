/*
 * Lisp function that splices intermediate-code nodes into the list next to an anchor given by
 * :before or :after. It returns the node that later script steps should continue from.
 */
using Quaneno.Assembly.Linker.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt {

	internal class LispFuncInsert : LispFuncEvalAllArg {
		IOptimizeLogger log;

		public LispFuncInsert(IOptimizeLogger log) {
			this.log = log;
		}

		protected override Object EvalWithArg(LispInterpreter me, int line, List<Object> noNameArgList, SortedList<String, Object> namedArgs) {
			LinkedListNode<IntermediateCode> insertAfter = null;
			Boolean isInsertAfter = false;	// 挿入位置が :before / :after
			if (namedArgs.ContainsKey(":before")) {
				insertAfter = namedArgs[":before"] as LinkedListNode<IntermediateCode>;
			}
			// When both keys are given, :after wins because it is read last.
			if (namedArgs.ContainsKey(":after")) {
				insertAfter = namedArgs[":after"] as LinkedListNode<IntermediateCode>;
				isInsertAfter = true;
			}
			if (insertAfter == null) {
				me.Error(line, "insert command without :after or :before");
				return null;
			}
			int index = 0;
			while (index < noNameArgList.Count) {
				Object arg = noNameArgList[index++];
				if (arg == null) {
					continue;			// 引数がNILの事もある
				}
				// LinkedList throws for a node already in a list, so each argument must be an
				// unattached node, such as one made by new.
				LinkedListNode<IntermediateCode> node = arg as LinkedListNode<IntermediateCode>;
				// A node with no line number takes the anchor's line number, tagged Normal.
				if (node.Value.LineNumber == null && insertAfter.Value.LineNumber != null) {
					node.Value.LineNumber = insertAfter.Value.LineNumber;
					node.Value.LineNumber.Tag = Quaneno.Core.NyasmLineNumberTag.Normal;
				}
				// With :after the anchor moves to each inserted node, so a, b after X gives X a b,
				// and the last inserted node is returned. With :before each goes right before X,
				// giving a b X, and X is returned.
				if (isInsertAfter) {
					insertAfter.List.AddAfter(insertAfter, node);
					log.Print(3, "insert {0}({1}) after {2}({3})", node.Value.Serial, node.Value.Op, insertAfter.Value.Serial, insertAfter.Value.Op);
					insertAfter = node;
				} else {
					insertAfter.List.AddBefore(insertAfter, node);
					log.Print(3, "insert {0}({1}) before {2}({3})", node.Value.Serial, node.Value.Op, insertAfter.Value.Serial, insertAfter.Value.Op);
				}
				// InsertCount totals the bytes added by all insertions.
				log.InsertCount += node.Value.ByteSize;
			}
			return insertAfter;
		}
	}

} // namespace Quaneno.Assembly.Linker.Opt
