/*
 * Rewrites pin settings during the move to the GPIO IO form. Only the InputType key, matched
 * ignoring case, has its values replaced.
 */
using Quaneno.QCode.Syntax.Transform;
using System;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToGpioIoSetting : IIoSettingTransformSetting
    {

        #region IIoSettingTransformSetting メンバー

        public bool ChangePinSetting(string key, string value, out string replaceValue)
        {
            if (key.Equals("InputType", StringComparison.OrdinalIgnoreCase))
            {
                // io_pull-high becomes pull-high and io_open-drain becomes floating, both compared
                // ignoring case. Any other value falls through.
                if (value.Equals("io_pull-high", StringComparison.OrdinalIgnoreCase))
                {
                    replaceValue = "pull-high";
                    return true;
                }
                else if (value.Equals("io_open-drain", StringComparison.OrdinalIgnoreCase))
                {
                    replaceValue = "floating";
                    return true;
                }
            }
            // Any key or value that is not handled gives false with a null replacement.
            replaceValue = null;
            return false;
        }

        #endregion
    }
}
