/*
 * Rewrites the assembler's message stream lazily. Once a line reports that RAM cannot be
 * allocated, that line is replaced by a state-machine error from the message provider, and every
 * later undefined-symbol message is dropped. Messages before that point, including
 * undefined-symbol ones, pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// 过滤状态控制器错误信息
    /// 
    /// 如果检测到某一行有“there is no enough ram to allocate”字符串，那么将会把其转化成一个
    /// error 信息的发出，并且忽略其后的“undefined symbol”信息
    /// </summary>
    class NY6SRAMExhaustAsmMessageFilter : AbstractAsmMessageFllter
    {
        public NY6SRAMExhaustAsmMessageFilter()
        { 
        }

        public NY6SRAMExhaustAsmMessageFilter(IAsmMessageFilter filter)
            :base(filter)
        { 
        }
        protected override IEnumerable<QCodeMessage> DoFilter(IEnumerable<QCodeMessage> source, IServiceProvider provider)
        {
            // Once set, this stays true for the rest of the stream, so only messages after the
            // first RAM line are suppressed.
            var ramExhausted = false;

            foreach (var msg in source)
            {
                // Lowercasing makes the match case-insensitive, and each matching line yields its
                // own error.
                if (msg.Message.ToLower().Contains("there is no enough ram to allocate"))
                {
                    ramExhausted = true;                    
                    string error = provider.GetService<IMessageProvider>().GetMessage(QCodeErrorId.StatusMachineError);
                    yield return new QCodeError(Quaneno.QCode.Syntax.Location.NO_LOCATION, AsmMessageFilterKeepClientAsm.UserErrorPrefix + error, QCodeErrorId.StatusMachineError);
                }
                else if (ramExhausted && msg.Message.ToLower().Contains("undefined symbol"))
                { 
                }
                else
                {
                    yield return msg;
                }
            }
        }
    }
}
