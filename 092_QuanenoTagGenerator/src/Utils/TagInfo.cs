namespace Quaneno.TagGenerator.Utils
{
    class TagInfo
    {
        public string Path
        {
            get { return _path; }
            set
            {
                // FileName is rebuilt only when the path changes.
                if (_path != value)
                {
                    _path = value;
                    // Keeps the last two dot-separated parts, so
                    // "Quaneno.TagGenerator.Resources.Default.SLIX.bin" gives "SLIX.bin". A path
                    // without a dot throws here.
                    var fmt = Path.Split('.');
                    FileName = fmt[fmt.Length - 2] + '.' + fmt[fmt.Length - 1];
                }
            }
        }

        public string FileName { get; private set; } = string.Empty;

        private string _path = string.Empty;

        public override string ToString()
        {
            return FileName + " : " + Path;
        }
    }
}
