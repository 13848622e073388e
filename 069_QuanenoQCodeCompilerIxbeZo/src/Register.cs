/*
 * Register record with a name, address and page, where equality and hashing go by name alone and
 * ignore case.
 */
namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal class Register
    {
        public string Name {get;internal set;}

        public int Address {get;internal set;}

        public int Page{get;internal set;}

        public Register()
        {
            IsUserRegister = false;
            Name = "";
        }

        internal bool IsUserRegister
        {
            get;set;
        }

        /// <summary>
        /// Address, Page and IsUserRegister play no part here, so "R1" equals "r1"; GetHashCode
        /// lowercases the same way to stay consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(!(obj is Register))
            {
                return false;
            }
            Register reg = (Register)obj;
            return Name.ToLower().Equals(reg.Name.ToLower());
        }

        public override int GetHashCode()
        {
            return Name.ToLower().GetHashCode();
        }
    }
}
