using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// One error found by a parameter check, with the arguments of its message.
    /// </summary>
    class CheckErrorItem
    {
        private readonly List<object> parameters = new List<object>();

        public ITextLocation Location { get; set; }

        public QCodeErrorId ErrorCode { get; set; }

        public IEnumerable<object> Parameters
        {
            get { return this.parameters; }
        }

        /// <summary>
        /// Adds an argument of the message and returns this item, so it can follow the initializer.
        /// </summary>
        public CheckErrorItem AddParameter(object parameter)
        {
            this.parameters.Add(parameter);
            return this;
        }
    }
}
