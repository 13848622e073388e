namespace Quaneno.MIDIConverter.NY6
{
    /// <summary>
    /// Event data.
    /// </summary>
    public abstract class NY6MidiEventConvertDataBase
    {
        /// <summary>
        /// Initializes a new instance of the NY6MidiEventConvertDataBase.
        /// </summary>
        /// <param name="eventConvertType">Event convert type.</param>
        protected NY6MidiEventConvertDataBase(NY6MidiEventConvertType eventConvertType)
        {
            // The type chosen here decides which print method a visitor calls and the event code
            // written to the low four bits.
            MidiEventConvertType = eventConvertType;
        }

        /// <summary>
        /// NY6 event type.
        /// </summary>
        public NY6MidiEventConvertType MidiEventConvertType { get; set; }
        /// <summary>
        /// Accept visitor.
        /// </summary>
        /// <param name="visitor">visitor to print object.</param>
        public abstract void Accept(INY6MidiEventConvertData visitor);

        /// <summary>
        /// Convert to string data.
        /// </summary>
        /// <returns>Strings.</returns>
        public override string ToString()
        {
            return string.Format(
                        @"[Type] {0}",
                        MidiEventConvertType);
        }
    }
}
