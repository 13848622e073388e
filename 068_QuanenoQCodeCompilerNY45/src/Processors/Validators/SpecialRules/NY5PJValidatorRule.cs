/*
 * For the NY5PJ and NY5PD mask ROM ids listed below, warns when pin 0 or pin 1 of port 0 is a
 * direct output. Any other body id skips the check. The pin list comes from the IO info service
 * held in the program's service container.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.SpecialRules
{
    internal class NY5PJValidatorRule : INy45Validator
    {
        public void Validate(Quaneno.QCode.Compiler.IErrorCollect ec, Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld prog)
        {
            IServiceContainer provider = prog.Context.ServiceProvider;

            // Both groups of ids run the same check. Only the ids named in these cases reach it.
            switch (prog.Option.Body.Id)
            {
                case MaskRomId.STZ64200_NY5PJ_V1:
                case MaskRomId.STZ64201_NY5PJ_V2:
                case MaskRomId.STZ64202_NY5PJ_V3:
                case MaskRomId.STZ64203_NY5PJ_V4:
                case MaskRomId.STZ64204_NY5PJ_V5:
                case MaskRomId.STZ64205_NY5PJ_V6:
                    validatePA0_1_PowerOnDelay(ec, provider);
                    break;
                case MaskRomId.STZ64500_NY5PD_V1:
                case MaskRomId.STZ64501_NY5PD_V2:
                case MaskRomId.STZ64503_NY5PD_V4:
                case MaskRomId.STZ64504_NY5PD_V5:
                case MaskRomId.STZ64505_NY5PD_V6:
                    validatePA0_1_PowerOnDelay(ec, provider);
                    break;
            }
        }

        private void validatePA0_1_PowerOnDelay(Quaneno.QCode.Compiler.IErrorCollect ec, IServiceContainer provider)
        {
            //get the pin of PA0_1
            var targetPins = provider.GetService<INY45IoInfo>().Pins.Where(o => (int)o.Port == 0 && (o.Feet == 0 || o.Feet == 1));
            // At most one warning is added, with no location, whether one or both of the two pins
            // are direct outputs.
            if (targetPins.Any(o => o.IsDirectOutput()))
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeWarning.NY5PJPAPowerDelay);
            }
        }
    }
}
