/*
 * Receives the build service's duplex callbacks and turns each into a .NET event: completion,
 * progress, plain messages and located error messages. A callback with no subscriber is dropped.
 * Plain text arrives as a QCodeConsoleMessage, and an error as a QCodeConsoleErrorMessage with its
 * start and end line and column.
 */
using System;

namespace Quaneno.Tools.QCode.BuildService
{
    class QCodeCompileServiceCallback : IQCodeCompileServiceCallback
    {
        /// <summary>
        /// ビルドが完了したときに呼ばれるイベント
        /// </summary>
        public event Action<BuildServiceResult> OnCompleted;

        /// <summary>
        /// 進捗状況が変更されたときに呼ばれるイベント
        /// </summary>
        public event Action<int, string> OnProgressChange;

        /// <summary>
        /// ビルド中にアプリケーションにデータを渡すためのイベント
        /// </summary>
        public event Action<IConsoleMessage> OnMessage;

        public void BuildCompleted(BuildServiceResult result)
        {
            if (OnCompleted != null)
            {
                OnCompleted(result);
            }
        }

        public void SimpleMessageAdded(string message)
        {
            if (OnMessage != null)
            {
                OnMessage(new QCodeConsoleMessage(message));
            }
        }

        public void ProgressChanged(int progress, string message)
        {
            if (OnProgressChange != null)
            {
                OnProgressChange(progress, message);
            }
        }

        /// <summary>
        /// The positions are passed on in the order start line, start column, end line, end column,
        /// which is the order the error message constructor expects.
        /// </summary>
        public void ErrorMessageAdded(string message, int startLine, int startCol, int endLine, int endCol)
        {
            if (OnMessage != null)
            {
                OnMessage(new QCodeConsoleErrorMessage(message, startLine, startCol, endLine, endCol));
            }
        }
    }
}
