/*
 * Each option starts with its register's default value. GetValue passes a byte array and the
 * current value to that register's GetValue. absListOption lets options of any T be called the
 * same way.
 */
namespace Quaneno.Bin.Core
{
    public class ListOption<T> : absListOption
    {
        internal ListOption(Register<T> register)
        {
            Register = register;
            Value = register.DefaultValue;
        }
        public T Value { internal get; set; }
	    
	    internal BaseRegister Register { get; }

        internal ListOption(MultiRegister<T> register)
        {
            Register = register;
            Value= register.DefaultValue;
        }
        internal override void GetValue(byte[] data)
        {
            Register.GetValue(data, Value);
        }
    }

    public abstract class absListOption
    {
        internal abstract void GetValue(byte[] data);
    }
}
