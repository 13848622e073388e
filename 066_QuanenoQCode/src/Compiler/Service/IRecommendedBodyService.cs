/*
 * Looks up a recommended IMaskRom, either by body name or from an existing IMaskRom, and returns
 * it through an out parameter. Both overloads also take a BuildingResultImpl and a service
 * provider.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 推荐本体
    /// </summary>
    interface IRecommendedBodyService
    {
        /// <summary>
        /// 查找推荐的body
        /// </summary>
        /// <param name="bodyName">推荐的body名</param>
        /// <param name="result">可以为空（如果不是编译阶段完整运行，就不需要输出信息或log)</param>
        /// <returns>如果找到返回true, 如果没找到但是需要用户下载插件则返回false</returns>
        bool TryFind(string bodyName, BuildingResultImpl result, IServiceProvider provider, out IMaskRom resultBody);

        bool TryFind(IMaskRom body, BuildingResultImpl result,IServiceProvider provider, out IMaskRom resultBody);
    }
}
