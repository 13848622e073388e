/*
 * Turns one source instruction into a list of QUANENO instructions: helpers append entries to
 * instruction.QuanenoInstructions and report success as a bool. Derived rules implement Excuse and
 * call the WriteMask* helpers. Each helper either emits one direct instruction or, when a partial
 * bit mask applies and code-size optimization is off, a longer sequence. That sequence parks A and
 * register 3 (the status register, per the file's own comments) in scratch registers, merges only
 * the selected bits, then puts both back. Scratch registers come from ReadNewDynamicRegisters,
 * which picks free R registers from the shared RegisterStatus table and caches each pick per slot
 * in a dictionary that a helper creates for one sequence. SetComment then adds a note on the
 * masked bits when optimization dropped the masking, and Search_MOVIA walks back over earlier
 * instructions to work out a constant held in A.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Concrete rules receive Config and RegisterStatus through the protected constructor. Every
    /// write helper reads Config.OptimizationCodeSize and Config.OneToOneConvert to choose between
    /// the short and long forms. As a result the same source instruction can produce one entry or
    /// as many as fourteen, as in the masked IOST path of WriteMaskFRegister, depending only on
    /// configuration.
    /// </summary>
    abstract class Abstract_ConvertRule : IConvertRule
    {
        /// <summary>
        /// 命令を変換する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <returns>成否</returns>
        public abstract bool Excuse(Instruction instruction);

        #region Property
        /// <summary>
        /// 変換構成情報
        /// </summary>
        protected ConvertConfig Config { get; }

        /// <summary>
        /// レジスターの状態
        /// </summary>
        protected Dictionary<RegisterTypes, List<bool>> RegisterStatus { get; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="registerStatus">レジスターの状態</param>
        /// <param name="config">変換構成情報</param>
        protected Abstract_ConvertRule(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
        {
            // The dictionary is stored by reference, so register usage written into it by the
            // caller is visible to every helper here. Within the R list, a false entry at index n
            // means R register n counts as free: ReadNewRegister and ReadNewDynamicRegisters both
            // look for false entries.
            this.RegisterStatus = registerStatus;
            this.Config = config;
        }

        /// <summary>
        /// マスクしたFレジスタに書き込みを行うためのQUANENO命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="maskAction">マスク条件</param>
        /// <returns>成否</returns>
        protected bool WriteMaskFRegister(Instruction instruction, byte newRegister, List<Tuple<byte, bool>> maskAction)
        {
            // Moves an F-register access onto R register newRegister: an IOSTR read and an IOST
            // write each get their R-register counterpart. maskAction is a list of (mask,
            // complement) pairs. A pair with complement false selects the bits set in its mask; a
            // pair with complement true selects the bits cleared in it. Any exception yields
            // false. Every exit path, failures included, passes through the finally block and
            // SetComment.
            try
            {
                //IOSTR
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    // The short form is used when every pair has mask 0xFF, so nothing is masked,
                    // or when code size is preferred. In the second case the masking is dropped
                    // entirely, and SetComment may then note which bits were affected. The last
                    // Add argument becomes true only in one-to-one mode with at least one real
                    // mask.
                    if (maskAction.All(item => item.Item1 == byte.MaxValue) || this.Config.OptimizationCodeSize)
                    {
                        // A read becomes MOVR newRegister with bit 0, the form the other helpers
                        // in this class use to load a register into A.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, true,
                            this.Config.OneToOneConvert && maskAction.Any(item => item.Item1 != byte.MaxValue));
                    }
                    else
                    {
                        // Slot roles in this sequence: 0 holds the masked result and 1 holds the
                        // saved status. Every ReadNewDynamicRegisters call with the same slot
                        // returns the register chosen on the first call, so the save and the later
                        // restore address the same scratch register.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();
                        //ステータスレジスタを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        // Register 3 is copied to slot 1 before this load. MOVR and the ANDIA and
                        // IORIA steps that follow all count as status-changing under
                        // IsChangeStatus, so the flags have to be parked first.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, true, false);

                        // Masks are applied one after another in list order. A complement-false
                        // pair ANDs A with its mask, forcing the unselected bits to 0. A
                        // complement-true pair ORs its mask in, forcing those bits to 1. Example:
                        // a register value of 0xA5 with the single pair (0x0F,false) leaves 0x05
                        // in A.
                        foreach (var item in maskAction)
                        {
                            //指定マスクを適用してAに保持
                            instruction.QuanenoInstructions.Add(item.Item2 ? IrType.IORIA : IrType.ANDIA, null, (ushort)item.Item1, null, false, false);
                        }

                        // The masked value is parked in slot 0 so that A is free to carry the
                        // saved status back into register 3.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //ステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        // A is refilled from slot 0 with two nibble swaps. The first swaps the
                        // scratch register in place; the second swaps it again into A, giving back
                        // the stored byte. SWAPR is on IsChangeStatus's no-change list, so this
                        // reload leaves the just-restored status intact, whereas a MOVR would
                        // count as changing it.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    // The short form needs no scratch registers, so it cannot fail for lack of
                    // them and always reports success.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.IOST))
                {
                    // IOST stores A into the F register. Here it becomes MOVAR to newRegister or,
                    // with a mask, a read-modify-write that keeps the unselected bits of
                    // newRegister and takes the selected bits from A.
                    if (maskAction.All(item => item.Item1 == byte.MaxValue) || this.Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, true,
                            this.Config.OneToOneConvert && maskAction.Any(item => item.Item1 != byte.MaxValue));
                    }
                    else
                    {
                        // Slot roles for the write path: 0 keeps the incoming A, 1 keeps the
                        // selected bits of A, and 2 keeps the status. A is saved first because
                        // copying register 3 goes through A and destroys it; A is then reloaded
                        // from slot 0 before masking.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        // masks gathers every bit that any pair selects on the source side.
                        // Example: the pairs (0x0F,false) and (0xF0,true) both select the low
                        // nibble, giving 0x0F. The pairs (0x01,false) and (0x80,false) give 0x81.
                        ushort masks = 0;
                        foreach (var action in maskAction)
                        {
                            masks |= !action.Item2 ? action.Item1 : (ushort)(byte.MaxValue - action.Item1);
                        }
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, masks, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);

                        // The second pass builds the keep-mask for the destination by ORing
                        // together the unselected bits of each pair. For a single pair this is the
                        // exact complement of the first mask. Worked through with A = 0xAB,
                        // newRegister = 0x34 and (0x0F,false): 0xAB & 0x0F = 0x0B goes to slot 1,
                        // 0x34 & 0xF0 = 0x30, and the OR gives 0x3B, which is written back.
                        masks = 0;
                        foreach (var action in maskAction)
                        {
                            masks |= !action.Item2 ? (ushort)(byte.MaxValue - action.Item1) : action.Item1;
                        }
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, masks, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        // Only the merged byte is stored into newRegister. Afterwards the status
                        // from slot 2 goes back into register 3 and A is rebuilt from slot 0, so
                        // the code that follows sees A and the flags as they were before the
                        // write.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    // Types other than IOSTR and IOST emit nothing and return false; SetComment
                    // still runs in finally, and with no entries emitted it adds nothing.
                    return false;
                }
            }
            catch
            {
                // Entries appended before the exception are not removed, so a false result can
                // come with a partly built sequence in QuanenoInstructions.
                return false;
            }
            finally
            {
                // This runs on every exit path, including the returns inside try and the catch.
                // SetComment checks OptimizationCodeSize itself and skips entry 0 if it already
                // carries a comment, so each call adds at most one note.
                SetComment(maskAction, instruction);
            }
        }

        /// <summary>
        /// マスクしたFレジスタに書き込みを行うためのQUANENO命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskFRegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Wraps a single mask into the list form. With the defaults (0xFF, false) every bit is
            // selected, so the short form is always emitted.
            return this.WriteMaskFRegister(instruction, newRegister, new List<Tuple<byte, bool>>() { Tuple.Create(mask, complementSet) });
        }

        /// <summary>
        /// マスクしたRレジスタに書き込みを行うためのQUANENO命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="maskAction">マスク条件</param>
        /// <param name="showOriginalInstruction">オリジナル命令をコメントに表示するかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected virtual bool WriteMaskRRegister(Instruction instruction, byte newRegister, List<Tuple<byte, bool>> maskAction, bool showOriginalInstruction = false)
        {
            // Moves an R-register instruction onto R register newRegister while limiting its
            // effect to the bits maskAction selects. The branches, in order: unmasked or
            // optimized, emit the instruction as is; bit instructions, resolve against the
            // combined mask; MOVAR and CLRR, use dedicated merge sequences; anything else runs on
            // a masked copy in a scratch register, and only the selected bits of the result are
            // merged back. The method is virtual, so a derived rule may replace the whole
            // strategy.
            try
            {
                //Rレジスタだった場合
                if (maskAction.All(item => item.Item1 == byte.MaxValue) || this.Config.OptimizationCodeSize)
                {
                    // NewIrType and NewBit override IrType and Bit when set.
                    // showOriginalInstruction lets a caller set the last Add flag in one-to-one
                    // mode even when nothing is masked; otherwise that flag follows whether any
                    // pair has a real mask.
                    instruction.QuanenoInstructions.Add(
                        instruction.NewIrType ?? instruction.IrType,
                        newRegister,
                        instruction.Constant,
                        instruction.NewBit ?? instruction.Bit,
                        true,
                        this.Config.OneToOneConvert && (showOriginalInstruction || maskAction.Any(item => item.Item1 != byte.MaxValue)));
                    return true;
                }
                else if (IsBitInstruction(instruction))
                {
                    //対象ビット命令であれば、マスク情報を統合
                    byte masks = 0;
                    // For bit instructions the pairs are folded into one selected-bit byte.
                    // Example: (0x0F,false) gives 0x0F, a lone (0x0F,true) gives 0xF0, and both
                    // together give 0xFF.
                    foreach (var action in maskAction)
                    {
                        masks |= !action.Item2 ? action.Item1 : (byte)(byte.MaxValue - action.Item1);
                    }

                    // IsNotMask is true when the tested or changed bit lies in the combined
                    // selected set; the bit instruction then goes to newRegister unchanged.
                    // Example: BSR on bit 2 with the pair (0x0F,false): 1 << 2 = 4 and 4 & 0x0F is
                    // non-zero, so BSR newRegister,2 is emitted. The same BSR on bit 6 falls
                    // outside the set and becomes the NOP below.
                    if (IsNotMask(instruction.NewBit ?? instruction.Bit, masks))
                    {
                        //マスク対象の場合は変換先レジスタにビット命令出力
                        instruction.QuanenoInstructions.Add(
                            instruction.NewIrType ?? instruction.IrType,
                            newRegister,
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            true,
                            false);
                    }
                    else if (IsBSCRInstruction(instruction))
                    {
                        //対象ビット命令がBSR/BCRの場合は何もしない
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                    }
                    else if (!maskAction.All(action => action.Item2))
                    {
                        // A bit test on a bit outside the selected set is settled without reading
                        // the register, matching how the read paths mask such a bit. When at least
                        // one pair is complement-false, that bit reads as 0 after ANDIA. In that
                        // case BTRSC is replaced by GOTO Index+2 and BTRSS by NOP.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                        }
                    }
                    else
                    {
                        // When every pair is complement-true, reads force the bit to 1 through
                        // IORIA, so the replacements swap: BTRSC becomes NOP and BTRSS becomes
                        // GOTO Index+2.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                        }
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.MOVAR))
                {
                    //現在のステータスレジスタを保存する。ステータスレジスタ自体をマスクしている場合は何もしない
                    bool statusMask = newRegister != 3;
                    // Slot roles: 0 holds the incoming A, 1 the selected bits of A, and 2 the
                    // saved status. statusMask is false when newRegister is register 3 itself.
                    // Saving and restoring the status would then overwrite the value just merged
                    // into it, so those steps are left out.
                    var movDestinationSaveDic = new Dictionary<int, byte?>();
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                    if (statusMask)
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        // A is reloaded from slot 0 because the status copy passed through A.
                        // Without a status save, A still holds the source value and no reload is
                        // emitted.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                    }

                    //マスク対象
                    ushort masks = 0;
                    // This uses the same combination as the F-register write: bits selected by any
                    // pair come from A and the rest come from newRegister. Example with
                    // (0xF0,true): 255 - 0xF0 = 0x0F is selected. With A = 0x66 and the register
                    // at 0x99, the result is 0x06 | 0x90 = 0x96.
                    foreach (var action in maskAction)
                    {
                        masks |= !action.Item2 ? action.Item1 : (ushort)(byte.MaxValue - action.Item1);
                    }
                    //Sourceをマスク
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, masks, null, false, false);

                    //Sourceを保存
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                    //変換先レジスタをロード
                    instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);

                    //変換先レジスタをマスクする
                    masks = 0;
                    foreach (var action in maskAction)
                    {
                        masks |= !action.Item2 ? (ushort)(byte.MaxValue - action.Item1) : action.Item1;
                    }
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, masks, null, false, false);

                    //SourceをORする
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                    //変換先レジスタに書き込み
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, true, false);

                    //ステータスレジスタとDestinationを復元する
                    if (statusMask)
                    {
                        // The status is restored before A. The two SWAPR steps that follow are
                        // listed by IsChangeStatus as not changing status, so the restored flags
                        // survive the reload of A.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                    //全ての一時レジスタを取得できたら成功
                    return movDestinationSaveDic.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    //現在のステータスレジスタを保存する。ステータスレジスタ自体をマスクしている場合は何もしない
                    bool statusMask = newRegister != 3;
                    // Clears only the selected bits. A is saved in slot 0 and, unless newRegister
                    // is register 3, the status is saved in slot 1. The keep-mask of unselected
                    // bits is loaded with MOVIA and ANDed into the register with bit 1, so the
                    // selected bits become 0 and the rest remain. Example: (0x0F,false) gives the
                    // keep-mask 0xF0, and a register holding 0x5A becomes 0x50.
                    var movDestinationSaveDic = new Dictionary<int, byte?>();
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                    if (statusMask)
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                    }

                    //マスク対象
                    ushort masks = 0;
                    foreach (var action in maskAction)
                    {
                        masks |= !action.Item2 ? (ushort)(byte.MaxValue - action.Item1) : action.Item1;
                    }
                    //マスクをロード
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, masks, null, false, false);

                    //変換先レジスタに書き込み
                    if (newRegister == 15)
                    {
                        // For newRegister 15 the keep-mask is stored with MOVAR instead of ANDAR,
                        // so that register receives the mask value itself rather than its own bits
                        // ANDed with it.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, newRegister, null, 1, true, false);
                    }
                    if (statusMask)
                    {
                        //退避したステータスレジスタをAへ
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                        //ステータスレジスタへ
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }

                    //Destinationを復元する
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                    //全ての一時レジスタを取得できたら成功
                    return movDestinationSaveDic.Values.All(value => value != null);
                }
                else
                {
                    //ロードRレジスタがステータスレジスタで相手先変換Iレジスタがステータスレジスタ出ない場合
                    bool statusMask = newRegister != 3 || !IsLoadRRegister(instruction) || IsDECINCRSZInstruction(instruction);

                    // statusMask is false only when newRegister is register 3, IsLoadRRegister
                    // holds, and the type is not INCRSZ or DECRSZ; register 3 is then the target
                    // and is neither saved nor restored. Slot roles: 0 is the masked working copy
                    // of newRegister, 1 the incoming A, and 2 the status. Slot 2 first holds the
                    // flags from before and may later hold the flags the operation produced.
                    var movDestinationSaveDic = new Dictionary<int, byte?>();

                    //Destinationを退避させる必要がある場合は判定
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        // A is saved only for instructions that write a register or use A, because
                        // only those paths later rebuild A from slot 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                    }
                    if (statusMask)
                    {
                        //ステータスレジスタを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                    }

                    // A ends up holding newRegister in every case. When statusMask is true and
                    // newRegister is 3, the MOVR 3 of the status save has already loaded it, so
                    // only that case skips this load. The ANDIA and IORIA steps below then turn A
                    // into the masked view that goes to slot 0.
                    if (!statusMask || newRegister != 3)
                    {
                        //変換先レジスタをAにロード
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);
                    }

                    //マスク対象
                    foreach (var action in maskAction)
                    {
                        //変更したいビットを取得してマスクする
                        instruction.QuanenoInstructions.Add(action.Item2 ? IrType.IORIA : IrType.ANDIA, null, (ushort)action.Item1, null, false, false);
                    }

                    //一時レジスタに保存
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                    //ステータスレジスタを利用する命令の場合
                    if (IsLoadStatusRegister(instruction) && statusMask)
                    {
                        //ステータスレジスタを戻す
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        // For instructions that IsLoadStatusRegister marks as status users,
                        // register 3 gets its saved value back before the operation runs. The
                        // operation then sees the flags from before the sequence rather than those
                        // left by the masking steps.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }

                    //SourceがACCを利用するものの場合
                    if (IsLoadACCRegister(instruction))
                    {
                        //Destinationを復元
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 1, false, false);
                        // For instructions that use A, A is rebuilt from slot 1 before the
                        // operation. After these two swaps slot 1 itself holds the nibble-swapped
                        // value, which is why the final restore further down emits only the second
                        // swap in this case.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                    }

                    //SourceがJUMPを含む場合
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        // The operation runs on slot 0, the masked copy, instead of on
                        // newRegister. A register-writing INCRSZ or DECRSZ is replaced by the
                        // non-skipping DECR or INCR the ternary selects, because the skip has to
                        // wait until the merge is done. The BTRSS at the end provides it.
                        instruction.QuanenoInstructions.Add(
                            instruction.IsInstruction(IrType.INCRSZ) ? IrType.DECR : IrType.INCR,
                            ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            true,
                            false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }

                    // Worked example for INCR with bit 1, the pair (0x0F,false) and a register at
                    // 0x3F. The masked copy is 0x0F, and incrementing gives 0x10. ANDing with 0x0F
                    // leaves 0x00, the register keeps 0x30, and the merge stores 0x30, so a carry
                    // out of the selected bits is dropped. When IsLoadRRegister is false, nothing
                    // is written back to newRegister.
                    if (IsLoadRRegister(instruction))
                    {
                        //ステータスレジスタを更新する命令の場合
                        if (IsChangeStatus(instruction) && (newRegister != 3 || IsDECINCRSZInstruction(instruction)) && statusMask)
                        {
                            //ステータスレジスタを保存
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            // The flags produced by the operation overwrite slot 2. The restore
                            // below therefore publishes those flags, and the final BTRSS can test
                            // them. This happens only for status-changing types, and not when
                            // register 3 is a plain target.
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        }

                        // setMask keeps the selected bits of the result in slot 0 through MOVIA
                        // followed by ANDAR with bit 1. The second mask keeps the unselected bits
                        // of newRegister before the two are ORed.
                        ushort setMask = 0;
                        foreach (var action in maskAction)
                        {
                            //変更したいビットを取得してマスクする
                            setMask |= !action.Item2 ? action.Item1 : (ushort)(byte.MaxValue - action.Item1);
                        }
                        //演算結果をマスク
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, setMask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);

                        //変換先レジスタをロード
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);

                        setMask = 0;
                        foreach (var action in maskAction)
                        {
                            //変更したくないビットを取得してマスクする
                            setMask |= !action.Item2 ? (ushort)(byte.MaxValue - action.Item1) : action.Item1;
                        }
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, setMask, null, false, false);

                        //演算結果をOR
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //変換先のレジスタに書き込み
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, false, false);

                        //変換先のレジスタがステータスレジスタでない場合
                        if (newRegister != 3 && statusMask)
                        {
                            //ステータスレジスタを復元
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }

                        // If A was already rebuilt before the operation, slot 1 holds the swapped
                        // byte, and one SWAPR into A brings it back. Otherwise slot 1 holds the
                        // stored byte and needs the in-place swap first. Example: A = 0x12 is
                        // saved; after the early pair slot 1 holds 0x21, so the single late swap
                        // puts 0x12 in A.
                        if (!IsLoadACCRegister(instruction))
                        {
                            //Destinationを復元
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 1, false, false);
                        }
                        // After A is back, INCRSZ and DECRSZ end with BTRSS on slot 2, bit 2, the
                        // flag the file's comment calls Z. The skip decision is therefore taken
                        // from the flags the substituted INCR or DECR produced and saved above.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                        //SourceがJUMPを含む場合
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            //Z flgが立っていない場合は飛ばす
                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSS,
                                ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic),
                                null,
                                2,
                                false,
                                false);
                        }
                    }

                    //全ての一時レジスタを取得できたら成功
                    return movDestinationSaveDic.Values.All(value => value != null);
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                SetComment(maskAction, instruction);
            }
        }

        /// <summary>
        /// マスクしたRレジスタに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <param name="showOriginalInstruction">オリジナル命令をコメントに表示するかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected virtual bool WriteMaskRRegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false, bool showOriginalInstruction = false)
        {
            // Forwards showOriginalInstruction along with a one-pair list. Both overloads are
            // virtual, so an override of this one does not change callers that pass a list
            // directly.
            return this.WriteMaskRRegister(instruction, newRegister, new List<Tuple<byte, bool>>() { Tuple.Create(mask, complementSet) }, showOriginalInstruction);
        }

        /// <summary>
        /// マスクしたFfegisterに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskFFegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Handles IOSTR and IOST that remain F-register accesses but move to F register
            // newRegister, with a single mask. The masked read ANDs the mask into the value, or
            // ORs it when complementSet is true. The masked write merges the selected bits of A
            // into the current contents, read with IOSTR, and writes the result with IOST. Other
            // types return false.
            try
            {
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        // Slot 1 holds the status and slot 0 the masked value. IOSTR overwrites A
                        // anyway, so a read needs no save of A.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //現在のステータスレジスタを保存する
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, true, false);

                        instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.IOST))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        // Slot roles: 0 is A on entry, 1 the selected bits of A, and 2 the status.
                        // Example with mask 0x0F and complementSet false: A = 0xC3 and an F
                        // register holding 0x5A give 0x03 | 0x50 = 0x53.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //指定マスクANDしてAに保持
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        //変換先レジスタの変更対象外のビットを残す
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);
                        // With complementSet the roles flip: the source contributes the bits
                        // cleared in mask, and the register keeps the bits set in mask. Example:
                        // with mask 0x0F the high nibble comes from A and the low nibble stays.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null, true, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                SetComment(mask, complementSet, instruction);
            }
        }

        /// <summary>
        /// マスクしたSレジスタに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskSSegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Applies the same pattern as the F-to-F helper to SFUNR reads and SFUN writes of S
            // register newRegister. The masking arithmetic and slot roles match; only the access
            // instructions differ.
            try
            {
                if (instruction.IsInstruction(IrType.SFUNR))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        // The read path needs only two slots. Slot 1 saves the status before SFUNR
                        // overwrites A and the mask step changes flags. Slot 0 holds the masked
                        // value until the double swap reloads A.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //現在のステータスレジスタを保存する
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, true, false);

                        instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.SFUN))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        // Example: A = 0x3C written to an S register holding 0xA5 with mask 0xF0.
                        // A contributes 0x30 and the register keeps 0x05, so 0x35 is stored with
                        // SFUN, after which A and the status return to their saved values.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //指定マスクANDしてAに保持
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        //変換先レジスタの変更対象外のビットを残す
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);

                        //指定位置を除いた状態をOR
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null, true, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                SetComment(mask, complementSet, instruction);
            }
        }

        /// <summary>
        /// マスクしたRレジスタをFレジスタに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskRFegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Turns an R-register instruction into code acting on F register newRegister, which
            // this helper reads into A with IOSTR and writes from A with IOST. MOVAR becomes IOST,
            // and CLRR becomes a write of zero or of the kept bits. MOVR with bit 0 becomes IOSTR,
            // while other MOVR bits become a NOP with message E0000. Bit tests run on a scratch
            // copy, and other operations copy the F register into a scratch R register, run there,
            // and write the result back.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        // Slot 0 holds the incoming A, slot 1 its selected bits, and slot 2 the
                        // status. The F register's current value is fetched with IOSTR, its
                        // unselected bits are kept, and they are merged with slot 1 before IOST
                        // writes the result.
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //現在のステータスレジスタを保存する
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);

                        //Destinationをロードしてマスクして退避
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null, true, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    // In one-to-one mode CLRR is emitted as a single NOP with both trailing Add
                    // flags true, and the method returns at once without taking scratch registers.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    // Without a mask, CLRA puts 0 in A and IOST writes it. With a mask, the
                    // register is read and ANDed with the keep-mask so only the selected bits are
                    // cleared. Example with mask 0x0F: 0x5A & 0xF0 = 0x50 is written.
                    var movDestinationSaveDic = new Dictionary<int, byte?>();

                    //Destinationを退避
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                    //現在のステータスレジスタを保存する
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null, true, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    if (!this.Config.OptimizationCodeSize && mask != byte.MaxValue)
                    {
                        // On the masked path, bit 2 of register 3 is set after the status restore;
                        // the unmasked path leaves the restored status as it is.
                        instruction.QuanenoInstructions.Add(IrType.BSR, 3, null, 2, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                    //全ての一時レジスタを取得できたら成功
                    return movDestinationSaveDic.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.MOVR))
                {
                    // MOVR is split on its effective bit. Bit 0, which loads A, becomes IOSTR,
                    // masked if needed. Any other bit becomes a NOP, and message E0000 naming
                    // newRegister is added to entry 0. When both NewBit and Bit are null the
                    // conversion fails and nothing is emitted.
                    var bit = GetBit(instruction);
                    if (bit == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (bit == 0)
                        {
                            if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                            {
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null,
                                true,
                                this.Config.OneToOneConvert && mask != byte.MaxValue);
                            }
                            else
                            {
                                var movDestinationSaveDic = new Dictionary<int, byte?>();

                                //現在のステータスレジスタを保存する
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                                instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, true, false);

                                //ビットをマスクしたものを保存
                                instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                                //退避していたステータスレジスタを復元
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                                //全ての一時レジスタを取得できたら成功
                                return movDestinationSaveDic.Values.All(value => value != null);
                            }
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0000, newRegister));
                        }
                    }
                    return true;
                }
                else if (IsBTRSSCInstruction(instruction))
                {
                    //マスクがある場合
                    if (!this.Config.OptimizationCodeSize && mask != byte.MaxValue)
                    {
                        //対象ビットかどうかを判定
                        if (IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet))
                        {
                            // With a real mask and the tested bit inside the set IsNotMask checks,
                            // the test is not emitted on the register. BTRSS with complementSet
                            // becomes NOP, every other combination becomes GOTO Index+2, and the
                            // method returns.
                            if (instruction.IsInstruction(IrType.BTRSS) && complementSet)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                            }
                            else
                            {
                                instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, this.Config.OneToOneConvert);
                            }
                            return true;
                        }
                    }

                    //一対一変換モード
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        //マスクがある場合
                        bool registerSwap = !this.Config.OptimizationCodeSize && mask != byte.MaxValue && IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet) == false;

                        // registerSwap holds when a real mask applies and the tested bit lies
                        // outside the checked set; only then are the status saved and the mask
                        // applied, because only then do flag-changing steps run. The F register is
                        // read with IOSTR, stored in slot 1, and A is restored from slot 0. The
                        // bit test is emitted last, on slot 1.
                        Dictionary<int, byte?> movDestinationSaveDic = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        if (registerSwap)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        }

                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);

                        if (registerSwap)
                        {
                            instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        if (registerSwap)
                        {
                            //ステータスレジスタに戻す
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(
                            instruction.NewIrType ?? instruction.IrType,
                            ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            true,
                            false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    //一対一変換モード
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        // statusMask decides whether register 3 is saved in slot 2. That happens
                        // when a mask applies, since masking changes flags, or for a
                        // register-writing INCRSZ or DECRSZ, whose flags the final BTRSS needs.
                        // registerSwap decides whether masking and bit merging happen at all. Slot
                        // roles: 0 is the incoming A, 1 the working copy of the F register, and 2
                        // the status.
                        bool statusMask = (!this.Config.OptimizationCodeSize && mask != byte.MaxValue) || (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction));
                        bool registerSwap = !this.Config.OptimizationCodeSize && mask != byte.MaxValue;

                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避させる必要がある場合は判定
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        }
                        if (statusMask)
                        {
                            //ステータスレジスタを退避
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        }

                        //変換先レジスタをAにロード
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);

                        //マスクがある場合
                        if (registerSwap)
                        {
                            //変更したいビットを取得してマスクする
                            instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        }

                        //一時レジスタに保存
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        //ステータスレジスタを利用する命令の場合
                        if (statusMask && IsLoadStatusRegister(instruction) && registerSwap)
                        {
                            //ステータスレジスタを戻す
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }

                        //SourceがACCを利用するものの場合
                        if (IsLoadACCRegister(instruction))
                        {
                            //Destinationを復元
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        }

                        //SourceがJUMPを含む場合
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            // As in the R-register helper, the operation runs on slot 1 instead of
                            // on the F register. A register-writing INCRSZ or DECRSZ is swapped
                            // for the plain form the ternary selects, and the skip is added after
                            // the write.
                            instruction.QuanenoInstructions.Add(
                                instruction.IsInstruction(IrType.INCRSZ) ? IrType.DECR : IrType.INCR,
                                ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic),
                                instruction.Constant,
                                instruction.NewBit ?? instruction.Bit,
                                true,
                                false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }

                        if (IsLoadRRegister(instruction))
                        {
                            //ステータスレジスタを更新する命令の場合
                            if (IsChangeStatus(instruction) && statusMask)
                            {
                                //ステータスレジスタを保存
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                            }

                            //マスクがある場合
                            if (registerSwap)
                            {
                                //演算結果をロード
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                                //変更したいビットを取得してマスク
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                                //変換先のレジスタに変更対象外のビットだけ残すようにマスク
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);

                                //演算結果をOR
                                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                            }
                            else
                            {
                                // Without a mask, the result in slot 1 reaches A through two SWAPR
                                // steps rather than a MOVR. With a mask, it is merged with the F
                                // register's kept bits as in the other helpers. Either way, IOST
                                // then writes A to the F register.
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                            }

                            //変換先のレジスタに書き込み
                            instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null, false, false);

                            if (registerSwap)
                            {
                                //ステータスレジスタを復元
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                            }

                            // This is the same late restore of A as in the R-register helper. When
                            // A was rebuilt before the operation, slot 0 is already
                            // nibble-swapped, so only the final swap into A is emitted.
                            if (!IsLoadACCRegister(instruction))
                            {
                                //Destinationを復元
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                            //SourceがJUMPを含む場合
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                //Z flgが立っていない場合は飛ばす
                                instruction.QuanenoInstructions.Add(IrType.BTRSS,
                                    ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic),
                                    null,
                                    2,
                                    false,
                                    false);
                            }
                        }

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    // This is reached only in one-to-one mode, where the lone NOP is emitted and
                    // reported as success.
                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                SetComment(mask, complementSet, instruction);
            }
        }

        /// <summary>
        /// マスクしたRレジスタをSレジスタに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskRSRegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Mirrors the R-to-F helper for S register newRegister: SFUNR stands in for IOSTR and
            // SFUN for IOST throughout. A MOVR with a non-zero bit yields message E0002 instead of
            // E0000. The branch order, slot roles and masking arithmetic are the same.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //現在のステータスレジスタを保存する
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);

                        //Destinationをロードしてマスクして退避
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);
                        // Example with mask 0x0F and complementSet false: A = 0x9C and an S
                        // register at 0x41 give 0x0C | 0x40 = 0x4C, written with SFUN.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null, true, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    var movDestinationSaveDic = new Dictionary<int, byte?>();

                    //Destinationを退避
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                    //現在のステータスレジスタを保存する
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                    }
                    else
                    {
                        // With complementSet the keep-mask is mask itself. For mask 0x0F the upper
                        // nibble is cleared, so a register holding 0x5A becomes 0x0A.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null, true, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    if (!this.Config.OptimizationCodeSize && mask != byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.BSR, 3, null, 2, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                    //全ての一時レジスタを取得できたら成功
                    return movDestinationSaveDic.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.MOVR))
                {
                    var bit = GetBit(instruction);
                    if (bit == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (bit == 0)
                        {
                            if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                            {
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null,
                                    true,
                                    this.Config.OneToOneConvert && mask != byte.MaxValue);
                            }
                            else
                            {
                                var movDestinationSaveDic = new Dictionary<int, byte?>();

                                //現在のステータスレジスタを保存する
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                                instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, true, false);

                                //ビットをマスクしたものを保存
                                instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                                //退避していたステータスレジスタを復元
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                                //全ての一時レジスタを取得できたら成功
                                return movDestinationSaveDic.Values.All(value => value != null);
                            }
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                            // This assumes the NOP just added is entry 0 of QuanenoInstructions.
                            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, newRegister));
                        }
                    }
                    return true;
                }
                else if (IsBTRSSCInstruction(instruction))
                {
                    //マスクがある場合
                    if (!this.Config.OptimizationCodeSize && mask != byte.MaxValue)
                    {
                        //対象ビットかどうかを判定
                        if (IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet))
                        {
                            if (instruction.IsInstruction(IrType.BTRSS) && complementSet)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                            }
                            else
                            {
                                instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, this.Config.OneToOneConvert);
                            }
                            return true;
                        }
                    }

                    //一対一変換モード
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        //マスクがある場合
                        bool registerSwap = !this.Config.OptimizationCodeSize && mask != byte.MaxValue && IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet) == false;

                        // SFUNR copies the S register into slot 1 so the R bit test can run on it.
                        // A is put back from slot 0 before the test is emitted, so the test is the
                        // last entry of the sequence.
                        Dictionary<int, byte?> movDestinationSaveDic = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        if (registerSwap)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);

                        if (registerSwap)
                        {
                            instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        if (registerSwap)
                        {
                            //ステータスレジスタに戻す
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(
                            instruction.NewIrType ?? instruction.IrType,
                            ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            true,
                            false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    //一対一変換モード
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        // The flags mean the same as in the F-register variant. With no mask and
                        // no INCRSZ or DECRSZ, the status register is never saved, and only A and
                        // the S-register copy move through scratch registers.
                        bool statusMask = (!this.Config.OptimizationCodeSize && mask != byte.MaxValue) || (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction));
                        bool registerSwap = !this.Config.OptimizationCodeSize && mask != byte.MaxValue;

                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避させる必要がある場合は判定
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        }
                        if (statusMask)
                        {
                            //ステータスレジスタを退避
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                        }

                        //変換先レジスタをAにロード
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);

                        //マスクがある場合
                        if (registerSwap)
                        {
                            //変更したいビットを取得してマスクする
                            instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        }

                        //一時レジスタに保存
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        //ステータスレジスタを利用する命令の場合
                        if (statusMask && IsLoadStatusRegister(instruction) && registerSwap)
                        {
                            //ステータスレジスタを戻す
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }

                        //SourceがACCを利用するものの場合
                        if (IsLoadACCRegister(instruction))
                        {
                            //Destinationを復元
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        }

                        //SourceがJUMPを含む場合
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                instruction.IsInstruction(IrType.INCRSZ) ? IrType.DECR : IrType.INCR,
                                ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic),
                                instruction.Constant,
                                instruction.NewBit ?? instruction.Bit,
                                true,
                                false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }

                        if (IsLoadRRegister(instruction))
                        {
                            //ステータスレジスタを更新する命令の場合
                            if (IsChangeStatus(instruction) && statusMask)
                            {
                                //ステータスレジスタを保存
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, null, false, false);
                            }

                            //マスクがある場合
                            if (registerSwap)
                            {
                                //演算結果をロード
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);

                                //変更したいビットを取得してマスク
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? byte.MaxValue - mask : mask), null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                                //変換先のレジスタに変更対象外のビットだけ残すようにマスク
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, newRegister, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(complementSet ? mask : byte.MaxValue - mask), null, false, false);

                                //演算結果をOR
                                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                            }
                            else
                            {
                                // Without a mask, the result in slot 1 reaches A through the
                                // double swap rather than a MOVR, just before SFUN stores it.
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                            }

                            //変換先のレジスタに書き込み
                            instruction.QuanenoInstructions.Add(IrType.SFUN, newRegister, null, null, false, false);

                            if (registerSwap)
                            {
                                //ステータスレジスタを復元
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic), null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                            }

                            if (!IsLoadACCRegister(instruction))
                            {
                                //Destinationを復元
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                            //SourceがJUMPを含む場合
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                //Z flgが立っていない場合は飛ばす
                                instruction.QuanenoInstructions.Add(IrType.BTRSS,
                                    ReadNewDynamicRegisters(2, instruction, movDestinationSaveDic),
                                    null,
                                    2,
                                    false,
                                    false);
                            }
                        }

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                SetComment(mask, complementSet, instruction);
            }
        }

        /// <summary>
        /// マスクしたSレジスタに書き込みを行うためのQuaneno命令を出力する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="newRegister">書き込み先のレジスタ番号</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool WriteMaskSFegister(Instruction instruction, byte newRegister, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Moves an S-register access onto F register newRegister: SFUNR becomes IOSTR and SFUN
            // becomes IOST. The masked read matches the other read paths. The masked write stores
            // only the masked value of A with IOST, without reading the target's current bits
            // back. SetComment is not called on any path of this method.
            try
            {
                if (instruction.IsInstruction(IrType.SFUNR))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //現在のステータスレジスタを保存する
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.IOSTR, newRegister, null, null, true, false);
                        // The value from IOSTR is masked before it is stored.
                        instruction.QuanenoInstructions.Add(complementSet ? IrType.IORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.IsInstruction(IrType.SFUN))
                {
                    if (this.Config.OptimizationCodeSize || mask == byte.MaxValue)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null,
                            true,
                            this.Config.OneToOneConvert && mask != byte.MaxValue);
                    }
                    else
                    {
                        var movDestinationSaveDic = new Dictionary<int, byte?>();

                        //Destinationを退避
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);
                        // Example: A = 0xB7 with mask 0x0F writes 0x07. With complementSet the
                        // mask becomes 0xF0, so 0xB0 is written.
                        if (!complementSet)
                        {
                            //指定マスクANDしてAに保持
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)mask, null, false, false);
                        }
                        else
                        {
                            //指定マスクの補集合をANDしてAに保持
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(byte.MaxValue - mask), null, false, false);
                        }

                        //変換先レジスタへ
                        instruction.QuanenoInstructions.Add(IrType.IOST, newRegister, null, null, true, false);

                        //退避していたステータスレジスタを復元
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, movDestinationSaveDic), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, movDestinationSaveDic), null, 0, false, false);

                        //全ての一時レジスタを取得できたら成功
                        return movDestinationSaveDic.Values.All(value => value != null);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 対象がマスク外の場合判定する
        /// </summary>
        /// <param name="index">ビットの位置</param>
        /// <param name="mask">マスクビットの範囲</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <returns>成否</returns>
        protected bool IsNotMask(byte? index, byte mask = byte.MaxValue, bool complementSet = false)
        {
            // Returns whether bit index is 1 in the selected set, which is mask, or its complement
            // 255 - mask when complementSet is true. A null index counts as bit 0. Examples: index
            // 3 with mask 0x0F gives 8 & 0x0F = 8, true; with complementSet it gives 8 & 0xF0 = 0,
            // false. Indexes 8 to 31 always give false.
            byte checkByte = 0;
            if (index != null) checkByte = index.Value;
            return complementSet ? ((1 << checkByte & byte.MaxValue - mask) != 0) : ((1 << checkByte & mask) != 0);
        }

        /// <summary>
        /// 命令がビット命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected bool IsBitInstruction(Instruction instruction)
        {
            // Bit instructions here are exactly the four types BTRSS, BTRSC, BSR and BCR.
            return IsBTRSSCInstruction(instruction) || IsBSCRInstruction(instruction);
        }

        /// <summary>
        /// 命令がBTRSS/BTRSC命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected bool IsBTRSSCInstruction(Instruction instruction)
        {
            return new IrType[] { IrType.BTRSS, IrType.BTRSC }.Any(instruction.IsInstruction);
        }

        /// <summary>
        /// 命令がBSR/BCR命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected bool IsBSCRInstruction(Instruction instruction)
        {
            return new IrType[] { IrType.BSR, IrType.BCR }.Any(instruction.IsInstruction);
        }

        /// <summary>
        /// 命令がDECRSZ/INCRSZ命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected bool IsDECINCRSZInstruction(Instruction instruction)
        {
            return new IrType[] { IrType.INCRSZ, IrType.DECRSZ }.Any(instruction.IsInstruction);
        }

        /// <summary>
        /// 空いているレジスタ番号を読み取る
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <returns>読み取った結果</returns>
        protected byte ReadNewRegister(Instruction instruction)
        {
            // Returns the lowest-numbered free R register, scanning upward from 0. Unlike
            // ReadNewDynamicRegisters, it marks nothing as used and does not avoid register 0.
            // When no register is free, or the lookup throws because there is no R entry, it sets
            // error E000D on the instruction and returns 0xFF, which callers have to treat as
            // failure. Example: a status list of true, true, false returns 2.
            try
            {
                for (byte newRegister = 0; newRegister < RegisterStatus[RegisterTypes.R].Count; newRegister++)
                {
                    if (RegisterStatus[RegisterTypes.R][newRegister] == false)
                    {
                        return newRegister;
                    }
                }
                instruction.Message = new MessageInformation(MessageType.Error, ErrorCode.E000D, instruction.Index);
                return byte.MaxValue;
            }
            catch
            {
                instruction.Message = new MessageInformation(MessageType.Error, ErrorCode.E000D, instruction.Index);
                return byte.MaxValue;
            }

        }

        /// <summary>
        /// 利用していない一時メモリアドレスを探す
        /// </summary>
        /// <param name="index">一時メモリアドレスのインデックス番号</param>
        /// <param name="instruction">命令情報</param>
        /// <param name="registers">一時メモリアドレスの使用状態</param>
        /// <returns>読み取った結果</returns>
        protected byte? ReadNewDynamicRegisters(int index, Instruction instruction, Dictionary<int, byte?> registers)
        {
            // Hands out one scratch R register per slot index for a single emitted sequence.
            // registers caches each pick, so repeated calls with the same slot return the same
            // register, and ContainsValue stops two slots from sharing one. Picks are not written
            // back to RegisterStatus, so separate sequences can reuse the same scratch registers.
            // Register 0 is never chosen because every downward loop stops above 0.
            byte? result = default;
            try
            {
                if (registers.ContainsKey(index))
                {
                    result = registers[index];
                    return result;
                }
                else
                {
                    // An empty R list yields no register. The slot is then recorded as null, so
                    // the caller's final check that all values are non-null fails.
                    if (RegisterStatus[RegisterTypes.R].Count != 0)
                    {
                        // When the list is exactly IcMaxRegister long, the search runs from the
                        // top index down to 1. Example: 16 registers with IcMaxRegister 16, R15
                        // free, R14 used and R13 free. Slot 0 gets 15, slot 1 gets 13 because 15
                        // is taken, and slot 0 asked again returns 15 from the cache.
                        if (RegisterStatus[RegisterTypes.R].Count == this.Config.IcMaxRegister)
                        {
                            //レジスタ数がICの上限と同じ場合は後方から探索
                            for (int newR = RegisterStatus[RegisterTypes.R].Count - 1; newR > 0; newR--)
                            {
                                if (RegisterStatus[RegisterTypes.R][newR] == false && registers.ContainsValue((byte)newR) == false)
                                {
                                    registers.Add(index, (byte)newR);
                                    result = (byte)newR;
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            //レジスタ数がICの上限と異なる場合はICの上限から後方を探索
                            for (int newR = this.Config.IcMaxRegister - 1; newR > 0; newR--)
                            {
                                if (RegisterStatus[RegisterTypes.R][newR] == false && registers.ContainsValue((byte)newR) == false)
                                {
                                    registers.Add(index, (byte)newR);
                                    result = (byte)newR;
                                    return result;
                                }
                            }
                            // Otherwise the range below IcMaxRegister is searched first, from
                            // IcMaxRegister - 1 down to 1, then the tail from the last index down
                            // to IcMaxRegister. Example: with IcMaxRegister 16 and 32 entries, 15
                            // to 1 are tried before 31 to 16. A list shorter than IcMaxRegister
                            // makes the first loop index past its end, which lands in the catch
                            // below.
                            for (int newR = RegisterStatus[RegisterTypes.R].Count - 1; newR >= this.Config.IcMaxRegister; newR--)
                            {
                                if (RegisterStatus[RegisterTypes.R][newR] == false && registers.ContainsValue((byte)newR) == false)
                                {
                                    registers.Add(index, (byte)newR);
                                    result = (byte)newR;
                                    return result;
                                }
                            }
                        }
                    }
                    registers.Add(index, null);
                    return null;
                }

            }
            catch
            {
                // The catch records null for the slot; finally then sets E000D because result is
                // still null.
                registers.Add(index, null);
                return null;
            }
            finally
            {
                // This runs on every path, including the cached branch, so asking again for a slot
                // already recorded as null sets E000D again. A found register leaves Message
                // untouched.
                if (result == null)
                {
                    instruction.Message = new MessageInformation(MessageType.Error, ErrorCode.E000D, instruction.Index);
                }
            }
        }

        /// <summary>
        /// ロード対象機能のRレジスタかどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected static bool IsLoadRRegister(Instruction instruction)
        {
            // Returns true for MOVAR, CLRR, BCR and BSR, and false for CMPAR. Any other type
            // counts when its bit field is 1, unless it is BTRSC or BTRSS. When NewIrType is null,
            // Bit and IrType are checked; when NewIrType is set, NewBit and NewIrType are checked,
            // so a retyped instruction without NewBit gives false even if Bit is 1. An exception
            // gives false. The write helpers use this to decide whether a result is merged back
            // into the target.
            try
            {
                if (instruction.IsInstruction(IrType.CMPAR))
                {
                    return false;
                }
                else if (new IrType[] { IrType.MOVAR, IrType.CLRR, IrType.BCR, IrType.BSR }.Any(instruction.IsInstruction))
                {
                    return true;
                }
                else if (instruction.NewIrType == null && instruction.Bit != null && instruction.Bit == 1 && instruction.IrType != IrType.BTRSC && instruction.IrType != IrType.BTRSS)
                {
                    return true;
                }
                else if (instruction.NewBit != null && instruction.NewBit == 1 && instruction.NewIrType != null && instruction.NewIrType != IrType.BTRSC && instruction.NewIrType != IrType.BTRSS)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// ACCを利用する命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected static bool IsLoadACCRegister(Instruction instruction)
        {
            try
            {
                // Classifies instructions the helpers must treat as using A. MOVR, COMR, INCR,
                // DECR, RRR, RLR and SWAPR with effective bit 0 are excluded first. After that,
                // anything IsLoadRRegister rejects counts, as do the listed A-operand types such
                // as ANDAR, ADDAR, CMPAR, MOVAR, IOST, SFUN and T0MD. Example: INCR with bit 1
                // passes IsLoadRRegister and is not listed, so it gives false. Exceptions count as
                // true.
                if (GetBit(instruction) == 0 && new IrType[] { IrType.MOVR, IrType.COMR, IrType.INCR, IrType.DECR, IrType.RRR, IrType.RLR, IrType.SWAPR }.Any(instruction.IsInstruction))
                {
                    return false;
                }
                else if (IsLoadRRegister(instruction) == false ||
                    new IrType[] { IrType.ANDAR, IrType.IORAR, IrType.XORAR, IrType.ADDAR, IrType.SUBAR, IrType.ADCAR, IrType.SBCAR, IrType.CMPAR, IrType.MOVAR, IrType.IOST, IrType.SFUN, IrType.T0MD }.Any(
                        instruction.IsInstruction))
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ステータスレジスタを利用する命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected static bool IsLoadStatusRegister(Instruction instruction)
        {
            try
            {
                // Returns false only for BSR, BCR and MOVAR, which IsLoadRRegister always accepts.
                // Every other instruction, including one that throws, is treated as reading the
                // status register, so the write helpers put the saved flags back before running
                // it.
                if (IsLoadRRegister(instruction) == false)
                {
                    return true;
                }
                else if (new IrType[] { IrType.BSR, IrType.BCR, IrType.MOVAR }.Any(instruction.IsInstruction))
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// ステータスレジスタを更新するかどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected static bool IsChangeStatus(Instruction instruction)
        {
            try
            {
                // The six listed types are treated as leaving the status alone; every other type,
                // and any exception, counts as changing it. The helpers rely on the SWAPR entry
                // when they reload A after restoring the status.
                if (new IrType[] { IrType.BSR, IrType.BCR, IrType.SWAPR, IrType.IOST, IrType.SFUN, IrType.MOVAR }.Any(instruction.IsInstruction))
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// レジスタを上書きする命令かどうかを判定する
        /// </summary>
        /// <param name="instruction">判定する命令情報</param>
        /// <returns>成否</returns>
        protected static bool IsSetRegister(Instruction instruction)
        {
            try
            {
                // Returns true for the listed arithmetic, logic and move types only when the
                // effective bit is 1, and for BSR regardless of its bit. Example: ADDAR with bit 1
                // gives true, and ADDAR with bit 0 gives false.
                if (new IrType[] { IrType.MOVR, IrType.ADDAR, IrType.SUBAR, IrType.INCR, IrType.DECR, IrType.COMR, IrType.IORAR, IrType.ANDAR,
                    IrType.XORAR, IrType.RRR, IrType.RLR, IrType.SWAPR, IrType.INCRSZ, IrType.DECRSZ, IrType.ADCAR, IrType.SBCAR }.Any(type => instruction.IsInstruction(type) && (GetBit(instruction) == 1)) ||
                    instruction.IsInstruction(IrType.BSR))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 最適化モードの時にコメントを生成する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="maskAction">マスク情報</param>
        /// <param name="onlyBit">特定ビットを対象に取る場合はビット位置を指定</param>
        /// <param name="onlyBitMode">特定ビットを対象に取る場合はtrueにする</param>
        protected void SetComment(List<Tuple<byte, bool>> maskAction, Instruction instruction, byte? onlyBit = default, bool onlyBitMode = false)
        {
            //マスク対象の場合
            if (maskAction.Any(item => item.Item1 != byte.MaxValue) && this.Config.OptimizationCodeSize && instruction.QuanenoInstructions.Count > 0 && instruction.QuanenoInstructions[0].Comment.Count == 0)
            {
                // This only runs when some pair has a real mask, code-size optimization is on (so
                // the helpers emitted the unmasked form), at least one entry exists, and entry 0
                // has no comment yet. The last test stops a message already placed on entry 0,
                // such as E0000, from gaining a second note.
                string comment = string.Empty;

                // offBits collects, without duplicates, the bits outside each pair's selection.
                // For complement-false pairs these are the bits cleared in the mask; for
                // complement-true pairs, the bits set in it. Example: (0x0F,false) gives bits 4 to
                // 7, and (0x0F,true) gives bits 0 to 3.
                List<byte> offBits = new List<byte>();
                foreach (var action in maskAction)
                {
                    for (byte i = 0; i < 8; i++)
                    {
                        if ((action.Item1 & (1 << i)) == 0 && action.Item2 == false && offBits.Contains(i) == false)
                        {
                            offBits.Add(i);
                        }
                        else if ((action.Item1 & (1 << i)) != 0 && action.Item2 == true && offBits.Contains(i) == false)
                        {
                            offBits.Add(i);
                        }
                    }
                }
                offBits.Sort();

                // If the caller forces a single bit through onlyBitMode, or the output is one bit
                // instruction, only that bit matters. W0002 with the bit number is added when the
                // bit is among offBits, and nothing is added otherwise.
                if (onlyBitMode || (instruction.QuanenoInstructions.Count == 1 && new IrType[] { IrType.BTRSS, IrType.BTRSC, IrType.BSR, IrType.BCR }.Any(ir => ir == instruction.QuanenoInstructions[0].IrType)))
                {
                    var bitIndex = onlyBitMode ? onlyBit : instruction.QuanenoInstructions[0].Bit;
                    if (bitIndex != null && offBits.IndexOf(bitIndex.Value) != -1)
                    {
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0002, bitIndex));
                    }
                    return;
                }

                // Otherwise the bits are rendered from the highest down, the first item
                // capitalised, commas between items and " and " before the last, and the text is
                // passed to W0003. Example: offBits 4, 5, 6, 7 gives "Bit7, bit6, bit5 and bit4",
                // and a lone bit 3 gives "Bit3". An empty offBits, as from (0x00,true), passes an
                // empty string.
                while (offBits.Count > 0)
                {
                    if (comment != string.Empty)
                    {
                        if (offBits.Count == 1)
                        {
                            comment += " and ";
                        }
                        else
                        {
                            comment += ", ";
                        }
                    }
                    comment += $"{(comment == string.Empty ? "B" : "b")}it{offBits[offBits.Count - 1]}";
                    offBits.RemoveAt(offBits.Count - 1);
                }

                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0003, comment));
            }
        }

        /// <summary>
        /// 最適化モードの時にコメントを生成する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="mask">マスク情報</param>
        /// <param name="complementSet">マスクの補集合を対象にするかどうかのフラグ</param>
        /// <param name="onlyBit">特定ビットを対象に取る場合はビット位置を指定</param>
        /// <param name="onlyBitMode">特定ビットを対象に取る場合はtrueにする</param>
        protected void SetComment(byte mask, bool complementSet, Instruction instruction, byte? onlyBit = default, bool onlyBitMode = false)
        {
            // Wraps one mask and flag into the list form for the single-mask write helpers.
            SetComment(new List<Tuple<byte, bool>>() { Tuple.Create(mask, complementSet) }, instruction, onlyBit, onlyBitMode);
        }

        /// <summary>
        /// 命令のビット指定を取得する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <returns>変換後のビット指定、無い場合は元のビット指定</returns>
        protected static byte? GetBit(Instruction instruction)
        {
            // NewBit wins over Bit; the result is null only when both are null.
            return instruction.NewBit ?? instruction.Bit;
        }

        /// <summary>
        /// 変換対象のインデックスレジスタの値を推定する
        /// </summary>
        /// <param name="instruction">命令情報</param>
        /// <param name="irType">対象の命令種別</param>
        /// <returns>推定できたかどうかと推定した値</returns>
        protected KeyValuePair<bool, byte> Search_MOVIA(Instruction instruction, IrType irType = IrType.MOVAR)
        {
            //探索時に読み飛ばす命令
            IrType[] seachSkip = new IrType[] { IrType.DW, IrType.BCR, IrType.BSR, IrType.NOP, IrType.CLRWDT, IrType.OPTION, IrType.SLEEP, IrType.IOST, IrType.CLRR, IrType.MOVAR };
            //対象レジスタを変える場合がある命令
            IrType[] yesRegister = new IrType[] { IrType.MOVR, IrType.DECR, IrType.DECRSZ, IrType.INCR, IrType.INCRSZ, IrType.ADDAR, IrType.SUBAR, IrType.ADCAR, IrType.SBCAR, IrType.ANDAR, IrType.IORAR, IrType.XORAR, IrType.COMR, IrType.RRR, IrType.RLR, IrType.SWAPR };
            //探索を終了する命令
            IrType[] ir = new IrType[] { IrType.BTRSC, IrType.BTRSS, IrType.DAA, IrType.DAS, IrType.INT, IrType.RETURN, IrType.RETFIE, IrType.RETIA, IrType.CALL, IrType.FCALL, IrType.FGOTO, IrType.GOTO, IrType.TBL, IrType.BANK, IrType.PAGE };
            //ここに記述がある命令はすべて読み取る
            IrType[] yesLoad = new IrType[] { IrType.CLRA, IrType.MOVIA, IrType.ADDIA, IrType.SUBIA, IrType.ANDIA, IrType.IORIA, IrType.XORIA };
            // Tries to work out the value in A when an instruction of type irType (MOVAR by
            // default) runs, by scanning at most ten earlier instructions back to a CLRA or MOVIA.
            // It returns (true, value) only when such a start is found and everything in between
            // is either passed over or an immediate A operation; otherwise it returns (false, 0).
            // An instruction at Index 0 is never evaluated.
            if (instruction.Index != 0 && instruction.IsInstruction(irType))
            {
                // objs gathers the immediate A operations in program order, each inserted at the
                // front while walking backwards. jmp marks that the CLRA or MOVIA starting point
                // was reached.
                List<Instruction> objs = new List<Instruction>();
                bool jmp = false;
                //10命令を探索範囲にする
                for (int i = 0; i < 10; i++)
                {
                    var address = instruction.Index - 1 - i;
                    // While nothing has been collected, the scan stops if any CALL, GOTO, FCALL or
                    // FGOTO in the program has a Constant equal to address + 1. That is the
                    // instruction just after the one being examined, and on the first pass the
                    // target instruction itself, since A could then arrive from that jump. Jumps
                    // with a null Constant are ignored.
                    if (address >= 0)
                    {
                        //ジャンプ先になっている命令が出たら探索を終了
                        if (objs.Count == 0 && !instruction.Instructions.All(localInstruction =>
                        {
                            if (!new IrType[] { IrType.CALL, IrType.GOTO, IrType.FCALL, IrType.FGOTO }.All(jump => !localInstruction.IsInstruction(jump)))
                            {
                                if (localInstruction.Constant != null)
                                {
                                    return localInstruction.Constant != address + 1;
                                }
                            }
                            return true;
                        }))
                        {
                            break;
                        }
                        // Types in seachSkip are passed over without ending the scan, and so are
                        // yesRegister types when instruction.Bit is 1. Otherwise, a type in ir or
                        // a yesRegister type with bit 0 ends the scan, and a yesLoad type is
                        // collected. Any other type makes the whole search fail at once.
                        if (!seachSkip.Any(instruction.Instructions[address].IsInstruction)
                            && !yesRegister.Any(localInstruction => instruction.Instructions[address].IsInstruction(localInstruction) && instruction.Bit == 1))
                        {
                            //探索終了命令か、Aを書き換える命令だったら終了
                            if (ir.Any(instruction.Instructions[address].IsInstruction)
                                || yesRegister.Any(localInstruction => instruction.Instructions[address].IsInstruction(localInstruction) && instruction.Bit == 0))
                            {
                                break;
                            }
                            if (yesLoad.Any(instruction.Instructions[address].IsInstruction))
                            {
                                objs.Insert(0, instruction.Instructions[address]);
                                //CLRA/MOVIAは探索の終了命令
                                if (new IrType[] { IrType.CLRA, IrType.MOVIA }.Any(instruction.Instructions[address].IsInstruction))
                                {
                                    //直前がスキップ命令の場合は値を確定できない
                                    address -= 1;
                                    // A CLRA or MOVIA ends the scan. If the instruction before it
                                    // is BTRSC or BTRSS, that start may itself be skipped at run
                                    // time, so the collected list is discarded and the search
                                    // reports failure.
                                    if (address >= 0 && new IrType[] { IrType.BTRSC, IrType.BTRSS }.Any(instruction.Instructions[address].IsInstruction))
                                    {
                                        objs.Clear();
                                    }
                                    jmp = true;
                                }
                            }
                            else
                            {
                                // An instruction that is neither passed over nor an immediate A
                                // operation leaves A unknown, so the search gives up immediately.
                                return new KeyValuePair<bool, byte>(false, 0);
                            }
                            if (jmp)
                            {
                                break;
                            }
                        }
                    }
                }
                // The search also fails when ten instructions pass without reaching CLRA or MOVIA,
                // or when the start was discarded because of a preceding skip.
                if (jmp == false || objs.Count == 0)
                {
                    return new KeyValuePair<bool, byte>(false, 0);
                }
                else
                {
                    // The collected operations are replayed in byte arithmetic. The first is the
                    // starting point: MOVIA sets its constant, and CLRA leaves 0. Example: MOVIA
                    // 0x30, ADDIA 0x05, ANDIA 0x0F, then MOVAR yields 0x30, 0x35, then 0x05,
                    // returning (true, 5).
                    byte result = 0;
                    for (int i = 0; i < objs.Count; i++)
                    {
                        var read = objs[i];
                        if (i == 0)
                        {
                            //ソースは直値で強制代入
                            if (read.IsInstruction(IrType.MOVIA))
                            {
                                if (read.Constant != null)
                                {
                                    result = (byte)read.Constant.Value;
                                }
                            }
                        }
                        else
                        {
                            if (read.IsInstruction(IrType.ADDIA))
                            {
                                if (read.Constant != null)
                                {
                                    // Addition wraps at 256: MOVIA 0xF0 followed by ADDIA 0x20
                                    // gives 0x10.
                                    result = (byte)((byte)read.Constant.Value + result);
                                }
                            }
                            if (read.IsInstruction(IrType.SUBIA))
                            {
                                if (read.Constant != null)
                                {
                                    // SUBIA is evaluated as the constant minus the current value.
                                    // MOVIA 3 followed by SUBIA 10 gives 7, and MOVIA 10 followed
                                    // by SUBIA 3 gives 249.
                                    result = (byte)((byte)read.Constant.Value - result);
                                }
                            }
                            if (read.IsInstruction(IrType.ANDIA))
                            {
                                if (read.Constant != null)
                                {
                                    result &= (byte)(read.Constant);
                                }
                            }
                            if (read.IsInstruction(IrType.IORIA))
                            {
                                if (read.Constant != null)
                                {
                                    result |= (byte)(read.Constant);
                                }
                            }
                            if (read.IsInstruction(IrType.XORIA))
                            {
                                if (read.Constant != null)
                                {
                                    result ^= (byte)(read.Constant.Value);
                                }
                            }
                        }
                    }
                    return new KeyValuePair<bool, byte>(true, result);
                }
            }
            // This is reached when Index is 0 or the instruction is not of type irType.
            return new KeyValuePair<bool, byte>(false, 0);
        }
    }
}
