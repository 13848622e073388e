/*
 * Open reads a file given by name and Write saves one; both return bool.
 */
#region


#endregion

namespace Quaneno.Audio.WSK
{
    public interface ISoundFile
    {
        #region Methods

        bool Open(string fileName);

        bool Write(string outFileName);

        #endregion
    }
}
