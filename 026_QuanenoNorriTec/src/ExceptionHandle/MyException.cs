/*
 * Holds the description of one predefined error: its text, the class and function it belongs to,
 * and how its message box looks. It is a plain data object, not a System.Exception.
 */
using System;

using System.Windows.Forms;

namespace Quaneno.NorriTec.ExceptionHandle
{
    public class MyException
    {
        #region =====| Constructor |==========================================================

        /// <summary>
        /// Leaves the strings empty, Buttons at OK (the enum default) and Icon at Hand.
        /// </summary>
        public MyException()
        {
        }

        public MyException(MyExceptionType Type, int Index, string Message, string ClassName, string FunctionName, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            this.Type = Type;
            this.Index = Index;
            this.Message = Message;
            this.ClassName = ClassName;
            this.FunctionName = FunctionName;
            this.Buttons = Buttons;
            this.Icon = Icon;
        }

        #endregion

        #region =====| Variables and Properties |=============================================

        public string Message { get; set; } = "";

        public string ClassName { get; set; } = "";

        public string FunctionName { get; set; } = "";

        /// <summary>
        /// This property is private, so it can only be set through the full constructor.
        /// </summary>
        MyExceptionType Type { get; set; }

        public int Index { get; set; }

        public MessageBoxButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; } = MessageBoxIcon.Hand;

        #endregion
    }
}
