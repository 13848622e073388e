/*
 * Base for chip-specific commands that start the external SPI encoder tool on the demo sections.
 * Execute first checks that the command is enabled and pauses the window's load timer. It then
 * checks that the installed tool meets the subclass's minimum version, refreshes the demo data and
 * passes the subclass-built GetConfig parameters to the tool. Subclasses supply only the minimum
 * version and the parameter object, and use TimeValue to expand repeat counts. The finally block
 * restores drag-and-drop and the load timer on every exit path.
 */
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Linq;


namespace Quaneno.VoiceEncoder.Command
{
    internal abstract class Abstract_Menu_SPIEncoderCommand : absMenuItemCommand
    {
        /// <summary>
        /// SPIEncoder最小要求版本
        /// </summary>
        protected abstract Quaneno.Core.ProductVersion SPIEncoderMinVersion { get; }

        /// <summary>
        /// Each subclass builds this on every read. It is read only after GuiFactory.DemoUpdate has
        /// run on the same view model.
        /// </summary>
        protected abstract AbstractInvokeParameter GetConfig { get; }

        internal DefaultForm Window { get; private set; }

        internal Abstract_Menu_SPIEncoderCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.SPIEncoder) { }


        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // Throwing here jumps to the silent catch, so a disabled command just returns. The
                // finally block still re-enables drop and restarts the timer if Window was set.
                if (!CanExecute(parameter))
                    throw new Exception();
                Window.LoadTimerStop();

                // If the tool is missing or older than SPIEncoderMinVersion, error E0002 is shown
                // with the tool's description and the required main version. The early return
                // still runs the finally block.
                if (!ToolInfoManager.TryGetInfo(ToolId.SPIEncoder, out var git_SPIEncoder) || (git_SPIEncoder.Version.CompareTo(SPIEncoderMinVersion, true) < 0))
                {
                    MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.E0002,
                                                ToolId.SPIEncoder.GetDescription(),
                                                SPIEncoderMinVersion.MainVersion);
                    return;
                }

                GuiFactory.DemoUpdate(ViewModel);

                git_SPIEncoder.Invoke(GetConfig);
            }
            catch
            {
                return;
            }
            finally
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
                // Null-conditional because CanExecute may have failed before Window was captured.
                Window?.LoadTimerStart();
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // Only the first DefaultForm passed in is kept; once Window is set, later
                // parameters are ignored.
                if (Window == null)
                {
                    Window = parameter as DefaultForm;
                }

                // The command is enabled only when the SPI function is on and at least one section
                // supports demo for the current chip. Any exception disables it.
                var voices = ViewModel.VoiceEncoderProject.VoiceSection.Where(section => section.SupportDemo(ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value)).ToList();

                return SetEnabled(ViewModel.Functions.SPIEncoder && voices.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }

        /// <summary>
        /// Turns a repeat enum into a count. For example, x3Times gives 3, so a voice step is
        /// emitted three times. Unlisted values fall back to 1.
        /// </summary>
        protected int TimeValue(TimeTypes type)
        {
            switch (type)
            {
                case TimeTypes.x1Time:
                    return 1;
                case TimeTypes.x2Times:
                    return 2;
                case TimeTypes.x3Times:
                    return 3;
                case TimeTypes.x4Times:
                    return 4;
                case TimeTypes.x5Times:
                    return 5;
                case TimeTypes.x6Times:
                    return 6;
                case TimeTypes.x7Times:
                    return 7;
                case TimeTypes.x8Times:
                    return 8;
                case TimeTypes.x9Times:
                    return 9;
                case TimeTypes.x10Times:
                    return 10;
                case TimeTypes.x11Times:
                    return 11;
                case TimeTypes.x12Times:
                    return 12;
                case TimeTypes.x13Times:
                    return 13;
                case TimeTypes.x14Times:
                    return 14;
                case TimeTypes.x15Times:
                    return 15;
                default:
                    return 1;
            }
        }
    }
}
