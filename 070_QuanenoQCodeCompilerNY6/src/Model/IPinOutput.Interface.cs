/*
 * Describes an element that drives an output Pin: it collects pin information, validates into an
 * IErrorCollect, and exposes an integer Code.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Model {
    internal interface IPinOutput {
        PinName Pin { get; }

        /// <summary>
        /// 收集产生输出的程式结构（输入状态、变数等）中会输出的引脚，
        /// </summary>
        void CollectInformation(IServiceProvider provider);
        void Validate(IErrorCollect ec, IServiceProvider provider);

        int Code { get; }
    }
}
