/*
 * Placeholder SPI encoder command. CanExecute always returns the result of SetEnabled(false), so
 * the base Execute returns at once and the empty parameter set is never passed to the tool.
 */
using Quaneno.Tools;

namespace Quaneno.VoiceEncoder.Command
{
    internal class Null_Menu_SPIEncoderCommand : Abstract_Menu_SPIEncoderCommand
    {
        /// <summary>
        /// SPIEncoder最小要求版本
        /// </summary>
        protected override Quaneno.Core.ProductVersion SPIEncoderMinVersion => new Quaneno.Core.ProductVersion("1", "00", "0", "00");


        public Null_Menu_SPIEncoderCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override AbstractInvokeParameter GetConfig
        {
            get
            {
                return new DefaultInvokeParameter(new string[] { });
            }
        }

        public override bool CanExecute(object parameter)
        {
            return SetEnabled(false);
        }
    }
}
