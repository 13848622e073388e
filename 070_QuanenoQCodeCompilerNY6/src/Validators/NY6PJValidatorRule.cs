/*
 * Emits one warning, with no source location, when the program's body id falls in a narrow range
 * and the IO info service maps a port P0 pin as a direct output.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class NY6PJValidatorRule : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            IServiceContainer serviceProvider = prog.Context.ServiceProvider;
            // The unsigned cast folds both bounds into one test: ids 24610 through 24614 give 0 to
            // 4 and continue, while 24609 wraps to a huge value and returns.
            if ((uint)((int)prog.Option.Body.Id - 24610) > 4u)
            {
                return;
            }
            validatePA0_1_PowerOnDelay(ec, serviceProvider);
        }

        private void validatePA0_1_PowerOnDelay(IErrorCollect ec, IServiceContainer provider)
        {
            // Pins come from the INY6IoInfo service rather than prog.IOPinMapping, and the warning
            // is added at most once however many pins match.
            if (provider.GetService<INY6IoInfo>().Pins.Where((IOPinMappings.Pin o) => o.Port == MicronPort.P0 && (o.Feet >= 0 || o.Feet <= 3)).Any((IOPinMappings.Pin o) => PinUtil.IsDirectOutput(o)))
            {
                ec.Add((ITextLocation)Location.NO_LOCATION, QCodeWarningId.Pa0_1_PwonDelay, new object[0]);
            }
        }
    }
}
