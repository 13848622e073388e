/*
 * Represents the register names used by the NY6 compiler: a fixed set of named system registers
 * created once as static fields, and user registers "r<index>" created on demand. User registers
 * are cached per index in a static dictionary, so each index maps to one shared instance for the
 * life of the process. Equals is not overridden, so instances compare by reference, and the cache
 * is what makes repeated lookups of the same index equal. ToString gives the name that
 * TempRegisterHelper compares against operand register text.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6
{
    internal sealed class RegisterName
    {
        /// <summary>
        /// VAROP_TEMPn names the whole temp register, and the L and H entries name its halves;
        /// TempRegisterHelper maps these to separate config ids.
        /// </summary>
        public static RegisterName VAROP_TEMP1 = new RegisterName("__VAROP_TEMP1");
        public static RegisterName VAROP_TEMP1L = new RegisterName("__VAROP_TEMP1L");
        public static RegisterName VAROP_TEMP1H = new RegisterName("__VAROP_TEMP1H");
        public static RegisterName VAROP_TEMP2 = new RegisterName("__VAROP_TEMP2");
        public static RegisterName VAROP_TEMP2L = new RegisterName("__VAROP_TEMP2L");
        public static RegisterName VAROP_TEMP2H = new RegisterName("__VAROP_TEMP2H");
        public static RegisterName VAROP_TEMP3 = new RegisterName("__VAROP_TEMP3");
        public static RegisterName VAROP_TEMP3L = new RegisterName("__VAROP_TEMP3L");
        public static RegisterName VAROP_TEMP3H = new RegisterName("__VAROP_TEMP3H");

        public static RegisterName VAROP_TEMP1L_BACKUP = new RegisterName("__VAROP_TEMP1L_BACKUP");
        public static RegisterName VAROP_TEMP1H_BACKUP = new RegisterName("__VAROP_TEMP1H_BACKUP");
        public static RegisterName VAROP_TEMP2L_BACKUP = new RegisterName("__VAROP_TEMP2L_BACKUP");
        public static RegisterName VAROP_TEMP2H_BACKUP = new RegisterName("__VAROP_TEMP2H_BACKUP");
        public static RegisterName VAROP_TEMP3L_BACKUP = new RegisterName("__VAROP_TEMP3L_BACKUP");
        public static RegisterName VAROP_TEMP3H_BACKUP = new RegisterName("__VAROP_TEMP3H_BACKUP");

        public static RegisterName SUB_FG_RPT0 = new RegisterName("__SUB_FG_RPT0");
        public static RegisterName SUB_FG_RPT1 = new RegisterName("__SUB_FG_RPT1");
        public static RegisterName SUB_FG_RPT2 = new RegisterName("__SUB_FG_RPT2");
        public static RegisterName SUB_FG_RPT3 = new RegisterName("__SUB_FG_RPT3");

        public static RegisterName SUB_BG1_RPT0 = new RegisterName("__SUB_BG1_RPT0");
        public static RegisterName SUB_BG1_RPT1 = new RegisterName("__SUB_BG1_RPT1");
        public static RegisterName SUB_BG1_RPT2 = new RegisterName("__SUB_BG1_RPT2");
        public static RegisterName SUB_BG1_RPT3 = new RegisterName("__SUB_BG1_RPT3");

        public static RegisterName SUB_BG2_RPT0 = new RegisterName("__SUB_BG2_RPT0");
        public static RegisterName SUB_BG2_RPT1 = new RegisterName("__SUB_BG2_RPT1");
        public static RegisterName SUB_BG2_RPT2 = new RegisterName("__SUB_BG2_RPT2");
        public static RegisterName SUB_BG2_RPT3 = new RegisterName("__SUB_BG2_RPT3");

        /// <summary>
        /// Shared by every caller and never cleared.
        /// </summary>
        static Dictionary<int, RegisterName> userRegisterMaps = new Dictionary<int, RegisterName>();

        bool isUser;
        string name = "";

        /// <summary>
        /// Fixed names are upper-cased, so ToString of these fields is always upper case.
        /// </summary>
        private RegisterName(string name)
        {
            this.name = name.ToUpperInvariant();
        }


        /// <summary>
        /// User names keep their case, so they read as lower-case "r3".
        /// </summary>
        private RegisterName(string name, bool isUser)
        {
            this.name = name;
            this.isUser = isUser;
        }

        public bool IsUserRegister
        {
            get { return isUser; }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// The first call for an index creates the register, and later calls return the same
        /// instance; calling UserRegister(7) twice, for example, yields one object.
        /// </summary>
        public static RegisterName UserRegister(int index)
        {
            if (!userRegisterMaps.ContainsKey(index))
            {
                var reg = new RegisterName("r" + index.ToString(),true);
                userRegisterMaps[index] = reg;
            }

            return userRegisterMaps[index];
        }
    }
}
