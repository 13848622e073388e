/*
 * Holds a custom shape's prop groups and rotation angle alongside its descriptive text fields, and
 * starts each string as empty and the list as new, so none begins null.
 */
using System.Collections.Generic;

namespace Quaneno.Action
{
    /// <summary>
    /// A shape drawn from its own props rather than laid out by light counts. The descriptive
    /// fields are free text and read back as written.
    /// </summary>
    public class CustomSimulationString : SimulationString
    {
        /// <summary>
        /// Starts as an empty list, so callers can add groups without creating one first.
        /// </summary>
        public List<PropGroup> PropGroups { get; set; } = new List<PropGroup>();
        public string Type { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public string CreationDate { get; set; } = string.Empty;
        public string ModifiedDate { get; set; } = string.Empty;
        public string Material { get; set; } = string.Empty;
        /// <summary>
        /// Height, Width, Depth and NodeCount are strings like the other fields, so nothing here
        /// checks that they hold numbers.
        /// </summary>
        public string Height { get; set; } = string.Empty;
        public string Width { get; set; } = string.Empty;
        public string Depth { get; set; } = string.Empty;
        public string NodeCount { get; set; } = string.Empty;
        public string BulbType { get; set; } = string.Empty;
        public string VendorName { get; set; } = string.Empty;
        public string VendorContact { get; set; } = string.Empty;
        public string VendorWebsite { get; set; } = string.Empty;
        public string VendorEmail { get; set; } = string.Empty;
        public string VendorPhone { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public string FaceComponent { get; set; } = string.Empty;
        /// <summary>
        /// Starts at 0, and no unit or range is enforced here.
        /// </summary>
        public double RotationAngle { get; set; } = 0;
    }
}
