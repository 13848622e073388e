/*
 * A token for a reserved word with its ReservedWordId. Name starts as the source text but can be
 * reassigned, and IsReserved is always true.
 */
namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Represents a list of reserved keywords.
    /// </summary>
    public class ReservedWordToken : Token, IReservedKeywordToken
    {
        public ReservedWordId Id { get; private set; }
        
        /// <summary>
        /// Id is stored as given; the text is not checked against it.
        /// </summary>
        public ReservedWordToken(string text, ReservedWordId id, Location location)
            : base(text, location) 
        {
            this.Name = text;
            this.Id = id;
        }

        public override bool IsReserved {
            get {
                return true;
            }
        }

        #region IKeywordToken Members

        public string Name { get; set; }

        #endregion
    }
}
