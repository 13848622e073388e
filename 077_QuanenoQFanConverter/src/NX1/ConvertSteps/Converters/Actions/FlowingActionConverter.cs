/*
 * Packs a flowing action into a full 16-byte step record: the step header and picture id, then the
 * effect code, duration, a speed level, a direction byte, the flowing sub-effect and the loop
 * flag. The speed level comes from Utility.CalcSpeed and the sub-effect from Utility.ConvertFrom.
 * The direction depends on the fan model read from the IConvertConfig service, so provider must
 * supply that service.
 */
using Quaneno.Configure;
using Quaneno.QFan.Converter.Services;
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions {
    class FlowingActionConverter : IActionConverter {
        public byte[] Convert(
            Action a, 
            int sentenceIndex,
            int stepCount,
            int stepIndex,
            bool loop,
            System.IServiceProvider provider) {
            FlowingAction fl = a as FlowingAction;
            int picIndex = ((IPicture)fl.Picture).Id;

            byte[] data = new byte[16];
            for (int i = 0; i < data.Length; i++) {
                data[i] = Nx1FirmwareApi.Dummy;
            }
            data[0] = (byte)((stepCount >> 8) & 0xff);
            data[1] = (byte)(stepCount & 0xff);
            data[2] = (byte)((sentenceIndex >> 8) & 0xff);
            data[3] = (byte)(sentenceIndex & 0xff);
            data[4] = (byte)((stepIndex >> 8) & 0xff);
            data[5] = (byte)(stepIndex & 0xff);
            data[6] = (byte)((picIndex >> 8) & 0xff);
            data[7] = (byte)(picIndex & 0xff);
            data[8] = Nx1FirmwareApi.EffectFlowing;
            data[9] = (byte)((fl.DurationInMs>> 8) &0xff);
            data[10] = (byte)(fl.DurationInMs & 0xff);
            // Rounds per second become a table level from 1 to 25, stored as two bytes whose high
            // byte is always zero.
            int speed = Utility.CalcSpeed(fl.RoundPerSecond);
            data[11] = (byte)((speed >> 8) & 0xff);
            data[12] = (byte)(speed & 0xff);
            data[13] = this.convertDirection(fl.Direction, provider);
            data[14] = Utility.ConvertFrom(fl.Effect);
            data[15] = loop ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable;
            return data;
        }

        public bool Supports(Action action) {
            return action is FlowingAction;
        }

        /// <summary>
        /// The action direction is relative to the motor, so the same action direction gives
        /// opposite firmware codes for the two motor setups. MOTORWISE gives Clockwise on a
        /// clockwise motor and CounterClockwise on a counter-clockwise one. Any other pair of
        /// values throws ArgumentException.
        /// </summary>
        private byte convertDirection(ActionDirection direction,IServiceProvider provider) {
            RotationDirection motorDir =ServiceProviderHelper.GetService<IConvertConfig>(provider).Model.MotorDirection;
            if (motorDir == RotationDirection.CLOCKWISE && direction == ActionDirection.MOTORWISE) {
                return Nx1FirmwareApi.Clockwise;
            } else if (motorDir == RotationDirection.COUNTER_CLOCKWISE && direction == ActionDirection.COUNTER_MOTORWISE) {
                return Nx1FirmwareApi.Clockwise;
            } else if (motorDir == RotationDirection.CLOCKWISE && direction == ActionDirection.COUNTER_MOTORWISE) {
                return Nx1FirmwareApi.CounterClockwise;
            } else if (motorDir == RotationDirection.COUNTER_CLOCKWISE && direction == ActionDirection.MOTORWISE) {
                return Nx1FirmwareApi.CounterClockwise;
            } else {
                throw new ArgumentException("should not reach here!");
            }
        }
    }
}
