/*
 * MemoryPadInfo is a settable struct of four layout numbers and is the out value of
 * GetMemoryInformation. MemoryInformation is an internal record, fixed at construction, of one
 * body's RAM and ROM page counts and page sizes plus an SFR count.
 */
namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// As a mutable struct it is copied on assignment, so setting a property on a copy, for example
    /// one read from another property, leaves the original unchanged.
    /// </summary>
    public struct MemoryPadInfo
    {
        private int _memoryPageNumber;

        private int _bytesPerPage;

        private int _sfrNumber;

        private int _memoryPadColumnNumber;

        public MemoryPadInfo(int memoryPageNumber, int bytesPerPage,
            int sfrNumber, int memoryPadColumnNumber)
        {
            _memoryPageNumber = memoryPageNumber;
            _bytesPerPage = bytesPerPage;
            _sfrNumber = sfrNumber;
            _memoryPadColumnNumber = memoryPadColumnNumber;
        }

        public int MemoryPageNumber
        {
            get { return _memoryPageNumber; }
            set { _memoryPageNumber = value; }
        }

        public int BytesPerPage
        {
            get { return _bytesPerPage; }
            set { _bytesPerPage = value; }
        }

        public int SfrNumber
        {
            get { return _sfrNumber; }
            set { _sfrNumber = value; }
        }

        public int MemoryPadColumnNumber
        {
            get { return _memoryPadColumnNumber; }
            set { _memoryPadColumnNumber = value; }
        }
    }

    /// <summary>
    /// None of its fields can change after construction, because every property is get-only.
    /// </summary>
    internal class MemoryInformation
    {
        private string _bodyName;

        private int _ramPageNum;

        private int _ramBytesPerPage;

        private int _romPageNum;

        private int _romBytesPerPage;

        private int _sfrNumber;

        /// <summary>
        /// All five numbers are plain ints in the order RAM pages, RAM bytes, ROM pages, ROM bytes,
        /// SFR count. Swapped arguments still compile.
        /// </summary>
        public MemoryInformation(string bodyName, int ramPageNum, int ramBytesPerPage,
            int romPageNum, int romBytesPerPage, int sfrNumber)
        {
            _bodyName = bodyName;
            _ramPageNum = ramPageNum;
            _ramBytesPerPage = ramBytesPerPage;
            _romBytesPerPage = romBytesPerPage;
            _romPageNum = romPageNum;
            _sfrNumber = sfrNumber;
        }

        public string BodyName
        {
            get { return _bodyName; }
        }

        public int RamPageNumber
        {
            get { return _ramPageNum; }
        }

        public int RamBytesPerPage
        {
            get { return _ramBytesPerPage; }
        }

        public int RomPageNumber
        {
            get { return _romPageNum; }
        }

        public int RomBytesPerPage
        {
            get { return _romBytesPerPage; }
        }

        public int SfrNumber
        {
            get { return _sfrNumber; }
        }
    }
}
