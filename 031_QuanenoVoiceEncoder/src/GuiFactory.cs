/*
 * Helpers for the WPF front end: they load embedded images, parse colors, settle pending edits in
 * a window, prune a project's steps to those its demo can play, map message keys to per-culture
 * text, wait for a bin file, and keep the last chip series in the registry. RecordLastSeries and
 * ReloadLastSeries share one registry value, written as the chip enum's name and parsed back from
 * it. DemoUpdate must rebuild Demo.Section before it picks steps, because the step filter checks
 * each step against that rebuilt list.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Factory;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.VoiceEncoder
{
    internal static class GuiFactory
    {
        public const string KEYNAME_VOICENCODER_LAST_SERIES = "LastSeries";

        #region Resources
        /// <summary>
        /// Reads the named embedded resource as a stream and decodes it into a bitmap, with
        /// optional decode sizes; returns null when the resource manager has no stream by that
        /// name.
        /// </summary>
        internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            UnmanagedMemoryStream BITMAP_STREAM;
            if ((BITMAP_STREAM = Properties.Resources.ResourceManager.GetStream(data)) != null)
            {
                BitmapImage BITMAP_IMAGE = new BitmapImage();
                {
                    BITMAP_IMAGE.BeginInit();
                    BITMAP_IMAGE.StreamSource = BITMAP_STREAM;
                    if (decodePixelHeight != null)
                        BITMAP_IMAGE.DecodePixelHeight = decodePixelHeight.Value;
                    if (decodePixelWidth != null)
                        BITMAP_IMAGE.DecodePixelWidth = decodePixelWidth.Value;
                    BITMAP_IMAGE.EndInit();
                }
                return BITMAP_IMAGE;
            }
            else
                return default;
        }
        internal static Color StringToColor(this string data)
        {
            object color;
            // Accepts named colors or hex ARGB text, e.g. "#FFF0F0F0" gives an opaque light gray;
            // a null result from the converter falls back to white.
            return (color = ColorConverter.ConvertFromString(data)) != null ? (Color)color : Colors.White;
        }
        /// <summary>
        /// The element the column generates for the row item sits inside the cell, so its Parent is
        /// the DataGridCell; when there is no content the result is null.
        /// </summary>
        internal static DataGridCell GetDataGridCell(DataGridCellInfo cellInfo) { return (DataGridCell)cellInfo.Column.GetCellContent(cellInfo.Item)?.Parent; }
        /// <summary>
        /// Runs in two passes: every DataGrid found in the window drops its in-progress edit, then
        /// every TextBox whose Text is bound writes its current text back to the source.
        /// </summary>
        internal static void CancelUiEdit(this Window window)
        {
            List<DataGrid> dataGrids = window.GetChildOfTypes<DataGrid>();
            foreach (DataGrid item in dataGrids)
            {
                item.CancelEdit();
            }
            // TextBoxes without a Text binding give null here and are filtered out.
            IEnumerable<System.Windows.Data.BindingExpression> bindingExpressions = window
                .GetChildOfTypes<TextBox>()
                .Select(textBox => textBox.GetBindingExpression(TextBox.TextProperty))
                .Where(bindingExpression => bindingExpression != default);
            foreach (System.Windows.Data.BindingExpression item in bindingExpressions)
            {
                item.UpdateSource();
            }
        }
        /// <summary>
        /// Rebuilds the demo's section list from the voice sections whose SupportDemo accepts the
        /// current chip's family, then removes from the project each step the demo cannot play.
        /// </summary>
        internal static void DemoUpdate(this ViewModel viewModel)
        {
            viewModel.Demo.Section.Clear();
            foreach (Section item in viewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(section => section.SupportDemo(viewModel.VoiceEncoderProject.Info.Chip.Value.GetChipFamily())))
            {
                viewModel.Demo.Section.Add(item);
            }
            viewModel.Demo.Sort();
            List<Core.Step> steps = new List<Core.Step>();
            // Steps are gathered first and removed afterwards, so RemoveStep never alters the
            // sentences while SelectMany is still enumerating them.
            foreach (var step in viewModel.VoiceEncoderProject.Sentences.SelectMany((Core.Sentence sentence) => sentence))
            {
                if (step.Section.Value == default(Core.Section))
                {
                    steps.Add(step);
                    continue;
                }
                else if (step.Section.Value.SectionType == Core.SectionType.Voice)
                {
                    // The object casts force reference comparison: a voice step is removed when no
                    // demo section wraps that same Itme instance. With an empty Demo.Section, All
                    // returns true, so every voice step goes; steps of other section types are
                    // never collected.
                    if (viewModel.Demo.Section.All(section => !((object)section.InternalGuiVoiceSection == (object)step.Section.Value.Itme)))
                    {
                        steps.Add(step);
                        continue;
                    }
                }
            }
            // Removal follows the reverse of Step's own sort order, from the greatest step to the
            // least.
            steps.Sort();
            steps.Reverse();
            foreach (var step in steps)
            {
                viewModel.VoiceEncoderProject.RemoveStep(step);
            }
        }
        /// <summary>
        /// Returns the inner text of the first node matching the XPath, e.g. "//File"; a null
        /// provider, a null document or no match yields an empty string.
        /// </summary>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath) { return xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText ?? string.Empty; }
        #endregion
        #region Enum
        /// <summary>
        /// Maps a key to its text in three cultures, en-US, zh-CN and zh-TW; keys must match
        /// exactly, trailing dot included, and any other key goes to
        /// MessageFactory.GetResourcesString.
        /// </summary>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.VoiceEncoder.Core.MenuItemType.":
                    return new Dictionary<string, string>
                    {
                        ["en-US"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_Message_en_US,
                        ["zh-CN"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_Message_zh_CN,
                        ["zh-TW"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_Message_zh_TW
                    };
                case "Quaneno.VoiceEncoder.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>
                    {
                        ["en-US"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolBarToolTip_Message_en_US,
                        ["zh-CN"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_CN,
                        ["zh-TW"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_TW
                    };
                case "Quaneno.VoiceEncoder.Core.MenuItemType.ToolTip.":
                    return new Dictionary<string, string>
                    {
                        ["en-US"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolTip_Message_en_US,
                        ["zh-CN"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolTip_Message_zh_CN,
                        ["zh-TW"] = Properties.Resources.Quaneno_VoiceEncoder_Core_MenuItemType_ToolTip_Message_zh_TW
                    };
                case "Quaneno.VoiceEncoder.Core.Ui.":
                    return new Dictionary<string, string>
                    {
                        ["en-US"] = Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_en_US,
                        ["zh-CN"] = Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_zh_CN,
                        ["zh-TW"] = Properties.Resources.Quaneno_VoiceEncoder_Ui_Language_zh_TW
                    };
                default:
                    return MessageFactory.GetResourcesString(value);
            }
        }
        #endregion
        #region File
        /// <summary>
        /// On OS major version 5 or lower a missing file is re-checked up to two more times, one
        /// second apart, so the wait is at most about two seconds. E000E is thrown only when the
        /// file is still missing and errorMessageShow is false; with true, a missing file returns
        /// silently.
        /// </summary>
        internal static void VerifyHasBinFile(this string binFilePath, bool errorMessageShow)
        {
            bool FIND = File.Exists(binFilePath);
            if (System.Environment.OSVersion.Version.Major <= 5)
            {
                for (int index = 0; index < 2 && !FIND; FIND = File.Exists(binFilePath), index++)
                {
                    Thread.Sleep(1000);
                }
            }
            if (!FIND && !errorMessageShow) throw new System.Exception(MessageFactory.GetMaessage(ErrorCode.E000E));
        }
        #endregion
        #region Registry
        internal static void RecordLastSeries(Core.VoiceEncoderProject project)
        {
            // Formatting with {0} stores the enum's name, the form Enum.TryParse in
            // ReloadLastSeries reads back.
            Quaneno.Windows.Registry.SetValue(Windows.RegistryLocation.HKCU, Settings.KEYNAME_VOICENCODER, KEYNAME_VOICENCODER_LAST_SERIES, string.Format("{0}", project.Info.Chip.Value));
        }
        /// <summary>
        /// An explicit series wins if the project's chip list contains it. Otherwise the registry
        /// value is used, and if neither is valid the current chip stays. TELTENIX always forces the
        /// Power8 factor.
        /// </summary>
        internal static void ReloadLastSeries(Core.VoiceEncoderProject project, Core.GuiListOption<Quaneno.Core.VoiceEncodingFactor> factor, Core.ChipSeries series)
        {
            if (series != Core.ChipSeries.Unknow && project.Info.Chip.List.Contains(series))
            {
                project.Info.Chip.Value = series;
            }
            else if (System.Enum.TryParse<Core.ChipSeries>(Quaneno.Windows.Registry.GetValue(Windows.RegistryLocation.HKCU, Settings.KEYNAME_VOICENCODER, KEYNAME_VOICENCODER_LAST_SERIES) as string, out var lastSeries) && project.Info.Chip.List.Contains(lastSeries))
            {
                // Reached only when the registry holds a string that parses to a ChipSeries in the
                // list; a missing or non-string value becomes null through the as cast and fails
                // TryParse.
                project.Info.Chip.Value = lastSeries;
            }
            if (project.Info.Chip.Value.GetChipFamily() == Quaneno.Core.ChipFamily.TELTENIX)
            {
                factor.Value = Quaneno.Core.VoiceEncodingFactor.Power8;
            }
        }
        #endregion
    }
}
