/*
 * Expands a set of registers into nested QCode switch statements, one level per register, and can
 * also delete a comma and the whitespace that follow a call. Codegen resets the shared
 * StringBuilder and the running case counter, takes an exit label, and recurses from the first
 * register. Each level asks CreateAutoPath how many branch labels it needs, given how many cases
 * are still left. The innermost level asks ISwitchCaseCodegen for the body of each case, with case
 * indices rising from 0 in depth-first order. Every branch jumps to the exit label, which is
 * appended last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;

namespace Quaneno.QCode.Syntax.Transform.details {
    using IToken = Antlr4.Runtime.IToken;

    class MultiRegisterSwitchCodegen {

        /// <summary>
        /// Token type that RemoveNextCommaAndWhiteSpace checks for; only a token of this type
        /// starts a deletion.
        /// </summary>
        const int COMMA_TOKEN_TYPE = 42;
        /// <summary>
        /// Hidden channel whose tokens, right after that separator, are deleted along with it.
        /// </summary>
        const int WS_HIDDEN_CHANNEL = 3;

        ISwitchCaseCodegen caseCodegen;
        /// <summary>
        /// Bit width of each register, in the same order as registerList, resolved once in the
        /// constructor.
        /// </summary>
        List<int> registerBitWidthList = new List<int>();
        /// <summary>
        /// Index of the next leaf case; it increases across the whole recursion and bounds how many
        /// branches CreateAutoPath creates.
        /// </summary>
        int currentSwitchIndex;
        /// <summary>
        /// Label that every switch and every case jumps to; it is emitted once after the outermost
        /// switch.
        /// </summary>
        string exitPath;
        List<string> registerList;
        StringBuilder sb;
        /// <summary>
        /// Total number of cases to cover; branches that would start at or past this index are not
        /// generated.
        /// </summary>
        int switchCaseCount;
        IUniqueQCodePathService uniquePathService;


        public MultiRegisterSwitchCodegen(ISwitchCaseCodegen codegen, IUniqueQCodePathService uniquePath, ISymbolBitWidthService symbolWidth, List<string> registerList, int switchCaseCount) {
            this.caseCodegen = codegen;
            this.uniquePathService = uniquePath;
            this.registerList = registerList;
            this.switchCaseCount = switchCaseCount;
            // The order of registerList matters: the first register selects the most significant
            // part of the case index.
            foreach (var reg in registerList) {
                registerBitWidthList.Add(symbolWidth.BitWidthOfSymbol(reg));
            }
        }

        /// <summary>
        /// QCode site: remove nextnext comma and whitespace
        /// </summary>
        /// <param name="currentToken">current token *before* removal</param>
        /// <param name="tokens"></param>
        /// <param name="rewriter"></param>
        public static void RemoveNextCommaAndWhiteSpace(IToken currentToken, BufferedTokenStream tokens, TokenStreamRewriter rewriter) {
            int lookAT = currentToken.TokenIndex + 1;
            IToken nextToken, currentLookAT;
            // Skips hidden-channel tokens until the first token on the default channel after
            // currentToken.
            do {
                nextToken = tokens.Get(lookAT++);
                currentLookAT = nextToken;
            } while (nextToken.Channel != Lexer.DefaultTokenChannel);
            // If that token is not the separator, nothing is deleted.
            if (currentLookAT.Type == COMMA_TOKEN_TYPE) {
                var hidden = tokens.GetHiddenTokensToRight(currentLookAT.TokenIndex, WS_HIDDEN_CHANNEL);
                if (hidden != null && hidden.Count > 0) {
                    // The range starts right after currentToken, so hidden tokens before the
                    // separator are removed as well, through the last hidden token on
                    // WS_HIDDEN_CHANNEL after it.
                    rewriter.Delete(currentToken.TokenIndex + 1, /*to*/ hidden[hidden.Count - 1].TokenIndex);
                }
                else {
                    rewriter.Delete(currentToken.TokenIndex + 1, /*to*/ currentLookAT.TokenIndex);
                }
            }
        }


        /// <summary>
        /// State is reset on each call, so the same instance produces fresh output each time. The
        /// exit label is requested before any branch label.
        /// </summary>
        public string Codegen() {
            sb = new StringBuilder();
            currentSwitchIndex = 0;

            exitPath = uniquePathService.GetUniquePathName();

            CodegenRegisterIndex(0);
            // The exit label follows the whole switch tree, so each trailing jump lands just past
            // the generated code.
            sb.Append($"{exitPath}: ");
            return sb.ToString();
        }

        void CodegenRegisterIndex(int regIdx) {
            string currentRegister = registerList[regIdx];
            // Emits the switch header as "switch(reg)=[p0, p1, ...], exit". The last element lets
            // the switch fall to the exit label.
            sb.Append($"switch({currentRegister})=[");
            var autoPathNameList = CreateAutoPath(regIdx);
            foreach (var path in autoPathNameList) {
                sb.Append($"{path}, ");
            }
            // Drops the ", " left after the last path name.
            sb.Remove(sb.Length - 2, 2);
            sb.Append($"], {exitPath}");
            sb.AppendLine();
            // Branches are emitted depth-first, so the case numbers follow the order of the
            // labels.
            foreach (var path in autoPathNameList) {
                if (IsLastOne(regIdx)) {
                    // Each leaf consumes the next case index. For example, with two 4-bit
                    // registers, the second branch of the outer switch gets cases 16 onward.
                    var singleCaseCodegen = caseCodegen.CodegenForCase(currentSwitchIndex++);
                    sb.Append($"{path}: {singleCaseCodegen}, {exitPath}");
                    sb.AppendLine();
                }
                else {
                    // The nested switch for the next register starts right after this label.
                    sb.Append($"{path}: ");
                    CodegenRegisterIndex(regIdx + 1);
                }
            }
        }

        /// <summary>
        /// Creates one label per value of this register that still maps to an existing case.
        /// Example: two 4-bit registers and 20 cases. At register 0, the aggregate is 16, so i=0
        /// gives 0 and i=1 gives 16, both below 20, while i=2 gives 32 and stops: two labels. The
        /// inner switch under the second label starts at index 16 and gets four labels, for cases
        /// 16 to 19.
        /// </summary>
        List<string> CreateAutoPath(int regIdx) {
            var pathList = new List<string>();
            // This is the number of values the register can take, 2 to the power of its width, not
            // the width itself.
            int bitWidth = 1 << registerBitWidthList[regIdx];
            int aggregateSwitchCaseCount = 1;
            // The aggregate is the number of cases covered by one branch of this register, which
            // is the product of 2^width over all later registers.
            for (int ri = regIdx + 1; ri < registerBitWidthList.Count ; ri++) {
                aggregateSwitchCaseCount <<= registerBitWidthList[ri];
            }
            for (int i = 0; i < bitWidth; i++) {
                if (currentSwitchIndex + i * aggregateSwitchCaseCount >= switchCaseCount)
                    break;
                var path = uniquePathService.GetUniquePathName();
                pathList.Add(path);
            }
            return pathList;
        }
        bool IsLastOne(int regIdx) {
            return regIdx == registerBitWidthList.Count - 1;
        }

        /// <summary>
        /// Supplies the text of one leaf case. It is called once per case, with consecutive indices
        /// starting at 0.
        /// </summary>
        public interface ISwitchCaseCodegen {
            string CodegenForCase(int caseIndex);
        }
    }
}
