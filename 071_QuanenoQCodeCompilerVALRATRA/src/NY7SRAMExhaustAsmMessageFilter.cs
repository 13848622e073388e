/*
 * Rewrites assembler messages lazily: a message saying RAM could not be allocated becomes a
 * NO_ENOUGH_RAM error with no location, using the provider's text with the user error prefix. Once
 * such a message has been seen, later unknown identifier messages are dropped; all others pass
 * through in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class NY7SRAMExhaustAsmMessageFilter : AbstractAsmMessageFllter
    {
        public NY7SRAMExhaustAsmMessageFilter() : base() { }
        public NY7SRAMExhaustAsmMessageFilter(IAsmMessageFilter filter) : base(filter) { }


        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider)
        {
            bool isSRAMExhausted = false;

            foreach (var msg in source)
            {
                // Lowercasing makes the match ignore case; each such message is replaced, not only
                // the first.
                if (msg.Message.ToLower ().Contains ("there is no enough ram to allocate"))
                {
                    isSRAMExhausted = true;

                    var messageProvider = provider.GetService<IMessageProvider>();

                    string msgString = AsmMessageFilterKeepClientAsm.UserErrorPrefix + messageProvider.GetMessage(QCodeErrorId.NO_ENOUGH_RAM);

                    yield return new QCodeError(Location.NO_LOCATION, msgString , QCodeErrorId.NO_ENOUGH_RAM);

                    continue;
                }


                if (isSRAMExhausted && msg.Message.ToLower().Contains("unknown identifier"))
                {
                    continue;
                }

                yield return msg;
            }
        }
    }
}
