/*
 * Wraps a command's text output. Success starts true and callers set it false with an object
 * initializer. ToString returns the text, which is null after the parameterless constructor.
 */
namespace Quaneno.ReadElf
{
    class Result : IResult
    {
        readonly string _str;
        public Result(string str)
        {
            _str = str;
            this.Success = true;
        }

        public Result()
        {
            Success = true;
        }

        public override string ToString()
        {
            return _str;
        }
        
        #region IResult Members

        public bool Success
        { get; set;}

        #endregion
    }
}
