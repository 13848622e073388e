// Stand-in for the IDE host (not in this project): the descriptor of a pad, which creates the pad's
// content the first time it is asked for.
using System;
using Miviria.ValneBex.Gui;

namespace Miviria.ValneBex
{
    public class PadDescriptor
    {
        private IPadContent padContent;

        public PadDescriptor(Type padClass, string title)
        {
            Class = padClass;
            Title = title;
        }

        public Type Class { get; private set; }

        public string Title { get; private set; }

        public IPadContent PadContent
        {
            get
            {
                CreatePad();
                return padContent;
            }
        }

        public void CreatePad()
        {
            if (padContent == null)
            {
                padContent = (IPadContent)Activator.CreateInstance(Class, true);
            }
        }
    }
}
