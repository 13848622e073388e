/*
 * Rejects a model the NY8 steps can't convert: the pin mapping must be a MonoPinMapping and every
 * picture must be a MonoPicture. The first check that fails sets Ok to false with its message and
 * ends the step. Later steps cast to these types.
 */
using System;
using System.Linq;
using Quaneno.QFan.Converter.Services;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class ModelValidator : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;
            progress.ProgressChange(0);

            if (!(model.PinMapping is MonoPinMapping))
            {
                result.Ok = false;
                result.Message = "PinMapping is incorrect!";
                return false;
            }

            // An empty picture list passes this check.
            if (model.Pictures.Any(pic => !(pic is MonoPicture)))
            {
                result.Ok = false;
                result.Message = "Picture content incorrect!";
                return false;
            }

            progress.ProgressChange(100);

            result.Ok = true;
            return true;
        }
    }
}
