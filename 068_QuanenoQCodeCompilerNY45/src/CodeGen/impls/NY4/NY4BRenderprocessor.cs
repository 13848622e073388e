/*
 * Renders the NY4B program header: NY4B defines, a reset block at address 0 that sets up ports A
 * and B, the base config block, and the NY4B library includes at 0x800. Each port's initial value
 * comes from a PA_Initial or PB_Initial symbol when the assembly source defines one. Otherwise it
 * uses the PAInitial or PBInitial value from NY4OldIoDefinitionCollector. The direction masks come
 * from the program's pin mapping. Voice file rendering is turned off by an empty override.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using System.IO;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY4
{
    internal class NY4BRenderProcessor : NY4RenderProcessor
    {
        /// <summary>
        /// Service provider taken from the build context, needed by the IO definition collector in
        /// RenderBody.
        /// </summary>
        private IServiceProvider provider;
        
        public NY4BRenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg, BuildEnvironmentOld context)
            : base(prog, output, brg, context)
        {
            this.provider = context.ServiceProvider;
        }

        protected override void renderSpecialDefinition()
        {
            this.brg.OutputDirective("#define NY4B");
            // The OSC alias is added only when the program's OscMode option equals Rc.
            if (Quaneno.Core.OscMode.Rc.Equals(this.prog.Option.GetValue(OptionId.OscMode)))
            {
                this.brg.OutputAlias("OSC", "b'1000'", "OSC pin assign to");
            }
        }

        public override void RenderBody()
        {
            this.brg.OutputBlockComment("CONFIG BLOCK");
            this.brg.OutputDirective("org 0x00000");
            this.brg.OutputBlankLine();

            int value = 0;
            int value_x = 0;
            // Builds two direction masks in one pass, value for port A and value_x for port B,
            // with a bit at each output-type pin's foot. Pins on other ports, or with other modes,
            // are left out. For example, port B output pins on feet 1 and 2 give value_x = 6.
            foreach (Pin pin in this.prog.IOPinMapping.Pins)
            {
                if (pin.Mode == PinMode.OutputHead || pin.Mode == PinMode.OutputBody
                || pin.Mode == PinMode.NMos || pin.Mode == PinMode.BlueColor)
                {
                    if (pin.Port == Quaneno.Core.MicronPort.A)
                    {
                        value |= 1 << pin.Feet;
                    }
                    else if (pin.Port == Quaneno.Core.MicronPort.B)
                    {
                        value_x |= 1 << pin.Feet;
                    }
                }
            }

            var paValue = 0;
            var pbValue = 0;

            // A single collector supplies the fallback initial values for both ports.
            var pa = new NY4OldIoDefinitionCollector();
            pa.Collect(provider);
            paValue = pa.PAInitial;
            pbValue = pa.PBInitial;

            // The guard tests "PA_Initial" and the body loads it; the fallback value is used only
            // when the source does not define it.
            this.brg.OutputDirective("ifdef PA_Initial");
            this.brg.OutputCommand(AsmCommandNY45.MVLA, "PA_Initial");
            this.brg.OutputDirective("else");
            this.brg.OutputCommand(AsmCommandNY45.MVLA, paValue);
            this.brg.OutputDirective("endif");
            this.brg.OutputCommand(AsmCommandNY45.MVAM, Quaneno.Core.MicronPort.A);
            // Unlike NY4A, the mask goes only to PAIO. No page select is emitted, and there are no
            // writes to PA_STATE or PAM.
            this.brg.OutputCommand(AsmCommandNY45.MVLA, value);
            this.brg.OutputCommand(AsmCommandNY45.MVAM, "PAIO");

            this.brg.OutputBlankLine();
            // Port B repeats the port A pattern, with its own PB_Initial guard and the PBIO
            // direction register.
            this.brg.OutputDirective("ifdef PB_Initial");
            this.brg.OutputCommand(AsmCommandNY45.MVLA, "PB_Initial");
            this.brg.OutputDirective("else");
            this.brg.OutputCommand(AsmCommandNY45.MVLA, pbValue);
            this.brg.OutputDirective("endif");
            this.brg.OutputCommand(AsmCommandNY45.MVAM, Quaneno.Core.MicronPort.B);
            this.brg.OutputCommand(AsmCommandNY45.MVLA, value_x);
            this.brg.OutputCommand(AsmCommandNY45.MVAM, "PBIO");

            this.brg.OutputBlankLine();
            // The jump to @@START skips the config block that follows.
            this.brg.OutputCommand(AsmCommandNY45.JMP, "@@START");
            this.brg.OutputBlankLine();

            this.renderConfigBlock();
            this.brg.OutputBlankLine();

            this.brg.OutputDirective("org 0x00800");

            this.brg.IncludeFile("_NY4B_RAM.h");
            this.brg.IncludeFile("_NY4B_COMMAND.m");
            this.brg.IncludeFile("_NY4B_FUNCTION.m");
            this.brg.IncludeFile("_NY4B.asm");
            this.brg.OutputBlankLine();
        }

        /// <summary>
        /// Empty on purpose: no voice file section is emitted for this chip.
        /// </summary>
        protected override void renderVoiceFiles()
        {
        }
    }
}
