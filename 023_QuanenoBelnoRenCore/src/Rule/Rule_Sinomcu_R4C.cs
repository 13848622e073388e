/*
 * Rewrites one source instruction that works on a single virtual register into target instructions
 * that keep that register's bits in three special-function registers, read with SFUNR and written
 * with SFUN at indexes 1, 2 and 5. The layout is as follows. The low three bits go into SFUN 2
 * bits 0-3 as a field holding the value minus one, with 0 stored as 8. Bit 7 goes to SFUN 1 bit 0,
 * bit 6 to SFUN 1 bit 7 and bit 5 to SFUN 5 bit 7, while bits 3 and 4 have no place. Excuse picks
 * a branch by instruction kind and appends to the instruction's QuanenoInstructions. It draws
 * temporaries 0 to 3 from ReadNewDynamicRegisters through a per-sequence dictionary, and reports
 * success only if every entry in it is non-null. Most sequences save A and register 3 first and
 * restore them last, and one-to-one config reduces each path to a single NOP.
 */
using Quaneno.Bin;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Holds no state of its own: the register-status map and config go straight to
    /// Abstract_ConvertRule, and Excuse reads Config without declaring it here.
    /// </summary>
    class Rule_Sinomcu_R4C : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R4C(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) { }

        /// <summary>
        /// This converts one source instruction by appending its replacement sequence to
        /// QuanenoInstructions. It returns false when a temporary register could not be obtained,
        /// when GetBit yields null, or when any exception is thrown. The finally block still tags
        /// the first emitted instruction.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Every branch returns from inside this try, so the finally block runs after each of
            // them, including the early false from GetBit and the catch path.
            try
            {
                // MOV A, #XC
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // One-to-one mode appends only a NOP with both trailing flags true and then
                    // reaches the return true after this if/else.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // Search_MOVIA is asked for a value this MOVAR resolves to at conversion
                        // time; when Key is true the three SFUN values are computed here from
                        // search.Value, otherwise the runtime sequence after this block decodes A
                        // bit by bit.
                        var search = Search_MOVIA(instruction, IrType.MOVAR);
                        if (search.Key)
                        {
                            // The same index passed to ReadNewDynamicRegisters is expected to name
                            // the same temporary within this sequence: temporary 0 is written
                            // first and read back by the SWAPR pair at the end, and temporary 1 is
                            // written here and read when register 3 is restored.
                            var tmpVarIndex = new Dictionary<int, byte?>();

                            // A is saved into temporary 0 before the ANDIA and IORIA steps below
                            // overwrite it.
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, tmpVarIndex), null, null, false, false);
                            // MOVR with fourth argument 0 loads register 3 into A, and the MOVAR
                            // after it parks that copy in temporary 1 so it can be written back
                            // after all three SFUN updates.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, tmpVarIndex), null, null, false, false);

                            // Only the low three bits of the control byte come from the constant:
                            // the field value minus one, and 0 becomes 8. Bits 4 and 5 are always
                            // set. Example: 0x1D has low bits 5, so ctrl = 4 | 0x30 = 0x34.
                            var ctrl = (byte)((search.Value & 0x07) == 0 ? 8 : (search.Value & 0x07) - 1);
                            ctrl |= 0x30;
                            // Read-modify-write of SFUN 2: ANDIA 0xC0 keeps only bits 6 and 7 of
                            // the current value, so bits 0 to 5 are fully replaced by ctrl. This
                            // SFUN is the only instruction of the constant sequence whose fifth
                            // flag is true.
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, ctrl, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 2, null, null, true, false);

                            // Builds the SFUN 1 bits: value bit 7 moves to bit 0, value bit 6
                            // moves to bit 7, and bit 1 is set in every case. Example: 0xC5 gives
                            // 1 | 0x80 | 2 = 0x83, while 0x05 gives just 0x02.
                            byte tmp = (byte)(((search.Value & 0x80) == 0 ? 0 : 1) | ((search.Value & 0x40) != 0 ? 0x80 : 0) | 2);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                            // ANDIA 0x7C clears bits 0, 1 and 7, exactly the bits tmp can set, and
                            // keeps bits 2 to 6 of the current SFUN 1 value.
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7C, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, tmp, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, false, false);

                            // Value bit 5 becomes SFUN 5 bit 7 and bit 3 is set in every case.
                            // Example: 0x25 gives 0x88 and 0x05 gives 0x08.
                            byte keyEnable = (byte)(((search.Value & 0x20) != 0 ? 0x80 : 0) | 0x08);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                            // ANDIA 0x70 keeps bits 4 to 6 of SFUN 5 and clears bits 0 to 3 and 7
                            // before keyEnable is merged in.
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x70, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, keyEnable, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 5, null, null, false, false);

                            // Register 3 comes back from temporary 1 only after all three SFUN
                            // writes, through A, which is reloaded right after.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, tmpVarIndex), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                            //交换A和Tmp
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, tmpVarIndex), null, 1, false, false);
                            // The preceding SWAPR wrote into temporary 0 itself (destination 1)
                            // and this one writes to A (destination 0); together they reload A
                            // from the copy saved at the start, as the comment above says, and
                            // they are the final steps of the sequence.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, tmpVarIndex), null, 0, false, false);

                            // True only if every temporary requested for this sequence was
                            // obtained; a single null entry fails the conversion although the
                            // instructions stay appended.
                            return tmpVarIndex.Values.All(value => value != null);
                        }

                        // Runtime MOVAR: the value is decoded while the program runs. Temporary 0
                        // holds the incoming A, temporary 3 the saved register 3, and temporary 1
                        // is scratch reused for each SFUN field in turn.
                        var varIndex = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, varIndex), null, null, false, false);

                        // Temporary 1 is cleared, then each BTRSC skips the following BSR when the
                        // tested bit of temporary 0 is clear, so A bit 7 lands in bit 0 and A bit
                        // 6 in bit 7, the same layout tmp has in the constant path.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, varIndex), null, 7, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, varIndex), null, 6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 7, false, false);

                        // SFUN 1 keeps bits 2 to 6, gets bit 1 set, and IORAR with destination 0
                        // merges the bits built in temporary 1 into A before the SFUN write.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7C, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, false, false);

                        // The low three bits of the saved A become the SFUN 2 field: MOVR with
                        // destination 0 loads temporary 0, ANDIA 0x07 masks it, and MOVAR stores
                        // the field in temporary 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                        // CLRA and CMPAR compare the field with 0 and MOVIA preloads 8. On a zero
                        // field BTRSS skips the DECR and 8 is kept; otherwise DECR with
                        // destination 0 puts field minus one in A. MOVAR stores the result, so
                        // field 5 gives 4 and field 0 gives 8, as in the constant path.
                        instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x08, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                        instruction.QuanenoInstructions.Add(IrType.DECR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                        // SFUN 2 keeps bits 6 and 7, gets the fixed 0x30, and the encoded field
                        // from temporary 1 is ORed in; this SFUN carries the sequence's true fifth
                        // flag.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x30, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 2, null, null, true, false);

                        // Temporary 1 is reused: it receives A bit 5 in bit 7, which is then
                        // merged into SFUN 5 after bits 4 to 6 are kept and bit 3 is set.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, varIndex), null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 7, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x70, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x08, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 5, null, null, false, false);

                        // Register 3 is restored from temporary 3 before A is reloaded, so the
                        // reload is the last thing the sequence does.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                        //交换A和Tmp
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                        // Same two-swap reload of A from temporary 0 as in the constant path.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                        // Success needs every temporary requested by this runtime sequence to be
                        // non-null.
                        return varIndex.Values.All(value => value != null);
                    }
                    // Reached only in one-to-one mode, where the single NOP counts as success.
                    return true;
                }

                //MOVR
                if (instruction.IsInstruction(IrType.MOVR))
                {
                    // GetBit decides how a MOVR is handled: null fails the conversion, any
                    // non-zero value gives a NOP carrying message E0002, and 0 appends nothing
                    // here and falls through to the later checks.
                    var movrBit = GetBit(instruction);
                    if (movrBit == null)
                        return false;
                    if (movrBit != 0)
                    {
                        // Here the last flag follows Config.OneToOneConvert, whereas the other
                        // one-to-one NOPs in this method pass a fixed true.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                        // Index 0 is this NOP only if the list was empty on entry; the finally
                        // block adds W0006 to the same entry afterwards.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, 2));
                        return true;
                    }
                }

                //CLRR
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    // As with MOVAR, one-to-one mode reduces the clear to a single NOP.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // A clear writes a known value, so no decoding is needed: the encoding of
                        // 0 for each field is written as constants. Temporary 0 saves A and
                        // temporary 1 saves register 3.
                        var varIndex = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                        // SFUN 1 for value 0: bits 0 and 7 cleared, bit 1 set, bits 2 to 6 kept,
                        // matching tmp = 2 in the constant path. This SFUN carries the true fifth
                        // flag.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7C, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, true, false);

                        // 0x38 is the fixed 0x30 plus 8, the field stored for low bits 0.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x38, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 2, null, null, false, false);

                        // SFUN 5 gets bit 7 cleared because value bit 5 is 0, bit 3 set and bits 4
                        // to 6 kept.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x70, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x08, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 5, null, null, false, false);

                        // Register 3 is restored from temporary 1 after the three SFUN writes,
                        // then A is reloaded.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                        //交换A和Tmp
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                        // Same two-swap reload of A from temporary 0.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                        // Success needs both temporaries of the clear sequence to be non-null.
                        return varIndex.Values.All(value => value != null);
                    }
                    // Reached only in one-to-one mode after the single NOP.
                    return true;
                }

                // bit is read once for the null test; the switches below read instruction.Bit
                // again.
                var bit = instruction.Bit;
                //SFUN
                if (bit != null && IsBitInstruction(instruction))
                {
                    // Bit operations on the virtual register; one-to-one mode again reduces them
                    // to a NOP.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // Temporaries in the bit paths: 0 saves A, 1 holds the SFUN copy or field
                        // the operation works on, and 2 saves register 3 in the set and clear
                        // cases.
                        var varIndex = new Dictionary<int, byte?>();
                        // Set and clear operations must write the changed bit back into an SFUN
                        // register; the code treats any emitted type other than BSR as a clear.
                        // The test operations after this block only read.
                        if (IsBSCRInstruction(instruction))
                        {
                            // Bits 0 to 2 live in the SFUN 2 field and bits 5 to 7 each in one
                            // SFUN bit, while bits 3, 4 and any other Bit value reach the NOP
                            // after the switch.
                            switch (instruction.Bit)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    // Fields 0 to 2: A goes to temporary 0 and register 3 through
                                    // A to temporary 2, then the SFUN 2 field is read into
                                    // temporary 1 for the target instruction.
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);

                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                    //A = #07h
                                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x07, null, false, false);

                                    //Tmp <==> #07h
                                    instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.INCR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);

                                    //执行目标指令
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, instruction.Bit, true, false);

                                    // The changed field is re-encoded as in the runtime MOVAR
                                    // path, with 0 becoming 8 and any other value minus one, then
                                    // merged into SFUN 2 with bits 6 and 7 kept and 0x30 set.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x08, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.DECR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x30, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 2, null, null, false, false);

                                    // Register 3 is restored from temporary 2 before A is
                                    // reloaded.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                                    //交换A和Tmp
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                    // Success needs every temporary requested for this case to be
                                    // non-null.
                                    return varIndex.Values.All(value => value != null);
                                // Bit 5 is SFUN 5 bit 7, so it is set or cleared with constants
                                // and nothing is decoded. ANDIA 0x70 keeps bits 4 to 6, then 0x88
                                // for a set or 0x08 for a clear is merged, with bit 3 set in both.
                                case 5:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);

                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x70, null, false, false);

                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (0x88), null, false, false);
                                    else
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x08, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 5, null, null, true, false);

                                    // Register 3 is restored from temporary 2, then A is reloaded
                                    // by the swaps.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                                    //交换A和Tmp
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                    return varIndex.Values.All(value => value != null);
                                // Bit 6 is SFUN 1 bit 7. A set ORs 0x82, which is bit 7 plus bit
                                // 1, into the current value. A clear masks with 0x7D, which
                                // removes bits 7 and 1, and then sets bit 1 again.
                                case 6:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);

                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (0x82), null, false, false);
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (0x7d), null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, true, false);

                                    // Register 3 is restored from temporary 2 after the SFUN 1
                                    // write.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                                    //交换A和Tmp
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                    return varIndex.Values.All(value => value != null);

                                // Bit 7 is SFUN 1 bit 0. A set ORs 0x03, which is bits 0 and 1. A
                                // clear masks with 0xFC and then sets bit 1 again, so bit 1 ends
                                // up set either way.
                                case 7:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);

                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (0x3), null, false, false);
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (0xfc), null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, true, false);

                                    // Register 3 is restored from temporary 2, then A through the
                                    // swaps.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);

                                    //交换A和Tmp
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                    return varIndex.Values.All(value => value != null);
                            }
                            // Nothing stores bits 3 and 4 or other Bit values, so the set or clear
                            // becomes a NOP with the true fifth flag and the conversion counts as
                            // successful.
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                            return true;
                        }

                        // Test operations only read: the relevant SFUN value is copied into
                        // temporary 1, A is reloaded, and the original test on temporary 1 is
                        // emitted last, so no instruction of this sequence follows it.
                        switch (instruction.Bit)
                        {
                            case 0:
                            case 1:
                            case 2:
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);

                                //SFUNR 2:ACC = ISR
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                                // ANDIA 0x07 isolates the SFUN 2 field before it is stored in
                                // temporary 1 and compared with 7.
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                //ACC= #07h
                                instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x07, null, false, false);

                                //Tmp <==> #07h
                                instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                //判断位跳转
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                                instruction.QuanenoInstructions.Add(IrType.INCR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);

                                //交换A和Tmp
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                // A is reloaded from temporary 0 before the test, because the test
                                // must be the final emitted instruction.
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                //执行目标指令
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, instruction.Bit, true, false);

                                // Success needs temporaries 0 and 1 to be non-null.
                                return varIndex.Values.All(value => value != null);
                            // Bit 5 is read from SFUN 5, where it sits at bit 7, so the test is
                            // emitted with bit 7 instead of the source bit.
                            case 5:
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                //交换A和Tmp
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                //执行目标指令
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, 7, true, false);

                                return varIndex.Values.All(value => value != null);
                            // Bit 6 sits at bit 7 of SFUN 1, so the copied SFUN 1 value is tested
                            // at bit 7.
                            case 6:
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                //交换A和Tmp
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                //执行目标指令
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, 7, true, false);

                                return varIndex.Values.All(value => value != null);
                            // Bit 7 sits at bit 0 of SFUN 1, so the test is emitted with bit 0.
                            case 7:
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);

                                //交换A和Tmp
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                                //执行目标指令
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, 0, true, false);

                                return varIndex.Values.All(value => value != null);
                        }

                        // Bits 3 and 4 have no storage and are read as clear. A BTRSC on them
                        // would skip every time, so it becomes an LGOTO to instruction.Index + 2
                        // (Index 10 jumps to 12). Any other test would never skip, so it becomes a
                        // NOP.
                        if (instruction.IsInstruction(IrType.BTRSC))
                            instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                        else
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                        return true;
                    }
                    // Reached only in one-to-one mode after the single NOP.
                    return true;
                }

                // Every other instruction on the virtual register lands here. The value is rebuilt
                // from the SFUN registers into temporary 1 and the instruction runs on it. The
                // result is encoded back into the SFUN registers when IsLoadRRegister holds.
                if (Config.OneToOneConvert)
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                else
                {
                    // Temporaries: 0 saves A, 1 holds the rebuilt value, 2 is scratch for each
                    // SFUN read, and 3 saves register 3.
                    var varIndex = new Dictionary<int, byte?>();
                    // A is saved only when IsLoadRRegister or IsLoadACCRegister holds, the only
                    // cases that later reload A from temporary 0.
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, varIndex), null, null, false, false);

                    // Register 3 goes to temporary 3 before the decode starts; it is put back
                    // before the instruction only when IsLoadStatusRegister holds, and at the very
                    // end only in the write-back case.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, varIndex), null, null, false, false);

                    // Decode: SFUN 1 is copied into temporary 2 and temporary 1 is cleared. Then
                    // SFUN 1 bit 0 becomes bit 7 and SFUN 1 bit 7 becomes bit 6, the inverse of
                    // the MOVAR layout.
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, varIndex), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 7, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, varIndex), null, 7, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 6, false, false);

                    // SFUN 5 bit 7 is copied through temporary 2 into bit 5 of the rebuilt value.
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, varIndex), null, 7, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 5, false, false);

                    // The SFUN 2 field goes to temporary 2 and A is preset to 7 for the compare
                    // that follows.
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x07, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                    // The increment here uses destination 0, as in the other sequences. The result
                    // therefore goes into the accumulator, so the following IORAR
                    // can merge it.
                    instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                    instruction.QuanenoInstructions.Add(IrType.INCR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                    // IORAR with destination 1 ORs the decoded field into temporary 1 and
                    // completes the rebuilt value. Example: SFUN 1 = 0x83, SFUN 5 = 0x88 and field
                    // 4 give 0x80 | 0x40 | 0x20 | 5 = 0xE5, which the MOVAR encoding turns back
                    // into the same three values.
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 1, false, false);

                    // When IsLoadStatusRegister holds, register 3 is restored before the
                    // instruction runs, so the instruction sees register 3 as it was saved on
                    // entry.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }

                    // When the instruction uses A, A is reloaded before it runs. The first swap
                    // leaves temporary 0 holding the swapped form, which the reload in the
                    // write-back takes into account.
                    if (IsLoadACCRegister(instruction))
                    {
                        //Tmp = A
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                        // A = Tmp
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);
                    }
                    //DECSZ or INCSZ
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        // With write-back, INCRSZ and DECRSZ are emitted as plain INCR or DECR on
                        // temporary 1. The skip is done later by a BTRSS as the sequence's final
                        // instruction, so it acts on what follows the sequence rather than inside
                        // the write-back.
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }
                    else
                    {
                        // Every other instruction is emitted on temporary 1 with its own constant,
                        // using NewIrType and NewBit when they are set; this is the sequence's one
                        // instruction with a true fifth flag.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, varIndex), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }

                    // Write-back of temporary 1 into the SFUN registers, using the same encoding
                    // as the runtime MOVAR path, with temporary 2 as scratch and temporary 1 as
                    // the source.
                    if (IsLoadRRegister(instruction))
                    {
                        // When IsChangeStatus holds, register 3 is saved again over the entry
                        // copy, so the final restore keeps the instruction's effect on it instead
                        // of undoing it.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, varIndex), null, null, false, false);
                        }

                        // Bits 7 and 6 of the result go to bits 0 and 7 of temporary 2, which is
                        // merged into SFUN 1 with bits 2 to 6 kept and bit 1 set.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, varIndex), null, 7, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, varIndex), null, 6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 7, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7C, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null, false, false);

                        // Field encoding: the low three bits become 8 when zero, otherwise minus
                        // one. For example, a result with low bits 6 stores 5 and ends up as 0x35
                        // in SFUN 2 bits 0 to 5.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x07, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.CMPAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x08, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, 3, null, 2, false, false);
                        instruction.QuanenoInstructions.Add(IrType.DECR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 2, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x30, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 2, null, null, false, false);

                        // Result bit 5 goes to bit 7 of temporary 2 and is merged into SFUN 5 with
                        // bits 4 to 6 kept and bit 3 set.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, varIndex), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, varIndex), null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 7, false, false);

                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 5, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x70, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x08, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 5, null, null, false, false);

                        // Register 3 is restored, then A. When IsLoadACCRegister holds, temporary
                        // 0 was already swapped once before the instruction, so only the
                        // destination-0 swap is emitted; otherwise both swaps are needed to bring
                        // back the saved A.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, varIndex), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        // r_Tmp = A;
                        if (!(IsLoadACCRegister(instruction)))
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 1, false, false);
                        //交换A和Tmp
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, varIndex), null, 0, false, false);

                        // For INCRSZ and DECRSZ the last emitted instruction is a BTRSS on bit 2
                        // of temporary 3. When IsChangeStatus holds, temporary 3 holds register 3
                        // as saved right after the INCR or DECR.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, varIndex), null, 2, false, false);
                        }
                    }
                    // Success needs every temporary requested in this path to be non-null;
                    // temporary 3 is requested in every case, so the dictionary is never empty
                    // here.
                    return varIndex.Values.All(value => value != null);
                }
                // Reached only in one-to-one mode after the single NOP.
                return true;
            }
            catch
            {
                // Any exception while building a sequence turns into false; instructions appended
                // before it stay in QuanenoInstructions and still get the W0006 note.
                return false;
            }
            finally
            {
                // The count test avoids indexing an empty list, for example when GetBit returned
                // null before anything was added.
                if (instruction.QuanenoInstructions.Count > 0)
                    //只取第一条代码
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0006));
            }
        }
    }
}
