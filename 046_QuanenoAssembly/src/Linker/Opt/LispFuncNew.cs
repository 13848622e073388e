/*
 * Lisp function that builds one new intermediate code from an op name and optional named
 * arguments, and returns it in a node that belongs to no list yet, ready to be passed to insert.
 */
using Quaneno.ElfFormat;
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt {
	internal class LispFuncNew : LispFuncEvalAllArg {
		const int bit_C = 1;
		const int bit_Z = 4;

		const int STATUS = 0x3;
		const int BTRSC = 0xc00;
		const int BTRSS = 0x800;

		private readonly bool hasFgoto;

		public LispFuncNew(bool hasFgoto) {
			this.hasFgoto = hasFgoto;
		}

		// (new opname reloc-value named-arg ...)
		// named-arg is ...
		//  (:bit BIT#) ... setb,clrb,btrscなどの命令のための指定
		//  (:ref benodeptr) ... 参照先の中間コードを中間コードリスト上の位置から指定する。
		//  (:bank-unknown bool) ... RAMのバンクビットの変更を許可する事
		//  (:line-num benodeptr) ... 行番号を複製する元の中間コード
		override protected Object EvalWithArg(LispInterpreter me, int line, List<Object> noNameArgList, SortedList<String, Object> namedArgs) {
			// The four skip names are not enum members. Each becomes a status-bit test built as
			// opcode | bit << 7 | STATUS; for example, skipnz is 0xC00 | 0x200 | 0x3 = 0xE03. Any
			// other name must match an IntermediateOp member exactly, or Enum.Parse throws.
			string opname = noNameArgList[0] as string;

			IntermediateCode newicode;
			if (opname == "skipnz") {
				newicode = new IntermediateCode(IntermediateOp.NY8_BTRSC, 2);
				newicode.RawData = BTRSC | (bit_Z << 7) | STATUS;
			} else if (opname == "skipz") {
				newicode = new IntermediateCode(IntermediateOp.NY8_BTRSS, 2);
				newicode.RawData = BTRSS | (bit_Z << 7) | STATUS;
			} else if (opname == "skipnc") {
				newicode = new IntermediateCode(IntermediateOp.NY8_BTRSC, 2);
				newicode.RawData = BTRSC | (bit_C << 7) | STATUS;
			} else if (opname == "skipc") {
				newicode = new IntermediateCode(IntermediateOp.NY8_BTRSS, 2);
				newicode.RawData = BTRSS | (bit_C << 7) | STATUS;
			} else {
				IntermediateOp op = (IntermediateOp)System.Enum.Parse(typeof(IntermediateOp), opname);
				// With hasFgoto set, LGOTO is replaced by the 4-byte FGOTO form. 2WORD_BK is also
				// 4 bytes, and every other op is 2.
				if (op == IntermediateOp.NY8_LGOTO && hasFgoto) {
					newicode = new IntermediateCode(IntermediateOp.NY8_2WORD_FGOTO, 4);
				} else if (op == IntermediateOp.NY8_2WORD_BK) {
					newicode = new IntermediateCode(op, 4);
				} else {
					newicode = new IntermediateCode(op, 2);
				}
			}
			// The second positional argument is unboxed as an int and cut to 16 bits.
			if (noNameArgList.Count > 1) {
				newicode.RelocValue = (System.UInt16)(Int32)noNameArgList[1];
			}
			if (namedArgs.ContainsKey(":ref")) {
				IntermediateCodeUtil.SetRef(newicode, (namedArgs[":ref"] as LinkedListNode<IntermediateCode>));
			}
			// :bit is ORed in after the reloc value, so the two combine; reloc 0x05 with :bit 3
			// gives 0x185.
			if (namedArgs.ContainsKey(":bit")) {
				newicode.RelocValue |= (System.UInt16)((int)(namedArgs[":bit"]) << 7);
			}
			if (namedArgs.ContainsKey(":bank-unknown")) {
				// RAMバンクビット変更を禁止しないということを書き記しておく。
				newicode.RamBankUnknown = true;
			}
			// The line number is taken as a clone of the source node's, and that clone is tagged
			// Normal. A missing source, or a clone that is not a LineNumTableItem2, leaves the
			// code without one.
			if (namedArgs.ContainsKey(":line-num")) {
				LinkedListNode<IntermediateCode> srcnode = namedArgs[":line-num"] as LinkedListNode<IntermediateCode>;
				if (srcnode != null && srcnode.Value.LineNumber != null) {
					newicode.LineNumber = srcnode.Value.LineNumber.Clone() as LineNumTableItem2;
					if (newicode.LineNumber != null) {
						newicode.LineNumber.Tag = Quaneno.Core.NyasmLineNumberTag.Normal;
					}
				}
			}

			return (new LinkedListNode<IntermediateCode>(newicode));
		}
	}
}
