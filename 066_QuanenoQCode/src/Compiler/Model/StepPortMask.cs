using System;
namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using System;

    /// <summary>
    /// Specify the step port mask specification.
    /// </summary>
    internal class StepPortMask
    {
        /// <summary>
        /// The default value
        /// </summary>
        public static StepPortMask DEFAULT = new StepPortMask(PortMaskValueType.NOT_SET, new QCode.Syntax.Location(-1,-1,-1,-1));
        /// <summary>
        /// Initializes a new instance of <see cref="StepPortMask"/>
        /// </summary>
        /// <param name="type">The port mask value type</param>
        /// <param name="location">The location</param>
        public StepPortMask(PortMaskValueType type, ITextLocation location)
        {
            // Type and location have private setters, so a mask cannot change after it is created.
            this.Type = type;
            this.Location = location;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StepPortMask"/>
        /// </summary>
        /// <param name="type">The port mask value type</param>
        public StepPortMask(PortMaskValueType type) :
            this(type, QCode.Syntax.Location.NO_LOCATION)
        {
        }

        
        /// <summary>
        /// Gets the type.
        /// </summary>
        public PortMaskValueType Type { get; private set; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        public ITextLocation Location { get; private set; }
        
    }
}
