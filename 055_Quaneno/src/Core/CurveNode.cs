using System.Collections.ObjectModel;

namespace Quaneno.Core
{
    /// <summary>
    /// One point of an editable curve such as an envelope or a patch: Abscissa is the column and
    /// Ordinate the level. Each node knows the collection that holds it.
    /// </summary>
    public class CurveNode : INode
    {
        public CurveNode(int abscissa, int ordinate, ObservableCollection<CurveNode> owner)
        {
            Abscissa = abscissa;
            Ordinate = ordinate;
            Owner = owner;
        }

        /// <summary>
        /// The collection the node was made for.
        /// </summary>
        protected ObservableCollection<CurveNode> Owner { get; }

        public int Abscissa { get; set; }

        public int Ordinate { get; set; }
    }
}
