using System;

namespace Quaneno.Quick_IO.Gui
{
    public class ViewModel : IDisposable
    {
        public void Dispose() { }
    }
}
