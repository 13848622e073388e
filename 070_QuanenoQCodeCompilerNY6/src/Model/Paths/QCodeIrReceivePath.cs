/*
 * Checks an infrared-receive path whose name must begin with "code" and whose Id must fit the IR
 * bit width set in the options. It then rejects the FSK40KHZ_IR_ON and FSK56KHZ_IR_ON settings of
 * the OTHER_IR option and validates the steps through QCodePath. Finally it marks IR_RX in the
 * program configuration.
 */
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    /// <summary>
    /// 赤外線受信パスクラス
    /// </summary>
    internal class QCodeIrReceivePath : QCodePath, IQCodeIrReceivePath
    {
        /// <summary>
        /// コード番号
        /// </summary>
        public int Id { get; set; } = -1;

        /// <summary>
        /// (制約条件)文法チェック
        /// </summary>
        /// <param name="ec">エラー収集先</param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Get service.
            IOptionService opts = provider.GetService<IOptionService>();
            // configs is used only at the end, so IR_RX is set on every call, even when errors
            // were reported or the base returned early on re-entry.
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();

            // 変数名チェック、CODE+数値以外はNG
            if (!Name.ToLower().StartsWith("code"))
            {
                object irBit = opts.GetValue(OptionId.IR_BIT);
                // The reported maximum follows IR_BIT: BIT4 gives 15, BIT8 255, BIT16 65535, and
                // any other value, BIT12 included, gives 4095; for example, a name "key1" with
                // BIT8 reports 255.
                string max = IrBit.BIT4.Equals(irBit) ? "15"
                    : IrBit.BIT8.Equals(irBit) ? "255"
                    : IrBit.BIT16.Equals(irBit) ? "65535"
                    : "4095";
                ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, max);
            }
            else
            {
                try
                {
                    // Id defaults to -1, so an Id that was never set fails whichever bit-width
                    // check matches; if IR_BIT matches none of the four, no range error is added.
                    int id = this.Id;

                    // ビット長に見合った数値かチェック
                    if (IrBit.BIT4.Equals(opts.GetValue(OptionId.IR_BIT)))
                    {
                        if (id < 0 || id > 15)
                        {
                            ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, "15");
                        }
                    }
                    if (IrBit.BIT8.Equals(opts.GetValue(OptionId.IR_BIT)))
                    {
                        if (id < 0 || id > 255)
                        {
                            ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, "255");
                        }
                    }
                    if (IrBit.BIT12.Equals(opts.GetValue(OptionId.IR_BIT)))
                    {
                        if (id < 0 || id > 4095)
                        {
                            ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, "4095");
                        }
                    }
                    if (IrBit.BIT16.Equals(opts.GetValue(OptionId.IR_BIT)))
                    {
                        if (id < 0 || id > 65535)
                        {
                            ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, "65535");
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception during the range checks is reported as the 4095 range,
                    // whatever the bit width.
                    ec.Add(Location, QCodeErrorId.Invalid_number_range__0__1, Name, "4095");
                }
            }

            // 変調+IRオン
            if (IR.FSK40KHZ_IR_ON.Equals(opts.GetValue(OptionId.OTHER_IR)) ||
                IR.FSK56KHZ_IR_ON.Equals(opts.GetValue(OptionId.OTHER_IR)))
            {
                ec.Add(Location, QCodeErrorId.Incompatible_setting__Con_IR_can_not_be_used_with_Mod_RC5_including_TOSHIBA__AND_38KHZ_IR_ON_IR_ON, new object[] { });
            }

            base.validate(ec, provider);

            configs.Set(ConfigId.IR_RX);
        }
    }
}
