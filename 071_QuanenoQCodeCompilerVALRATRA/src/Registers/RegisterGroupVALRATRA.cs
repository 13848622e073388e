/*
 * Holds an ordered list of register names meant to be placed together, the page kind they belong
 * to, and the page number later assigned to them. AssignedPage is -1 until a caller sets it.
 * Priority stays NONE because nothing in the class changes it. Registers returns the live list, so
 * changes made through it alter the group and its count.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    class RegisterGroupVALRATRA
    {
        private RegisterPage page;

        private List<RegisterName> registers = new List<RegisterName>();

        private RegisterGroupPriority priority = RegisterGroupPriority.NONE;

        private int assignedPage = -1;

        public RegisterGroupVALRATRA(RegisterPage page, params RegisterName[] names)
        {
            this.page = page;
            registers.AddRange(names);
        }
        public RegisterGroupPriority Priority
        {
            get
            {
                return this.priority;
            }
        }
        public RegisterPage Page
        {
            get
            {
                return this.page;
            }
        }
        public int AssignedPage
        {
            get
            {
                return this.assignedPage;
            }
            set
            {
                this.assignedPage = value;
            }
        }
        public List<RegisterName> Registers
        {
            get
            {
                return this.registers;
            }
        }
        public int RegisterCount
        {
            get { return this.registers.Count; }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (this.registers.Count > 0)
            {
                this.registers.ForEach(n => { sb.Append(", " + n.ToString()); });
            }
            // Names are joined with ", " and wrapped in parentheses, as in "(SUB_FG_RPT0,
            // SUB_FG_RPT1)"; an empty group gives "()".
            return string.Format("({0})", sb.ToString().StartsWith(", ") ? sb.ToString().Substring(2) : sb.ToString());
        }
    }
}
