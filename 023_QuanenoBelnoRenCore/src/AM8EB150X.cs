/*
 * Defines how AM8EB150X programs are vetted and converted by supplying IcBody with three tables:
 * per-type instruction rules, the instruction types listed by MoveIr, and a register definition
 * per target chip. ConvertAction first lets every applicable rule vet the instructions and only
 * then hands off to BaseConvertAction. The register table is an expression-bodied property, so
 * each read builds new definitions from the current MoveRegisterTable, RegisterStatus and Config.
 * The derived bodies override only that register table.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Conversion handler for AM8EB150X source programs, the first of the Alpha bodies: the later
    /// Alpha bodies derive from it and change only the register definitions per target chip.
    /// </summary>
    internal class AM8EB150X : IcBody
    {
        /// <summary>
        /// Every instruction type that has a rule must pass it; the first refusal stops the
        /// conversion before the shared steps run.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id)
        {
            // Instructions whose IrType has no entry in InstructionCollection are passed over by
            // the Where and never refused. Any stops at the first Excuse that returns false, so
            // later instructions go unchecked, BaseConvertAction never runs, and false is
            // returned. Example: with rules for NOP and MOVAR only, a program of NOP, an
            // instruction type with no rule, then MOVAR calls Excuse twice.
            if (instructions.Where(instruction => InstructionCollection.ContainsKey(instruction.IrType))
                            .Any(instruction => !InstructionCollection[instruction.IrType].Excuse(instruction)))
            {
                return false;
            }
            return BaseConvertAction(instructions, isLongAddress, id);
        }

        /// <summary>
        /// Built anew on every read, so a caller that changes the returned list does not affect
        /// later reads. CALL, GOTO, LCALL and LGOTO also appear among the plain rules below.
        /// </summary>
        protected override List<IrType> MoveIr => new List<IrType> { IrType.CALL, IrType.GOTO, IrType.LCALL, IrType.LGOTO };

        /// <summary>
        /// Register definition of each target chip; a target not listed has no register rule.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            { MaskRomId.NY8A050D, new AM8EB150X_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051A, new AM8EB150X_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051B, new AM8EB150X_NY8A051B(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051H, new AM8EB150X_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051J, new AM8EB150X_NY8A051J(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051L, new AM8EB150X_NY8A051L(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A052E, new AM8EB150X_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053A, new AM8EB150X_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053E, new AM8EB150X_NY8A053E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054A, new AM8EB150X_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054D, new AM8EB150X_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054E, new AM8EB150X_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A056A, new AM8EB150X_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };

        /// <summary>
        /// The Alpha instruction set matches the target one: plain instructions are copied, the
        /// timer mode instructions get their own rules, and register operands go through the
        /// register definition of the target chip.
        /// </summary>
        protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config)
        {
            // Built fresh on each call with a new rule object per entry, so no rule instance is
            // shared between calls. The collection initializer adds entries one by one, so listing
            // an IrType twice throws ArgumentException when the method runs. Every plain entry
            // takes the same 0xFF argument, T0MODE and T0MODER take none, and the Alpha F, S and R
            // rules receive this body together with the config passed in.
            return new Dictionary<IrType, IConvertRule>
            {
                { IrType.NOP,    new Rule_Normal(0xFF) },
                { IrType.SLEEP,  new Rule_Normal(0xFF) },
                { IrType.CLRWDT, new Rule_Normal(0xFF) },
                { IrType.ENI,    new Rule_Normal(0xFF) },
                { IrType.DISI,   new Rule_Normal(0xFF) },
                { IrType.RET,    new Rule_Normal(0xFF) },
                { IrType.RETIE,  new Rule_Normal(0xFF) },
                { IrType.DAA,    new Rule_Normal(0xFF) },
                { IrType.CLRA,   new Rule_Normal(0xFF) },
                { IrType.INT,    new Rule_Normal(0xFF) },
                { IrType.TABLEA, new Rule_Normal(0xFF) },
                { IrType.CALLA,  new Rule_Normal(0xFF) },
                { IrType.GOTOA,  new Rule_Normal(0xFF) },
                { IrType.RETIA,  new Rule_Normal(0xFF) },
                { IrType.MOVIA,  new Rule_Normal(0xFF) },
                { IrType.ANDIA,  new Rule_Normal(0xFF) },
                { IrType.IORIA,  new Rule_Normal(0xFF) },
                { IrType.XORIA,  new Rule_Normal(0xFF) },
                { IrType.ADDIA,  new Rule_Normal(0xFF) },
                { IrType.ADCIA,  new Rule_Normal(0xFF) },
                { IrType.SUBIA,  new Rule_Normal(0xFF) },
                { IrType.SBCIA,  new Rule_Normal(0xFF) },
                { IrType.CALL,   new Rule_Normal(0xFF) },
                { IrType.GOTO,   new Rule_Normal(0xFF) },
                { IrType.LCALL,  new Rule_Normal(0xFF) },
                { IrType.LGOTO,  new Rule_Normal(0xFF) },
                { IrType.DW,     new Rule_Normal(0xFF) },

                { IrType.T0MODE,  new Rule_Alpha_T0MODE() },
                { IrType.T0MODER, new Rule_Alpha_T0MODER() },

                { IrType.IOST,   new Rule_Change_Alpha_F(this, config) },
                { IrType.IOSTR,  new Rule_Change_Alpha_F(this, config) },
                { IrType.SFUN,   new Rule_Change_Alpha_S(this, config) },
                { IrType.SFUNR,  new Rule_Change_Alpha_S(this, config) },

                { IrType.MOVAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.MOVR,   new Rule_Change_Alpha_R(this, config) },
                { IrType.CLRR,   new Rule_Change_Alpha_R(this, config) },
                { IrType.ADDAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.SUBAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.ADCAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.SBCAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.CMPAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.INCR,   new Rule_Change_Alpha_R(this, config) },
                { IrType.DECR,   new Rule_Change_Alpha_R(this, config) },
                { IrType.COMR,   new Rule_Change_Alpha_R(this, config) },
                { IrType.ANDAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.IORAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.XORAR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.RRR,    new Rule_Change_Alpha_R(this, config) },
                { IrType.RLR,    new Rule_Change_Alpha_R(this, config) },
                { IrType.SWAPR,  new Rule_Change_Alpha_R(this, config) },
                { IrType.INCRSZ, new Rule_Change_Alpha_R(this, config) },
                { IrType.DECRSZ, new Rule_Change_Alpha_R(this, config) },
                { IrType.BTRSS,  new Rule_Change_Alpha_R(this, config) },
                { IrType.BTRSC,  new Rule_Change_Alpha_R(this, config) },
                { IrType.BSR,    new Rule_Change_Alpha_R(this, config) },
                { IrType.BCR,    new Rule_Change_Alpha_R(this, config) },
            };
        }
    }
}
