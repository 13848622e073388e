/*
 * Holds an option's Enabled flag and Text, both readable and writable.
 */
namespace Quaneno.BelnoRen.Core
{
    public interface IOptionBase
    {
        #region Properties

        bool Enabled { get; set; }

        string Text { get; set; }

        #endregion Properties
    }
}
