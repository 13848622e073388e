/*
 * Describes a set of registers that must be allocated together, with the page they ask for and the
 * page they end up on. AssignedPage is -1 until a caller sets it, and Priority stays NONE because
 * nothing here changes it. Registers returns the live list, so callers can add to it. ToString
 * lists the names in parentheses, such as "(A, B)", or gives "()" when the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.NY6.Registers {
    class RegisterGroupNY6 {
        public RegisterGroupNY6(RegisterPage page,params RegisterName[] names) {
            this.page = page;
            this.registers.AddRange(names);
        }


        private RegisterPage page;
        public RegisterGroupPriority Priority {
            get { return this.priority;}
        }

        public RegisterPage Page {
            get { return this.page; }
        }

        private int assignedPage = -1;
        public int AssignedPage {
            get { return this.assignedPage; }
            set { this.assignedPage = value; }
        }


        private List<RegisterName> registers = new List<RegisterName>();
        public List<RegisterName> Registers {
            get { return this.registers; }
        }

        public int RegisterCount {
            get { return this.registers.Count; }
        }

        private RegisterGroupPriority priority = RegisterGroupPriority.NONE;

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            if(registers.Count > 0){
                this.registers.ForEach(n => { sb.Append(", " + n.ToString()); });
            }
            return string.Format("({0})",sb.ToString().StartsWith(", ") ? sb.ToString().Substring(2) : sb.ToString());
        }
    }

}
