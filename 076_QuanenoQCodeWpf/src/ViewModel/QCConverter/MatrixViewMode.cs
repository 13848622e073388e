/*
 * A pin row that belongs to an ordered list of rows. Besides the duplicate check, it checks that
 * its assigned pin may follow the pin assigned to the row before it.
 */
using Quaneno.QCode.Core;

using System;
using System.Collections.Generic;
using System.Linq;



namespace Quaneno.QCode.Wpf.ViewModel.QCConverter
{
    class MatrixViewMode : PinViewModel
    {

        public MatrixViewMode(IEnumerable<PinViewModel> owner, IList<MatrixViewMode> matrix) : base(owner)
        {
            Matrix = matrix;
        }

        static string PinErrorMessage { get { return "Error : The pin can be follow"; } }
        static string NoPinMessage { get { return "Error : No pin is valid to assign."; } }


        IList<MatrixViewMode> Matrix { get; }
        public int MatrixIndex
        {
            // The row's position in the shared list, or -1 if the row is not in it.
            get { return Matrix.IndexOf(this); }
        }

        public override bool PinValid()
        {
            // Row 0, and rows not found in the list, skip the order check and get only the
            // duplicate check.
            if (MatrixIndex > 0 && MatrixIndex < Matrix.Count)
            {
                IList<IoPin> Pins = GetValidPins(Matrix[MatrixIndex - 1].Assign);
                if (Pins.Count > 0)
                {
                    if (!Pins.Contains(Assign))
                    {
                        string ErrorMessage = PinErrorMessage + Environment.NewLine;
                        foreach (IoPin pin in Pins)
                            ErrorMessage += string.Format("{0}, ", pin);
                        // The message lists the allowed pins under the header line. TrimEnd drops
                        // the last separator, giving for example the header, then pinA, pinB.
                        Message = ErrorMessage.TrimEnd(',', ' ');
                        AssignForeground = ErrorForegound;
                        return false;
                    }
                }
                else
                {
                    Message = NoPinMessage;
                    AssignForeground = ErrorForegound;
                    return false;
                }

            }
            if (IsDuplicated())
                return false;
            Message = null;
            AssignForeground = DefaultForegoround;
            return true;
        }


        IList<IoPin> GetValidPins(IoPin pre)
        {
            List<IoPin> pins = new List<IoPin>();
            foreach (IoPin pin in Pins)
                if (ValidPin(pre, pin))
                    pins.Add(pin);
            return pins;
            
        }

        /// <summary>
        /// A null previous pin allows any pin. Otherwise the pin must be on a higher port, or on
        /// the same port exactly one foot further. After port 1 foot 3, the pin at port 1 foot 4
        /// passes and any port 2 pin passes, but port 1 foot 5 does not.
        /// </summary>
        public static bool ValidPin(IoPin pre,IoPin pin)
        {
            if (pre == null)
                return true;
            if (pin.Port > pre.Port)
                return true;
            if (pin.Port == pre.Port && pin.Feet == pre.Feet + 1)
                return true;
            return false;
        }

       
    }
}
