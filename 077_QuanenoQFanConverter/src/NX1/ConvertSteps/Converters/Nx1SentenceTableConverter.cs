/*
 * Builds one sentence's table by running each step through ActionConverter and joining the byte
 * records. stepCount is the total number of frames across all steps, and each step gets the frame
 * index where it starts. For example, a Vixen step with 5 pictures between two single-frame steps
 * gives indexes 0, 1 and 6 out of a total of 7.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters {
    internal class Nx1SentenceTableConverter {
        public byte[] Convert(
            SubActionCollection steps, 
            int sentenceIndex,
            IServiceProvider provider) {

            ActionConverter sconverter = new ActionConverter();
            List<byte> bytes = new List<byte>();
            int stepCount = steps.Sum(s => getStepCount(s));
            int stepIndex = 0;
            foreach (var pair in steps.Select((o, i) => new KeyValuePair<int, Action>(i, o))) {
                Action s = pair.Value;
                byte[] data = sconverter.Convert(s, sentenceIndex, stepCount,stepIndex, steps.Loop, provider);
                bytes.AddRange(data);
                stepIndex += getStepCount(s);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// vixen 以及連play many 都會占用不只一個 frame
        /// 必頇根據該step 實際佔用的總 frame 數計算與下個步驟的起始 frame-index(sentence chain table里會以2個byte來存參考frame    數值)
        /// </summary>
        private int getStepCount(Action s) {
            if (!(s is StaticAction)) {
                return 1;
            }
            StaticAction sa = s as StaticAction;
            VixenPicture vixen = sa.Picture as VixenPicture;
            if (vixen == null) {
                return 1;
            }
            // A VixenPicture with a PictureCount of 0 gives the next step the same start index.
            return vixen.PictureCount;
        }
    }
}
