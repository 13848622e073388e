/*
 * A named watch entry. The debug service fills Expression, and OnInfoChange fires only when Info
 * is set to a value that differs by !=, so setting the same value again sends no notification.
 */
using System;
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.Service
{
    public class WatchItem
    {
        public WatchItem(string name)
        {
            Name = name;
        }
        public string Name { get; }
        public string Expression { get; set; }
        private WatchInfo _Info;
        public WatchInfo Info
        {
            get { return _Info; }
            set
            {
                if (_Info != value)
                {
                    _Info = value;
                    OnInfoChange?.Invoke(_Info);
                }
            }
        }
        public event Action<WatchInfo> OnInfoChange;
    }
}
