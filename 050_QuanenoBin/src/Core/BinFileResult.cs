/*
 * Holds the result of reading a bin file, which is either the file or an error code. Message is
 * looked up from the code on each access.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
  public class BinFileResult
  {
    public BinFileErrorCode BinFileErrorCode { get; }
    public IBinFile BinFile { get; }
    public string Message => MessageFactory.GetMaessage(new BinFileErrorCodeMessage(BinFileErrorCode));
    public bool IsReadOk => BinFileErrorCode == BinFileErrorCode.NO_ERROR;

    internal BinFileResult(IBinFile binFile)
    {
      BinFile = binFile;
    }
    internal BinFileResult(BinFileErrorCode binFileErrorCode) : this(null)
    {
      BinFileErrorCode = binFileErrorCode;
    }
  }
}
