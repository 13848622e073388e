/*
 * Two serializable node kinds that only add constructors. These set Node's protected time and
 * level fields, and for GeneralNode also the type.
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class BezierNode : Node
    {
        public BezierNode()
        {
        }
        /// <summary>
        /// Type is not set here, so a BezierNode keeps Node's default of NodeType.General.
        /// </summary>
        public BezierNode(double time, double level)
        {
            this.time = time;
            this.level = level;
        }
    }



    [Serializable]
    public class GeneralNode : Node
    {
        public GeneralNode()
        {
        }
        public GeneralNode(double time, double level)
        {
            this.time = time;
            this.level = level;
        }
        public GeneralNode(double time, double level, NodeType type)
        {
            this.time = time;
            this.level = level;
            this.type = type;
        }
    }
}
