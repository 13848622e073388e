/*
 * Holds an Idb document's percussions, starting empty, and on Accept visits itself and then each
 * percussion in list order.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2.IdbVisitor;
namespace Quaneno.Audio.Idb2.MetaData
{
    public class PercussionCollection : IIdbElement
    {
        public PercussionCollection()
        {
            Percussions = new List<Percussion>();
        }
        public List<Percussion> Percussions { get; set; }
        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);

            foreach (Percussion perc in this.Percussions)
            {
                perc.Accept(visitor);
            }
        }
        #endregion
    }
}
