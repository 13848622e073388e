/*
 * Lisp function for optimizer scripts that logs its positional arguments as one line and can list
 * a range of intermediate codes. It returns the :to node so a script can continue from it.
 */
using Quaneno.Assembly.Linker.Core;
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Assembly.Linker.Opt {

	internal class LispFuncDbgPrint : LispFuncEvalAllArg {
		IOptimizeLogger log;

		public LispFuncDbgPrint(IOptimizeLogger log) {
			this.log = log;
		}

		protected override Object EvalWithArg(LispInterpreter me, int line, List<Object> noNameArgList, SortedList<String, Object> namedArgs) {
			LinkedListNode<IntermediateCode> begin_node = null;
			LinkedListNode<IntermediateCode> last_node = null;
			if (namedArgs.ContainsKey(":from")) {
				begin_node = namedArgs[":from"] as LinkedListNode<IntermediateCode>;
			}
			if (namedArgs.ContainsKey(":to")) {
				last_node = namedArgs[":to"] as LinkedListNode<IntermediateCode>;
			}
			// With a null logger nothing is formatted, but the :to node is still returned, so the
			// script sees the same result as when logging.
			if (log is NullOptimizeLogger) {
				return last_node;
			}
			StringBuilder buffer = new StringBuilder();
			int index = 0;
			// Strings, node infos and ints are joined with no separator; other argument types are
			// skipped.
			while (index < noNameArgList.Count) {
				Object arg = noNameArgList[index++];
				if (arg is string) {
					buffer.Append(arg as string);
				} else if (arg is LinkedListNode<IntermediateCode>) {
					buffer.Append(GetICodeInfoString((arg as LinkedListNode<IntermediateCode>).Value));
				} else if (arg is int) {
					buffer.Append((int)arg);
				}
			}
			if (buffer.Length > 0) {
				log.Print(4, buffer.ToString());
			}
			if (begin_node == null || last_node == null) {
				return null;
			}
			// Prints from :from through :to inclusive, and stops at the end of the list if :to is
			// never reached.
			for (LinkedListNode<IntermediateCode> node = begin_node; node != last_node.Next && node != null; node = node.Next) {
				log.Print(4, GetICodeInfoString(node.Value));
			}
			return last_node;
		}

		String GetICodeInfoString(IntermediateCode iCode) {
			StringBuilder buffer = new StringBuilder();
			buffer.AppendFormat("{0,-4} {1,-15}", iCode.Serial, iCode.Op);
			if (iCode.RefiCode != null) {
				buffer.AppendFormat(" ref-sn={0} ({1})", iCode.RefiCode.Value.Serial, iCode.RefiCode.Value.Op);
			} else if (iCode.RelocValue != null) {
				buffer.AppendFormat(" reloc=0x{0:x}", iCode.RelocValue);
			}
			// TrimEnd drops the column padding when no ref or reloc part follows.
			return buffer.ToString().TrimEnd();
		}
	}

} // namespace Quaneno.Assembly.Linker.Opt
