/*
 * Same bank-select pruning, done as a worklist analysis that follows control flow. Pass1 queues
 * the code found at the fixed entry word addresses. Pass1AnalyzeBranch follows each queued entry
 * along the list, merging its prediction into addrPropMap per address and queuing call and goto
 * targets with the prediction they see. A walk stops at a return, a goto it cannot pass, or an
 * address whose stored prediction it would not change. Calls to functions the constructor marked
 * from subprogram attributes keep the prediction; other calls reset it. Pass2 then deletes or
 * shortens BK instructions using the map and leaves code that was never reached alone.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
	// 命令の概略から、現在Banksel4になるか推定しBanksel4 命令を削除する
	internal class NY8Banksel4Rule : INY8OptimizeRule
	{
		/// <summary>
		/// Marker KnownBit for an address with no entry. It lies outside the bank bits 0x3, so it
		/// never equals a mask produced by the analysis.
		/// </summary>
		private const int NOT_CALC_BANK_BIT = 0xff00;

		/// <summary>
		/// Rebuilt on every Optimize call; keys are byte addresses.
		/// </summary>
		private SortedDictionary<int, BankPredict> addrPropMap;
		/// <summary>
		/// Pending branch starts. Only Pass1 adds to it, and Pass1 runs it until it is empty.
		/// </summary>
		private Queue<BankPredictBranch> analyzeQueue = new Queue<BankPredictBranch>();
		/// <summary>
		/// Filled only in the constructor, and matched against the first symbol at a call target.
		/// </summary>
		private HashSet<string> functionNameCanSkipBank = new HashSet<string>();

		private struct BankPredict
		{
			public int Bank;
			public int KnownBit; // 0 で AddrはBankを持たない (= 現在Bankに依存)

			public static BankPredict ALL_UNKNOWN()
			{
				return new BankPredict {Bank = 0, KnownBit = 0};
			}

			public static BankPredict NOT_CALC()
			{
				return new BankPredict {Bank = 0, KnownBit = NOT_CALC_BANK_BIT};
			}
		}

		/// <summary>
		/// One pending walk: the node to start from and the prediction in force on arrival there.
		/// </summary>
		private struct BankPredictBranch
		{
			public BankPredict bankPredict;
			public LinkedListNode<IntermediateCode> ICode;
		}

		public NY8Banksel4Rule(LinkContext context, List<CDebugInfoSubprogram> subprograms)
		{
			// True when the device's STATUS register description lists a BK0 bit. Only then does
			// the "use-fsr-only" attribute let calls to that function keep the bank prediction.
			var bk0 = context.ny8XmlSource
				.GetRegister(context.IcBody.Id, "STATUS")
				.Bit.Any(x => x.Name == "BK0");

			foreach (var sp in subprograms)
			{
				// Subprograms with no attribute list are skipped.
				if (sp.Attr == null)
				{
					continue;
				}

				foreach (var attr in sp.Attr)
				{
					switch (attr)
					{
						case "no-use-bank":
							functionNameCanSkipBank.Add(sp.Name);
							break;
						case "use-fsr-only":
							if (bk0)
								functionNameCanSkipBank.Add(sp.Name);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Pass1 must fill addrPropMap before Pass2 reads it.
		/// </summary>
		public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
		{
			addrPropMap = new SortedDictionary<int, BankPredict>();

			log.Print(1, GetType().Name);
			
			Pass1(iCodeList, log);
			return Pass2(iCodeList, log);
		}

		private static int BK0(int bank)
		{
			return bank & 0x1;
		}

		private static int BK1(int bank)
		{
			return bank & 0x2;
		}

		private static BankPredict GetPredictBank(IDictionary<int, BankPredict> addrPropMap, int address)
		{
			if (addrPropMap.TryGetValue(address, out var predict))
			{
				return predict;
			}

			return BankPredict.NOT_CALC();
		}

		/// <summary>
		/// A skip instruction just before this one means this one may be passed over, so the path
		/// can also go on to the next instruction.
		/// </summary>
		private static bool PreviousIsSkip(LinkedListNode<IntermediateCode> iCode)
		{
			return iCode.Previous != null && iCode.Previous.Value.Op.IsSkip();
		}

		/// <summary>
		/// Only bits known on both sides and agreeing in value stay known. Example: stored Bank=2
		/// KnownBit=3 merged with Bank=0 KnownBit=1 gives KnownBit 1 and Bank 0; the conflict is
		/// (0&amp;1)^0=0, so the result is Bank=0 KnownBit=1.
		/// </summary>
		private static BankPredict SetPredictBank(IDictionary<int, BankPredict> addrPropMap, int address,
			BankPredict newPredict)
		{
			if (addrPropMap.TryGetValue(address, out var predict))
			{
				// 現在値より、新しく計算した予想を優先する。矛盾したら、現在値の矛盾したbitをクリアする
				// 2コンテキストからジャンプしたとき: bit0 = known, bit1 = unknown
				// なら、0 1 → 0で動かして 1は無視
				// 1コンテキストからジャンプしたのち 2コンテキストに戻ったとき: bit0 → known  bit1 → known
				// どちらも0だから、1に戻る。  01 10 → 1は確定
				predict.KnownBit &= newPredict.KnownBit;
				predict.Bank &= predict.KnownBit;
				var bankConflict = (newPredict.Bank & predict.KnownBit) ^ predict.Bank;
				predict.KnownBit &= ~bankConflict; // known==1 でかつ bank の値が 0,1で異なっていたらその属性を捨てる
				addrPropMap[address] = predict;
				return predict;
			}

			addrPropMap[address] = newPredict;
			return newPredict;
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
		private void Pass1(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
		{
			// Entries are searched only near the start of the list. The loop ends after the first
			// instruction whose word address (byte address >> 1) is above 8.
			for (var iCode = iCodeList.First; iCode != null; iCode = iCode.Next)
			{
				var addressInByte = iCode.Value.AddressInByte >> 1;
				switch (addressInByte)
				{
					// Inturrupt
					// 先頭にあったら呼ばれる前提なので、Predict固定で設定する。
					case 0x000:
					// 呼ばれることから始まる関数
					case 0x001 when iCode.Value.AbsoluteAddressInByte.HasValue:
					// Word addresses 1 and 8 count only for code placed at an absolute address;
					// word address 0 counts either way. Each entry is queued with nothing known.
					case 0x008 when iCode.Value.AbsoluteAddressInByte.HasValue:
						// POWERON

						Enqueue(iCode, BankPredict.ALL_UNKNOWN());
						break;
				}

				if (addressInByte > 8)
				{
					break;
				}
			}

			// Branches queued during the walks, from calls and gotos, are taken first-in first-out
			// until none remain.
			while (analyzeQueue.Count > 0)
			{
				var bankPredictBranch = analyzeQueue.Dequeue();
				Pass1AnalyzeBranch(bankPredictBranch.ICode, bankPredictBranch.bankPredict, log);
			}
		}

		private void Pass1AnalyzeBranch(LinkedListNode<IntermediateCode> iCode, BankPredict bankPredict, IOptimizeLogger log)
		{
			// Counts down by one per instruction. While it is above zero, a goto does not end the
			// walk.
			var eventType = 0;

			for (; iCode != null; iCode = iCode.Next)
			{
				var address = iCode.Value.AddressInByte;

				if (iCode.Value.RamBankUnknown)
				{
					bankPredict = BankPredict.ALL_UNKNOWN();
				}

				var currentPredict = GetPredictBank(addrPropMap, address);
				if (currentPredict.KnownBit != BankPredict.NOT_CALC().KnownBit)
				{
					// fixedBit holds the bits known both in the stored entry and in the incoming
					// prediction. It is a subset of the stored KnownBit, so the <= test passes
					// only when the incoming prediction knows every stored bit. With equal values
					// on those bits a merge would change nothing, so this walk stops. Example:
					// stored Bank=1 KnownBit=1 and incoming Bank=3 KnownBit=3 give fixedBit 1, 1
					// <= 1 and 1 == 3&1, so the walk returns.
					var fixedBit = currentPredict.KnownBit & bankPredict.KnownBit;
					if ((currentPredict.KnownBit <= fixedBit) &&
					    ((currentPredict.Bank & currentPredict.KnownBit) == (bankPredict.Bank & fixedBit)))
					{
						return;
					}
				}

				// Otherwise the walk merges and carries the merged prediction on.
				bankPredict = SetPredictBank(addrPropMap, address, bankPredict);

				// 1命令ずつ運用するイベント状態を下げていく
				if (eventType > 0)
				{
					eventType--;
				}

				switch (iCode.Value.Op)
				{
					// 終了
					case IntermediateOp.NY8_RET:
					case IntermediateOp.NY8_RETIE:
					case IntermediateOp.NY8_RETIA:
						// A return right after a skip may itself be skipped, so the walk goes on.
						if (PreviousIsSkip(iCode))
						{
							log.Print(3, "SKIP and RET, continue run sn={0} addr=0x{1:x}", iCode.Value.Serial,
								address / 2);
						}
						else
						{
							return;
						}

						break;

					// GOTOAが来たらアナライズ不能
					case IntermediateOp.NY8_GOTOA:
						log.Print(3, "detect relative jump at sn={0} addr=0x{1:x}", iCode.Value.Serial,
							address / 2);
						// Setting the count to 2 lets gotos placed right after this jump be
						// followed instead of ending the walk.
						eventType = 2;
						break;

					case IntermediateOp.NY8_CALLA:
						log.Print(3, "CALLA cannot analyze jump target sn={0} addr=0x{1:x}", iCode.Value.Serial,
							address / 2);
						// The call target is unknown, so nothing is assumed after it.
						bankPredict = BankPredict.ALL_UNKNOWN();
						break;

					case IntermediateOp.NY8_MOVAR:
					case IntermediateOp.NY8_ADDAR_R:
					case IntermediateOp.NY8_SUBAR_R:
					case IntermediateOp.NY8_ADCAR_R:
					case IntermediateOp.NY8_SBCAR_R:
						// An operand field of 2 in the low seven bits of RawData is handled as a
						// relative jump, the same as GOTOA.
						if ((iCode.Value.RawData & 0x7f) == 0x2)
						{
							// R2  !!!!  P レジスタへジャンプする
							log.Print(3, "detect relative jump at sn={0} addr=0x{1:x}", iCode.Value.Serial,
								address / 2);
							eventType = 2;
						}

						break;

					// 2語Bank命令が来たらBankを強制的に上書く
					case IntermediateOp.NY8_2WORD_BK:
						// A two-word BK sets both bits.
						var newBankWordBk = iCode.Value.RelocValue.Value;
						bankPredict.Bank = newBankWordBk;
						bankPredict.KnownBit = 0x3;
						break;

					// 1語BK命令が来たらそのBankを強制的に上書く BK0
					case IntermediateOp.NY8_1WORD_BK0:
						// BK0 replaces only bit 0 and marks it known; bit 1 stays as it was.
						newBankWordBk = iCode.Value.RelocValue.Value;
						bankPredict.Bank &= ~0x1;
						bankPredict.Bank |= newBankWordBk & 1;
						bankPredict.KnownBit |= 0x1;
						break;

					// 1語BK命令が来たらそのBankを強制的に上書く BK1
					case IntermediateOp.NY8_1WORD_BK1:
						newBankWordBk = iCode.Value.RelocValue.Value;
						bankPredict.Bank &= ~0x2;
						bankPredict.Bank |= newBankWordBk & 0x2;
						bankPredict.KnownBit |= 0x2;
						break;

					case IntermediateOp.NY8_2WORD_FCALL:
					case IntermediateOp.NY8_LCALL:
						// The callee is walked later as its own branch, with the caller's
						// prediction merged at its address.
						Enqueue(iCode.Value.RefiCode, bankPredict);

						var symbolList = iCode.Value.RefiCode.Value.SymbolList;

						// The callee is identified by the first symbol at its start node. A null
						// or empty symbol list matches nothing and leads to the reset below.
						if (symbolList != null &&
						    symbolList.First != null &&
						    functionNameCanSkipBank.Contains(symbolList.First.Value.Name))
						{
							log.Print(3,
								"call function {0} from sn={1}, not change bank",
								symbolList.First.Value.Name,
								iCode.Value.Serial
							);
						}
						else
						{
							if (bankPredict.KnownBit > 0)
							{
								log.Print(3,
									"sn={0}, BK={1}, known-bit={2}, call function, set known-bit=0 ",
									iCode.Value.Serial,
									bankPredict.Bank,
									bankPredict.KnownBit
								);
							}

							// Any other callee may change the bank, so nothing is known on return.
							bankPredict = BankPredict.ALL_UNKNOWN();
						}

						break;

					case IntermediateOp.NY8_2WORD_FGOTO:
					case IntermediateOp.NY8_LGOTO:
						Enqueue(iCode.Value.RefiCode, bankPredict);
						// Example: GOTOA sets eventType to 2, and the next instruction lowers it
						// to 1. A goto there raises it to 2 and the walk goes on, and so does each
						// further goto in an unbroken run. After the first non-goto, the count
						// reaches 0 one instruction later, and from then on a goto without a
						// preceding skip ends the walk.
						if (eventType > 0)
						{
							eventType++;
						}

						// Outside such a run and without a skip before it, a goto never falls
						// through, so this walk ends after its target has been queued.
						if (!PreviousIsSkip(iCode) && eventType == 0)
						{
							return;
						}

						break;
				}
			}
		}

		private void Enqueue(LinkedListNode<IntermediateCode> iCode, BankPredict bankPredict)
		{
			analyzeQueue.Enqueue(new BankPredictBranch {ICode = iCode, bankPredict = bankPredict});
		}

		private int Pass2(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
		{
			var changeCount = 0;

			var iCode = iCodeList.First;

			while (iCode != null)
			{
				// Next is saved before the list changes, so an inserted replacement is never
				// visited.
				var save = iCode.Next;
				var address = iCode.Value.AddressInByte;

				// 未使用命令だったたらBankがわからなくても知らない
				if (!addrPropMap.TryGetValue(address, out var predict))
				{
					// An address no branch reached is left untouched. It is logged unless it holds
					// a RET or RETIA.
					if (iCode.Value.Op != IntermediateOp.NY8_RET && iCode.Value.Op != IntermediateOp.NY8_RETIA)
					{
						log.Print(2,
							"sn={0}, bank unknown (maybe bug)",
							iCode.Value.Serial
						);
					}

					iCode = iCode.Next;
					continue;
				}


				switch (iCode.Value.Op)
				{
					// BK0
					case IntermediateOp.NY8_1WORD_BK0:
						var newBank = iCode.Value.RelocValue.Value;
						// BK0 is deleted only when bit 0 is known and already equals the value it
						// would set.
						if (((predict.KnownBit & 0x1) == 1) && ((newBank & 0x1) == (predict.Bank & 0x1)))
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
						if (((predict.KnownBit & 0x2) == 2) && ((newBank & 0x2) == (predict.Bank & 0x2)))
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


					case IntermediateOp.NY8_2WORD_BK:
						newBank = iCode.Value.RelocValue.Value;
						// Both bits are known and equal to the target, so the two-word BK does
						// nothing.
						if ((predict.KnownBit == 3) && (newBank == (predict.Bank)))
						{
							log.Print(2,
								"sn={0}, BK={1}, new={2}, known-bit={3}, delete BK.",
								iCode.Value.Serial,
								predict.Bank,
								newBank,
								predict.KnownBit
							);
							IntermediateCodeUtil.DeleteICode(iCode);
							// DeleteCount and InsertCount are in bytes.
							log.DeleteCount += iCode.Value.ByteSize;
							changeCount++;
						}
						else if (((predict.KnownBit & 0x1) == 1) && (BK0(newBank) == BK0(predict.Bank)))
						{
							// Bit 0 is already right and only bit 1 is left to set, so the
							// two-word form is replaced by a one-word BK1 with the same debug info
							// and relocation. For example, Bank=0 KnownBit=1 and target 2 take
							// this path.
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
						else if (((predict.KnownBit & 0x2) == 2) && (BK1(newBank) == BK1(predict.Bank)))
						{
							// The mirror case: bit 1 already matches, so a BK0 is used.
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
				}

				iCode = save;
			}

			return changeCount;
		}
	}
}
