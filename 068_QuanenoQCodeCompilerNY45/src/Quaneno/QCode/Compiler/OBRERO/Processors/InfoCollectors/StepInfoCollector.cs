/*
 * Calls collectInformation on the steps of every step container in the program, reading each
 * dictionary entry's StepsImpl. The order is foreground paths, Bg1 and Bg2 paths, IR receive
 * paths, macros, subroutines and sentences. The whole sequence then runs a second time in the same
 * order, so each listed step gets collectInformation twice, and a step held in more than one
 * container gets it once per container in each pass. Unlike SentenceInfoCollector, this method
 * sets no ParentPath, FgPath or BgPath before the calls.
 */
using System;

using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class StepInfoCollector : IProgramInfoCollector
    {
        private IServiceProvider provider;

        public StepInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// The provider passed to each step is the one given to the constructor; an empty program
        /// makes no calls.
        /// </summary>
        public void CollectInfo(QCodeProgramOld prog)
        {
            foreach (var kvp in prog.Paths)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            // Background paths are read through the Bg1PathsImpl and Bg2PathsImpl dictionaries,
            // the same StepsImpl lists as in the other groups.
            foreach (var kvp in prog.Bg1PathsImpl)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Bg2PathsImpl)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.IrReceivePaths)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Macros)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Subroutines)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            // Sentence steps come last in the first pass, after every other container has been
            // handled.
            foreach (var kvp in prog.Sentences)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            // The second pass begins here and starts again from the foreground paths, so calls
            // made in the first pass, sentences included, all come before any call of the second
            // pass.
            foreach (var kvp in prog.Paths)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Bg1PathsImpl)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Bg2PathsImpl)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.IrReceivePaths)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Macros)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            foreach (var kvp in prog.Subroutines)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }

            // Sentence steps are also the last to be collected in the second pass, ending the
            // method.
            foreach (var kvp in prog.Sentences)
            {
                foreach (var step in kvp.Value.StepsImpl)
                {
                    step.collectInformation(provider);
                }
            }
        }



    }
}
