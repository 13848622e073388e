/*
 * Runs collectInformation with the service provider on every output state that is a
 * QCodeOutputState, between progress reports of 0 and 100.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class OutputStateInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        IServiceProvider provider;

        public OutputStateInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            var stateService = provider.GetService<IOutputStateService>();
            foreach (var state in stateService.States)
            {
                // The as cast yields null for states of any other type, and ProcessState returns
                // at once for those.
                ProcessState(state as QCodeOutputState);
            }
            ProgressHandler.ProgressChange(100);
        }
        /// <summary>
        /// Can also be called for a single state outside CollectInfo; it uses the provider given at
        /// construction.
        /// </summary>
        public void ProcessState(QCodeOutputState state)
        {
            if (state == null)
                return;
            var vdx = provider.GetService<IVdxService>();
            var io = provider.GetService<INY7IoInfo>();
            var conf = provider.GetService<IProgramConfig>();
            var fd = provider.GetService<IFdService>();
            var outputPins = io.OutputPins;
            state.collectInformation(provider); //地図情報を修正
        }
    }
}
