/*
 * The contract for one conversion step: it runs against services, reports progress and fills the
 * result.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QFan.Converter {
    interface IConvertStep {
        bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result);
        int ProgressFactor { get; }
    }
}
