/*
 * Turns automatic import on or off by setting a flag on the auto-import service that is registered
 * with the context's service provider.
 */
using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Service.TELTENIX;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXAutoImportStatement : AbstractStatement
    {
        private readonly IdToken value;
        
        public TELTENIXAutoImportStatement(ISrcLoc location, IdToken value) : base(location)
        {
            this.value = value;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            bool autoImportSet;

            // Both keywords match ignoring case, so "ON" and "Off" are accepted.
            if (value.Text.Equals("on", StringComparison.OrdinalIgnoreCase))
            {
                autoImportSet = true;
            }
            else if (value.Text.Equals("off", StringComparison.OrdinalIgnoreCase))
            {
                autoImportSet = false;
            }
            else
            {
                // Any other word is reported with E00151 and then treated as off, so the flag is
                // still written below.
                context.AddMessage(Location, MessageCode.E00151, value.Text);
                autoImportSet = false;
            }

            context.ListingWriter.Write(Location);

            // The service comes from the shared provider, so later code that asks the same
            // provider sees this setting.
            var autoService = context.ServiceProvider.GetService<INY8LAutoImportService>();
            autoService.AutoImport = autoImportSet;
        }
    }
}
