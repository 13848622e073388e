/*
 * A rule checked against a model that reports its failure through the result.
 */
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.ValidateRules {
    interface IValidateRule {
        bool Validate(QFanModel model, ref ConvertResult result);
    }
}
