/*
 * Turns a variable-assignment node into a compiled step when its expressions hold exactly two
 * primitive tokens: a reserved word followed by a keyword-style value. TryCreate collects the
 * inner tokens of the primitive expressions and checks their count and kinds. It builds one
 * register operand from the value token, then switches on the reserved word's id to choose the
 * step. Most ids become a StepVarAssign to a named system variable, and a few become dedicated
 * step types. Any node whose shape or id is not handled returns false with the out step left null.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators {
    /// <summary>
    /// Has no fields, so each TryCreate call depends only on the node passed in and keeps nothing
    /// between calls.
    /// </summary>
    internal class ReservedAssignIdentifier : IVarAssignStepCreator {
        #region Implementation of IVarAssignStepCreator

        /// <summary>
        /// The out value is cleared first so that every early false return hands back null. For
        /// example, a node whose primitive tokens are the SendVol reserved word followed by a
        /// keyword value becomes a StepVarAssign to the system variable "vol", and the method
        /// returns true.
        /// </summary>
        public bool TryCreate(VarAssignStep node, out IQCodeStep step) {
            step = null;
            // OfType drops any expression that is not a PrimitiveExpression before counting, so
            // only primitive expressions decide the count below. Despite its name, the list holds
            // every such inner token in order, not just the first.
            var firstToken =
                node.Expressions.OfType<PrimitiveExpression>().Select(
                    x => x.InnerToken).ToList();
            // Exactly two tokens are required. An empty list, a single token or three tokens all
            // fail here before any cast is tried.
            if (firstToken.Count != 2) {
                return false;
            }
            // Order matters: the target must come first. The as-cast yields null instead of
            // throwing when the first token is some other token type, which turns a mismatch into
            // a plain false.
            var varToken = firstToken[0] as ReservedWordToken;
            if (varToken == null) {
                return false;
            }
            // The second token only has to implement IKeywordToken, so any token type with that
            // interface is accepted as the assigned value.
            var valueToken = firstToken[1] as IKeywordToken;
            if (valueToken == null) {
                return false;
            }
            var id = varToken.Id;
            // The operand is built once, before the id is known, and shared by every case that
            // needs a value. The audio-mode case reads the value token's text instead.
            Operand op = StepCreatorUtil.CreateRegOperand(valueToken);
            switch (id) {
            // This case gives the step a location merged from the reserved word and the value
            // token, rather than the whole node's location. Its target operand is given no
            // location.
            case ReservedWordId.SendVol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("vol") { Type = SymbolType.SYSVAR }, op);
                break;
            case ReservedWordId.SendTx:
                // The step stored is whatever Add returns. That result must therefore be
                // assignable to IQCodeStep, and the location is set on the object before Add is
                // called.
                step = new StepIrTxOps{Location = node.Location}.Add(op);
                break;
            // The six PSG cases from here on share one pattern: the step takes the node's
            // location, and the target operand is a system variable with a short fixed name and no
            // location of its own.
            case ReservedWordId.PSGAlwaysMaxVolume:
                step = new StepVarAssign(node.Location, new Operand("pam") { Type = SymbolType.SYSVAR }, op);
                break;
            case ReservedWordId.PSGBitInversion:
                step = new StepVarAssign(node.Location, new Operand("pbm") { Type = SymbolType.SYSVAR }, op);
                break;
            case ReservedWordId.PSGComplementarySound:
                step = new StepVarAssign(node.Location, new Operand("pcm") { Type = SymbolType.SYSVAR }, op);
                break;
            case ReservedWordId.PSGDisableThirdBit:
                step = new StepVarAssign(node.Location, new Operand("pdm") { Type = SymbolType.SYSVAR }, op);
                break;
            case ReservedWordId.PSGEnable3rdBitFixedVol:
                step = new StepVarAssign(node.Location, new Operand("pem") { Type = SymbolType.SYSVAR}, op);
                break;
            case ReservedWordId.PSGFixedVolume:
                step = new StepVarAssign(node.Location, new Operand("pfm") { Type = SymbolType.SYSVAR }, op);
                break;
            // The sixteen m_ch cases from here on differ only in the variable name, which matches
            // the id's name exactly. Each step spans the reserved word through the value token,
            // while its target operand carries only the reserved word's location. A new channel
            // needs both a new id and a matching case here.
            case ReservedWordId.m_ch1_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch1_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch2_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch2_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch3_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch3_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch4_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch4_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch5_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch5_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch6_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch6_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch7_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch7_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch8_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch8_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch9_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch9_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch10_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch10_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch11_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch11_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch12_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch12_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch13_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch13_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch14_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch14_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch15_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch15_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.m_ch16_vol:
                step = new StepVarAssign(varToken.Location.Merge(valueToken.Location),
                                         new Operand("m_ch16_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;

            // The v_ch cases number their channels from 0 through 7, unlike the m_ch cases, which
            // run from 1 through 16. Their steps use the whole node's location, but their target
            // operands still carry the reserved word's location.
            case ReservedWordId.v_ch0_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch0_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch1_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch1_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch2_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch2_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch3_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch3_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch4_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch4_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch5_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch5_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch6_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch6_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.v_ch7_vol:
                step = new StepVarAssign(node.Location,
                                         new Operand("v_ch7_vol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.beat_vibrato:
                // The vibrato step receives only the operand. No location is set on it here,
                // unlike most other cases.
                step = new StepNoteVibrato{Operand = op};
                break;
            case ReservedWordId.SystemDpcmOn:
                // The token's text is lowercased before conversion, so values differing only in
                // letter case map to the same audio mode. The variable is declared inside the
                // switch block, so its name cannot be reused by another case.
                string voiceOut = valueToken.ToString().ToLower();
                step = new StepSystemFunctionAudioMode{AudioMode = StepCreatorUtil.ConvertToVoiceOutput(voiceOut)};
                break;
            case ReservedWordId.speech_volume:
                // The system variable name "spivol" does not repeat the reserved word's id, unlike
                // the channel cases. Renaming the id does not change what is assigned.
                step = new StepVarAssign(node.Location,
                                         new Operand("spivol") {
                                             Type = SymbolType.SYSVAR,
                                             Location = varToken.Location
                                         }, op);
                break;
            case ReservedWordId.lowNote:
                // Like the vibrato case, this builds a dedicated step type from the shared operand
                // and sets no location on it.
                step = new VarAssignMaxSingleNote{Op = op};
                break;
            default:
                // Any reserved word without a case here returns false with step still null. Ids
                // not listed are therefore declined rather than reported as errors.
                return false;
            }
            // Reached only after one of the cases above has stored a step, so true means the out
            // value came from this method.
            return true;
        }

        #endregion
    }
}
