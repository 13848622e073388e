/*
 * Token whose full text, unchanged, is the file name; IsReserved is overridden to return false, so
 * a file name never counts as reserved.
 */
using System;

namespace Quaneno.QCode.Syntax
{
    public class FileNameToken : Token
    {
        readonly String _filename = String.Empty;
        public FileNameToken(String text, Location location)
            : base(text, location)
        {
            _filename = text;
        }

        public String FileName
        {
            get { return _filename; }
        }

        public override bool IsReserved
        {
            get
            {
                return false;
            }
        }
    }
}
