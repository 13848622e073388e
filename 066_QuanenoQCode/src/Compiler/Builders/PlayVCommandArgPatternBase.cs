/*
 * Turns the expressions of a PlayV command parameter into a step by checking the kinds and order
 * of its arguments. GetCreator runs a PlayVParamCollector over the parameter. The collector wraps
 * each expression in a PlayParamVisitor and folds their kinds, left to right, into one ParamStyle.
 * A result of Error yields no creator. Any other result is kept in a Creator, and the subclass's
 * CreatePlayV builds the step only when that creator's CreateStep is called.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// 引数のパターンを用いてPlayVステップを生成するCommandStepCreatorです。
    /// </summary>
    abstract class PlayVCommandArgPatternBase : IArgPattern
    {
        /// <summary>
        /// States of the fold over argument kinds. Unknown is the start state and Error absorbs
        /// every later argument. The other names spell the kinds seen so far: Ch for a channel,
        /// Alias for a name, Id for an id and Freq for a frequency.
        /// </summary>
        protected enum ParamStyle
        {
            Unknown = 0,
            Error = 1,
            Alias,
            Alias_Storage,
            Id,
            Id_Storage,
            Ch,
            Ch_Storage,
            Ch_Alias,
            Ch_Alias_Storage,
            Ch_Id,
            Ch_Id_Storage,
            Alias_Freq,
            Alias_Freq_Storage,
            Alias_Id,
            Alias_Id_Storage,
            Id_Freq,
            Id_Freq_Storage,
            Id_Id,
            Id_Id_Storage,
            Ch_Alias_Freq,
            Ch_Alias_Freq_Storage,
            Ch_Alias_Id,
            Ch_Alias_Id_Storage,
            Ch_Id_Freq,
            Ch_Id_Freq_Storage,
            Ch_Id_Id,
            Ch_Id_Id_Storage,
            // The NY4/NY5 compiler (068) names the layouts above by its own words: [channel,] alias [, speed];
            // [channel,] registers [, speed]; [channel,] alias, speed registers; [channel,] registers, registers.
            VflgChno = Alias,
            VflgChno_Vflg = Ch_Alias,
            VflgChno_Chno = Alias_Freq,
            VflgChno_Chno_Vflg = Ch_Alias_Freq,
            Chno_Vflg = Id,
            Chno_Chno_Vflg = Ch_Id,
            Chno_Chno_Chno_Vflg = Id_Freq,
            Chno_Chno_Chno_Chno_Vflg = Ch_Id_Freq,
            Chno_Chno_Vflg_Chno = Alias_Id,
            Chno_Chno_Chno_Chno_Vflg_Chno = Ch_Alias_Id,
            Chno_Chno_Vflg_Chno_Chno = Id_Id,
            Chno_Chno_Chno_Vflg_Chno_Chno = Ch_Id_Id,
            // Names the other chip compilers (069-072) and the editor (076) use.
            R1s,
            R1seLx,
            R2p,
            R2s,
            R2se,
            R2seLx,
            R3s,
            R3seLx,
            Raw,
            RawAndReg,
            RawAndReg4V,
            RawAndReg4V3V,
            RAWp,
            RAWs,
            RAWse,
            RAWseLx,
            Registers,
            Registers2VArg,
            Registers2VReg,
            Registers3V,
            Registers4V,
            Registers4V3V,
            Registers4VAlt,
            Registers5V,
        }

        /// <summary>
        /// PlayVステップが受け入れるコマンド引数の一覧を返します。
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<string> AcceptFormats();

        /// <summary>
        /// PlayVステップを生成抽象メソッド。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected abstract IQCodeStep CreatePlayV(PlayVParamCollector args);

        /// <summary>
        /// Returns null for a null parameter or when the arguments fold to Error; otherwise it
        /// returns a creator bound to this pattern and the filled collector. A parameter with no
        /// expressions leaves Style at Unknown and is not rejected here.
        /// </summary>
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            if (parameter == null)
                return null;

            // A fresh collector is needed for each call, because Args and Style build up across
            // every parameter node it accepts.
            var collector = new PlayVParamCollector();
            parameter.Accept(collector);

            //素材指定はエイリアスまたはチャンネルから始まり、周波数指定はオプショナルである
            if (collector.Style == ParamStyle.Error)
            {
                return null;
            }

            return new Creator(this, collector);
        }

        /// <summary>
        /// Syntax walker that, on reaching a command parameter, records one PlayParamVisitor per
        /// expression in source order and then derives Style from them.
        /// </summary>
        protected class PlayVParamCollector : QCodeSyntaxWalker
        {
            public readonly List<PlayParamVisitor> Args = new List<PlayParamVisitor>();

            public ParamStyle Style;

            /// <summary>
            /// A command parameter is handled here and its children are not walked further; any
            /// other node goes to the base walker.
            /// </summary>
            public override void AcceptNode(INode node)
            {
                if (node is ICommandStepParameter)
                {
                    var parameters = ((ICommandStepParameter)node).Expressions;
                    foreach (var expr in parameters)
                    {
                        var playParams = new PlayParamVisitor();
                        expr.Accept(playParams);
                        Args.Add(playParams);
                    }
                    // Style is computed only after all expressions are collected, so it reflects
                    // the whole argument list.
                    CheckParam();
                    return;
                }
                base.AcceptNode(node);
            }

            /// <summary>
            /// Folds Args left to right, feeding the previous Style into GetNextStyle at each step.
            /// Every branch of GetNextStyle maps Error to Error, so one bad argument makes the
            /// whole result Error. Example: channel, name, frequency gives Ch, then Ch_Alias, then
            /// Ch_Alias_Freq.
            /// </summary>
            private void CheckParam()
            {
                foreach (var playParam in Args)
                {
                    Style = GetNextStyle(playParam.Type);
                }
            }

            /// <summary>
            /// Transition function: returns the next state for the given argument kind, or Error
            /// when that kind may not follow the current state.
            /// </summary>
            private ParamStyle GetNextStyle(PlayParamVisitor.ParamType now)
            {
                switch (now)
                {
                    // A channel is allowed only as the first argument; name then channel gives
                    // Alias, then Error.
                    case PlayParamVisitor.ParamType.Channel:
                        if (Style == ParamStyle.Unknown)
                            return ParamStyle.Ch;
                        return ParamStyle.Error;
                    // A frequency may only follow a single alias or id, with or without a leading
                    // channel. It cannot open the list or follow a second id, so id, id, frequency
                    // ends in Error.
                    case PlayParamVisitor.ParamType.Frequency:
                        if (Style == ParamStyle.Alias)
                            return ParamStyle.Alias_Freq;
                        if (Style == ParamStyle.Ch_Alias)
                            return ParamStyle.Ch_Alias_Freq;
                        if (Style == ParamStyle.Id)
                            return ParamStyle.Id_Freq;
                        if (Style == ParamStyle.Ch_Id)
                            return ParamStyle.Ch_Id_Freq;
                        return ParamStyle.Error;
                    // A name is accepted first or directly after the channel.
                    case PlayParamVisitor.ParamType.Name:
                        if (Style == ParamStyle.Unknown)
                            return ParamStyle.Alias;
                        if (Style == ParamStyle.Ch)
                            return ParamStyle.Ch_Alias;
                        return ParamStyle.Error;
                    // An id may open the list, follow a channel, or follow one alias or id, with
                    // or without a leading channel. A third id, as in id, id, id, ends in Error.
                    case PlayParamVisitor.ParamType.Id:
                        if (Style == ParamStyle.Unknown)
                            return ParamStyle.Id;
                        if (Style == ParamStyle.Alias)
                            return ParamStyle.Alias_Id;
                        if (Style == ParamStyle.Id)
                            return ParamStyle.Id_Id;
                        if (Style == ParamStyle.Ch)
                            return ParamStyle.Ch_Id;
                        if (Style == ParamStyle.Ch_Alias)
                            return ParamStyle.Ch_Alias_Id;
                        if (Style == ParamStyle.Ch_Id)
                            return ParamStyle.Ch_Id_Id;
                        return ParamStyle.Error;
                    // A reserved word is never a valid argument, and any kind not listed here also
                    // ends in Error.
                    case PlayParamVisitor.ParamType.Reserved:
                        return ParamStyle.Error;
                }
                return ParamStyle.Error;
            }
        }

        /// <summary>
        /// Deferred creator holding the collector from GetCreator. CreateStep ignores its keyword
        /// and node and takes the step solely from the owning pattern's CreatePlayV.
        /// </summary>
        private class Creator : ICommandStepCreator
        {
            private readonly PlayVParamCollector _args;
            private readonly PlayVCommandArgPatternBase _me;

            public Creator(PlayVCommandArgPatternBase me, PlayVParamCollector args)
            {
                this._me = me;
                this._args = args;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                return _me.CreatePlayV(_args);
            }
        }
    }
}
