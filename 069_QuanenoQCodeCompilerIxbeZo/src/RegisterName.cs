/*
 * Named registers used by generated code. Fixed temp, backup and repeat registers are shared
 * static instances, and user registers are created on demand by index. Fixed names are upper-cased
 * on construction, while UserRegister keeps the lowercase "r" prefix and marks the instance as a
 * user register. No equality override exists, so identity comes from reusing these instances.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal sealed class RegisterName
    {
        /// <summary>
        /// Each temp comes as a full register plus its L and H halves; TempRegisterHelper maps the
        /// full name to both halves.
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

        /// <summary>
        /// Backup copies exist only for the L and H halves, not for the full registers.
        /// </summary>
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

        bool isUser = false;
        private string name = "";

        /// <summary>
        /// ToUpperInvariant keeps names upper case regardless of culture, matching the all-caps
        /// constants above.
        /// </summary>
        private RegisterName(string name)
        {
            this.name = name.ToUpperInvariant();
        }

        /// <summary>
        /// Only UserRegister calls this constructor; the name is kept as given, so user registers
        /// print as "r5" rather than "R5".
        /// </summary>
        private RegisterName(string name,bool isUser)
        {
            this.name = name;
            this.isUser = isUser;
        }

        public bool IsUserRegister
        {
            get
            {
                return this.isUser;
            }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Cache shared by all callers and keyed by index, so each index maps to one instance for
        /// the life of the process.
        /// </summary>
        private static Dictionary<int, RegisterName> userRegisterMaps 
            = new Dictionary<int, RegisterName>();

        /// <summary>
        /// Any int is accepted; UserRegister(3) returns a register that prints "r3" with
        /// IsUserRegister true, and a later call with 3 returns the same object.
        /// </summary>
        public static RegisterName UserRegister(int index)
        {
            if (!userRegisterMaps.ContainsKey(index))
            {
                RegisterName userReg = new RegisterName("r" + index,true);
                userRegisterMaps[index] = userReg;
            }
            return userRegisterMaps[index];
        }
    }
}
