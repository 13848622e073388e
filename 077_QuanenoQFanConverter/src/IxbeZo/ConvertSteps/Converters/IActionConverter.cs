/*
 * Contract for turning an Action into a sequence of objects using the model; Accepts reports
 * whether the action is handled.
 */
using System;
using System.Collections.Generic;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters {
    interface IActionConverter {
        bool Accepts(Action action);
        IEnumerable<object> Convert(Action action, QFanModel model);
    }
}
