/*
 * Numbers the model's objects before any data is generated: picture ids, circle-stepping ids, and
 * each action's step index within its sentence. In NX1StepCollection it runs after validation and
 * before the generators. Each collector overwrites values from any earlier run.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFan.Converter.Services;
using Quaneno.Library;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class ModelInfoCollector : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(System.IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            
            progress.ProgressChange(0, "Collecting project information.");
            collectPictures(config.Model);
            progress.ProgressChange(30);
            collectCircleStepping(config.Model);
            progress.ProgressChange(60);
            collectStepIndex(config.Model);
            progress.ProgressChange(100);

            return true;
        }

        #endregion

        private void collectPictures(QFanModel model)
        {
            // Ids run from 0 across all pictures, and a VixenPicture container takes the id of its
            // first sub-picture without consuming one. For [A, Vixen{b1, b2}, C] this gives A=0,
            // Vixen=1, b1=1, b2=2, C=3. An empty VixenPicture shares its id with the next picture.
            int id = 0;
            foreach (IPicture item in model.Pictures)
            {
                if (item is VixenPicture)
                {
                    var pictures = (item as VixenPicture);
                    pictures.Id = id;
                    foreach (var v in pictures.Pictures)
                    {
                        v.Id = id++;
                    }
                }
                else
                {
                    item.Id = id++;
                }
            }
        }

        private void collectCircleStepping(QFanModel model)
        {
            IEnumerable<Action> steps =
                from sentence in model.ActionTable
                from action in sentence
                select action;

            // Ids count across all sentences in table order, not per sentence, so the third
            // CircleSteppingAction overall gets 3.
            int id = 1; // ! 1st circleSteppingActionSet is id-0.
            foreach (CircleSteppingAction p in from a in steps
                                               where a is CircleSteppingAction
                                               select a)
            {
                p.Id = id++;
            }
        }

        private void collectStepIndex(QFanModel model)
        {
            // Step indexes restart at 0 for every sentence and accumulate each action's step
            // count. For [plain, Vixen of 3 pictures, plain] the indexes are 0, 1 and 4.
            foreach (var sentence in model.ActionTable)
            {
                int stepIndex = 0;
                foreach (var action in sentence)
                {
                    int cnt = getStepCountOfAction(action);
                    action.StepIndex = stepIndex;
                    stepIndex += cnt;
                }
            }
        }

        /// <summary>
        /// A VixenAction whose Picture is a VixenPicture spans PictureCount steps. A VixenAction
        /// with any other picture, and every other action, spans one step.
        /// </summary>
        private int getStepCountOfAction(Action step)
        {
            if (step is VixenAction)
            {
                VixenPicture pictures = (step as VixenAction).Picture as VixenPicture;
                if (pictures == null) return 1;
                return pictures.PictureCount;
            }
            return 1;
        }
    }
}
