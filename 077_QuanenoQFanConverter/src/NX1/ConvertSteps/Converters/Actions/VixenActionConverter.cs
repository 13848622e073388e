/*
 * Expands a static action holding a VixenPicture into one static action per contained picture,
 * each with the original duration and the configured model, and passes each back to the parent
 * converter, joining the returned bytes in picture order.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions {
    class VixenActionConverter : IActionConverter {
        private ActionConverter parent;

        public VixenActionConverter(ActionConverter parent) {
            this.parent = parent;
        }

        public bool Supports(Action action) {
            return action is StaticAction &&
                   action.Picture is VixenPicture;
        }

        public byte[] Convert(Action action, int sentenceIndex, int stepCount,
                              int stepIndex, bool loop,
                              System.IServiceProvider provider) {
            var model = ServiceProviderHelper.GetService<IConvertConfig>(provider).
                        Model;
            var picture = action.Picture as VixenPicture;
            var numSteps = picture.PictureCount;
            var dur = action.DurationInMs;
            var data = new List<byte>();
            // With a PictureCount of zero the loop never runs and an empty array is returned.
            for (int i = 0; i < numSteps; i++) {
                var nextAction = new StaticAction(model);
                nextAction.DurationInMs = dur;
                // Step indices advance by i, so picture 2 of an action at step 5 becomes step 7,
                // while stepCount is passed on unchanged.
                nextAction.StepIndex = action.StepIndex + i;
                nextAction.Picture = picture.Pictures.ElementAt(i);
                var bytes = parent.Convert(nextAction, sentenceIndex, stepCount,
                                           stepIndex + i, loop, provider);
                data.AddRange(bytes);
            }
            return data.ToArray();
        }
    }
}
