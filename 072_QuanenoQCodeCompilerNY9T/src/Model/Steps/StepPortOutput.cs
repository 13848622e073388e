/*
 * Sets the four pins of one port to low, high, no-change, analog I/O or VDX. collectInformation
 * builds one pin output per pin from Path3 to Path0. validate checks that the port exists on the
 * selected chip body and runs the per-pin checks. codegen packs the per-pin values into bit masks
 * and emits OUTPUT_STATE, AIO_STATE or both. validate and codegen read OutputList, so
 * collectInformation must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using MicronProductId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepPortOutput : Step
    {
        /// <summary>
        /// Each starts as NO_CHANGE. The setters accept null, which createPinOutput turns into a
        /// no-change pin.
        /// </summary>
        private QCodeOutputStateValue path0;
        private QCodeOutputStateValue path1;
        private QCodeOutputStateValue path2;
        private QCodeOutputStateValue path3;

        /// <summary>
        /// Rebuilt by collectInformation and then read by validate and codegen.
        /// </summary>
        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

        #region constructors

        public StepPortOutput()
        {
            Type = StepType.OUTPUT_STATE;
            path0 = new QCodeOutputStateValue { Type = QCodeOutputStateValueType.NO_CHANGE };
            path1 = new QCodeOutputStateValue { Type = QCodeOutputStateValueType.NO_CHANGE };
            path2 = new QCodeOutputStateValue { Type = QCodeOutputStateValueType.NO_CHANGE };
            path3 = new QCodeOutputStateValue { Type = QCodeOutputStateValueType.NO_CHANGE };
        }
        #endregion

        #region properties

        public EnumModel<MicronPort> Port { get; set; }
        public QCodeOutputStateValue Path0
        {
            get { return path0; }
            set { path0 = value; }
        }
        public QCodeOutputStateValue Path1
        {
            get { return path1; }
            set { path1 = value; }
        }

        public QCodeOutputStateValue Path2
        {
            get { return path2; }
            set { path2 = value; }
        }

        public QCodeOutputStateValue Path3
        {
            get { return path3; }
            set { path3 = value; }
        }

        #endregion

        #region override

        public override void collectInformation(IServiceProvider provider)
        {
            // Clearing first keeps repeated calls from adding pins twice.
            OutputList.Clear();

            // The array is reversed, so pin index 0 receives Path3 and pin index 3 receives Path0.
            var path = new[] { Path3, Path2, Path1, Path0 };
            for (int i = 0; i < 4; i++)
            {
                var pin = PinName.Get(Port.Value, i);
                var st = path[i];
                OutputList.Add(createPinOutput(st, pin));
            }

            foreach (var output in OutputList)
            {
                output.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            var pins = option.Body as IMicronMaskRom;
            // The port must appear among the pins of the selected chip body.
            if (!pins.Pins.Any(o => o.Port == Port.Value))
            {
                ec.Add(Port.Location, QCodeErrorId.Port_NotFound, Port.Value.ToString());
            }
            // This chip additionally rejects P0A, even when the pin table lists it.
            if (option.Body.Id == MicronProductId.NY3P_T028A_0 && Port.Value == MicronPort.P0A)
            {
                ec.Add(Port.Location, QCodeErrorId.Port_NotFound, Port.Value.ToString());
            }

            foreach (var output in OutputList)
            {
                output.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Each pin's value is shifted by its Feet and ORed in. For example, Io1Value 1 on Feet
            // 0 and 2 gives iovalue 0b0101, which is 5.
            var iovalue = 0;
            foreach (var output in OutputList)
            {
                iovalue |= (output.Io1Value << output.Pin.Feet);
            }

            var hvalue = 0;
            foreach (var output in OutputList)
            {
                hvalue |= (output.Io2Value << output.Pin.Feet);
            }

            var vio4bit = 0;
            foreach (var output in OutputList)
            {
                vio4bit |= (output.VioValue << output.Pin.Feet);
            }

            var collect = new NyasmCodeCollection();
            // vio4bit equal to 0b1111 means all four pins are analog I/O, so OUTPUT_STATE is
            // skipped. 0b0000 skips AIO_STATE. A mixed mask such as 0b0010 emits both commands.
            if (vio4bit != 0b1111) //如果有任意一个不是aio输出
            {
                collect.AddCode(new NyasmCommand("OUTPUT_STATE",
                    CodegenHelper.AsExpression(Port.Value),
                    CodegenHelper.AsExpression(iovalue),
                    CodegenHelper.AsExpression(hvalue)
                ));
            }

            if (vio4bit != 0b0000) // 如果有任意一个是aio输出
            {
                collect.AddCode(new NyasmCommand("AIO_STATE",
                    CodegenHelper.AsExpression(Port.Value),
                    CodegenHelper.AsExpression(vio4bit)
                ));
            }

            return collect;
        }

        #endregion

        /// <summary>
        /// Maps each requested state to its pin output type. A null state becomes no-change with
        /// NO_LOCATION. An unrecognized type is kept in an UnknownPinOutput so validation can see
        /// it.
        /// </summary>
        private IPinOutput createPinOutput(QCodeOutputStateValue path, PinName pin)
        {
            if (path == null)
            {
                return new NoChangePinOutput(pin, Quaneno.QCode.Syntax.Location.NO_LOCATION);
            }

            switch (path.Type)
            {
                case QCodeOutputStateValueType.SET_LOW:
                    return new LowHighPinOutput(0, pin, path.Location);

                case QCodeOutputStateValueType.SET_HIGH:
                    return new LowHighPinOutput(1, pin, path.Location);

                case QCodeOutputStateValueType.NO_CHANGE:
                    return new NoChangePinOutput(pin, path.Location);

                case QCodeOutputStateValueType.SET_AIO:
                    return new AioPinOutput(pin, path.Location);

                case QCodeOutputStateValueType.SET_VDX:
                    return new VdxPinOutput(path.NAME, pin, path.Location);

                default:
                    return new UnknownPinOutput(path.Type, pin, path.Location);
            }
        }
    }
}
