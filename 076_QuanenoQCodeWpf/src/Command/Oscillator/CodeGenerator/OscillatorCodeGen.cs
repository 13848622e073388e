/*
 * Collects oscillator, clock, low-voltage reset, sleep and SPI flash voltage settings as strings
 * and turns them into an ordered array of named assignments for generated code. Generate pairs
 * each setting with a fixed key. The nullable LVR_Halt flag reaches the output through the private
 * LVRHalt property.
 */
namespace Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator
{
    class OscillatorCodeGen
    {
        public string HighClockSource { get; set; }
        public string HighClockFrequency { get; set; }
        public string LowClockSource { get; set; }
        public string LVR { get;  set; }
        public string Oscillator { get;  set; }
        public string TimeBase { get;  set; }
        public string Clock { get;  set; }
        public string Sleep { get; set; }
        public string SPIFlashVoltage { get;  set; }
        public bool? LVR_Halt { get; set; }
        /// <summary>
        /// Three-way mapping: true gives "Enable" and false gives "Disable". An unset null gives
        /// null, so the "LVR_When_Halt" entry carries null instead of a default.
        /// </summary>
        private string LVRHalt
        {
            get
            {
                if (LVR_Halt == true)
                {
                    return "Enable";
                }
                else if (LVR_Halt == false)
                {
                    return "Disable";
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Entries keep array order, and each carries the property's current value, null included.
        /// </summary>
        public VariableAssignStatementContent[] Generate()
        {
            return new VariableAssignStatementContent[]{
                new VariableAssignStatementContent("Oscillator",Oscillator),
                new VariableAssignStatementContent("Clock",Clock),
                new VariableAssignStatementContent("TimeBase",TimeBase),
                new VariableAssignStatementContent("High_Clock_Source",HighClockSource),
                new VariableAssignStatementContent("High_Clock_Frequency",HighClockFrequency),
                new VariableAssignStatementContent("LVR",LVR),
                new VariableAssignStatementContent("Low_Clock_Source",LowClockSource),
                new VariableAssignStatementContent("TimeBase",TimeBase),
                new VariableAssignStatementContent("Sleep",Sleep),
                new VariableAssignStatementContent("SPI_Flash_Voltage",SPIFlashVoltage),
                new VariableAssignStatementContent("LVR_When_Halt",LVRHalt)
            };

        }
    }
}
