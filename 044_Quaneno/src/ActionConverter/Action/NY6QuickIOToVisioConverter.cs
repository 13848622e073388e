/*
 * Turns per-channel node curves and a shared mark list into one byte array for the NY6 family. It
 * builds a single unnamed port with one pin per channel and wraps each curve in a DefaultChannel
 * whose label matches its pin. It then runs NY4Converter with vdx output. On success it returns
 * the bytes stored under the empty-string key, and otherwise it returns false with an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.Action.Core;
using Quaneno.ActionConverter.Action;

namespace Quaneno.ActionConverter.Action
{
    public class NY6QuickIOToVisioConverter : IQuickIOToVisioConverter
    {
        public ChipFamily ChipFamily => ChipFamily.NY6;

        public Tuple<bool, byte[]> Execute(List<List<Tuple<double,double>>> nodes, List<Tuple<double, int>> marks, int frameRate, System.Threading.CancellationToken cancellationToken)
        {
            NY4Converter conv = new NY4Converter();
            List<Quaneno.Action.Core.IChannel> actionChs = new List<Quaneno.Action.Core.IChannel>();
            PortsState ps = new PortsState();
            bool mi = false;
            int chIndex = 0;
            // One pin per channel, so with three curves pins 0 to 2 get labels A0, A1 and A2,
            // matching the channel labels built below.
            Port p = new Port(string.Empty, nodes.Count);
            foreach (Pin pin in p.Pins)
            {
                pin.CorrespondingActionLabel = $"A{chIndex}";
                chIndex++;
            }
            ps.Ports.Add(p);
            // The counter restarts at zero so that channel i is labelled A{i} like pin i.
            chIndex = 0;
            
            foreach (List<Tuple<double, double>> ch in nodes)
            {
                Quaneno.Action.Core.DefaultChannel dch = new DefaultChannel(
                    $"{chIndex}", 
                    $"A{chIndex}");
                foreach (Tuple<double, double> tuple in ch)
                    dch.Nodes.Add(new GeneralNode(tuple.Item1, tuple.Item2));
                // Marks go only onto the first channel, and the flag stops them being copied to
                // later channels.
                if (!mi)
                {
                    int ix = 0; 
                    foreach (Tuple<double, int> m in marks)
                    {
                        // Each mark gets a running index, and the tuple's second item is passed
                        // before its first.
                        dch.Marks.Add(new DefaultMark(ix, m.Item2, m.Item1));
                        ix++;
                    }
                    mi = true;
                }
                actionChs.Add(dch);
                chIndex++;
            }
            Dictionary<string, List<byte>> mapV;

            ConverterResult cr = conv.Convert(
                new ConvertSettings()
                {
                    FrameRate = frameRate,
                    Type = ConvertFileType.vdx,
                    PortsState = ps
                },
                actionChs,
                out mapV);

            // The port was given an empty name, and the result is read from the empty-string key
            // only when conversion succeeded and that key exists.
            if (cr.Result == ConverterResults.Success && mapV.ContainsKey(string.Empty))
                return Tuple.Create(true, mapV[string.Empty].ToArray());
            else
                return Tuple.Create(false, new byte[] { });
        }
    }
}
