using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// One target path of a switch step; a null name (x) means no path for that case.
    /// </summary>
    internal class StepSwitchPath
    {
        public string Name { get; set; }

        public ITextLocation Location { get; set; }

        public bool IsNoPath
        {
            get { return string.IsNullOrEmpty(this.Name); }
        }
    }
}
