/*
 * Collects a page's UserRam entries with their index and address bounds, and post-processes
 * assembler messages through chainable filters. Each filter may wrap an inner filter, and Filter
 * runs that inner filter before its own DoFilter, so the innermost filter acts first on the
 * messages. KeepClientAsm maps matching "[ Error ]" lines to source locations and tags them with
 * UserErrorPrefix. HideAll and HideKernel then replace untagged messages with a generic
 * unexpected-error text, Recovery strips the tag, and NoWarning drops warnings.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler
{
    internal static class ServiceProviderExtension
    {
        /// <summary>
        /// Casts the untyped result to TService, so a null result stays null for a reference type,
        /// and unboxing null into a value type throws.
        /// </summary>
        public static TService GetService<TService>(this IServiceProvider me)
        {
            return (TService)me.GetService(typeof(TService));
        }
    }

    [Serializable]
    public class UserRamContext
    {
        private List<UserRam> rs = new List<UserRam>();


        private int page;
        /// <summary>
        /// The bounds start at the opposite extremes, so until a UserRam is added MinR is
        /// int.MaxValue and MaxR is int.MinValue, with MinR greater than MaxR.
        /// </summary>
        private int minR = int.MaxValue;
        private int maxR = int.MinValue;
        private int minAddr = int.MaxValue;
        private int maxAddr = int.MinValue;

        internal UserRamContext(int page)
        {
            this.page = page;
        }

        /// <summary>
        /// For example, adding rams with IndexR 3 and 7 at addresses 16 and 32 gives MinR 3, MaxR
        /// 7, MinAddress 16 and MaxAddress 32.
        /// </summary>
        internal void AddRange(params UserRam[] rams)
        {
            this.rs.AddRange(rams);
            // Rescans the whole list, not just the new rams; because the bounds only ever widen,
            // the result is the same as scanning only the added items.
            foreach (var o in rs)
            {
                if (o.IndexR < minR)
                {
                    minR = o.IndexR;
                }
                if (o.IndexR > maxR)
                {
                    maxR = o.IndexR;
                }
                if (o.Address < minAddr)
                {
                    minAddr = o.Address;
                }
                if (o.Address > maxAddr)
                {
                    maxAddr = o.Address;
                }
            }
        }



        public int Page
        {
            get
            {
                return this.page;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<UserRam> UserRams
        {
            get
            {
                // The wrapper reads the live list, so a collection returned earlier also shows
                // rams added later.
                return this.rs.AsReadOnly();
            }
        }

        public int MinAddress
        {
            get
            {
                return this.minAddr;
            }
        }

        public int MaxAddress
        {
            get
            {
                return this.maxAddr;
            }
        }

        public int MinR
        {
            get
            {
                return this.minR;
            }
        }

        public int MaxR
        {
            get
            {
                return this.maxR;
            }
        }
    }

    abstract class AbstractAsmMessageFllter : IAsmMessageFilter
    {
        /// <summary>
        /// When this is null, Filter applies only this instance's DoFilter.
        /// </summary>
        private IAsmMessageFilter target = null;

        public AbstractAsmMessageFllter()
        {
        }

        public AbstractAsmMessageFllter(IAsmMessageFilter target)
        {
            this.target = target;
        }

        public IEnumerable<QCodeMessage> Filter(IEnumerable<string> texts, IServiceProvider provider)
        {
            // Each raw string becomes a BUILD_ERROR with no location before it enters the chain.
            return this.Filter(texts.Select(o => new QCodeError(Location.NO_LOCATION, o, QCodeErrorId.BUILD_ERROR)), provider);
        }

        public IEnumerable<QCodeMessage> Filter(IEnumerable<QCodeMessage> texts, IServiceProvider provider)
        {
            // The inner stage runs first. For example, new AsmMessageFilterHideAll(new
            // AsmMessageFilterKeepClientAsm(mapping)) maps errors to user lines and only then
            // hides the messages that are still untagged.
            if (this.target != null)
            {
                var texts2 = this.target.Filter(texts, provider);
                return this.DoFilter(texts2, provider);
            }
            else
            {
                return this.DoFilter(texts, provider);
            }
        }

        protected abstract IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider);
    }

    class AsmMessageFilterHideAll : AbstractAsmMessageFllter
    {

        public AsmMessageFilterHideAll()
        {
        }

        public AsmMessageFilterHideAll(IAsmMessageFilter target)
            : base(target)
        {
        }

        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> texts, IServiceProvider provider)
        {
            foreach (var text in texts)
            {
                // This check is case-sensitive and keeps the message's own ErrorId, whereas
                // HideKernel ignores case and forces BUILD_ERROR.
                if (text.Message.StartsWith(AsmMessageFilterKeepClientAsm.UserErrorPrefix))
                {
                    yield return text;
                }
                else
                {
                    // Each untagged message gets the same unexpected-error text but keeps its
                    // original location.
                    var unexpectedErrorMsg = provider.GetService<IMessageProvider>();
                    yield return new QCodeError(text.Location, unexpectedErrorMsg.GetMessage(QCodeLogId.UNEXPECTED_ERROR), text.ErrorId);
                }
            }
        }
    }

    class AsmMessageFilterNoWarning : AbstractAsmMessageFllter
    {

        public AsmMessageFilterNoWarning()
        {
        }

        public AsmMessageFilterNoWarning(IAsmMessageFilter target)
            : base(target)
        {
        }

        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> texts, IServiceProvider provider)
        {
            foreach (var text in texts)
            {
                // Any message containing "[ Warning ]" in any letter case is dropped, and all
                // other messages pass through unchanged.
                if (text.Message.IndexOf("[ Warning ]", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    yield return text;
                }
            }
        }
    }

    class AsmMessageFilterKeepClientAsm : AbstractAsmMessageFllter
    {
        /// <summary>
        /// The later filters use this tag to recognise messages that were already mapped to user
        /// source.
        /// </summary>
        public static string UserErrorPrefix = "[User Error] ";

        /// <summary>
        /// Matches a line like "[ Error ] prog.asm (12) E3f: bad operand", capturing the file name,
        /// the line digits and the message text after the code.
        /// </summary>
        private static Regex errorRegex = new Regex(@"^\[ Error \] (?<FILE>[^\(]+) \((?<LINE>[0-9]*)\) E[0-9a-f]+: (?<MSG>.*)$", RegexOptions.IgnoreCase);

        private ILineNumberMapping mapping;

        public AsmMessageFilterKeepClientAsm(ILineNumberMapping mapping)
        {
            this.mapping = mapping;
        }

        public AsmMessageFilterKeepClientAsm(IAsmMessageFilter target, ILineNumberMapping mapping)
            : base(target)
        {
            this.mapping = mapping;
        }

        /// <summary>
        /// Unlike the iterator filters, this method builds a list at once, so calling it enumerates
        /// all inner stages immediately.
        /// </summary>
        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider)
        {
            var result = new List<QCodeMessage>();
            foreach (var o in source)
            {
                var match = errorRegex.Match(o.Message);
                if (match.Success)
                {
                    var line = int.Parse(match.Groups["LINE"].Value);
                    var msg = match.Groups["MSG"].Value;
                    ITextLocation srcLine;
                    if (this.mapping.TryGetSourceLine(line, out srcLine))
                    {
                        result.Add(new QCodeError(srcLine, UserErrorPrefix + msg.Trim(), QCodeErrorId.BUILD_ERROR));
                        continue;
                    }

                }
                result.Add(o);
            }
            return result;
        }
    }

    class AsmMessageFilterRecovery : AbstractAsmMessageFllter
    {
        public AsmMessageFilterRecovery()
        {
        }

        public AsmMessageFilterRecovery(IAsmMessageFilter target)
            : base(target)
        {
        }

        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider)
        {
            foreach (var o in source)
            {
                if (o.Message.StartsWith(AsmMessageFilterKeepClientAsm.UserErrorPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // Replace removes every exact-case occurrence of the prefix, not only the
                    // leading one, and the result is always a BUILD_ERROR.
                    yield return new QCodeError(o.Location, o.Message.Replace(AsmMessageFilterKeepClientAsm.UserErrorPrefix, ""), QCodeErrorId.BUILD_ERROR);
                }
                else
                {
                    yield return o;
                }
            }
        }

    }

    class AsmMessageFilterHideKernel : AbstractAsmMessageFllter
    {
        public AsmMessageFilterHideKernel()
        {
        }

        public AsmMessageFilterHideKernel(IAsmMessageFilter target)
            : base(target)
        {
        }

        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider)
        {
            foreach (var o in source)
            {
                // Tagged user errors pass through untouched, and every other message is replaced
                // below by the generic unexpected-error message.
                if (o.Message.StartsWith(AsmMessageFilterKeepClientAsm.UserErrorPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    yield return o;
                }
                else
                {
                    var unexpectedErrorMsg = provider.GetService<IMessageProvider>();
                    // Unlike HideAll, this replacement always uses BUILD_ERROR instead of keeping
                    // the incoming ErrorId.
                    yield return new QCodeError(o.Location, unexpectedErrorMsg.GetMessage(QCodeLogId.UNEXPECTED_ERROR), QCodeErrorId.BUILD_ERROR);
                }
            }
        }
    }
}
