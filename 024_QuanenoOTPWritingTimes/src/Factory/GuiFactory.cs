/*
 * Helpers for the user interface: loading bitmaps from embedded resources, mapping resource keys
 * to per-culture message tables, reading XML data-provider values, and opening the main window.
 * ShowMainWindow runs the new window on its own STA thread with its own dispatcher. It copies the
 * given view model for that window and forwards culture changes to it. It then shuts down the
 * dispatchers of the windows passed in, so the new window replaces them.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.OTP_Writing_Times.Core.Service;
using System.Windows.Data;
using System.Windows;
using Quaneno.OTP_Writing_Times.Core;
using System;
using System.Threading;
using Quaneno.OTP_Writing_Times.Gui;
using System.Windows.Threading;
using ResourcesMessage = Quaneno.OTP_Writing_Times.Properties.Resources;
using Bitmap = System.Windows.Media.Imaging.BitmapImage;

namespace Quaneno.OTP_Writing_Times.Factory
{
    /// <summary>
    /// 画面拡張クラス
    /// </summary>
    internal static class GuiFactory
    {
        #region StringToBitmapImage
        /// <summary>
        /// ビットマップイメージ
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>ビットマップイメージ</returns>
        internal static Bitmap StringToBitmapImage(this string data,int? decodePixelHeight=default,int? decodePixelWidth= default)
        {
            // GetStream looks the name up in the project resources and yields null when it is
            // missing, in which case no bitmap is built.
            UnmanagedMemoryStream memoryStream = ResourcesMessage.ResourceManager.GetStream(data);
            if (memoryStream == null) { return null; }

            Bitmap result = new Bitmap();
            result.BeginInit();
            result.StreamSource = memoryStream;
            // Decode sizes are optional; when only one is given, the other dimension is left unset
            // on the BitmapImage.
            if (decodePixelHeight is int decodePixelHeightValue)
            {
                result.DecodePixelHeight = decodePixelHeightValue;
            }
            if (decodePixelWidth is int decodePixelWidthValue)
            {
                result.DecodePixelWidth = decodePixelWidthValue;
            }
            // EndInit ends initialization, so the stream and decode sizes must all be set before
            // this line.
            result.EndInit();
            return result;
        }
        #endregion
        #region GetResourcesString
        /// <summary>
        /// Maps a key prefix to a dictionary of culture name to message text for en-US, zh-CN and
        /// zh-TW; any other key is passed on to MessageFactory.
        /// </summary>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.OTP_Writing_Times.Core.ColumnType.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_Message_en_US },
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_CN },
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_Message_zh_TW }
                    };

                case "Quaneno.OTP_Writing_Times.Core.ColumnType.ToolTip.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_en_US },
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_CN },
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Core_ColumnType_ToolTip_Message_zh_TW }
                    };

                case "Quaneno.OTP_Writing_Times.Core.MenuItemType.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_Message_en_US},
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_CN},
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_Message_zh_TW}
                    };

                case "Quaneno.OTP_Writing_Times.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_en_US},
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_CN},
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolBarToolTip_Message_zh_TW}
                    };

                case "Quaneno.OTP_Writing_Times.Core.MenuItemType.ToolTip.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_en_US },
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_CN },
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Core_MenuItemType_ToolTip_Message_zh_TW }
                    };

                case "Quaneno.OTP_Writing_Times.Core.Ui.":
                    return new Dictionary<string, string>
                    {
                        { "en-US",ResourcesMessage.Quaneno_OTPWritingTimes_Ui_Language_en_US },
                        { "zh-CN",ResourcesMessage.Quaneno_OTPWritingTimes_Ui_Language_zh_CN },
                        { "zh-TW",ResourcesMessage.Quaneno_OTPWritingTimes_Ui_Language_zh_TW }
                    };

                default:
                    return MessageFactory.GetResourcesString(value);
            }
        }
        #endregion
        #region GetXmlDataProviderString
        /// <summary>
        /// Returns the inner text of the first node matching the XPath, or an empty string when the
        /// provider, its document or the node is null.
        /// </summary>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath) => xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText ?? string.Empty;
        #endregion
        #region ShowMainWindow
        internal static void ShowMainWindow(ViewModel viewModel, params Window[] windows)
        {
            // The window is created inside the thread so it belongs to that thread's dispatcher.
            Thread thread = new Thread(() =>
            {
                // The new window gets its own view model built from the given one, so the two can
                // be disposed separately.
                ViewModel dataContext = new ViewModel(viewModel);
                DefaultForm windowForm = new DefaultForm() { DataContext = dataContext };

                // Culture changes may come from another thread, so the form's culture is set
                // through its dispatcher at Send priority.
                dataContext.CultureInfoChange += (sender, args) => windowForm.Dispatcher.BeginInvoke(new System.Action(() => windowForm.CultureInfo = new System.Globalization.CultureInfo(args.CultureInfo.LCID)), DispatcherPriority.Send);

                windowForm.Closed += (sender, args) =>
                {
                    // Closing the window stops this thread's message loop and then disposes its
                    // view model, ending the thread.
                    windowForm.Dispatcher.InvokeShutdown();
                    dataContext.Dispose();
                };
                windowForm.Show();

                foreach (Window window in windows)
                {
                    // Each old window's dispatcher is shut down on its own thread, and the
                    // original view model is disposed there too.
                    window.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        window.Dispatcher.InvokeShutdown();
                        viewModel.Dispose();
                    }), DispatcherPriority.Send);
                }
                // Runs this thread's message loop; it blocks until InvokeShutdown is called from
                // the Closed handler.
                Dispatcher.Run();
            })
            { CurrentUICulture = viewModel.CultureInfo, CurrentCulture = viewModel.CultureInfo };
            // WPF windows require a single-threaded apartment, so this must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        #endregion
    }
}
