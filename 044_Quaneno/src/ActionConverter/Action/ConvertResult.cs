/*
 * Holds the outcome of a conversion: a BuildResult that starts as Success and a list of IMessage
 * entries that starts empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaneno.ActionConverter.Action
{
    public class ConvertResult
    {
        #region Instance Variables Declaration

        private BuildResult result = BuildResult.Success;
        private List<IMessage> messages = new List<IMessage>();

        #endregion

        #region Constructors and Destructors

        public ConvertResult()
        {

        }

        #endregion
    }
}
