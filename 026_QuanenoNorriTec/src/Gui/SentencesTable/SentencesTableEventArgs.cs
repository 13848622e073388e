using System;

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// 표의 이벤트를 실행할 때 쓰이는 EventArgs 클래스
    /// </summary>
    public class SentencesTableEventArgs : EventArgs
    {
        /// <summary>
        /// 비어있는 스텝의 수를 반환합니다
        /// </summary>
        public int EmptyStepCount { get; set; }
    } // SentencesTableEventArgs
} // end of namespace Quaneno.NorriTec.Gui
