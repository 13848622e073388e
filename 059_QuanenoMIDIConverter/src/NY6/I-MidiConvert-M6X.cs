namespace Quaneno.MIDIConverter.NY6
{
}
