/*
 * Base for every ELF section. It owns a SectionHeader, turns the bytes at the header's offset into
 * content through the abstract LoadBytes, and turns content back into bytes through GetBytes.
 * Loading checks the header's range against the stream before reading. Serializing records the
 * writer's current position as the new offset so that ElfFile can work out the size afterwards.
 */
using Quaneno.ElfFormat.Core;
using System;
using System.IO;
using System.Text;

namespace Quaneno.ElfFormat
{
    public abstract class Section : ISection
    {
        #region Constructors

        internal Section(SectionHeader secHeader) {
            this.Header = secHeader;
        }

        protected Section() {
            this.Header = new SectionHeader();
        }

        #endregion Constructors

        #region Properties

        public SectionHeader Header { get; private set; }

        /// <summary>
        /// Setting the same name again does nothing. Otherwise, while the section belongs to a
        /// SectionList, the name is added to that list's Shstrtab and the returned index is stored
        /// as NameIdx. A section with no Parent only changes Header.Name.
        /// </summary>
        public string Name {
            get {
                return this.Header.Name;
            }
            protected internal set {
                if (this.Header.Name == value) {
                    return;
                }
                this.Header.Name = value;
                if (this.Parent != null) {
                    this.Header.NameIdx = this.Parent.Shstrtab.AddString(value);
                }
            }
        }

        public int SectIndex { get; set; }

        public virtual long Size {
            get {
                return this.Header.Size;
            }
        }
        /// <summary>
        /// SymIdx and SymEndIdx are symbol-table indices. ElfFile.Serialize writes the section size
        /// into the SymEndIdx symbol, and DebugAranges relocates against both.
        /// </summary>
        public int SymEndIdx { get; set; }

        public int SymIdx { get; set; }

        internal SectionList Parent {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        public void SerializeHeader(BinaryWriter writer) {
            this.Header.Serialize(writer);
        }

        internal void Load(BinaryReader reader) {
            // available can be negative when Offset lies past the end of the stream.
            long available = reader.BaseStream.Length - this.Header.Offset;
            bool noBits = this.Header.Type == ElfSectionType.SHT_NOBITS;
            // Every section except NOBITS must fit entirely inside the stream.
            if (this.Header.Offset < 0 || this.Header.Size < 0 || (!noBits && this.Header.Size > available)) {
                throw new InvalidDataException("section '" + this.Header.Name + "' lies outside the file");
            }
            // NOBITS sections may claim more bytes than the file holds, so their read is clamped
            // to between 0 and available. For example, size 4096 with 100 bytes left reads 100,
            // and an offset past the end reads 0.
            int length = noBits ? (int)Math.Max(0L, Math.Min((long)this.Header.Size, available)) : this.Header.Size;
            reader.BaseStream.Seek(this.Header.Offset, SeekOrigin.Begin);
            var buf = new byte[length];
            reader.Read(buf, 0, length);
            this.LoadBytes(buf);
        }

        internal void Serialize(BinaryWriter writer) {
            // The offset is recorded before writing so that ElfFile can subtract it from the end
            // position to get the size.
            this.Header.Offset = (int)writer.BaseStream.Position;
            this.WriteBytes(writer);
        }

        /// <summary>
        /// Default write of the GetBytes result. Subclasses can override this to write differently.
        /// </summary>
        protected virtual void WriteBytes(BinaryWriter writer) {
            writer.Write(this.GetBytes());
        }

        #endregion Methods

        #region Others

        public abstract byte[] GetBytes();
        public abstract void LoadBytes(byte[] data);

        #endregion Others
    }
}
