namespace Quaneno.MIDIConverter
{
}
