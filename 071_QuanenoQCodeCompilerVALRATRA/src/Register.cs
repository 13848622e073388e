/*
 * Describes registers used by code generation and names the reserved VAROP and SUB registers and
 * their pages. RegisterName and RegisterPage instances are exposed as static fields. User
 * registers and pages are created on demand and cached per index, so one index always yields the
 * same instance. The AsExpression helpers turn these names into assembler identifiers. Register
 * compares by name alone, ignoring case.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    /// <summary>
    ///		This class stores the filed of a register.
    ///		Register not including temp and user register are NonUser registers
    /// </summary>
    internal class Register
    {
        public Register()
        {
            // A new register starts with an empty name, so Equals and GetHashCode do not meet a
            // null name before Name is set.
            IsUserRegister = false;
            Name = "";
        }

        public string Name { get; internal set; }
        public int Address { get; internal set; }
        public int Page { get; internal set; }
        internal bool IsUserRegister { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is Register))
            {
                return false;
            }
            Register other = (Register)obj;
            // Only the name counts, compared in lowercase: registers named "R1" and "r1" are equal
            // even with a different Address or Page.
            return Name.ToLower().Equals(other.Name.ToLower());
        }

        public override int GetHashCode()
        {
            // Hashes the same lowercase name that Equals compares, so equal registers give equal
            // hash codes.
            return Name.ToLower().GetHashCode();
        }
    }

    /// <summary>
    ///		Registers reserved for qdata compiling usage is enumerating here.
    ///		To add a new register, add a new static RegisterName filed below.
    /// </summary>
    internal sealed class RegisterName
    {
        private bool isUser = false;
        private string name = "";

        private RegisterName(string name)
        {
            // Reserved names are stored in upper case, so ToString returns them that way.
            this.name = name.ToUpperInvariant();
        }

        private RegisterName(string name, bool isUser)
        {
            // User register names are kept as given, so UserRegister(3) prints as "r3" in lower
            // case.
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

        public static RegisterName UserRegister(int index)
        {
            // Creates the name on the first request for an index and returns the cached one
            // afterwards, so two calls with 3 give the same object. The class does not override
            // Equals, so this sharing is what makes them compare equal.
            if (!userRegisterMaps.ContainsKey(index))
            {
                var tmp = new RegisterName("r" + index, true);
                userRegisterMaps[index] = tmp;
            }

            return userRegisterMaps[index];
        }

        /// <summary>
        /// Three VAROP temporaries, each with L and H variants and backups of those variants.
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

        /// <summary>
        /// Four RPT entries, numbered 0 to 3, for each of SUB_FG, SUB_BG1 and SUB_BG2.
        /// </summary>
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
        /// Declared after the static fields above, but it is read only inside UserRegister, which
        /// runs after type initialization, so the order does not matter.
        /// </summary>
        private static Dictionary<int, RegisterName> userRegisterMaps = new Dictionary<int, RegisterName>();
    }

    internal sealed class RegisterPage : IComparable
    {
        private bool isUser = false;
        private string name = "";

        private RegisterPage(string name)
        {
            this.name = name;
        }

        private RegisterPage(string name, bool isUser)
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
            // Names are upper-cased only here, so UserRegisterPage(2) is stored as "r2_page" but
            // prints as "R2_PAGE".
            return name.ToUpperInvariant();
        }

        /// <summary>
        /// Orders by the stored name with culture-sensitive string comparison. Any argument that is
        /// not a RegisterPage, null included, makes this page sort before it by returning -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is RegisterPage))
            {
                return -1;
            }

            var regPage = obj as RegisterPage;
            return this.name.CompareTo(regPage.name);
        }

        // Method: UserRegisterPage
        // CompileQMC will detect use those keywords automatically and alloc separatly
        public static RegisterPage UserRegisterPage(int index)
        {
            // One page per index, created on the first request and reused afterwards.
            if (!userRegisterMap.ContainsKey(index))
            {
                var tmp = new RegisterPage(string.Format("r{0}_page", index), true);
                userRegisterMap[index] = tmp;
            }
            return userRegisterMap[index];
        }

        /// <summary>
        /// One page per VAROP temporary and per SUB group named in RegisterName.
        /// </summary>
        public static RegisterPage VAROP_TEMP1_PAGE = new RegisterPage("__VAROP_TEMP1_PAGE");
        public static RegisterPage VAROP_TEMP2_PAGE = new RegisterPage("__VAROP_TEMP2_PAGE");
        public static RegisterPage VAROP_TEMP3_PAGE = new RegisterPage("__VAROP_TEMP3_PAGE");
        public static RegisterPage SUB_FG_PAGE = new RegisterPage("__SUB_FG_PAGE");
        public static RegisterPage SUB_BG1_PAGE = new RegisterPage("__SUB_BG1_PAGE");
        public static RegisterPage SUB_BG2_PAGE = new RegisterPage("__SUB_BG2_PAGE");

        private static Dictionary<int, RegisterPage> userRegisterMap = new Dictionary<int, RegisterPage>();
    }
}
