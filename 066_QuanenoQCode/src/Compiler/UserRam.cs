/*
 * Describes one user RAM slot by its name, R index, X index with its high or low half, and
 * address.
 */
namespace Quaneno.QCode.Compiler
{
    [System.Serializable]
    public class UserRam
    {
        string name;
        UserRamXType xtype;
        /// <summary>
        /// The -1 initial values are always replaced, because the only constructor assigns every
        /// field.
        /// </summary>
        int indexR = -1;
        int indexX = -1;
        int address = -1;

        internal UserRam(string name, int indexR, int indexX, UserRamXType xtype,int address)
        {
            this.name = name;
            this.indexR = indexR;
            this.indexX = indexX;
            this.xtype = xtype;
            this.address = address;
        }

        public string Name { get { return this.name; } }
        /// <summary>
        /// For example, indexX 3 with HIGH gives "x3h". Any other xtype gives the "l" suffix.
        /// </summary>
        public string NameX { get { return "x" + this.indexX.ToString() + (this.xtype == UserRamXType.HIGH ? "h" : "l"); } }
        public int IndexR { get { return this.indexR; } }
        public int IndexX { get { return this.indexX; } }
        public UserRamXType RamXType { get { return this.xtype; } }
        public int Address {get{return this.address;}}

        /// <summary>
        /// For example, name "cnt" at X index 3 with HIGH prints "cnt(x3h)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}({1})", Name, NameX);
        }
    }
}
