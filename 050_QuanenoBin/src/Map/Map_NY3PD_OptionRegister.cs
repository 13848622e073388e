namespace Quaneno.Bin.Map
{
    /// <summary>
    /// NY3PD options. The part is read with the NY3DB layout, as its option descriptions
    /// (Map_NY3PD_OptionDescription) extend the NY3DB ones.
    /// </summary>
    internal class Map_NY3PD_OptionRegister : Map_NY3DB_OptionRegister
    {
        internal Map_NY3PD_OptionRegister()
        {
        }
    }

    /// <summary>
    /// NY3PE options, on the NY3PD layout, as Map_NY3PE_OptionDescription extends NY3PD.
    /// </summary>
    internal class Map_NY3PE_OptionRegister : Map_NY3PD_OptionRegister
    {
        internal Map_NY3PE_OptionRegister()
        {
        }
    }

    /// <summary>
    /// NY3PD pins, on the NY3DB pin layout.
    /// </summary>
    internal class Map_NY3PD_PinsOptionRegister : Map_NY3DB_PinsOptionRegister
    {
        internal Map_NY3PD_PinsOptionRegister()
        {
        }
    }

    /// <summary>
    /// NY3PE pins, on the NY3PD pin layout.
    /// </summary>
    internal class Map_NY3PE_PinsOptionRegister : Map_NY3PD_PinsOptionRegister
    {
        internal Map_NY3PE_PinsOptionRegister()
        {
        }
    }
}
