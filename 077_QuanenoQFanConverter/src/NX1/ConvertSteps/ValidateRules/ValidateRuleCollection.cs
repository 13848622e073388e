using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.ValidateRules
{
    /// <summary>
    /// The checks of an NX1 project, in the order they run.
    /// </summary>
    class ValidateRuleCollection
    {
        public IEnumerable<IValidateRule> Rules { get; } = new IValidateRule[]
        {
            new LedTypeRule(),
            new SentenceCountRule(),
            new SentenceStepsRule(),
        };
    }

    /// <summary>
    /// The 0 and 1 bits of the LED data must differ in their high time, or the LEDs cannot tell
    /// them apart (T0H600L600 against T1H600L600).
    /// </summary>
    class LedTypeRule : IValidateRule
    {
        public bool Validate(QFanModel model, ref ConvertResult result)
        {
            if (model.Nx1ColorLedData0.ToString().Substring(2) == model.Nx1ColorLedData1.ToString().Substring(2))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.INVALID_NX1_LED_TYPE);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// There must be a sentence, and at most 65535.
    /// </summary>
    class SentenceCountRule : IValidateRule
    {
        public bool Validate(QFanModel model, ref ConvertResult result)
        {
            if (model.ActionTable.Count == 0)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.INVALID_NO_SENTENCE);
                return false;
            }
            if (model.ActionTable.Count > 65535)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.INVALID_SENTENCE_OUT_OF_RANGE_NX1);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Every sentence must have a step, and at most 65535.
    /// </summary>
    class SentenceStepsRule : IValidateRule
    {
        public bool Validate(QFanModel model, ref ConvertResult result)
        {
            if (model.ActionTable.Any(sentence => sentence.Count == 0))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.INVALID_SENTENCE_EMPTY);
                return false;
            }
            if (model.ActionTable.Any(sentence => sentence.Count > 65535))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.INVALID_STEP_OUT_OF_RANGE_NX1);
                return false;
            }
            return true;
        }
    }
}
