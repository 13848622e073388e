/*
 * Removes or shortens bank-select instructions whose effect the preceding code has already set up.
 * Pass1 walks the intermediate code in list order and records, for each byte address, which of the
 * two bank bits are known and their values. Every arrival at an address is merged through
 * SetPredictBank, so paths that disagree lose the disputed bit. Calls and gotos also merge the
 * current prediction into their target, and when a target earlier in the list loses bits the walk
 * jumps back and runs again from there. Pass2 then reads the map and deletes a BK instruction
 * whose bits are already set, or turns a two-word BK into the one-word form for the single bit
 * that still differs.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
	// 命令の概略から、現在Banksel3にいるか推定しBanksel3 命令を削除する
	// 以下の仮定を置く
	// 1. Banksel3を使うのは割り込みルーチンのみ
	// 1'. 1の理由: BK0とBK1を交互に切り替えるしかない
	// 1'. Core Specificationにその記述を見つけられなかった。
	// 1''. Appしたソースコード全体の読める範囲では、HALの割り込み処理以外は BK0/BK1 操作を行っていない。
	// 2. 割り込みルーチンはBK0/BK1を操作した値を復元してから復帰する
	// 2'. 2の理由: BK0！BK1の操作が断続的に行われると、割り込み外のバンク管理が不可能
	// 3. Call先から、Callと逆順にBankselを復元することはない
	// 4. Call先から、復帰時点でのBank値を整合しなければならない。
	// 4'. 4の理由:  C = A + B のような 3つのレジスタをフォアグランドが連続使用することがある
	//              Call中に異なるBank値でアドレスを評価できないと、フォアグランドの演算が壊れる。
	//  
	// A.   Call中に、Bank0/1を中立にする操作があると、Call先の呼び出し回数によりaddr → bank値が2値以上とれてしまう
	//      この場合は、フォアグランド 側のBank0/1切替 とCall先側のBanksel なので。Bank0/1操作とCall関数の同時呼び出しが起きなければ
	//      実害を生じない。 → Addr → Bank値を決定するため優先度を決める必要があり、Banksel3が優先の設計とする
	// B.   Call中にプログラムの先頭からCallを呼ばれると、最初の関数呼び出し時にaddr → bank値が未定になる。
	//      この場合は、Bank0/1が中立であり、Call先に戻るまでに Bank値を設定させるようにする必要がある
	// C.   SKIP ETCも同様
	//
	internal class NY8Banksel3Rule : INY8OptimizeRule
	{
		/// <summary>
		/// Pass1 must run before Pass2, which only reads the map that Pass1 fills. The map is
		/// created anew on each call, so nothing carries over between runs. The return value is the
		/// number of BK instructions deleted or replaced.
		/// </summary>
		public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
		{
			var addrPropMap = new SortedDictionary<int, BankPredict>();

			log.Print(1, "NY8Banksel3Rule");
			Pass1(addrPropMap, iCodeList);
			return Pass2(addrPropMap, iCodeList, log);
		}

		/// <summary>
		/// Bit 0 and bit 1 are checked separately because the one-word BK0 and BK1 forms each set
		/// only one of them.
		/// </summary>
		private static int BK0(int bank)
		{
			return bank & 0x1;
		}

		private static int BK1(int bank)
		{
			return bank & 0x2;
		}

		/// <summary>
		/// An address with no entry yet yields NOT_CALC. Its KnownBit of -1 is smaller than any
		/// real mask, so the jump-back test in Pass1 never fires for a target that has not been
		/// visited.
		/// </summary>
		private static BankPredict GetPredictBank(IDictionary<int, BankPredict> addrPropMap, int address)
		{
			if (addrPropMap.TryGetValue(address, out var predict))
			{
				return predict;
			}
			return BankPredict.NOT_CALC();
		}

		private static BankPredict SetPredictBank(IDictionary<int, BankPredict> addrPropMap, int address, BankPredict newPredict)
		{
			// A bit stays known only if both predictions know it, and a bit whose two values
			// differ is dropped as well. Example: stored Bank=1 KnownBit=3 and new Bank=3
			// KnownBit=3 give KnownBit 3 and Bank 1; the conflict is (3&3)^1=2, so the result is
			// Bank=1 KnownBit=1. The result is always a subset of the stored bits, so repeated
			// merges at one address can only shrink it.
			if (addrPropMap.TryGetValue(address, out var predict))
			{
				// 現在値より、新しく計算した予想を優先する。矛盾したら、現在値の矛盾したbitをクリアする
				// 2コンテキストからジャンプしたとき: bit0 = known(C1), bit1 = unknown(c2)
				// なら、C1/C2 → C1で動かして C2は無視
				// 1コンテキストからジャンプしたのち 2コンテキストに戻ったとき: bit0 → known(C1)  bit1 → known(c2)
				// フォアグランドとバックグラウンドなら、C1/C2 → C1で動かして、C1に戻れる。
				// どちらもC2になっていて、Call先がC1になってるときはC1確定
				predict.KnownBit &= newPredict.KnownBit;
				predict.Bank &= predict.KnownBit;
				var bankConflict = (newPredict.Bank & predict.KnownBit) ^ predict.Bank;
				predict.KnownBit &= ~bankConflict; // known==1 でかつ bank の値が 0,1で異なっていたらその属性を捨てる
				addrPropMap[address] = predict;
				return predict;
			}
			else
			{
				// On the first arrival at an address, the incoming prediction is stored as it is.
				addrPropMap[address] = newPredict;
				return newPredict;
			}
		}

		private struct BankPredict
		{
			public int Bank; // 現在Bank値で分かっているbitのみ有効
			public int KnownBit; // 0 で AddrはBankを持たない (= 現在Bankに依存)

			public static BankPredict ALL_UNKNOWN()
			{
				return new BankPredict {Bank = 0, KnownBit = 0};
			}

			public static BankPredict NOT_CALC()
			{
				// -1 has every bit set, so it is never mistaken for a real two-bit mask; it only
				// marks an address that has no entry.
				return new BankPredict {Bank = 0, KnownBit = -1};
			}
		}

		/// <summary>
		/// 現在のBankブロックの開始からBank命令の値を引き継いでアドレス単位のBank情報を作成する
		/// Bank0命令だったのに、以前が Bank1なら ?1
		/// Bank1命令だったのに、以前が Bank0なら ?0
		/// Get=Bank0 *=Bank1 x=Bank0/1 #=no_use
		/// \---------/
		///   \-------/
		///   Bankブロック
		/// </summary>
		/// <param name="addrPropMap">Banksel3計算値を設定するマップ</param>
		/// <param name="iCodeList">iコード</param>
		private void Pass1(
			SortedDictionary<int, BankPredict> addrPropMap,
			LinkedList<IntermediateCode> iCodeList
		)
		{
			// Prediction carried from instruction to instruction in list order; it starts with
			// nothing known.
			var predict = BankPredict.ALL_UNKNOWN();

			var iCode = iCodeList.First;
			while (iCode != null)
			{
				var address = iCode.Value.AddressInByte;

				// Code at the fixed entry byte addresses 0x000, 0x002 and 0x010 can be entered
				// from outside the straight-line flow. There the carried prediction is dropped and
				// an all-unknown entry is stored. A null absolute address matches none of the
				// cases.
				switch (iCode.Value.AbsoluteAddressInByte)
				{
					// Inturrupt
					// 先頭 にあったら呼ばれる前提なので、Predict固定で設定する。
					case 0x000:
					// 呼ばれることから始まる関数
					case 0x002:
					// POWERON

					case 0x010:
						predict = BankPredict.ALL_UNKNOWN();
						SetPredictBank(addrPropMap, address, predict);
						break;
				}

				// An instruction flagged RamBankUnknown also throws away everything known so far.
				if (iCode.Value.RamBankUnknown)
				{
					predict = BankPredict.ALL_UNKNOWN();
				}

				// Continuing with the merged value means knowledge lost at a jump target also
				// applies to the code that follows it.
				predict = SetPredictBank(addrPropMap, address, predict);

				var isWaitForProcess = false;

				switch (iCode.Value.Op)
				{
					// A two-word BK sets both bits, so both become known. The prediction is also
					// stored at address + 4, the instruction after this four-byte one.
					case IntermediateOp.NY8_2WORD_BK:
						predict.Bank = iCode.Value.RelocValue.Value;
						predict.KnownBit = 0x3;
						// 戻り先を設定
						SetPredictBank(addrPropMap, address + 4, predict);
						break;

					// BK0 changes only bit 0 and keeps bit 1 as it was; the next instruction is
					// two bytes on.
					case IntermediateOp.NY8_1WORD_BK0:
						predict.Bank &= ~0x1;
						predict.Bank |= iCode.Value.RelocValue.Value & 0x1;
						predict.KnownBit |= 0x1;
						// 戻り先を設定
						SetPredictBank(addrPropMap, address + 2, predict);
						break;

					case IntermediateOp.NY8_1WORD_BK1:
						predict.Bank &= ~0x2;
						predict.Bank |= iCode.Value.RelocValue.Value & 0x2;
						predict.KnownBit |= 0x2;
						// 戻り先を設定
						SetPredictBank(addrPropMap, address + 2, predict);
						break;

					case IntermediateOp.NY8_2WORD_FCALL:
					case IntermediateOp.NY8_LCALL:
						//  Callで到達しなければならない状況が、呼び出し多態でbank判定不能になる
						var calleeAddress = iCode.Value.RefiCode.Value.AddressInByte;
						// targetBankPredict is the callee's stored state before this caller is
						// merged in. Comparing it with the merged result shows whether this call
						// made the callee lose knowledge.
						var targetBankPredict = GetPredictBank(addrPropMap, calleeAddress);
						var calleeCallerBankPredict = SetPredictBank(addrPropMap, calleeAddress, predict);

						// Callee先にあって、
						// その推定値の方が、既存の推定値より不正になると想定されるなら、それを採用して更に上に帰る
						// そのときは、Callのあとは処理しない
						if (calleeAddress < address && targetBankPredict.KnownBit > calleeCallerBankPredict.KnownBit)
						{
							// Merging only removes bits, so a lower KnownBit means the callee was
							// analysed with more assumed than holds. A callee earlier in the list
							// is therefore walked again with the weaker prediction. Each jump back
							// needs a bit to be lost at the callee, so it can happen only a
							// bounded number of times. A later callee needs no jump, because the
							// linear walk has not reached it yet.
							predict = calleeCallerBankPredict;
							iCode = iCode.Value.RefiCode;
							// This stops the loop from stepping to Next, so the callee node itself
							// is processed next.
							isWaitForProcess = true;
						}
						// 問題がないか、Caller先は解析済みならば、Callの直下を評価
						else
						{
							// Assemblyでは、CallしてもBank値は戻らないことがあるため
							predict = BankPredict.ALL_UNKNOWN();
							// Otherwise nothing is assumed after the call returns, and the return
							// address, address + ByteSize, is stored as all-unknown.
							SetPredictBank(addrPropMap, address + iCode.Value.ByteSize, predict);
						}

						break;

					// Same merge and jump-back as a call, but the prediction is not reset: the
					// walk goes on to the next node in the list with the same value.
					case IntermediateOp.NY8_2WORD_FGOTO:
					case IntermediateOp.NY8_LGOTO:
						// returnがあるのでCallとは異なりGotoに戻らなくとも良いが
						// 最初のJumpでBankIsUnknownになるのを救済する
						calleeAddress = iCode.Value.RefiCode.Value.AddressInByte;
						targetBankPredict = GetPredictBank(addrPropMap, calleeAddress);
						calleeCallerBankPredict = SetPredictBank(addrPropMap, calleeAddress, predict);

						// Callee先にあって、
						// その推定値の方が、既存の推定値より不正になると想定されるなら、それを採用して更に上に帰る
						if (calleeAddress < address && targetBankPredict.KnownBit > calleeCallerBankPredict.KnownBit)
						{
							predict = calleeCallerBankPredict;
							iCode = iCode.Value.RefiCode;
							isWaitForProcess = true;
						}
						break;
				}

				if (!isWaitForProcess)
				{
					iCode = iCode.Next;
				}
			}
		}

		private int Pass2(
			SortedDictionary<int, BankPredict> addrPropMap,
			LinkedList<IntermediateCode> iCodeList,
			IOptimizeLogger log
		)
		{
			var changeCount = 0;

			var iCode = iCodeList.First;
			// An address with no map entry keeps the last prediction seen in list order.
			var predict = BankPredict.ALL_UNKNOWN();
			while (iCode != null)
			{
				// Next is taken before any change to the list. The walk therefore resumes at the
				// original successor and never visits a replacement inserted right after this
				// node.
				var save = iCode.Next;
				var address = iCode.Value.AddressInByte;

				if (addrPropMap.TryGetValue(address, out var whenBankPredict))
				{
					predict = whenBankPredict;
				}

				switch (iCode.Value.Op)
				{
					case IntermediateOp.NY8_2WORD_BK:
						var newBank = iCode.Value.RelocValue.Value;
						// Both bits are known and already equal the target, so the instruction
						// changes nothing and is deleted.
						if (predict.KnownBit == 3 && newBank == predict.Bank)
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, delete BK.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
							IntermediateCodeUtil.DeleteICode(iCode);
							// DeleteCount and InsertCount add up bytes, while changeCount counts
							// instructions.
							log.DeleteCount += iCode.Value.ByteSize;
							changeCount++;
						}
						else if ((predict.KnownBit & 0x1) == 1 && BK0(newBank) == BK0(predict.Bank))
						{
							// Bit 0 already matches, so only bit 1 still needs setting. The
							// two-word form becomes a two-byte BK1 with the same debug info and
							// relocation. For example, predicted Bank=1 KnownBit=1 and target 3
							// fail the first test but pass this one.
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, change 2 word BK to BK1.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);

							var newBk = new IntermediateCode(IntermediateOp.NY8_1WORD_BK1, 2);
							IntermediateCodeUtil.CopyDebugInfo(iCode.Value, newBk);
							IntermediateCodeUtil.CopyReloc(iCode.Value, newBk);
							iCodeList.AddAfter(iCode, newBk);
							IntermediateCodeUtil.DeleteICode(iCode);
							log.InsertCount += newBk.ByteSize;
							log.DeleteCount += iCode.Value.ByteSize;
							log.Print(2, "new sn={0}", newBk.Serial);
							changeCount++;
						}
						else if ((predict.KnownBit & 0x2) == 2 && BK1(newBank) == BK1(predict.Bank))
						{
							// The mirror case: bit 1 already matches, so a one-word BK0 takes the
							// place of the two-word form.
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, change 2 word BK to BK0.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);

							var newBk = new IntermediateCode(IntermediateOp.NY8_1WORD_BK0, 2);
							IntermediateCodeUtil.CopyDebugInfo(iCode.Value, newBk);
							IntermediateCodeUtil.CopyReloc(iCode.Value, newBk);
							iCodeList.AddAfter(iCode, newBk);
							IntermediateCodeUtil.DeleteICode(iCode);
							log.InsertCount += newBk.ByteSize;
							log.DeleteCount += iCode.Value.ByteSize;
							log.Print(2, "new sn={0}", newBk.Serial);
							changeCount++;
						}
						else
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, no change",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
						}

						break;

					case IntermediateOp.NY8_1WORD_BK0:
						// BK0
						newBank = iCode.Value.RelocValue.Value;
						// BK0 is deleted only when bit 0 is known and already holds the value it
						// would set; bit 1 plays no part.
						if ((predict.KnownBit & 0x1) == 1 && (newBank & 0x1) == (predict.Bank & 0x1))
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, delete BK0.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
							IntermediateCodeUtil.DeleteICode(iCode);
							log.DeleteCount += iCode.Value.ByteSize;
							changeCount++;
						}
						else
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, no change BK0",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
						}

						break;

					// BK1  
					case IntermediateOp.NY8_1WORD_BK1:
						newBank = iCode.Value.RelocValue.Value;
						// BK1 likewise depends on bit 1 alone.
						if ((predict.KnownBit & 0x2) == 2 && (newBank & 0x2) == (predict.Bank & 0x2))
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, delete BK1.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
							IntermediateCodeUtil.DeleteICode(iCode);
							log.DeleteCount += iCode.Value.ByteSize;
							changeCount++;
						}
						else
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, no change BK1",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
						}

						break;
				}

				iCode = save;
			}

			return changeCount;
		}
	}
}
