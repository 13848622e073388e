/*
 * Names register pages: a fixed set of system pages, plus user pages "r<index>_page" cached per
 * index so each index gives one shared instance. Unlike RegisterName, the stored name keeps its
 * case and ToString upper-cases it, so user page 3 prints as "R3_PAGE".
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6
{
    internal sealed class RegisterPage : IComparable 
    {
        bool isUser;
        string name = "";
        
        public static RegisterPage VAROP_TEMP1_PAGE = new RegisterPage("__VAROP_TEMP1_PAGE");
        public static RegisterPage VAROP_TEMP2_PAGE = new RegisterPage("__VAROP_TEMP2_PAGE");
        public static RegisterPage VAROP_TEMP3_PAGE = new RegisterPage("__VAROP_TEMP3_PAGE");

        public static RegisterPage SUB_FG_PAGE = new RegisterPage("__SUB_FG_PAGE");
        public static RegisterPage SUB_BG1_PAGE = new RegisterPage("__SUB_BG1_PAGE");
        public static RegisterPage SUB_BG2_PAGE = new RegisterPage("__SUB_BG2_PAGE");

        static Dictionary<int, RegisterPage> userRegisterMap = new Dictionary<int,RegisterPage>();
        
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
            get { return isUser; }
        }

        public override string ToString()
        {
            return name.ToUpperInvariant();
        }

        /// <summary>
        /// Orders pages by name with string.CompareTo. Any non-RegisterPage argument, null
        /// included, returns -1, so this page sorts before it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is RegisterPage))
            {
                return -1;
            }
            var rp = obj as RegisterPage;
            return name.CompareTo(rp.name);
        }

        /// <summary>
        /// Creates the page on the first request for an index and returns that same instance
        /// afterwards.
        /// </summary>
        public static RegisterPage UserRegisterPage(int index)
        {
            if (!userRegisterMap.ContainsKey(index))
            {
                var page = new RegisterPage(string.Format("r{0}_page", index), true);
                userRegisterMap[index] = page;
            }

            return userRegisterMap[index];
        }
    }
}
