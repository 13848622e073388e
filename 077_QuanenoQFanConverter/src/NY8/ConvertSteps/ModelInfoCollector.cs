/*
 * Numbers the model's pictures 1, 2, 3 and so on in collection order, overwriting any existing Id.
 * These ids name the PICTURE_n labels that picture data is written under and that action rows
 * point to, so this must run before code generation.
 */
using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class ModelInfoCollector : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0);

            var model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;
            
            int id = 1;
            foreach (var picture in model.Pictures)
            {
                picture.Id = id++;
            }

            progress.ProgressChange(100);

            return true;
        }
    }
}
