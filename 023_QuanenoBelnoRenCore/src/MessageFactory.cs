/*
 * Extension helpers for reporting and message text. ShowMessage queues a MessageInformation onto a
 * project's Messages on the WPF dispatcher, and GetMaessage turns an ErrorCode into formatted text
 * from a per-culture message collection built from three resource strings (en-US, zh-TW, zh-CN).
 * Each of these first syncs that collection to the current thread's culture. A separate helper
 * collapses an instruction's generated code to a single NOP when code-size optimisation is
 * enabled.
 */
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.BelnoRen.Core.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Quaneno.BelnoRen.Core
{
    internal static class MessageFactory
    {
        #region InternalMethods

        /// <summary>
        /// 將訊息顯示面板顯示一則訊息。
        /// </summary>
        /// <param name="project"><c>CodeConverterProject</c> 的專案。</param>
        /// <param name="type">訊息型態。</param>
        /// <param name="code">錯誤代碼。</param>
        /// <param name="parameter">訊息參數。</param>
        internal static void ShowMessage(this CodeConverterProject project, MessageType type, ErrorCode code, params object[] parameter)
        {
            // Syncs the message collection to the caller's culture before queueing, since the
            // message may be rendered later on another thread.
            ChangeLanguageCollection();        
            // Without a running WPF Application, as in a console host, the message is dropped
            // silently.
            if (System.Windows.Application.Current != null)
            {
                // BeginInvoke is asynchronous: the add happens later on the UI thread, so Messages
                // is only touched on that thread and the caller returns before the item appears.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    project.Messages.Add(new MessageInformation(type, code, parameter));
                }));
            }
        }

        /// <summary>
        /// 將訊息顯示面板顯示一則訊息。
        /// </summary>
        /// <param name="project"><c>CodeConverterProject</c> 的專案。</param>
        /// <param name="messageInformation"><c>MessageInformation</c> 的訊息資訊。</param>
        internal static void ShowMessage(this CodeConverterProject project, MessageInformation messageInformation)
        {
            ChangeLanguageCollection();
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    project.Messages.Add(messageInformation);
                }));
            }
        }

        /// <summary>
        /// 取得錯誤代碼的表示訊息。
        /// </summary>
        /// <param name="code">錯誤代碼。</param>
        /// <param name="parameter">訊息參數。</param>
        /// <returns>錯誤代碼的表示訊息。</returns>
        internal static String GetMaessage(this ErrorCode code, params Object[] parameter)
        {
            ChangeLanguageCollection();
            // Messages are keyed by the enum member's name from Convert.ToString; an unknown code
            // yields an empty string, not an exception.
            if (!MESSAGES_COLLECTION.Items.ContainsKey(Convert.ToString(code)))
            {
                return String.Empty;
            }
            // String.Format throws FormatException if the template references more placeholders
            // than parameter supplies.
            return String.Format(MESSAGES_COLLECTION.Items[Convert.ToString(code)], parameter);
        }

        private static void ChangeLanguageCollection()
        {
            // The collection reloads only when no culture is set yet or the thread's LCID has
            // changed, so repeated calls in one culture do not reload it.
            if (MESSAGES_COLLECTION.CultureInfo == null || MESSAGES_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                MESSAGES_COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
        }

        #endregion InternalMethods

        /// <summary>
        /// When OptimizationCodeSize is set, the instruction's generated code is replaced by a
        /// single NOP and true is returned; otherwise it is left untouched and false is returned,
        /// so the caller can branch on whether the substitution happened.
        /// </summary>
        internal static bool OptimizationCodeSizeNotSupportRegisterAction(this Instruction instruction, ConvertConfig config)
        {
            if (config.OptimizationCodeSize)
            {
                instruction.QuanenoInstructions.Clear();
                instruction.QuanenoInstructions.Add(IrType.NOP, null, null,  null, true, config.OneToOneConvert);
                return true;
            }
            return false;
        }

        #region StaticReadOnlyFields

        /// <summary>
        /// 訊息集合。
        /// </summary>
        private static readonly MessageCollection MESSAGES_COLLECTION = new MessageCollection(new Dictionary<String, String>
        {
            { "en-US", Properties.Resources.Quaneno_BelnoRen_Core_Message_en_US },
            { "zh-TW", Properties.Resources.Quaneno_BelnoRen_Core_Message_zh_TW },
            { "zh-CN", Properties.Resources.Quaneno_BelnoRen_Core_Message_zh_CN }
        });

        #endregion StaticReadOnlyFields

    }
}
