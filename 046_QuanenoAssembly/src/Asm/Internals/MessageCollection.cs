/*
 * Buffers assembler messages during a macro expansion and forwards them otherwise. Outside a
 * macro, each message is added to the result and raised through the config's OnAsmMessage at once.
 * Between BeginMacro and AcceptMacro, messages are held, then delivered in order on accept or
 * dropped on rollback. A single flag is used, so nested macros share one buffer.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.Internals
{
    internal class MessageCollection : IMacroRollBackable
    {
        public MessageCollection(AssemblyResult result, AsmConfigImp config)
        {
            _result = result;
            _config = config;
        }

        public void BeginMacro()
        {
            _insideMacro = true;
        }

        public void RollBackMacro()
        {
            _msgList.Clear();
            _insideMacro = false;
        }

        public void AddMessage(IAsmMessage message)
        {
            if (_insideMacro)
            {
                _msgList.Add(message);
            }
            else
            {
                _result.AddMessage(message);
                _config.OnAsmMessage(this, message);
            }
        }

        public void AcceptMacro()
        {
            foreach (var msg in _msgList)
            {
                _result.AddMessage(msg);
                _config.OnAsmMessage(this, msg);
            }
            _msgList.Clear();
            _insideMacro = false;
        }

        readonly AssemblyResult _result;
        readonly AsmConfigImp _config;
        private List<IAsmMessage> _msgList = new List<IAsmMessage>();
        private bool _insideMacro;
    }
}
