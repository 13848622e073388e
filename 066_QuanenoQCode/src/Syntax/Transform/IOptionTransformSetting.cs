using System.Collections.Generic;


namespace Quaneno.QCode.Syntax.Transform {
    /// <summary>
    /// The section is passed with each key, so the same option name can be handled differently in
    /// different sections. AddItems lists options to insert and does not depend on any key.
    /// </summary>
    interface IOptionTransformSetting {
        /// <summary>
        /// check remove option or not.
        /// </summary>
        /// <param name="key">option name.</param>
        /// <param name="section">which section belong.</param>
        /// <returns>true:remove,false:no remove.</returns>
        bool CheckRemove(string key, SectionId section);

        /// <summary>
        /// check change option or not.
        /// </summary>
        /// <param name="key">option name.</param>
        /// <param name="replaceValue">new value.</param>
        /// <param name="section">which section belong.</param>
        /// <returns>true:replace value,false:no replace.</returns>
        bool CheckChange(string key, out string replaceValue, SectionId section);

        /// <summary>
        /// check item need insert or not.
        /// </summary>
        IEnumerable<OptionItem> AddItems { get; }
    }
}
