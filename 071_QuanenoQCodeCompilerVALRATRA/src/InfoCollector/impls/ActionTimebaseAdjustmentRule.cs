/*
 * When at least one vio file is registered and the time_base option was not given explicitly, sets
 * the timebase to 256; an explicit time_base setting is always left as it is.
 */
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    //! @info 高解像度のアクションファイルが使われているのにタイムベースの指定がない場合，タイムベースのデフォルトを変更する
    internal class ActionTimebaseAdjustmentRule : ISpecialAdjustmentRule
    {
        public void Apply(IServiceProvider provider)
        {
            var vioService = provider.GetService<IVioFileService>();
            var optionService = provider.GetService<IOptionService>();

            if (vioService.AllVioFiles.Any() && 
                !optionService.IsOptionSet(OptionId.time_base))
            {
                optionService.Timebase = 256;
            }
        }
    }
}
