using System;

using Quaneno.Tools.QStream;
using Quaneno.Tools.Bin.Spec;
using Quaneno.Tools.Bin.Spec.Conformance;
using Quaneno.Tools.Bin.Spec.NY5;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.Services {
    /// <summary>
    /// Builds the configuration data for the whole model in one call.
    /// </summary>
    interface IConfigBlockConverter {
        ConfigBlockConvertResult Convert(QFanModel model);
    }
}
