/*
 * Sets or clears the source file and line that the debug line service attaches to generated code.
 */
using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Service;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXDbgLineStatement : AbstractStatement
    {
        private readonly IdToken filename;
        private readonly NumberToken line;

        public TELTENIXDbgLineStatement(ISrcLoc location,IdToken filename, NumberToken line)
            : base(location)
        {
            this.filename = filename;
            this.line = line;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // A missing line number means the directive ends the locked region, so the service
            // unlocks instead of locking.
            if (line == null)
            {
                EndDbgLine(context.ServiceProvider);
                return;
            }

            ChangeDbgLine(context, context.ServiceProvider);
        }

        /// <summary>
        /// The service is looked up on each call rather than cached, so the provider's current
        /// registration is used.
        /// </summary>
        private void ChangeDbgLine(IAssemblingContext context, IServiceProvider provider)
        {
            IDebugLineService lineService = provider.GetService<IDebugLineService>();
            int lineNumber = line.Number;
            // 执行完该语句之后，如果没有产生代码（比如宏定义），则不处理，否则生成.line信息
            lineService.LockLineNumber(provider, filename.Text, lineNumber);
        }

        private void EndDbgLine(IServiceProvider provider)
        {
            provider.GetService<IDebugLineService>().UnlockLineNumber();
        }
    }
}
