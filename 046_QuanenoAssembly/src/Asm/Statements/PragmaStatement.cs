using System.Text.RegularExpressions;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements {
    class PragmaStatement : AbstractStatement
    {
        string text;

        /// <summary>
        /// Only the start of each pattern is anchored and matching is case-sensitive. For "dep-lib
        /// foo bar" the captured name is "foo bar", and any text after an autompg keyword is
        /// ignored.
        /// </summary>
        Regex re_DepLib = new Regex(@"^dep-lib (.+)");
        Regex re_MpgAuto = new Regex(@"^autompg (disable|enable|useampg|usempg)");

        public PragmaStatement(ISrcLoc location, string text) : base(location)
        {
            this.text = text;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // The field itself is overwritten with the trimmed text, so a later Process call sees
            // it already trimmed.
            text = text.Trim();
            
            Match match;
            if ((match = this.re_MpgAuto.Match(this.text)).Success) {
                AutoMpg(match.Groups[1].Value, context);
            }
            else if ((match = re_DepLib.Match(text)).Success) {
                DepLib(match.Groups[1].Value, context);
            }
            else
            {
                context.AddMessage(Location, MessageCode.W20002);
            }

            context.ListingWriter.Write(this.Location);
        }

        /// <summary>
        /// "enable" and "useampg" behave the same; both switch to AMPG. The service switch only
        /// happens when the chip's RISC instruction service is the IxbeZo one.
        /// </summary>
        void AutoMpg(string value, IAssemblingContext context)
        {
            if (value == "disable") {
                context.Config.IxbeZo_InsertMPG = false;
            }
            else if (value == "enable" || value == "useampg") {
                // The flag is set whatever the service type. For any other service the cast gives
                // null, and no switch happens.
                context.Config.IxbeZo_InsertMPG = true;
                var instructionServiceIxbeZo = context.ServiceProvider.GetService<IRiscInstructionService>() as InstructionServiceIxbeZo;
                if (instructionServiceIxbeZo != null)
                    instructionServiceIxbeZo.SwitchToAMPG();
            }
            else if (value == "usempg") {
                context.Config.IxbeZo_InsertMPG = true;
                var instructionServiceIxbeZo = context.ServiceProvider.GetService<IRiscInstructionService>() as InstructionServiceIxbeZo;
                if (instructionServiceIxbeZo != null)
                    instructionServiceIxbeZo.SwitchToMPG();
            }
            else
            {
                context.AddMessage(Location, MessageCode.W20002);                
            }
        }


        void DepLib(string lib_name, IAssemblingContext context)
        {
            context.BinfileGenerator.AddLibraryPragma(lib_name);
        }
    }
}
