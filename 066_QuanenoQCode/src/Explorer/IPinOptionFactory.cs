/*
 * Turns each kind of pin setting value, from connect type to trigger mode, into a QCodePinOption,
 * with one factory method per setting.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Explorer
{
    interface IPinOptionFactory
    {
        QCodePinOption CreateConnect(PinConnectType mode);

        QCodePinOption CreateInputMode(PinInputMode mode);

        QCodePinOption CreateOutputBusy(PinOutputBusy busy);

        QCodePinOption CreateOutputCurrent(MicronPinOutputType current);

        QCodePinOption CreateOutputInitial(OutputInitial init);

        /// <summary>
        /// This takes a PinMode just as CreatePinMode does, so the method called, not the argument
        /// type, decides which option is built.
        /// </summary>
        QCodePinOption CreatePinDirection(PinMode mode);

        QCodePinOption CreatePinMode(PinMode mode);

        QCodePinOption CreatePullHighResistor(PullHighR r);

        QCodePinOption CreateTriggerMode(PinTriggerType mode);
    }
}
