/*
 * Keeps a fixed table of predefined error messages and shows the one chosen by its position in a
 * message box. The static constructor fills the table before the first call to Throw, so callers
 * only pass an index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

namespace Quaneno.NorriTec.ExceptionHandle
{
    public static class ExceptionHandler
    {
        #region =====| Variables and Properties |=============================================

        static List<MyException> myExceptions;

        #endregion

        #region =====| Constructor |==========================================================

        static ExceptionHandler()
        {
            Initialize();
        }

        #endregion

        #region =====| Initialize |===========================================================

        static void Initialize()
        {
            myExceptions = new List<MyException>();

            // Throw picks entries by list position, not by their Index value, so here the two
            // coincide: entry 0, then entry 1.
            myExceptions.Add(new MyException(MyExceptionType.Error, 0, "Pin Name Not Found", "ChipSpecification", "GetPinName", MessageBoxButtons.OK, MessageBoxIcon.Hand));

            myExceptions.Add(new MyException(MyExceptionType.Error, 1, "Pin Text Not Found", "ChipSpecification", "GetPinText", MessageBoxButtons.OK, MessageBoxIcon.Hand));
        }

        #endregion

        #region =====| Public Methods |=======================================================

        public static void Throw(int ExceptionIndex)
        {
            // An index outside the table, such as -1 or 2 with the two entries above, shows
            // nothing and returns quietly.
            if (0 <= ExceptionIndex && ExceptionIndex < myExceptions.Count)
            {
                MyException myException = myExceptions[ExceptionIndex];

                // The caption is the application's product name, and ClassName and FunctionName
                // are not shown.
                MessageBox.Show(myException.Message, Application.ProductName, myException.Buttons, myException.Icon);
            }
        }

        #endregion
    }
}
