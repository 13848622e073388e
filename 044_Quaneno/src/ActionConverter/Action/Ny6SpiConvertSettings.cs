/*
 * Another ConvertSettings subclass with no members of its own.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
    public class Ny6SpiConvertSettings : ConvertSettings
    {

    }
}
