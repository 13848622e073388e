/*
 * Named register pages for the temp and repeat register groups, compared by their stored name.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal sealed class RegisterPage : IComparable
    {
        public static RegisterPage VAROP_TEMP1_PAGE = new RegisterPage("__VAROP_TEMP1_PAGE");
        public static RegisterPage VAROP_TEMP2_PAGE = new RegisterPage("__VAROP_TEMP2_PAGE");
        public static RegisterPage VAROP_TEMP3_PAGE = new RegisterPage("__VAROP_TEMP3_PAGE");

        public static RegisterPage SUB_FG_PAGE = new RegisterPage("__SUB_FG_PAGE");

        public static RegisterPage SUB_BG1_PAGE = new RegisterPage("__SUB_BG1_PAGE");

        public static RegisterPage SUB_BG2_PAGE = new RegisterPage("__SUB_BG2_PAGE");

        bool isUser = false;
        private string name = "";
        
        private RegisterPage(string name)
        {
            this.name = name;
        }

        private RegisterPage(string name,bool isUser)
        {
            this.name = name;
            this.isUser = isUser;
        }

        public bool IsUser
        {
            get
            {
                return this.isUser;
            }
        }

        public override string ToString()
        {
            // Output is upper case even though the stored name is kept as given; the fixed names
            // here are already upper case.
            return this.name.ToUpperInvariant();
        }

        /// <summary>
        /// Returns -1 for null or any other type, ordering this page first; otherwise it compares
        /// the stored names with culture-sensitive string ordering.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(!(obj is RegisterPage))
            {
                return -1;
            }
            RegisterPage page = obj as RegisterPage;
            return name.CompareTo(page.name);
        }
    }
}
