/*
 * Builds new file names for batch renaming by passing each name through four steps in a fixed
 * order: change the base name, add a sequence number, change letter case, then apply a
 * regular-expression substitution. The rules and texts come from Settings.Default through static
 * properties, whose setters store a changed value and raise PropertyChanged with the property's
 * name. The name and number steps edit the base name without its extension. The name, number and
 * substitution steps keep the directory only for rooted paths, rejoining it through JoinDirectory.
 * The array overload rewrites the caller's array in place and numbers by array index.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using Quaneno.QSound.Properties;

namespace Quaneno.QSound.Service
{
    /// <summary>
    /// Stored as an int in Settings and cast back by NameRule, so these numeric values are what
    /// saved settings refer to.
    /// </summary>
    public enum NameCase
    {
        None = 0,
        Remove,
        Replace,
        InsertAfter,
        InsertBefore
    }
    
    /// <summary>
    /// Chooses where AutoNumber puts the number; None leaves the name unchanged.
    /// </summary>
    public enum NumberCase
    {
        None = 0,
        After,
        Before
    }
    
    /// <summary>
    /// Chooses the case change made by ChangeLetterCase; None leaves the string unchanged.
    /// </summary>
    public enum LetterCase
    {
        None = 0,
        First,
        Lower,
        Upper
    }
	
    class RenameService
    {
        /// <summary>
        /// Raised with the property name after a setter changes a stored value.
        /// </summary>
        public static event Action<string> PropertyChanged;

        private static void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(name);
            }
        }

        /// <summary>
        /// Adds a separator only when directory lacks one, so "C:\music" and "a.wav" give
        /// "C:\music\a.wav" on Windows; an empty directory returns name alone.
        /// </summary>
        private static string JoinDirectory(string directory, string name)
        {
            if (string.IsNullOrEmpty(directory))
                return name;
            if (directory.EndsWith(Path.DirectorySeparatorChar.ToString()) || directory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                return directory + name;
            return directory + Path.DirectorySeparatorChar + name;
        }

        public static string[] ReName(string[] Collection)
        {
            // A null array comes back as null; otherwise the same array is returned with its
            // elements replaced.
            if (Collection != null)
            {
                for (int i = 0; i < Collection.Length;++i )
                {
                    string tempName = Collection[i];
                    // Order matters: numbering sees the changed name, and case and substitution
                    // then also act on the number and extension.
                    tempName = ChangeFileName(tempName, NameRule, NameString);
                    // i is the array position, so the first element gets NumberStart.
                    tempName = AutoNumber(tempName, i, NumberRule, NumberStart, NumberIncrease, ZeroFill);
                    tempName = ChangeLetterCase(tempName, LetterRule);
                    tempName = Substitution(tempName, CaseMatch, BeReplaceString, ReplaceString);
                    Collection[i] = tempName;
                }
            }
            return Collection;
        }

        public static string ReName(string Filename, int Index)
        {
            string newFilename = Filename;
            newFilename = ChangeFileName(newFilename, NameRule, NameString);
            newFilename = AutoNumber(newFilename, Index, NumberRule, NumberStart, NumberIncrease, ZeroFill);
            newFilename = ChangeLetterCase(newFilename, LetterRule);
            newFilename = Substitution(newFilename, CaseMatch, BeReplaceString, ReplaceString);
            // A blank result, such as Remove with no numbering on a name without an extension,
            // falls back to the input name; the array overload has no such check.
            if (newFilename.Trim() == string.Empty)
                return Filename;
            return newFilename;
        }

        public static string ChangeFileName(string FilePath, NameCase rule, string text)
        {
            string extension = Path.GetExtension(FilePath);
            string filename = Path.GetFileNameWithoutExtension(FilePath);

            switch (rule)
            {
                case NameCase.Remove:
                    // Leaves just the extension, so "song.wav" becomes ".wav".
                    filename = string.Empty;
                    break;
                case NameCase.Replace:
                    filename = text;
                    break;
                case NameCase.InsertAfter:
                    filename = string.Format("{0}{1}", filename, text);
                    break;
                case NameCase.InsertBefore:
                    // InsertBefore with "01_" turns "song.wav" into "01_song.wav".
                    filename = string.Format("{0}{1}", text, filename);
                    break;
            }
            // Rooted paths keep their directory; for a relative path such as "dir/a.wav" only the
            // file name is returned.
            if (Path.IsPathRooted(FilePath))
                return JoinDirectory(Path.GetDirectoryName(FilePath), string.Format("{0}{1}", filename, extension));
            return string.Format("{0}{1}", filename, extension);
        }

        public static string AutoNumber(string filePath, int index, NumberCase rule, int start, int increase, int zeroFill)
        {
            // number = start + index * increase, padded to zeroFill + 1 digits: start 1, index 2,
            // increase 5 and zeroFill 2 give 11 and "011".
            int number = start + index * increase;
            string numString = number.ToString().PadLeft(zeroFill + 1, '0');
            string extension = Path.GetExtension(filePath);
            string filename = Path.GetFileNameWithoutExtension(filePath);
            switch (rule)
            {
                case NumberCase.After:
                    // For a name like ".wav" left by Remove, the extension text is treated as the
                    // name and the number goes after it, giving ".wav011".
                    if (filename == string.Empty)
                    {
                        filename = extension;
                        extension = string.Empty;
                    }
                    filename = string.Format("{0}{1}", filename, numString);
                    break;
                case NumberCase.Before:
                    // Before has no empty-name case: ".wav" becomes "011.wav".
                    filename = string.Format("{0}{1}", numString, filename);
                    break;
            }
            if (Path.IsPathRooted(filePath))
                return JoinDirectory(System.IO.Path.GetDirectoryName(filePath), string.Format("{0}{1}", filename, extension));
            return string.Format("{0}{1}", filename, extension);
        }

        public static string ChangeLetterCase(string FilePatrh, LetterCase rule)
        {
            // Case rules act on the whole string, including any directory and the extension; an
            // undefined stored value falls to the default and changes nothing.
            switch (rule)
            {
                case LetterCase.First:
                    // A fixed culture without user overrides keeps title casing independent of the
                    // user's regional settings; ToTitleCase leaves words already in all capitals
                    // unchanged.
                    CultureInfo ci = new CultureInfo("en-US", false);
                    return ci.TextInfo.ToTitleCase(FilePatrh);
                case LetterCase.Lower:
                    // ToLower and ToUpper use the current culture.
                    return FilePatrh.ToLower();
                case LetterCase.Upper:
                    return FilePatrh.ToUpper();
                default:
                    return FilePatrh;
            }
        }

        public static string Substitution(string FilePath, bool caseMatch, string replace, string with)
        {
            // An empty pattern turns the step off.
            if (replace == string.Empty)
                return FilePath;
            string filename = Path.GetFileName(FilePath);
            // replace is a regular expression, so characters such as "." or "(" keep their regex
            // meaning and with may use group references such as $1; matching runs over the file
            // name including its extension.
            if (caseMatch)
                filename = Regex.Replace(filename, replace, with);
            else
                filename = Regex.Replace(filename, replace, with, RegexOptions.IgnoreCase);
            // As in the other steps, the directory is kept only for rooted paths.
            if (Path.IsPathRooted(FilePath))
                return JoinDirectory(Path.GetDirectoryName(FilePath), filename);
            return filename;
        }

        #region Properties
        /// <summary>
        /// Each property reads and writes Settings.Default directly; setters skip equal values, so
        /// PropertyChanged fires only on real changes.
        /// </summary>
        public static string NameString
        {
            get { return Settings.Default.NameString; }
            set
            {
                if (Settings.Default.NameString != value)
                {
                    Settings.Default.NameString = value;
                    RaisePropertyChanged("NameString");
                }
            }
        }
        public static int NumberStart
        {
            get { return Settings.Default.NumberStart; }
            set
            {
                if (Settings.Default.NumberStart != value)
                {
                    Settings.Default.NumberStart = value;
                    RaisePropertyChanged("NumberStart");
                }
            }
        }
        public static int NumberIncrease
        {
            get { return Settings.Default.NumberIncrease; }
            set
            {
                if (Settings.Default.NumberIncrease != value)
                {
                    Settings.Default.NumberIncrease = value;
                    RaisePropertyChanged("NumberIncrease");
                }
            }
        }
        public static int ZeroFill
        {
            get { return Settings.Default.ZeroFill; }
            set
            {
                if (Settings.Default.ZeroFill != value)
                {
                    Settings.Default.ZeroFill = value;
                    RaisePropertyChanged("ZeroFill");
                }
            }
        }
        public static LetterCase LetterRule
        {
            // The setting is an int; a number outside LetterCase casts to an undefined value,
            // which ChangeLetterCase treats like None.
            get { return (LetterCase)Settings.Default.LetterCase; }
            set
            {
                int tempValue = (int)value;
                if (Settings.Default.LetterCase != tempValue)
                {
                    Settings.Default.LetterCase = tempValue;
                    // The event carries the property name, not the Settings key.
                    RaisePropertyChanged("LetterRule");
                }
            }
        }
        public static NameCase NameRule
        {
            // A number outside NameCase matches no case in ChangeFileName, which then keeps the
            // base name.
            get { return (NameCase)Settings.Default.NameCase; }
            set
            {
                int tempValue = (int)value;
                if (Settings.Default.NameCase != tempValue)
                {
                    Settings.Default.NameCase = tempValue;
                    RaisePropertyChanged("NameRule");
                }
            }
        }
        public static NumberCase NumberRule
        {
            // A number outside NumberCase matches no case in AutoNumber, so no number is added.
            get { return (NumberCase)Settings.Default.NumberCase; }
            set
            {
                int tempValue = (int)value;
                if (Settings.Default.NumberCase != tempValue)
                {
                    Settings.Default.NumberCase = tempValue;
                    RaisePropertyChanged("NumberRule");
                }
            }
        }
        public static string ReplaceString
        {
            get { return Settings.Default.ReplaceString; }
            set
            {
                if (Settings.Default.ReplaceString != value)
                {
                    Settings.Default.ReplaceString = value;
                    RaisePropertyChanged("ReplaceString");
                }
            }
        }
        public static string BeReplaceString
        {
            // Reads the BeforeReplaceString setting; this is the pattern passed to Substitution,
            // while ReplaceString is the replacement text.
            get { return Settings.Default.BeforeReplaceString; }
            set
            {
                if (Settings.Default.BeforeReplaceString != value)
                {
                    Settings.Default.BeforeReplaceString = value;
                    RaisePropertyChanged("BeReplaceString");
                }
            }
        }
        public static bool CaseMatch
        {
            get { return Settings.Default.CaseMatch; }
            // When true, Substitution runs without IgnoreCase.
            set
            {
                if (Settings.Default.CaseMatch != value)
                {
                    Settings.Default.CaseMatch = value;
                    RaisePropertyChanged("CaseMatch");
                }
            }
        }
        #endregion
    }
}
