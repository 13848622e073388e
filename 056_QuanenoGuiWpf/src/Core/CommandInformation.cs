/*
 * Pairs a window with one value of type T; both are set once at construction and are read-only
 * afterwards.
 */
using System.Windows;

namespace Quaneno.Gui.Wpf.Core;

internal class CommandInformation<T>
{
    internal CommandInformation(Window window, T obj)
    {
        Window = window;
        Object = obj;
    }

    internal Window Window { get; }
    internal T Object { get; }
}
