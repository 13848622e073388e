/*
 * Compares the option timebase with the action timebase recorded for the converted SPI file, when
 * that file exists and contains VIO data.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class TimebaseValidateRule : IOptionValidateRule
    {
        private QCodeProgram prog;

        public TimebaseValidateRule(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.TimeBase))
            {
                return;
            }
            // Without a TimeBase option or an SPI file there is nothing to compare.
            if (prog.SpiFile == null)
            {
                return;
            }
            IConvertedSpiInfo convertedSpiInfo = prog.Context.ServiceProvider.GetService<IConvertedResultService>()[prog.SpiFile];
            // A missing conversion result, or one without VIO, skips the check.
            if (convertedSpiInfo != null && convertedSpiInfo.ContainsVIO)
            {
                int timebase = option.Timebase;
                int actionTimebase = convertedSpiInfo.ActionTimebase;
                // Example: a timebase of 8 against an action timebase of 16 adds two
                // TimebaseMismatch errors, one at the option and one at the SPI file.
                if (timebase != actionTimebase)
                {
                    ec.Add(option.Locations[OptionId.TimeBase], QCodeErrorId.TimebaseMismatch, new object[0]);
                    ec.Add(prog.SpiFile.Location, QCodeErrorId.TimebaseMismatch, new object[0]);
                }
            }
        }
    }
}
