/*
 * A token carrying a value of type T that is fixed at construction; only code in this assembly can
 * create one.
 */
namespace Quaneno.QCode.Syntax
{
    public class TypedToken<T> : Token, IEditableToken
    {
        private T value;

        internal TypedToken(string text, T value, Location location) : base(text, location) {
            this.value = value;
        }
        public void SetValue(string newValue) {
        }
        public T Value {
            get { return value; }
        }
    }
}
