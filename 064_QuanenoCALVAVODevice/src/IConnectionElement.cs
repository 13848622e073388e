/*
 * Abstracts a byte link: open, close, write and read, with a timeout, a pending byte count and a
 * reconnect hook.
 */
using System;

namespace Quaneno.CALVAVO.Device
{
    public interface IConnectionElement : IDisposable
    {
        int DataTimeOutMillisecond { get; }
        int WriteTimeout { get; set; }
        bool IsOpen { get; }
        int BytesToRead { get; }
        void Open();
        void Close(int timeout);
        void Write(byte[] buffer, int offset, int count);
        int Read(byte[] buffer, int offset, int count);
        void Reconnect();
    }
}
