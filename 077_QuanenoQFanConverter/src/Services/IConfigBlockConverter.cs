/*
 * Converts a whole QFanModel into one ConfigBlockConvertResult.
 */
using System;

using Quaneno.Core;

namespace Quaneno.QFan.Converter.Services {
    interface IConfigBlockConverter {
        ConfigBlockConvertResult Convert(QFanModel model);
    }
}
