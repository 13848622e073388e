/*
 * Holds a register's name, address, page and a user-register flag, with setters limited to this
 * assembly. Equality and hashing look only at the name and ignore case, so registers with the same
 * name but different addresses or pages count as equal.
 */
using System;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY9T {
    internal class Register {
        string name = "";
        int address;
        int page;

        bool isUser;

        public Register() {}

        public string Name { 
            get { return name; } 
            internal set { name = value; } 
        }

        public int Address {
            get { return address; }
            internal set { address = value; }
        }

        public int Page { 
            get { return page; }
            internal set { page = value; }
        }

        internal bool IsUserRegister {
            get { return isUser; }
            set { isUser = value; }
        }

        /// <summary>
        /// Names are matched without regard to case, so ACC and acc are equal; GetHashCode lowers
        /// the name the same way, so equal registers always hash alike.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (!(obj is Register)) {
                return false;
            }

            Register r = obj as Register;
            return name.ToLower().Equals(r.name.ToLower());
        }

        public override int GetHashCode() {
            return name.ToLower().GetHashCode();
        }

    }
}
