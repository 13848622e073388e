/*
 * Builds the per-pin output list for an output state. collectInformation pairs each direct-output
 * pin from the program's pin mapping, in mapping order, with the state value at the same index. It
 * then fills feet 0 to 3 of each used port: feet absent from the IO info get a
 * no-change-on-nonexistent output, and present feet without an output get the default no-change
 * output. Each resulting output then collects its own information from the service provider.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.States
{
    internal class QCodeOutputState : IQCodeOutputState, IReferenceable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int RefCount { get; set; }
        /// <summary>
        /// Adds one per call; nothing here resets it.
        /// </summary>
        public void AddRefCount()
        {
            RefCount++;
        }
        public ITextLocation Location { get; set; }
        public List<QCodeOutputStateValue> Paths { get; } = new List<QCodeOutputStateValue>();
        public Dictionary<string, int> VIOPATH { get; } = new Dictionary<string, int>();
        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

        /// <summary>
        /// OutputStateリスト作成用
        /// </summary>
        /// <param name="prog">QCodeProgram</param>
        public void collectInformation(QCodeProgram prog)
        {
            var vdx = prog.Context.ServiceProvider.GetService<IVdxService>();
            var ioinfo = prog.Context.ServiceProvider.GetService<INY6IoInfo>();
            // リストを見て順番に作る
            var outputPins = prog.IOPinMapping.Pins.Where(o => PinUtil.IsDirectOutput(o));
            // Cleared first so repeated calls rebuild the list rather than append to it.
            OutputList.Clear();
            for (var i = 0; i < outputPins.Count(); i++)
            {
                var pin = outputPins.ElementAt(i);
                // ElementAtOrDefault yields null when there are fewer values than pins, giving a
                // default output; for example, three output pins with two values leave the third
                // pin as no change. Values beyond the pin count are ignored.
                var output = Paths.ElementAtOrDefault(i);

                OutputList.Add(createPinOutputFrom(output, pin.Name));
            }
            // 存在しないPINの出力
            foreach (var port in outputPins.OrderBy(o => o.Port).Select(o => o.Port).Distinct().OrderBy(p => p))
            {
                // Deferred query, so each Any below rescans OutputList, including outputs added
                // earlier in this loop.
                var alreadyOutputs = OutputList.Where(o => o.Pin.Port == port);
                // Every used port gets four feet, 0 to 3, whether or not the mapping uses them.
                for (int p = 0; p < 4; p++)
                {
                    // このポートでFEETが存在しない場合、NO_CHANGE
                    if (!ioinfo.Pins.Any(p_=> p_.Port == port && p_.Feet == p))
                    {
                        OutputList.Add(createNonExistPinOutput(PinName.Get(port, p)));
                        continue;
                    }

                    // 存在し、出力が設定されない場合、デフォルトの出力を作成
                    if (!alreadyOutputs.Any(o => o.Pin.Port == port && o.Pin.Feet == p))
                    {
                        OutputList.Add(createPinOutputFrom(null, PinName.Get(port, p)));
                    }
                }
            }

            // 出力情報作成
            foreach(var o in OutputList)
            {
                // Runs after the list is complete, so every output, defaults included, collects
                // information.
                o.CollectInformation(prog.Context.ServiceProvider);
            }
        }

        /// <summary>
        /// 存在しないピン用の出力を作成する
        /// </summary>
        /// <param name="pin">ピン</param>
        /// <returns>出力ステートメント</returns>
        private IPinOutput createNonExistPinOutput(PinName pin)
        {
            return new NoChangeOnNonexistPinOutput(pin, Quaneno.QCode.Syntax.Location.NO_LOCATION);
        }

        /// <summary>
        /// 指定の出力から出力ステートメントを作成する
        /// </summary>
        /// <param name="output">出力</param>
        /// <param name="pin">対象のピン</param>
        /// <returns>出力ステートメント</returns>
        private IPinOutput createPinOutputFrom(QCodeOutputStateValue output, PinName pin)
        {
            if (output != null)
            {
                switch (output.Type)
                {
                    case QCodeOutputStateValueType.N:
                        return new LowHighPinOutput(0, pin, output.Location);
                    case QCodeOutputStateValueType.I:
                        return new LowHighPinOutput(1, pin, output.Location);
                    case QCodeOutputStateValueType.X:
                        return new NoChangePinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.F:
                        return new FdPinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.AIO:
                        return new AioPinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.VDX:
                        return new VdxPinOutput(output.NAME, pin, output.Location);
                    default:
                        return new UnknownPinOutput(output.Type, pin, output.Location);
                }
            }

            // デフォルト
            return new NoChangePinOutput(pin, Quaneno.QCode.Syntax.Location.NO_LOCATION);
        }
    }
}
