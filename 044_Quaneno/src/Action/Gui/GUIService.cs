/*
 * Builds, reshapes and draws time–level node lists whose levels are kept in the 0 to 100 range,
 * and works out ruler tick steps, zoom limits and snapping for the editor that shows them. The
 * generators return plain General nodes, and the transforms copy their input except where noted.
 * AnalyzeDataNodes splits a list into straight and spline sections, and most later steps walk
 * those sections. GenerateNodesByTimeBase resamples a list onto the TimeBase grid, which the shift
 * and range-copy code relies on to find exact boundary levels inside spline runs. Static state is
 * shared between calls: TimeBase, the draw cursor countNodeIndex, the repeat-step counters, the
 * ruler properties and the scratch fields of the preview painters. Because of that state, each
 * repeat-step method needs its ruler properties assigned first, and GetDrawNodes has to seed the
 * cursor before it is used.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Quaneno.Action.Gui.RulerProperties;

namespace Quaneno.Action.Gui
{
	/// <summary>
	/// Stateless helpers apart from the static fields below, so results of some methods depend on
	/// what earlier calls left in those fields.
	/// </summary>
	static public class GUIService
	{
        /// <summary>
        /// Holds the positions, inside a data list, of the lowest and highest level found in one
        /// time window; -1 means no position was recorded.
        /// </summary>
        public class LimitiedIndex
		{
			public int MinimumIndex { get; set; } = -1;
			public int MaximumIndex { get; set; } = -1;

			public LimitiedIndex()
			{
			}

			public LimitiedIndex(int MinimumValueIndex, int MaximumValueIndex)
			{
				this.MinimumIndex = MinimumValueIndex;
				this.MaximumIndex = MaximumValueIndex;
			}
		}

        /// <summary>
        /// Grid step in time, used to snap resampled, flashing and regenerated node times and as a
        /// floor in the ruler step search; changing it changes every later resampling.
        /// </summary>
        public static double TimeBase { get; set; } = 1;

		/// <summary>
		/// Cursor into the list being decimated: GetDrawNodes seeds it and GetLimitiedIndex moves
		/// it to the last node inside each window, so windows must be asked for in increasing time
		/// order.
		/// </summary>
		private static int countNodeIndex = 0;
		/// <summary>
		/// Last value produced by GetInteger, kept in a field instead of a local.
		/// </summary>
		private static int rev = 0;
        /// <summary>
        /// Both ruler property holders start null and must be assigned before GetRepeatOffset,
        /// GetRepeatLevel, their reset methods or TimeBaseIsVisible run, since those read them
        /// without a check.
        /// </summary>
        public static HorizontalRulerProperties HRulerProperties { get; set; } = null;
        public static VerticalRulerProperties VRulerProperties { get; set; } = null;

		/// <summary>
		/// Scratch list of spline runs found while painting a node-list preview; cleared at the
		/// start of each paint together with the two indices below.
		/// </summary>
		private static readonly List<ActionComponent.IndexPair> indexPairs = new();
		private static int startIndex = -1;
		private static int endIndex = -1;
		/// <summary>
		/// Corner radius in pixels for the rounded background of the sectioned preview; its doubled
		/// value also sets the horizontal inset of the plot.
		/// </summary>
		private static readonly float arcRadius = 10f;
        /// <summary>
        /// Height in pixels of the strip above each row in the sectioned preview, which is counted
        /// twice when row heights are worked out.
        /// </summary>
        private static readonly float nameHeight = 14f;

		/// <summary>
		/// Pixels per time unit and per level unit for the node-list preview, recomputed on every
		/// paint.
		/// </summary>
		private static double pixelsPerHScaleValue = 0d;
		private static double pixelsPerVScaleValue = 0d;
		/// <summary>
		/// Vertical margin of the node-list preview, set from the bitmap height and MarginRatio on
		/// every paint.
		/// </summary>
		private static float previewActionBitmapMargin = 0f;

		/// <summary>
		/// Loop counters shared by the two preview painters instead of locals.
		/// </summary>
		private static int i = 0;
		private static int j = 0;

		/// <summary>
		/// Marks that a spline run has been opened and is waiting for its end while the node-list
		/// preview scans its pairs.
		/// </summary>
		private static bool recording = false;
		private static PointF drawStartPosition = new PointF(0f, 0f);
		/// <summary>
		/// Repeat-step growth: the offset step stays put for 4 calls, then becomes 3 to the power
		/// (calls / 4) times TimeBase, so calls 4 to 7 give 3 x TimeBase and calls 8 to 11 give 9 x
		/// TimeBase, until one step would exceed 160 pixels.
		/// </summary>
		private static readonly int repeatTimesCountBase = 4;
		private static int repeatTimes = 0;
		private static readonly int repeatOffsetCountBase = 3;
		private static readonly int repeatOffsetMaxPixel = 160;
		private static double repeatOffset = 0;
		/// <summary>
		/// Same growth rule as the offset step, applied to level changes on the vertical ruler.
		/// </summary>
		private static readonly int repeatLevelTimesCountBase = 4;
		private static int repeatLevelTimes = 0;
		private static readonly int repeatLevelCountBase = 3;
		private static readonly int repeatLevelMaxPixel = 160;
		private static double repeatLevel = 0;



		/// <summary>
		/// Rounds half up by adding 0.5 and truncating, then caps at 100; for example 99.6 gives
		/// 100 and 3.4 gives 3. There is no lower clamp, and truncation toward zero turns -0.7 into
		/// 0.
		/// </summary>
		internal static int GetInteger(double Value)
		{
            rev = (int)(Value + 0.5);
			if(rev > 100)
				rev = 100;
			return rev;
		}

		/// <summary>
		/// Snaps Value to the nearer multiple of timeBase, and a tie goes up: with timeBase 5, a
		/// value of 6 gives 5 and a value of 7.5 gives 10.
		/// </summary>
		public static double AlignToTimeBase(double Value, double timeBase)
		{
            int unit = (int)(Value / timeBase);
			double FloorValue = unit * timeBase;
			double CeilingValue = (unit + 1) * timeBase;
			if ((Value - FloorValue) < (CeilingValue - Value))
				return FloorValue;
			else return CeilingValue;
		}

        /// <summary>
        /// Rescales every node time by NewLength divided by the last node's time, snaps it to
        /// TimeBase and clamps it into the original first-to-last time span, keeping level and
        /// type. For nodes at 0, 40 and 100 with NewLength 50 and TimeBase 1, the times become 0,
        /// 20 and 50.
        /// </summary>
        internal static List<INode> GetResampleNodes(List<INode> OriginalNodes, double NewLength)
        {
            List<INode> NewNodes = new List<INode>();
            double OldLength = 0;
            double OldStart = 0;
			double OldEnd = 0;
            // On an empty list the lengths stay 0 and the loop does not run, so an empty list
            // comes back.
            if (OriginalNodes.Count > 0)
            {
                OldLength = OriginalNodes[OriginalNodes.Count - 1].Time;
                OldStart = OriginalNodes[0].Time;
				OldEnd = OriginalNodes[OriginalNodes.Count - 1].Time;
            }
            // The ratio uses only the last time, so a list that starts at 0 has its end mapped
            // exactly onto NewLength.
            double Ratio = NewLength / OldLength;
			foreach (INode Node in OriginalNodes)
			{
                double NewTime = Node.Time * Ratio;
				NewTime = AlignToTimeBase(NewTime, TimeBase);
				// The clamp keeps snapped times inside the original span, so rounding up to the
				// grid cannot push a node past the old first or last time.
				if (NewTime < OldStart) 
					NewTime = OldStart;
				else if (NewTime > OldEnd)
					NewTime = OldEnd;
                NewNodes.Add(new GeneralNode(NewTime, Node.Level, Node.Type));
            }
            return NewNodes;
        }

		/// <summary>
		/// Returns a flat two-node segment at the given level, or an empty list when the end is not
		/// after the start.
		/// </summary>
		public static List<INode> GetLevelNodes(double startTime, double endTime, double level)
		{
			//根据输入构造levelNodes
			List<INode> levelNodes = new();
			double Duration = endTime - startTime;
			if (Duration <= 0)
				return levelNodes;
			levelNodes.Add(new GeneralNode(startTime, level));
			levelNodes.Add(new GeneralNode(endTime, level));
			return levelNodes;
		}

		/// <summary>
		/// Returns a straight ramp from the initial level at startTime to the final level at
		/// endTime, or an empty list for a non-positive duration.
		/// </summary>
		public static List<INode> GetAscendNodes(double startTime, double endTime, double initailLevel, double finalLevel)
		{
			List<INode> AscendNodes = new();
			double Duration = endTime - startTime;
			if (Duration <= 0)
				return AscendNodes;
			AscendNodes.Add(new GeneralNode(startTime, initailLevel));
			AscendNodes.Add(new GeneralNode(endTime,finalLevel));
			return AscendNodes;
		}

		/// <summary>
		/// Builds a square wave between Level and 0 from startTime to endTime, drawing each edge as
		/// two nodes at the same time. With frequency 4 Hz, a 40 percent duty cycle and TimeBase 1,
		/// Period is 250 ms, TimeOn 100 and TimeOff 150.
		/// </summary>
		public static List<INode> GetFlashingNodes(double startTime, double endTime, float frequency, float dutyCycle, bool isInvert, int Level)
		{
			//根据输入构造FlashingNodes
			List<INode> FlashingNodes = new();
			double Duration = endTime - startTime;
			if (Duration <= 0)
				return FlashingNodes;
			int DefaultValue = Level;
			// Frequency is in hertz and Period in milliseconds, rounded to two decimals; for
			// example 3 Hz gives 333.33.
			double Period = Math.Round(1 / frequency * 1000, 2, MidpointRounding.AwayFromZero);
			double TimeOn = Period * (dutyCycle / 100);
			double TimeOff = Period - TimeOn;
			double time = startTime;

			// For positive values the remainder is below TimeBase, so the subtraction floors
			// TimeOn onto the grid: 100.6 becomes 100 when TimeBase is 1.
			double Aligned = TimeOn % TimeBase;
			if (Aligned != 0)
			{
				if (Aligned >= TimeBase)
					TimeOn += TimeBase - Aligned;
				else
					TimeOn -= Aligned;
			}

			// Period is rounded to the nearer grid multiple with halves going up: with TimeBase 1,
			// 250.4 becomes 250 and 250.6 becomes 251.
			Aligned = Period % TimeBase;
			if (Aligned != 0)
			{
				if (Aligned >= TimeBase / 2)
					Period += TimeBase - Aligned;
				else
					Period -= Aligned;
			}

			// TimeOff is recomputed from the snapped values, so on-time plus off-time always
			// equals the snapped Period.
			TimeOff = Period - TimeOn;

			// An off-time shorter than one grid step cannot be drawn, so it is dropped; the loop
			// then sees a zero phase and emits one flat segment from startTime to endTime.
			if (TimeOff < TimeBase)
				TimeOff = 0;

			// Each pass emits one cycle. With start 0, end 500, on 100 and off 150 the normal wave
			// is (0,L),(100,L),(100,0),(250,0),(250,L),(350,L),(350,0),(500,0). Whenever a step
			// reaches endTime, a closing node is placed at exactly endTime and the loop stops.
			while (time <= endTime)
			{
				// The inverted wave starts at 0 for the on-time and rises to Level for the
				// off-time, the mirror of the branch below.
				if (isInvert)
				{
					FlashingNodes.Add(new GeneralNode(time, 0));
					if (TimeOn == 0 || TimeOff == 0)
					{
						FlashingNodes.Add(new GeneralNode(endTime, 0));
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						FlashingNodes.Add(new GeneralNode(endTime, 0));
						break;
					}

					FlashingNodes.Add(new GeneralNode(time, 0));
					FlashingNodes.Add(new GeneralNode(time, DefaultValue));

					if ((time = time + TimeOff) >= endTime)
					{
						FlashingNodes.Add(new GeneralNode(endTime, DefaultValue));
						break;
					}

					FlashingNodes.Add(new GeneralNode(time, DefaultValue));
				}
				else
				{
					FlashingNodes.Add(new GeneralNode(time, DefaultValue));
					if (TimeOn == 0 || TimeOff == 0)
					{
						FlashingNodes.Add(new GeneralNode(endTime, DefaultValue));
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						FlashingNodes.Add(new GeneralNode(endTime, DefaultValue));
						break;
					}

					FlashingNodes.Add(new GeneralNode(time, DefaultValue));
					FlashingNodes.Add(new GeneralNode(time, 0));

					if ((time = time+TimeOff) >= endTime)
					{
						FlashingNodes.Add(new GeneralNode(endTime, 0));
						break;
					}

					FlashingNodes.Add(new GeneralNode(time, 0));

				}
			}
			return FlashingNodes;
		}

		/// <summary>
		/// Applies the same period snapping as the wave builders and counts whole cycles that
		/// finish strictly before endTime, returning true if there is at least one. With on 100 and
		/// off 150, an end of 500 gives one cycle (true), while an end of 250 gives none (false).
		/// </summary>
		internal static bool CanDrawFlashingCurve(double startTime, double endTime, float dutyCycle, float frequency, bool isInvert)
		{
			double time = startTime;
			double Period = Math.Round(1 / frequency * 1000, 2, MidpointRounding.AwayFromZero);
			double TimeOn = Period * (dutyCycle / 100);
			double TimeOff = Period - TimeOn;

			int count = 0;
			//根据占空比，对TimeOn进行调整
			double Aligned = TimeOn % TimeBase;
			if (Aligned != 0)
			{
				if(Aligned >= TimeBase)
					TimeOn += TimeBase - Aligned;
				else
					TimeOn -= Aligned;
			}

			Aligned = Period % TimeBase;
			if (Aligned != 0)
			{
				if(Aligned >= TimeBase / 2)
					Period += TimeBase - Aligned;
				else
					Period -= Aligned;
			}

			TimeOff = Period - TimeOn;
			// A dropped off-time makes the loop stop at once, so a wave with a zero phase is
			// reported as not drawable.
			if (TimeOff < TimeBase)
				TimeOff = 0;

			while (time <= endTime)
			{
				// Both branches step time in the same way, so isInvert does not change the count.
				if (isInvert)
				{
					if (TimeOn == 0 || TimeOff == 0)
					{
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						// 不够2个周期 Test Case-Fix Bug 5495
						break;
					}

					if ((time = time + TimeOff) >= endTime)
					{
						break;
					}
				}
				else
				{
					if (TimeOn == 0 || TimeOff == 0)
					{
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						// 不够2个周期 Test Case-Fix Bug 5495
						break;
					}

					if ((time = time + TimeOff) >= endTime)
					{
						break;
					}
				}
				count++;
			}
			bool ret = false;
			if (count != 0)
				ret = true;
			return ret;
		}

		/// <summary>
		/// Builds a square wave whose high level steps from initailLevel toward finalLevel, one
		/// step per cycle. A first pass counts whole cycles exactly as CanDrawFlashingCurve does,
		/// and a second pass emits the nodes.
		/// </summary>
		public static List<INode> GetFlashingNodes(double startTime, double endTime, float frequency, float dutyCycle, bool isInvert, double initailLevel, double finalLevel) // more flexible flashing effect, one stage per cycle
		{
			//根据输入构造FlashingNodes
			List<INode> FlashingNodes = new();
			double Duration = endTime - startTime;
			if (Duration <= 0)
				return FlashingNodes;
			int count = 0;
			double Period = Math.Round(1 / frequency * 1000, 2, MidpointRounding.AwayFromZero);
			double TimeOn = Period * (dutyCycle / 100);
			double TimeOff = Period - TimeOn;
			double time = startTime;

			double Aligned = TimeOn % TimeBase;
			if (Aligned != 0)
			{
				if(Aligned >= TimeBase)
					TimeOn += TimeBase - Aligned;
				else
					TimeOn -= Aligned;
			}

			Aligned = Period % TimeBase;
			if (Aligned != 0)
			{
				if(Aligned >= TimeBase / 2)
					Period += TimeBase - Aligned;
				else
					Period -= Aligned;
			}

			TimeOff = Period - TimeOn;

			if (TimeOff < TimeBase)
				TimeOff = 0;

			// This counting pass emits nothing; its count sets the size of each level step.
			while (time <= endTime)
			{
				if (isInvert)
				{
					if (TimeOn == 0 || TimeOff == 0)
					{
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						// 不够2个周期 Test Case-Fix Bug 5495
						break;
					}

					if ((time = time + TimeOff) >= endTime)
					{
						break;
					}
				}
				else
				{
					if (TimeOn == 0 || TimeOff == 0)
					{
						break;
					}

					if ((time = time + TimeOn) >= endTime)
					{
						// 不够2个周期 Test Case-Fix Bug 5495
						break;
					}

					if ((time = time + TimeOff) >= endTime)
					{
						break;
					}
				}
				count++;
			}
			// With no whole cycle, the result is a flat line at the initial level, or at 100 minus
			// it when inverted.
			if (count == 0)
			{
				if (isInvert)
				{
					FlashingNodes.Add(new GeneralNode(startTime, (100 - initailLevel)));
					FlashingNodes.Add(new GeneralNode(endTime, (100 - initailLevel)));
				}
				else
				{
					FlashingNodes.Add(new GeneralNode(startTime, initailLevel));
					FlashingNodes.Add(new GeneralNode(endTime, initailLevel));
				}
			}
			else
			{
				// With start 0, end 1000, on 100, off 150, an initial level of 20 and a final
				// level of 80, three whole cycles are counted and the step is 20. The second pass
				// then emits cycles at 20, 40, 60 and a last partial cycle at 80.
				double stepValue = finalLevel == initailLevel ? 0 : (finalLevel - initailLevel)/count;
				count = 0;
				// The second pass restarts from startTime and reuses count as the cycle index that
				// picks each cycle's level.
				time = startTime;
				while (time <= endTime)
				{
					double level = (initailLevel) + count * stepValue;
					// Inverted cycles sit at 0 during the on-time and carry the stepped level
					// during the off-time.
					if (isInvert)
					{
						FlashingNodes.Add(new GeneralNode(time, (0)));
						if (TimeOn == 0 || TimeOff == 0)
						{
							FlashingNodes.Add(new GeneralNode(endTime, 0));
							break;
						}

						if ((time = time + TimeOn) >= endTime)
						{
							FlashingNodes.Add(new GeneralNode(endTime, 0));
							break;
						}

						FlashingNodes.Add(new GeneralNode(time, 0));
						//voltage from low to high
						level = (initailLevel) + count * stepValue;
						// Each stepped level is clamped to 0..100, so steps that overshoot stay on
						// the limit.
						if (level < 0)
							level = 0;
						else if (level > 100)
							level = 100;
						FlashingNodes.Add(new GeneralNode(time, level));

						if ((time = time + TimeOff) >= endTime)
						{
							FlashingNodes.Add(new GeneralNode(endTime, level));
							break;
						}

						FlashingNodes.Add(new GeneralNode(time, level));
					}
					else
					{
						//voltage from low to high
						// the voltage value of ith level : Y = startVoltage + i*(endVoltage - startVoltage)/count
						level = (initailLevel) + count * stepValue;
						if (level < 0)
							level = 0;
						else if (level > 100)
							level = 100;
						FlashingNodes.Add(new GeneralNode(time, level));

						if (TimeOn == 0 || TimeOff == 0)
						{
							FlashingNodes.Add(new GeneralNode(endTime, level));
							break;
						}

						if ((time = time + TimeOn) >= endTime)
						{
							FlashingNodes.Add(new GeneralNode(endTime, level));
							break;
						}

						FlashingNodes.Add(new GeneralNode(time, level));
						FlashingNodes.Add(new GeneralNode(time, 0));

						if ((time = time + TimeOff) >= endTime)
						{
							FlashingNodes.Add(new GeneralNode(endTime, 0));
							break;
						}

						FlashingNodes.Add(new GeneralNode(time, 0));

					}
					count++;
				}
			}
			return FlashingNodes;
		}

		/// <summary>
		/// Moves every node by Offset inside the window startTime..endTime. Nodes pushed outside
		/// the window are cut off and the boundary level is recomputed, while the side that was
		/// left empty is filled with zero level. ShiftNodes must hold at least one node.
		/// </summary>
		public static List<INode> GetShiftNodes(double startTime, double endTime, double Offset, List<INode> ShiftNodes)
		{
			List<INode> NewShiftNodes = new();
			// A shift at least as long as the window leaves nothing inside it, so the result is a
			// four-node box that drops to 0 between the first and last times and keeps the two end
			// levels.
			if (Math.Abs(Offset) >= endTime - startTime)
			{
				NewShiftNodes.Add(new GeneralNode(ShiftNodes[0].Time, ShiftNodes[0].Level));
				NewShiftNodes.Add(new GeneralNode(ShiftNodes[0].Time, 0));
				NewShiftNodes.Add(new GeneralNode(ShiftNodes[ShiftNodes.Count - 1].Time, 0));
				NewShiftNodes.Add(new GeneralNode(ShiftNodes[ShiftNodes.Count - 1].Time, ShiftNodes[ShiftNodes.Count - 1].Level));
				return NewShiftNodes;
			}
			// The shifted nodes are new objects, so the caller's list is not changed.
			NewShiftNodes.AddRange(ShiftNodes.Select(node => new GeneralNode(node.Time + Offset, node.Level, node.Type)).Cast<INode>());
			// A negative shift has pushed the head before startTime: the loop finds the first node
			// at or after startTime and cuts everything before it.
			if (NewShiftNodes[0].Time < startTime)
			{
				for (int i = 0; i < NewShiftNodes.Count; i++)
				{
					// A node exactly on startTime needs no new level; the nodes before it are
					// simply removed.
					if (NewShiftNodes[i].Time == startTime)
					{
						NewShiftNodes.RemoveRange(0, i);
						break;
					}
					else if (NewShiftNodes[i].Time > startTime)
					{
                        // Test Case-Fix Bug 3022
                        if (NewShiftNodes[i].Type == NodeType.General)
                        {
                            if (i - 1 >= 0 && NewShiftNodes[i - 1].Type == NodeType.General)
                            {
                                // Linear interpolation at startTime: with neighbours (-10,20) and
                                // (10,60), the level is 20 + 10 x 40 / 20 = 40.
                                double intersect = NewShiftNodes[i - 1].Level + (startTime - NewShiftNodes[i - 1].Time) * (NewShiftNodes[i].Level - NewShiftNodes[i - 1].Level) / (NewShiftNodes[i].Time - NewShiftNodes[i - 1].Time);
                                NewShiftNodes.RemoveRange(0, i);
                                NewShiftNodes.Insert(0, new GeneralNode(startTime, intersect));
                            }
                            else if (i - 1 >= 0 && NewShiftNodes[i - 1].Type == NodeType.CubicSpline)
                            {
                                // When the previous node is a spline node, the whole spline run,
                                // bounded by the nearest General node on each side, is resampled
                                // on the TimeBase grid to read the curve's level at startTime.
                                List<INode> cubicNodes = new ();
                                for (int j = i - 2; j >= 0; j--)
                                {
                                    if (NewShiftNodes[j].Type == NodeType.General)
                                    {
                                        cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                        break;
                                    }
                                    else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
                                        cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                }
                                cubicNodes.Reverse();
                                for (int j = i - 1; j < NewShiftNodes.Count; j++)
                                {
                                    if (NewShiftNodes[j].Type == NodeType.General)
                                    {
                                        cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                        break;
                                    }
                                    else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
                                        cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                }
                                // The match below uses exact equality, so a cut happens only when
                                // startTime lies on the resampled grid.
                                List<INode> cpNodes = GenerateDataNodes(cubicNodes);
                                foreach (INode node in cpNodes)
                                {
                                    if (node.Time == startTime)
                                    {
                                        NewShiftNodes.RemoveRange(0, i);
                                        NewShiftNodes.Insert(0, new GeneralNode(node.Time, node.Level, node.Type));
                                        break;
                                    }
                                    
                                }
                            }
                        }
                        else if (NewShiftNodes[i].Type == NodeType.CubicSpline)
                        {
                            // The node after the cut is itself a spline node, so its run is
                            // gathered from one General node before it to one General node after
                            // it.
                            List<INode> cubicNodes = new();
                            for (int j = i - 1; j >= 0; j--)
                            {
                                if (NewShiftNodes[j].Type == NodeType.General)
                                {
                                    cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                    break;
                                }
                                else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
                                    cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                            }
                            cubicNodes.Reverse();
                            for (int j = i; j < NewShiftNodes.Count; j++)
                            {
                                if (NewShiftNodes[j].Type == NodeType.General)
                                {
                                    cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                                    break;
                                }
                                else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
                                    cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
                            }
                            List<INode> cpNodes = GenerateDataNodes(cubicNodes);
                            foreach (INode node in cpNodes)
                            {
                                if (node.Time == startTime)
                                {
                                    NewShiftNodes.RemoveRange(0, i);
                                    NewShiftNodes.Insert(0, new GeneralNode(node.Time, node.Level, node.Type));
                                    break;
                                }

                            }
                        }
						break;
					}
				}
				// After the head is trimmed, the tail is closed by dropping to 0 at the last
				// shifted time and holding 0 until endTime, which fills the part the shift left
				// empty.
				if (NewShiftNodes[NewShiftNodes.Count - 1].Level != 0)
					NewShiftNodes.Add(new GeneralNode(NewShiftNodes[NewShiftNodes.Count - 1].Time, 0));
				NewShiftNodes.Add(new GeneralNode(endTime, 0));
			}
			else
			{
				// A positive shift has pushed the tail past endTime: the search goes backward for
				// the last node at or before endTime and cuts after it, mirroring the head case.
				// For nodes (0,50),(100,50), window 0..100 and offset 30, the result is
				// (0,0),(30,0),(30,50),(100,50).
				if (NewShiftNodes[NewShiftNodes.Count - 1].Time > endTime)
				{
					for (int i = NewShiftNodes.Count - 1; i >= 0; i--)
					{
						if (NewShiftNodes[i].Time == endTime)
						{
							NewShiftNodes.RemoveRange(i + 1, NewShiftNodes.Count - (i + 1));
							break;
						}
						else if (NewShiftNodes[i].Time < endTime)
						{
							// Test Case-Fix Bug 3022
							if (NewShiftNodes[i].Type == NodeType.General)
							{
								if (i + 1 < NewShiftNodes.Count && NewShiftNodes[i + 1].Type == NodeType.General)
								{
									// Linear level at endTime between the last kept node and the
									// first removed one.
									double intersect = NewShiftNodes[i].Level + (endTime - NewShiftNodes[i].Time) * (NewShiftNodes[i + 1].Level - NewShiftNodes[i].Level) / (NewShiftNodes[i + 1].Time - NewShiftNodes[i].Time);
									NewShiftNodes.RemoveRange(i + 1, NewShiftNodes.Count - (i + 1));
									NewShiftNodes.Add(new GeneralNode(endTime, intersect));
								}
								else if (i + 1 < NewShiftNodes.Count && NewShiftNodes[i + 1].Type == NodeType.CubicSpline)
								{
									List<INode> cubicNodes = new();
									for (int j = i; j >= 0; j--)
									{
										if (NewShiftNodes[j].Type == NodeType.General)
										{
											cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
											break;
										}
										else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
											cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
									}
									cubicNodes.Reverse();
									for (int j = i + 1; j < NewShiftNodes.Count; j++)
									{
										if (NewShiftNodes[j].Type == NodeType.General)
										{
											cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
											break;
										}
										else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
											cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
									}
									List<INode> cpNodes = GenerateDataNodes(cubicNodes);
									foreach (INode node in cpNodes)
									{
										if (node.Time == endTime)
										{
											NewShiftNodes.RemoveRange(i + 1, NewShiftNodes.Count - (i + 1));
											NewShiftNodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
											break;
										}
									}
								}
							}
							else if (NewShiftNodes[i].Type == NodeType.CubicSpline)
							{
								List<INode> cubicNodes = new();
								for (int j = i - 1; j >= 0; j--)
								{
									if (NewShiftNodes[j].Type == NodeType.General)
									{
										cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
										break;
									}
									else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
										cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
								}
								cubicNodes.Reverse();
								for (int j = i; j < NewShiftNodes.Count; j++)
								{
									if (NewShiftNodes[j].Type == NodeType.General)
									{
										cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
										break;
									}
									else if (NewShiftNodes[j].Type == NodeType.CubicSpline)
										cubicNodes.Add(new GeneralNode(NewShiftNodes[j].Time, NewShiftNodes[j].Level, NewShiftNodes[j].Type));
								}
								List<INode> cpNodes = GenerateDataNodes(cubicNodes);
								foreach (INode node in cpNodes)
								{
									if (node.Time == endTime)
									{
										NewShiftNodes.RemoveRange(i + 1, NewShiftNodes.Count - (i + 1));
										NewShiftNodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
										break;
									}
								}
							}
							break;
						}
					}
					// The head is padded to mirror the tail case: a drop to 0 at the first shifted
					// time if needed, then 0 from startTime.
					if (NewShiftNodes[0].Level != 0)
						NewShiftNodes.Insert(0, new GeneralNode(NewShiftNodes[0].Time, 0));
					NewShiftNodes.Insert(0, new GeneralNode(startTime, 0));
				}
			}
			return NewShiftNodes;
		}

		/// <summary>
		/// True when a level lies outside 0..100.
		/// </summary>
		private static bool CompareNode(INode Node)
		{
			return Node.Level > 100 || Node.Level < 0;
		}

		/// <summary>
		/// Adds Offset to every level and clips the result back into 0..100. Each clipped stretch
		/// is replaced by nodes at the times where the line or spline crosses the limit. The
		/// original first and last nodes are kept at both ends, so each end shows a step from the
		/// old level to the shifted one.
		/// </summary>
		public static List<INode> GetOffsetNodes(double startTime, double endTime, double Offset, List<INode> OffsetNodes)
		{
			List<INode> NewOffsetNodes = new();
			// The endpoints are copied before the offset, so they keep their original levels and
			// lose their type.
			INode FirstNode = new GeneralNode(OffsetNodes[0].Time, OffsetNodes[0].Level);
			INode LastNode = new GeneralNode(OffsetNodes[OffsetNodes.Count - 1].Time, OffsetNodes[OffsetNodes.Count - 1].Level);

			// Bug 3190 - cubic spline surging after offset
			int upperLimitCount = 0;
			int lowerLimitCount = 0;

			//first parse OffsetNodes
			for (int i = 0; i < OffsetNodes.Count; i++)
			{
                double level = OffsetNodes[i].Level + Offset;
				// Two neighbours with the same out-of-range shifted level form a flat run beyond
				// the limit, so both are pinned to the limit directly and the pair is consumed
				// with the extra i++.
				if (level > 100 && i + 1 < OffsetNodes.Count && OffsetNodes[i + 1].Level + Offset == level)
				{
					level = 100;

					NewOffsetNodes.Add(new GeneralNode(OffsetNodes[i].Time, 100, OffsetNodes[i].Type));
					NewOffsetNodes.Add(new GeneralNode(OffsetNodes[i + 1].Time, 100, OffsetNodes[i + 1].Type));
					i++;
					upperLimitCount += 2;
				}
				else if (level < 0 && i + 1 < OffsetNodes.Count && OffsetNodes[i + 1].Level + Offset == level)
				{
					level = 0;
					NewOffsetNodes.Add(new GeneralNode(OffsetNodes[i].Time, 0, OffsetNodes[i].Type));
					NewOffsetNodes.Add(new GeneralNode(OffsetNodes[i + 1].Time, 0, OffsetNodes[i + 1].Type));
					i++;
					lowerLimitCount += 2;
				}
				else
				{
					NewOffsetNodes.Add(new GeneralNode(OffsetNodes[i].Time, OffsetNodes[i].Level + Offset, OffsetNodes[i].Type));
					if (OffsetNodes[i].Level + Offset >= 100)
						upperLimitCount++;
					else if (OffsetNodes[i].Level + Offset <= 0)
						lowerLimitCount++;
				}
			}

			// Everything at or above 100: for nodes (0,60),(100,60) with offset 50, the result is
			// (0,60),(0,100),(100,100),(100,60).
			if (upperLimitCount == NewOffsetNodes.Count)
			{
				NewOffsetNodes.Clear();
				NewOffsetNodes.Add(FirstNode);
				NewOffsetNodes.Add(new GeneralNode(FirstNode.Time, 100));
				NewOffsetNodes.Add(new GeneralNode(LastNode.Time, 100));
				NewOffsetNodes.Add(LastNode);
				return NewOffsetNodes;
			}
			else if (lowerLimitCount == NewOffsetNodes.Count)
			{
				NewOffsetNodes.Clear();
				NewOffsetNodes.Add(FirstNode);
				NewOffsetNodes.Add(new GeneralNode(FirstNode.Time, 0));
				NewOffsetNodes.Add(new GeneralNode(LastNode.Time, 0));
				NewOffsetNodes.Add(LastNode);
				return NewOffsetNodes;
			}

			// Bug 3190 - cubic spline surging after offset
			List<INode> properNodes = new ();
			// The shifted list is clipped section by section, so straight runs use line crossings
			// and spline runs use the sampled curve.
			List<NodeSection> offsetSections = AnalyzeDataNodes(NewOffsetNodes);
			foreach (NodeSection section in offsetSections)
			{
				if (section.Type == SectionType.General)
				{
					List<INode> nodes = GetRangeNodes(NewOffsetNodes, section.StartIndex, section.EndIndex);
					for (int i=0; i < nodes.Count; i++)
					{
						// A level above 100 is replaced by the points where the neighbouring lines
						// cross 100. For (0,80),(10,120),(20,80) the middle node becomes (5,100)
						// and (15,100), since 0 + 10 x 20 / 40 = 5 and 10 + 10 x -20 / -40 = 15.
						if (nodes[i].Level > 100)
						{
							if (i == 0)
							{
                                double time = 0.0;
                                if (nodes[i + 1].Level == nodes[i].Level)
                                {
                                    time = nodes[i + 1].Time;
                                }
                                else
                                {
                                    time = nodes[i].Time + (nodes[i + 1].Time - nodes[i].Time) * (100 - nodes[i].Level) / (nodes[i + 1].Level - nodes[i].Level);
                                    
                                }

                                double backupTime = nodes[i].Time;
                                nodes.RemoveAt(i);
                                nodes.Insert(0, new GeneralNode(time, 100));
                                // When the crossing time differs from the node's own time, an
                                // extra node at the old time keeps the segment starting where it
                                // did.
                                if (time != backupTime)
                                {
                                    nodes.Insert(0, new GeneralNode(backupTime, 100));
                                }

							}
							else if (i == nodes.Count - 1)
							{
                                double time = 0.0;

                                if (nodes[i].Level == nodes[i - 1].Level)
                                {
                                    time = nodes[i - 1].Time;
                                    
                                }
                                else
                                {
                                    time = nodes[i - 1].Time + (nodes[i].Time - nodes[i - 1].Time) * ( 100 - nodes[i - 1].Level) / (nodes[i].Level - nodes[i - 1].Level);
                                    

                                }
                                double backupTime = nodes[i].Time;
                                nodes.RemoveAt(i);
                                nodes.Add(new GeneralNode(time, 100));
                                if (time != backupTime)
                                {
                                    nodes.Add(new GeneralNode(backupTime, 100));
                                }
							}
							else
							{
								GeneralNode preNode = null;
								GeneralNode nextNode = null;
                                double preTime = 0.0;
                                if (nodes[i].Level == nodes[i - 1].Level)
                                {
                                    preTime = nodes[i - 1].Time;
                                }
                                else
                                {
                                    preTime = nodes[i - 1].Time + (nodes[i].Time - nodes[i - 1].Time) * (100 - nodes[i - 1].Level) / (nodes[i].Level - nodes[i - 1].Level);

                                }

                                preNode = new GeneralNode(preTime, 100);

								double nextTime = 0.0;
                                if (nodes[i + 1].Level == nodes[i].Level)
                                {
                                    nextTime = nodes[i + 1].Time;
                                }
                                else
                                {
                                    nextTime = nodes[i].Time + ((nodes[i + 1].Time - nodes[i].Time) * (100 - nodes[i].Level) / (nodes[i + 1].Level - nodes[i].Level));
                                    
                                }

                                nextNode = new GeneralNode(nextTime, 100);

								nodes.RemoveAt(i);
								if (nextNode != null)
									nodes.Insert(i, nextNode);
								if (preNode != null)
									nodes.Insert(i, preNode);
							}
						}
						else if (nodes[i].Level < 0)
						{
							// Below-zero levels are handled like the upper case with 0 as the
							// limit, and only when the neighbour's level differs so that the
							// division stays defined.
							if (i == 0)
							{
                                if (i + 1 < nodes.Count && nodes[i + 1].Level != nodes[i].Level)
                                {
                                    double time = nodes[i].Time + (nodes[i+1].Time - nodes[i].Time) * (0 - nodes[i].Level) / (nodes[i + 1].Level - nodes[i].Level);
                                    double backupTime = nodes[i].Time;
                                    nodes.RemoveAt(i);
                                    nodes.Insert(0, new GeneralNode(time, 0));
                                    nodes.Insert(0, new GeneralNode(backupTime, 0));

                                }
							}
							else if (i == nodes.Count - 1)
							{
                                if (i - 1 >= 0 && nodes[i].Level != nodes[i - 1].Level)
                                {
                                    double time = nodes[i - 1].Time + (nodes[i].Time - nodes[i - 1].Time) * (0 - nodes[i - 1].Level) / (nodes[i].Level - nodes[i-1].Level);
                                    double backupTime = nodes[i].Time;
                                    nodes.RemoveAt(i);
                                    nodes.Add(new GeneralNode(time, 0));
                                    nodes.Add(new GeneralNode(backupTime, 0));
                                }
							}
							else
							{
								GeneralNode preNode = null;
								GeneralNode nextNode = null;
                                if (i - 1 >= 0 && nodes[i].Level != nodes[i - 1].Level)
                                {
                                    double preTime = nodes[i - 1].Time + (nodes[i].Time - nodes[i - 1].Time) * (0 - nodes[i - 1].Level) / (nodes[i].Level - nodes[i - 1].Level);
                                    preNode = new GeneralNode(preTime, 0);
                                }

                                if (i+1 < nodes.Count && nodes[i+1].Level != nodes[i].Level)
                                {
                                    double nextTime = nodes[i].Time + (nodes[i + 1].Time - nodes[i].Time) * (0 - nodes[i].Level) / (nodes[i + 1].Level - nodes[i].Level);
                                    nextNode = new GeneralNode(nextTime, 0);
                                }

								nodes.RemoveAt(i);
								if (nextNode != null)
									nodes.Insert(i, nextNode);
								if (preNode != null)
									nodes.Insert(i, preNode);
							}
						}
					}
					// Adjacent sections share their boundary node, so every section except the
					// last drops its final node to avoid a duplicate.
					properNodes.AddRange(nodes);
					if (offsetSections.IndexOf(section) != offsetSections.Count - 1)
						properNodes.RemoveAt(properNodes.Count - 1);
				}
				else if (section.Type == SectionType.CublicSpline)
				{
					List<INode> nodes = GetRangeNodes(NewOffsetNodes, section.StartIndex, section.EndIndex);
					// The spline is sampled at unit time steps; the samples give the times where
					// the curve leaves and re-enters the range around each out-of-range node.
					List<INode> cpNodes = GetCublicSplineNodes(nodes);
					for (int i = 0; i < nodes.Count; i++)
					{
						if (nodes[i].Level > 100)
						{
							foreach (INode node in cpNodes)
							{
								if (node.Time == nodes[i].Time)
								{
									// Calculate cubic spline nodes in range such that node.Level > 100 or node.Level < 0
									// Then truncate all nodes between i-1 and i+1
									// Insert limit point nodes at position i-1 and i+1
									int cpindex = cpNodes.IndexOf(node);
									INode preNode = null;
									INode nextNode = null;
									// Walking outward from the sample at the node's time, the
									// first sample back inside the range marks where the curve
									// crosses the limit; if the walk reaches the end of the
									// samples, that end is used instead.
									for (int j = cpindex - 1; j >= 0; j--)
									{
										if (cpNodes[j].Level < 100)
										{
											preNode = new GeneralNode(cpNodes[j + 1].Time, 100);
											break;
										}
										else
										{
											if (preNode == null && j == 0)
											{
												preNode = new GeneralNode(cpNodes[j].Time, 100);
												break;
											}
										}
									}
									for (int j = cpindex + 1; j < cpNodes.Count; j++)
									{
										if (cpNodes[j].Level < 100)
										{
											nextNode = new GeneralNode(cpNodes[j - 1].Time, 100);
											break;
										}
										else
										{
											if (nextNode == null && j == cpNodes.Count - 1)
											{
												nextNode = new GeneralNode(cpNodes[j].Time, 100);
												break;
											}
										}
									}

									// When no sample sits at an in-range crossing, both limit
									// nodes fall back to the node's own time.
									if (nextNode == null)
										nextNode = new GeneralNode(nodes[i].Time, 100);
									if (preNode == null)
										preNode = new GeneralNode(nodes[i].Time, 100);
									nodes.RemoveAt(i);
									if (nextNode != null)
										nodes.Insert(i, nextNode);
									if (preNode != null)
										nodes.Insert(i, preNode);

									// After the limit nodes are inserted, any node up to i + 1
									// that is still out of range is removed, going from the back
									// so earlier indices stay valid.
									List<int> removeList = new ();
									for (int j = 0; j <= i + 1; j++)
									{
										if (nodes[j].Level > 100 || nodes[j].Level < 0)
										{
											removeList.Add(j);
										}
									}
									if (removeList.Count > 0)
									{
										removeList.Reverse();
										foreach (int rindex in removeList)
										{
											nodes.RemoveAt(rindex);
										}
									}
									break;
								}
							}
						}
						else if (nodes[i].Level < 0)
						{
							foreach (INode node in cpNodes)
							{
								if (node.Time == nodes[i].Time)
								{
									int cpindex = cpNodes.IndexOf(node);
									INode preNode = null;
									INode nextNode = null;
									for (int j = cpindex - 1; j >= 0; j--)
									{
										if (cpNodes[j].Level > 0)
										{
											preNode = new GeneralNode(cpNodes[j + 1].Time, 0);
											break;
										}
										else
										{
											if (preNode == null && j == 0)
											{
												preNode = new GeneralNode(cpNodes[j].Time, 0);
												break;
											}
										}
									}
									for (int j = cpindex + 1; j < cpNodes.Count; j++)
									{
										if (cpNodes[j].Level > 0)
										{
											nextNode = new GeneralNode(cpNodes[j - 1].Time, 0);
											break;
										}
										else
										{
											if (nextNode == null && j == cpNodes.Count - 1)
											{
												nextNode = new GeneralNode(cpNodes[j].Time, 0);
												break;
											}
										}
									}

									if (nextNode == null)
										nextNode = new GeneralNode(nodes[i].Time, 0);
									if (preNode == null)
										preNode = new GeneralNode(nodes[i].Time, 0);
									nodes.RemoveAt(i);
									if (nextNode != null)
										nodes.Insert(i, nextNode);
									if (preNode != null)
										nodes.Insert(i, preNode);

									List<int> removeList = new();
									for (int j = 0; j <= i + 1; j++)
									{
										if (nodes[j].Level > 100 || nodes[j].Level < 0)
										{
											removeList.Add(j);
										}
									}
									if (removeList.Count > 0)
									{
										removeList.Reverse();
										foreach (int rindex in removeList)
										{
											nodes.RemoveAt(rindex);
										}
									}
									break;
								}
							}
						}
					}
					properNodes.AddRange(nodes);
					if (offsetSections.IndexOf(section) != offsetSections.Count - 1)
						properNodes.RemoveAt(properNodes.Count - 1);
				}
			}
			// The unshifted endpoints bracket the clipped list at the same times as its first and
			// last nodes.
			properNodes.Insert(0, FirstNode);
			properNodes.Add(LastNode);
			return properNodes;
		}

		/// <summary>
		/// Returns copies with each level mirrored as 100 minus level, so 30 becomes 70; types and
		/// times are kept.
		/// </summary>
		public static List<INode> GetInvertNodes(double startTime, double endTime, List<INode> InvertNodes)
		{
			List<INode> NewInvertNodes = InvertNodes.Select(node => new GeneralNode(node.Time, node.Level, node.Type)).Cast<INode>().ToList();
			foreach (INode node in NewInvertNodes)
			{
				node.Level = 100 - node.Level;
			}
			return NewInvertNodes;
		}

		/// <summary>
		/// Mirrors times inside the window as start + end - t and reverses the order so times still
		/// ascend; in a window 0..100, a node at 20 moves to 80.
		/// </summary>
		public static List<INode> GetReverseNodes(double startTime, double endTime, List<INode> ReverseNodes)
		{
			List<INode> NewReverseNodes = ReverseNodes.Select(node => new GeneralNode(node.Time, node.Level, node.Type)).Cast<INode>().ToList();
			NewReverseNodes.Reverse();
			foreach (INode node in NewReverseNodes)
			{
				node.Time = endTime - node.Time + startTime;
			}
			return NewReverseNodes;
		}

		/// <summary>
		/// Cuts a dense list down to about Width columns for drawing. Each column spans (endTime -
		/// startTime) / Width of time, for example 2 time units when 0..1000 is shown over 500
		/// pixels. Each column yields a start node and an end node carrying the lowest and highest
		/// levels found in it.
		/// </summary>
		public static List<INode> GetDrawNodes(double startTime, double endTime, List<INode> DataNodes, double Width)
		{
			List<INode> DrawNodes = new();
			double start = startTime;
			double end = endTime;
			double Duration = (endTime - startTime) / Width;
			// Seeds the shared cursor at the last node at or before startTime, so the first column
			// carries the level in force when the view begins.
			for (int i = DataNodes.Count - 1; i >= 0; i--)
			{
				if (DataNodes[i].Time <= startTime)
				{
					countNodeIndex = i;
					break;
				}
			}

			for (double time = start; time < end; time += Duration)
			{
				LimitiedIndex LimitiedIndex = GetLimitiedIndex(time, time + Duration, DataNodes, countNodeIndex);
				// When the minimum comes earlier than the maximum the column is drawn rising, when
				// it comes later the column is drawn falling, and equal positions give a flat
				// column at that node's level.
				if (LimitiedIndex.MinimumIndex < LimitiedIndex.MaximumIndex)
				{
					DrawNodes.Add(new GeneralNode(time, DataNodes[LimitiedIndex.MinimumIndex].Level));
					DrawNodes.Add(new GeneralNode(time + Duration, DataNodes[LimitiedIndex.MaximumIndex].Level));
				}
				else if (LimitiedIndex.MinimumIndex > LimitiedIndex.MaximumIndex)
				{
					DrawNodes.Add(new GeneralNode(time, DataNodes[LimitiedIndex.MaximumIndex].Level));
					DrawNodes.Add(new GeneralNode(time + Duration, DataNodes[LimitiedIndex.MinimumIndex].Level));
				}
				else
				{
					DrawNodes.Add(new GeneralNode(time, DataNodes[LimitiedIndex.MaximumIndex].Level));
					DrawNodes.Add(new GeneralNode(time + Duration, DataNodes[LimitiedIndex.MaximumIndex].Level));
				}
			}
			return DrawNodes;
		}

		/// <summary>
		/// Finds the first node at or after Start and the last node at or before End and extends
		/// the line between them over Start..End. For (10,20),(30,60) with Start 0 and End 40, the
		/// limits are 0 and 80. The result is null when either node is a spline node, and both
		/// nodes are expected to exist.
		/// </summary>
		private static Limit GetMaxMinLevel(double Start, double End, List<INode> Nodes)
		{
			Limit Limit = null;
			INode endNode = null;
			INode currentNode = Nodes.FirstOrDefault(t => t.Time >= Start);
			for (int i = Nodes.Count - 1; i >= 0; i--)
			{
				if (Nodes[i].Time <= End)
				{
					endNode = Nodes[i];
					break;
				}
			}

			if (currentNode.Time < endNode.Time)
			{
				//判断Node类型，进行不同的计算
				if (currentNode.Type == NodeType.General && endNode.Type == NodeType.General)
				{
					double slope = (endNode.Level - currentNode.Level) / (endNode.Time - currentNode.Time);
					double StartLevel = currentNode.Level + slope * (Start - currentNode.Time);
					double EndLevel = currentNode.Level + slope * (End - currentNode.Time);
					if (StartLevel <= EndLevel)
					Limit = new Limit(StartLevel, EndLevel);
					else 
						Limit = new Limit(EndLevel, StartLevel);
				}
				else if (currentNode.Type == NodeType.General && endNode.Type == NodeType.CubicSpline)
				{

				}
				else if (currentNode.Type == NodeType.CubicSpline && endNode.Type == NodeType.General)
				{
				}
				else if (currentNode.Type == NodeType.CubicSpline && endNode.Type == NodeType.CubicSpline)
				{
				}
			}
			else if (currentNode.Time == endNode.Time)
			{
				// Two nodes at one time form a vertical edge, so its two levels are the limits; an
				// equal pair gives null.
				if(currentNode.Level != endNode.Level)
				{
					if (currentNode.Level <= endNode.Level)
						Limit = new Limit(currentNode.Level, endNode.Level);
					else
						Limit = new Limit(endNode.Level, currentNode.Level);
				}
			}
			return Limit;
		}

		/// <summary>
		/// Scans forward from StartIndex while node times are at or before endTime, tracking the
		/// positions of the lowest and highest levels. Ties move to the later node, so levels 50,
		/// 20, 80, 80 give the minimum at the second node and the maximum at the fourth. The node
		/// at StartIndex is always the seed even if it lies before the window.
		/// </summary>
		internal static LimitiedIndex GetLimitiedIndex(double startTime, double endTime, List<INode> DataNodes, int StartIndex)
		{
			double MaximumValue = 0, MinimumValue = 0;
			int MinimumValueIndex = -1, MaximumValueIndex = -1;
			for (int i = StartIndex; i < DataNodes.Count; i++)
			{
				// The first node past the window leaves the cursor on the node before it, so the
				// next column resumes from the level that carries over.
				if (DataNodes[i].Time > endTime)
				{
					countNodeIndex = i - 1;
					break;
				}
				if (i == StartIndex)
				{
					MinimumValue = DataNodes[i].Level;
					MaximumValue = DataNodes[i].Level;
					MinimumValueIndex = i;
					MaximumValueIndex = i;
				}
				else
				{
					if (DataNodes[i].Level <= MinimumValue)
					{
						MinimumValue = DataNodes[i].Level;
						MinimumValueIndex = i;
					}
					else if (DataNodes[i].Level >= MaximumValue)
					{
						MaximumValue = DataNodes[i].Level;
						MaximumValueIndex = i;
					}
				}
			}
			// Nothing was scanned, so the cursor and the node after it are used and the column
			// runs between them.
			if (MinimumValueIndex == -1 && MaximumValueIndex == -1)
			{
				MinimumValueIndex = countNodeIndex;
				MaximumValueIndex = countNodeIndex + 1;
			}
			return new LimitiedIndex(MinimumValueIndex, MaximumValueIndex);
		}

		/// <summary>
		/// Chooses the horizontal ruler's label step and its width in pixels. A first guess comes
		/// from a table based on one tenth of the visible span. The step is then widened until
		/// labels fit two character widths and narrowed until at most a fifth of Width is used. For
		/// StartValue 0, Width 1000, 10 pixels per scale, 1 value per scale, ratio 1 and 8-pixel
		/// characters, the guess is 1 at 10 px, which widens to 2 at 20 px.
		/// </summary>
		public static DrawScaleProperties GetHorizontalDrawScale(double StartValue, double Width, double PixelPerScale, double ValuePerScale, double CurrentRatio, double ZoomRatio, SizeF CharacterSize)
		{
			double PixelsPerScale = PixelPerScale * CurrentRatio;
			double BaseOffset = 0;
			double Positive = 0d;

			if (StartValue == 0)
			{
				BaseOffset = 0;
				Positive = 0;
			}
			else
			{
				// BaseOffset floors StartValue to a whole scale, and the span used for the step
				// guess is measured from there.
				BaseOffset = (int)(StartValue / ValuePerScale) * ValuePerScale;
				Positive = (BaseOffset - StartValue) / ValuePerScale * PixelsPerScale;
			}

			PixelsPerScale = PixelPerScale;

			double ScaleValue = 0;
			// Visible end value: Width pixels divided by pixels per scale, times value per scale;
			// 1000 px at 10 px per scale and 1 value per scale gives 100.
			double EndValue = (float)(StartValue + Width / (PixelPerScale * CurrentRatio) * ValuePerScale);
			double total = EndValue - BaseOffset;
			double avrScale = total / 10;

			if (total <= 10)
				ScaleValue = 1;
			else if (avrScale <= 11)
			{
				ScaleValue = 1;
			}
			else if (avrScale <= 12)
			{
				ScaleValue = 5;
			}
			else if (avrScale <= 16)
			{
				ScaleValue = 10;
			}
			else if (avrScale <= 25)
			{
				ScaleValue = 20;
			}
			else if (avrScale <= 75)
			{
				ScaleValue = 50;
			}
			else if (avrScale <= 128)
			{
				ScaleValue = 100;
			}
			else
			{
				// Beyond the table, the step is the smallest power of ten, 10 or more, that leaves
				// fewer than ten steps: an average of 500 gives 100 and 3000 gives 1000.
				int i = 1;
				bool found = false;
				while (!found)
				{
					if (avrScale / (Math.Pow(10, i)) < 10)
					{
						found = true;
					}
					else i++;
				}
				ScaleValue = (float)(Math.Pow(10, i));
			}

			// The step is converted to pixels at the current zoom.
			PixelsPerScale = ScaleValue / ValuePerScale * (PixelPerScale * CurrentRatio);

			if (PixelsPerScale <= CharacterSize.Width * 2)
			{
				while (PixelsPerScale < CharacterSize.Width * 2)
				{
					// Doubling is used when it is enough to clear two character widths, and
					// otherwise the step is multiplied by five, which keeps steps on 1-2-5 style
					// values.
					if (PixelsPerScale * 2 > CharacterSize.Width * 2)
					{
						ScaleValue *= 2;
						PixelsPerScale *= 2;
					}
					else
					{
						ScaleValue *= 5;
						PixelsPerScale *= 5;
					}
				}
			}

			if (PixelsPerScale > Width / 5)
			{
				// Narrowing steps down the same ladder: a leading 5 goes to 2 (50 to 20), other
				// even steps halve (20 to 10 to 5), multiples of 5 divide by 5 (5 to 1), and a
				// step at or below TimeBase is set to 1.
				while (PixelsPerScale > Width / 5)
				{


					if (ScaleValue % 2 == 0)
					{
						string s = ScaleValue.ToString();
						if (ScaleValue > 1 && s.Substring(0, 1) == "5")
						{
							ScaleValue = ScaleValue * 2 / 5;
							PixelsPerScale = PixelsPerScale * 2 / 5;
						}
						else if (ScaleValue < 1 && s.Substring(ScaleValue.ToString().IndexOf(".") + 1, 1) == "5")
						{
							ScaleValue = ScaleValue * 2 / 5;
							PixelsPerScale = PixelsPerScale * 2 / 5;
						}
						else
						{
							ScaleValue /= 2;
							PixelsPerScale /= 2;
						}
					}
					else if (ScaleValue % 5 == 0)
					{
						ScaleValue /= 5;
						PixelsPerScale /= 5;
					}
					else if (ScaleValue <= TimeBase)
					{
						ScaleValue = 1;
						PixelsPerScale = 1 / ScaleValue * PixelsPerScale;
						break;
					}
				}
			}

			// A second widening pass restores the minimum label room if narrowing went too far.
			if (PixelsPerScale <= CharacterSize.Width * 2)
			{
				while (PixelsPerScale < CharacterSize.Width * 2)
				{
					if (PixelsPerScale * 2 > CharacterSize.Width * 2)
					{
						ScaleValue *= 2;
						PixelsPerScale *= 2;
					}
					else
					{
						ScaleValue *= 5;
						PixelsPerScale *= 5;
					}
				}
			}
			return new DrawScaleProperties(ScaleValue, PixelsPerScale, 0);
		}

		/// <summary>
		/// Vertical counterpart of the horizontal step search, measured downward from StartValue in
		/// character heights and limited to a fifth of Height. It returns null for a non-positive
		/// height.
		/// </summary>
		public static DrawScaleProperties GetVerticalDrawScale(double StartValue, double Height, double PixelPerScale, double ValuePerScale, double CurrentRatio, double ZoomRatio, SizeF CharacterSize)
		{
			if (Height <= 0)
				return null;
			double PixelsPerScale = PixelPerScale * CurrentRatio;
			double BaseOffset = 0;
			double Positive = 0;

			if (StartValue == 100)
			{
				BaseOffset = 100;
				Positive = Height;
			}
			else
			{
				BaseOffset = (int)(StartValue / ValuePerScale) * ValuePerScale;
				Positive = (BaseOffset - StartValue - 100) / ValuePerScale * PixelsPerScale;
			}

			double ScaleValue = 0;
			// The span runs downward, so when EndValue falls below BaseOffset the total is not
			// above 10 and the first guess is 1, which leaves the widening loop to choose the
			// step.
			double EndValue = (float)(StartValue - Height / (PixelPerScale * CurrentRatio) * ValuePerScale);
			double total = EndValue - BaseOffset;
			double avrScale = total / 10;

			if (total <= 10)
				ScaleValue = 1;
			else if (avrScale <= 11)
			{
				ScaleValue = 1;
			}
			else if (avrScale <= 12)
			{
				ScaleValue = 5;
			}
			else if (avrScale <= 16)
			{
				ScaleValue = 10;
			}
			else if (avrScale <= 25)
			{
				ScaleValue = 20;
			}
			else if (avrScale <= 75)
			{
				ScaleValue = 50;
			}
			else if (avrScale <= 128)
			{
				ScaleValue = 100;
			}
			else
			{
				int i = 1;
				bool found = false;
				while (!found)
				{
					if (avrScale / (Math.Pow(10,i)) < 10)
					{
						found = true;
					}
					else i++;
				}
				ScaleValue = (float)(Math.Pow(10, i));
			}

			PixelsPerScale = ScaleValue / ValuePerScale * (PixelPerScale * CurrentRatio);

			if (PixelsPerScale <= CharacterSize.Height * 2)
			{
				while (PixelsPerScale < CharacterSize.Height * 2)
				{
					if (PixelsPerScale * 2 > CharacterSize.Height * 2)
					{
						ScaleValue *= 2;
						PixelsPerScale *= 2;
					}
					else
					{
						ScaleValue *= 5;
						PixelsPerScale *= 5;
					}
				}
			}

			if (PixelsPerScale > Height / 5)
			{
				while (PixelsPerScale > Height / 5)
				{


					if (ScaleValue % 2 == 0)
					{
						string s = ScaleValue.ToString(CultureInfo.InvariantCulture);
						if (ScaleValue > 1 && s.Substring(0, 1) == "5")
						{
							ScaleValue = ScaleValue * 2 / 5;
							PixelsPerScale = PixelsPerScale * 2 / 5;
						}
						else if (ScaleValue < 1 && s.Substring(ScaleValue.ToString(CultureInfo.InvariantCulture).IndexOf(".", StringComparison.Ordinal) + 1, 1) == "5")
						{
							ScaleValue = ScaleValue * 2 / 5;
							PixelsPerScale = PixelsPerScale * 2 / 5;
						}
						else
						{
							ScaleValue /= 2;
							PixelsPerScale /= 2;
						}
					}
					else if (ScaleValue % 5 == 0)
					{
						ScaleValue /= 5;
						PixelsPerScale /= 5;
					}
					else if (ScaleValue <= TimeBase)
					{
						ScaleValue = 1;
						PixelsPerScale = 1 / ScaleValue * PixelsPerScale;
						break;
					}
				}
			}

			return new DrawScaleProperties(ScaleValue, PixelsPerScale, 0);
		}

		/// <summary>
		/// Number of minor intervals per labelled step: 5 when the step's first significant digit
		/// is 5 and 2 otherwise. For example 50 and 0.5 give 5, and 20 gives 2; a step of exactly 1
		/// has no decimal point, so its first character is read and the result is 2.
		/// </summary>
		internal static int GetIntervalCount(double ScaleValue)
		{
			int intervalCount = 2;
			string s = ScaleValue.ToString(CultureInfo.InvariantCulture);
			if (ScaleValue > 1)
			{
				if (s.Substring(0, 1) == "5")
					intervalCount = 5;
			}
			else
			{
				if (s.Substring(s.IndexOf(".", StringComparison.Ordinal) + 1, 1) == "5")
					intervalCount = 5;
			}
			return intervalCount;
		}

		/// <summary>
		/// Zooming in is refused when the ratio passes 32767, when fewer than 2 value units would
		/// stay visible, or when one TimeBase would already cover more than 100 pixels. For
		/// example, 10 px per scale at ratio 11 with TimeBase 1 gives 110 px, so the answer is
		/// false.
		/// </summary>
		public static bool CanHorizontalZoomIn(double Width, double PixelPerScale, double ValuePerScale, double CurrentRatio)
		{
			bool CanHorizontalZoomIn = true;
			if (CurrentRatio > 32767)
				CanHorizontalZoomIn = false;
            else if (Width / (PixelPerScale * CurrentRatio) * ValuePerScale < 2)
				CanHorizontalZoomIn = false;
			else if ((TimeBase / ValuePerScale) * (PixelPerScale * CurrentRatio) > 100)
				CanHorizontalZoomIn = false;
			return CanHorizontalZoomIn;
		}

		/// <summary>
		/// Refuses vertical zoom once one TimeBase, after applying ZoomRatio, would take more than
		/// an eighth of Height.
		/// </summary>
		public static bool CanVerticalZoomIn(double Height, double PixelPerScale, double ValuePerScale, double CurrentRatio, double ZoomRatio, double TimeBase)
		{
			return (PixelPerScale * CurrentRatio * ZoomRatio) / ValuePerScale * TimeBase > (Height / 8) ? false : true;
		}

		/*************************************************************************
		NAME							: SolveTriDiagonalMatrix
		DESCRIPTION						: 解三对角矩阵
		PARAMETERS
			SubDiag						: 从上往下的第一条对角线
			Diag						: 对角线
			SuperDiag					: 从上往下的第三条对角线
			Results						: 列向量，赋值为要求方程的解
		RETURN							:
		*************************************************************************/
		private static void SolveTriDiagonalMatrix(double[] SubDiag, double[] Diag, double[] SuperDiag, double[] Results)
		{
			// This is a Thomas-style elimination. The reduced pivot is written back into Diag,
			// which the next elimination step and the back substitution then read.
			int n = Results.Length - 1;
			// All arrays have Results' length and are changed in place; SubDiag[0] and
			// SuperDiag[n] are never read, and Results holds the solution afterwards.
			for (int k = 1; k <= n; k++)
			{
				double factor = SubDiag[k] / Diag[k - 1];
				Diag[k] -= factor * SuperDiag[k - 1];
				Results[k] -= factor * Results[k - 1];
			}
			// Back substitution starts from the last unknown and walks up, each row using the
			// value just solved below it.
			Results[n] /= Diag[n];
			for (int k = n - 1; k >= 0; k--)
			{
				Results[k] = (Results[k] - SuperDiag[k] * Results[k + 1]) / Diag[k];
			}
		}

		/// <summary>
		/// Draws a natural cubic spline through pixel points, sampling one point per horizontal
		/// pixel, clamping Y to Properties.VerticalLimit and keeping X inside 0..DrawingSize.Width.
		/// Two points are returned as a straight segment. Any zero-width interval returns the input
		/// points unchanged.
		/// </summary>
		public static List<PointF> GetCublicSplineNodes(List<PointF> Nodes,DrawingActionProperties Properties)
		{
			List<PointF> nodes = new();
			int n = Nodes.Count;
			double prediv = 0;
			if (n == 2)
			{
				nodes.AddRange(Nodes);
			}
			else
			{
				// One equation per interior point: (h0/6)M0 + ((h0+h1)/3)M1 + (h1/6)M2 = slope2 -
				// slope1, where h are the interval widths and M the second derivatives.
				double[] SubDiag = new double[n - 2];  //The first line-套Excel公式，从第1开始
				double[] Diag = new double[n - 2];     //The second line
				double[] SuperDiag = new double[n - 2];//The third line
				double[] Rs = new double[n - 2];
				//以下部分填数据
				for (int i = 0; i <= n - 3; i++)
				{
					PointF p0 = new (Nodes[i].X, Nodes[i].Y);
					PointF p1 = new (Nodes[i + 1].X, Nodes[i + 1].Y);
					PointF p2 = new (Nodes[i + 2].X, Nodes[i + 2].Y);
					double p01 = p1.X - p0.X;
					double p12 = p2.X - p1.X;
					if (p12 == 0 || p01 == 0)
					{
						nodes.AddRange(Nodes);
						return nodes;
					}
					double d1 = (p1.Y - p0.Y) / p01;
					double d2 = (p2.Y - p1.Y) / p12;
					SubDiag[i] = p01 / 6;
					Diag[i] = (p01 + p12) / 3;
					SuperDiag[i] = p12 / 6;
					Rs[i] = d2 - d1;
				}
				SolveTriDiagonalMatrix(SubDiag, Diag, SuperDiag, Rs);
				// M keeps 0 at both ends, which gives natural end conditions. The interior entries
				// hold minus one sixth of each second derivative, the form that the sampling
				// formula below expects.
				double[] M = new double[Rs.Length + 2];
				for (int i = 0; i < Rs.Length; i++)
				{
					M[i + 1] = Rs[i] / -6;
				}
				prediv = 0;
				for (int i = 0; i < n - 1; i++)//线段个数：n - 1
				{
					PointF p0 = new (Nodes[i].X, Nodes[i].Y);
					PointF p1 = new (Nodes[i + 1].X, Nodes[i + 1].Y);
					// Segments that lie entirely left of the drawing area are skipped.
					if (p0.X < 0 && p1.X < 0)
						continue;
					double div = p1.X - p0.X;
					// A segment running backward in X is emitted as its two endpoints, and the
					// following segment is skipped as well.
					if (div <= 0)
					{
						nodes.Add(new PointF(Nodes[i].X, Nodes[i].Y));
						nodes.Add(new PointF(Nodes[i + 1].X, Nodes[i + 1].Y));
						i++;
					}
					else
					{
						// prediv ends up equal to the segment width, so xm equals k and samples
						// fall on whole-pixel offsets: a segment from 10 to 14.5 is sampled at 10,
						// 11, 12, 13 and 14.
						if (prediv < 0)
							prediv *= -1;
						prediv += prediv;
						prediv = p1.X - p0.X;//每一段的分割线--p0.X到p1.X间距离
						for (int k = 0; k < prediv; k++)
						{
							double xm = div * k / prediv;
							double xj = div - xm;
							if ((p0.X + xm) < 0)
								continue;
							// Standard cubic spline evaluation written with the scaled M values:
							// xm is the distance from the left point and xj the distance to the
							// right point.
							double YValue = ((M[i] * xm * (xj + div) + p0.Y) * xj + (M[i + 1] * xj * (xm + div) + p1.Y) * xm) / div;
							if (YValue > Properties.VerticalLimit.Max)
								YValue = Properties.VerticalLimit.Max;
							else if (YValue < Properties.VerticalLimit.Min)
								YValue = Properties.VerticalLimit.Min;
							if (p0.X + xm >= 0 && p0.X + xm <=Properties.DrawingSize.Width)
							    nodes.Add(new PointF((float)(p0.X + xm), (float)YValue));
							// Sampling stops at the first point past the right edge, since later
							// points of the segment would also lie outside.
							if (p0.X + xm > Properties.DrawingSize.Width)
								break;
						}
					}
				}
				// When sampling stopped short of the last input point, that point is added if it
				// is on screen, so the curve reaches its end.
				if (nodes.Count > 0)
				{
					if (nodes[nodes.Count - 1].X < Nodes[Nodes.Count - 1].X)
					{
						if (Nodes[Nodes.Count - 1].X <= Properties.DrawingSize.Width)
						nodes.Add(Nodes[Nodes.Count - 1]);
					}
				}
			}
			return nodes;
		}

		/// <summary>
		/// Same spline as the pixel version but in time and level: it samples at unit time steps,
		/// clamps levels to 0..100 and keeps only samples between the first and last node times.
		/// </summary>
		private static List<INode> GetCublicSplineNodes2(List<INode> Nodes)
		{
			List<INode> nodes = new();
			int n = Nodes.Count;
			double prediv = 0;
			if (n == 2)
			{
				nodes.AddRange(Nodes);
			}
			else
			{
				double[] SubDiag = new double[n - 2];  //The first line-套Excel公式，从第1开始
				double[] Diag = new double[n - 2];     //The second line
				double[] SuperDiag = new double[n - 2];//The third line
				double[] Rs = new double[n - 2];

				//以下部分填数据
				for (int i = 0; i <= n - 3; i++)
				{
					GeneralNode p0 = new (Nodes[i].Time, Nodes[i].Level);
					GeneralNode p1 = new (Nodes[i + 1].Time, Nodes[i + 1].Level);
					GeneralNode p2 = new (Nodes[i + 2].Time, Nodes[i + 2].Level);
					double p01 = p1.Time - p0.Time;
					double p12 = p2.Time - p1.Time;
					if (p12 == 0 || p01 == 0)
					{
						nodes.AddRange(Nodes);
						return nodes;
					}
					double d1 = (p1.Level - p0.Level) / p01;
					double d2 = (p2.Level - p1.Level) / p12;
					SubDiag[i] = p01 / 6;
					Diag[i] = (p01 + p12) / 3;
					SuperDiag[i] = p12 / 6;
					Rs[i] = d2 - d1;
				}
				SolveTriDiagonalMatrix(SubDiag, Diag, SuperDiag, Rs);
				double[] M = new double[Rs.Length + 2];
				for (int i = 0; i < Rs.Length; i++)
				{
					M[i + 1] = Rs[i] / -6;
				}
				prediv = 0;
				for (int i = 0; i < n - 1; i++)//线段个数：n - 1
				{
					GeneralNode p0 = new (Nodes[i].Time, Nodes[i].Level);
					GeneralNode p1 = new (Nodes[i + 1].Time, Nodes[i + 1].Level);
					double div = p1.Time - p0.Time;
					if (div <= 0)
					{
						nodes.Add(new GeneralNode(Nodes[i].Time, Nodes[i].Level));
						nodes.Add(new GeneralNode(Nodes[i + 1].Time, Nodes[i + 1].Level));
						i++;
					}
					else
					{
						if (prediv < 0)
							prediv *= -1;
						prediv += prediv;
						prediv = p1.Time - p0.Time;//每一段的分割线--p0.Time到p1.Time间距离
						// As in the pixel version, samples fall at whole time units from the
						// segment start.
						for (int k = 0; k < prediv; k++)
						{
							double xm = div * k / prediv;
							double xj = div - xm;
							double YValue = ((M[i] * xm * (xj + div) + p0.Level) * xj + (M[i + 1] * xj * (xm + div) + p1.Level) * xm) / div;
							if (YValue > 100)
								YValue = 100;
							else if (YValue < 0)
								YValue = 0;
							if (p0.Time + xm >= Nodes[0].Time && p0.Time + xm <= Nodes[Nodes.Count - 1].Time)
							    nodes.Add(new GeneralNode(p0.Time + xm, YValue));
							if (p0.Time + xm > Nodes[Nodes.Count - 1].Time)
								break;
						}
					}
				}
				// The last input node is appended when sampling stopped before it, so the run ends
				// on its original node.
				if (nodes.Count > 0 )
				{
					if (nodes[nodes.Count - 1].Time < Nodes[Nodes.Count - 1].Time)
						nodes.Add(Nodes[Nodes.Count - 1]);
				}
			}
			return nodes;
		}

		/// <summary>
		/// Finds runs of pairs that touch a spline node. A run opens at the first such pair and
		/// closes at the next General node after a spline node, or at the last node. For types G C
		/// C G the run is (0,3), and for G C G C G the runs are (0,2) and (2,4).
		/// </summary>
		internal static List<IndexPair> AnalyzeCubicSpline(List<INode> Nodes)
		{
			List<IndexPair> indexPairs= new List<IndexPair>();
			bool recording = false;
			int startIndex = -1;
			int endIndex;
			for (int i = 0; i < Nodes.Count - 1; i++)
			{
				if (Nodes[i].Type == NodeType.General && Nodes[i + 1].Type == NodeType.General)
					continue;
				else
				{
					if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i + 1].Type == NodeType.CubicSpline)
					{
						if (!recording)
						{
							recording = true;
							startIndex = i;
						}
						else
						{
							if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.General)
							{
								recording = false;
								endIndex = i + 1;
								IndexPair sectionIndex = new IndexPair(startIndex, endIndex);
								indexPairs.Add(sectionIndex);
								startIndex = -1;
								endIndex = -1;
							}
							else if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.CubicSpline && i + 1 == Nodes.Count - 1)
							{
								recording = false;
								endIndex = i + 1;
								IndexPair sectionIndex = new IndexPair(startIndex, endIndex);
								indexPairs.Add(sectionIndex);
								startIndex = -1;
								endIndex = -1;
							}
						}
					}
				}
			}
			return indexPairs;
		}
		/// <summary>
		/// Splits a list into ordered sections: one General section for each pair of neighbouring
		/// General nodes, and one spline section for each run found as in AnalyzeCubicSpline.
		/// Neighbouring sections share their boundary index. For types G G C C G the result is
		/// (0,1) General and (1,4) spline.
		/// </summary>
		public static List<NodeSection> AnalyzeDataNodes(List<INode> Nodes)
		{
			List<NodeSection> NodeSections = new();
			bool recording = false;
			int startIndex = -1;
			int endIndex;
			// Exactly two nodes always form one General section whatever their types, and fewer
			// than two give no sections.
			if (Nodes.Count == 2)
			{
				NodeSection section = new (0, 1, SectionType.General);
				NodeSections.Add(section);
			}
			else if(Nodes.Count > 2)
			{
				for (int i = 0; i < Nodes.Count - 1; i++)
				{
					if (Nodes[i].Type == NodeType.General && Nodes[i + 1].Type == NodeType.General)
					{
						NodeSection section = new (i, i + 1, SectionType.General);
						NodeSections.Add(section);
					}
					else
					{
						if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i + 1].Type == NodeType.CubicSpline)
						{
							if (!recording)
							{
								recording = true;
								startIndex = i;
							}
							else
							{
								if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.General)
								{
									recording = false;
									endIndex = i + 1;
									NodeSection section = new (startIndex, endIndex, SectionType.CublicSpline);
									NodeSections.Add(section);
									startIndex = -1;
									endIndex = -1;
								}
								else if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.CubicSpline && i + 1 == Nodes.Count - 1)
								{
									recording = false;
									endIndex = i + 1;
									NodeSection section = new (startIndex, endIndex, SectionType.CublicSpline);
									NodeSections.Add(section);
									startIndex = -1;
									endIndex = -1;
								}
							}
						}
					}
				}
			}
			return NodeSections;
		}
		/// <summary>
		/// Copies StartIndex..EndIndex inclusive into new nodes, so changes to the result do not
		/// reach the source list.
		/// </summary>
		internal static List<INode> GetRangeNodes(List<INode> Nodes, int StartIndex, int EndIndex)
		{
			List<INode> RangeNodes = new();
			for (int i=StartIndex;i<=EndIndex;i++)
			{
				INode node = new GeneralNode(Nodes[i].Time, Nodes[i].Level, Nodes[i].Type);
				RangeNodes.Add(node);
			}
			return RangeNodes;
		}

		/// <summary>
		/// Resamples a list onto a grid of TimeBase steps. Sections are first flattened into
		/// tempNodes, with straight sections contributing their nodes and spline sections
		/// contributing their sampled curve. A walk from the first to the last time then emits one
		/// node per grid time. For (0,0),(10,100) with TimeBase 5, the result is
		/// (0,0),(5,50),(10,100).
		/// </summary>
		internal static List<INode> GenerateNodesByTimeBase(List<INode> Nodes, double TimeBase)
		{
			List<INode> revNodes = new ();

			List<NodeSection> NodeSections = AnalyzeDataNodes(Nodes);

			List<INode> tempNodes = new();
			for (int i = 0; i < NodeSections.Count; i++)
			{
				if (NodeSections[i].Type == SectionType.General)
				{
					INode node = new GeneralNode(Nodes[NodeSections[i].StartIndex].Time, Nodes[NodeSections[i].StartIndex].Level, Nodes[NodeSections[i].StartIndex].Type);
					tempNodes.Add(node);
					// Only the last General section adds its end node; the others leave it to the
					// next section's start node.
					if (i == NodeSections.Count - 1)
					{
						INode node2 = new GeneralNode(Nodes[NodeSections[i].EndIndex].Time, Nodes[NodeSections[i].EndIndex].Level, Nodes[NodeSections[i].EndIndex].Type);
						tempNodes.Add(node2);
					}
				}
				else if (NodeSections[i].Type == SectionType.CublicSpline)
				{
					tempNodes.AddRange(GetCublicSplineNodes(GetRangeNodes(Nodes, NodeSections[i].StartIndex, NodeSections[i].EndIndex)));
					// Spline samples end on the next section's first node, so that duplicate is
					// removed unless this is the final section.
					if (i != NodeSections.Count - 1)
					{
						tempNodes.RemoveAt(tempNodes.Count - 1);
					}
				}
			}
			double time = 0;
			int j = 0;
			if (tempNodes.Count > 0)
				time = tempNodes[0].Time;

			// j is the search start for the next grid time and only moves forward, which keeps the
			// walk close to linear in the list length.
			while (time <= tempNodes[tempNodes.Count - 1].Time)
			{
				for (int i = j; i < tempNodes.Count; i++)
				{
					if (tempNodes[i].Time == time)
					{
						// Two nodes at the same time with different levels form a vertical edge
						// and are both emitted; an equal-level pair advances j without moving
						// time, so the duplicate collapses into one node.
						if (i + 1 < tempNodes.Count && tempNodes[i + 1].Time == tempNodes[i].Time)
						{
							if (tempNodes[i + 1].Level != tempNodes[i].Level)
							{
								revNodes.Add(new GeneralNode(tempNodes[i].Time, tempNodes[i].Level));
								revNodes.Add(new GeneralNode(tempNodes[i+1].Time, tempNodes[i+1].Level));
								time += TimeBase;
							}
							else
							{
								j++;
								break;
							}
						}
						else
						{
							revNodes.Add(new GeneralNode(tempNodes[i].Time, tempNodes[i].Level));
							time += TimeBase;
						}
						// The next search starts at the node just matched, or at 1 when that was
						// the first node.
						j = (i == 0) ? 1 : i;
						break;
					}
					else if (tempNodes[i].Time > time)
					{
						// The grid time falls between two nodes, so the level is interpolated
						// linearly between them.
						if (i - 1 >= 0)
						{
							double level;
							if (tempNodes[i].Level != tempNodes[i - 1].Level)
								level = tempNodes[i - 1].Level + (time - tempNodes[i - 1].Time) * (tempNodes[i].Level - tempNodes[i - 1].Level) / (tempNodes[i].Time - tempNodes[i - 1].Time);
							else
								level = tempNodes[i].Level;
							if (i - 1 < tempNodes.Count && tempNodes[i - 1].Time == time)
							{
								if (tempNodes[i - 1].Level != tempNodes[i].Level)
								{
									revNodes.Add(new GeneralNode(tempNodes[i - 1].Time, tempNodes[i - 1].Level));
									revNodes.Add(new GeneralNode(time, level));
									time += TimeBase;
								}
								else
								{
									j++;
									break;
								}
							}
							else
							{
								revNodes.Add(new GeneralNode(time, level));
								time += TimeBase;
							}
							if (i - 1 == 0)
								j = i;
							else
								j = i - 1;
							break;
						}
					}
				}
			}
			return revNodes;
		}

		/// <summary>
		/// Copies the nodes inside Start..End and adds boundary nodes where the range cuts between
		/// nodes: linear between General neighbours, or read from the TimeBase-resampled spline
		/// when a spline node is involved. It returns an empty list when Start is not before End.
		/// </summary>
		public static List<INode> CopyAssignRangeFullNodes(List<INode> Nodes, double Start, double End)
		{
			List<INode> NewNodes = new ();
			if (Start < End)
			{
				NewNodes.AddRange(Nodes.Where(t => Start <= t.Time && t.Time <= End).Select(t => new GeneralNode(t.Time, t.Level, t.Type)).Cast<INode>());
				// No node lies inside the range, so both boundary levels come from the pair that
				// encloses it: for (0,0),(100,100) with Start 20 and End 40, the result is
				// (20,20),(40,40).
				if (NewNodes.Count == 0)
				{
					for (int i = 0; i < Nodes.Count; i++)
					{
						if (Nodes[i].Time > End)
						{
							if (Nodes[i].Type == NodeType.General && Nodes[i - 1].Type == NodeType.General)
							{
								double StartLevel = Nodes[i - 1].Level + (Start - Nodes[i - 1].Time) * (Nodes[i].Level - Nodes[i - 1].Level) / (Nodes[i].Time - Nodes[i - 1].Time);
								NewNodes.Add(new GeneralNode(Start, StartLevel));
								double EndLevel = Nodes[i - 1].Level + (End - Nodes[i - 1].Time) * (Nodes[i].Level - Nodes[i - 1].Level) / (Nodes[i].Time - Nodes[i - 1].Time);
								NewNodes.Add(new GeneralNode(End, EndLevel));
							}
							else if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i - 1].Type == NodeType.CubicSpline)
							{
								List<INode> CubicNodes = new ();
								for (int p = i - 1; p >= 0; p--)
								{
									if (Nodes[p].Type == NodeType.General)
									{
										CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
										break;
									}
									else if (Nodes[p].Type == NodeType.CubicSpline)
										CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));

								}
								CubicNodes.Reverse();
								for (int p = i; p < Nodes.Count; p++)
								{
									if (Nodes[p].Type == NodeType.General)
									{
										CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
										break;
									}
									else if (Nodes[p].Type == NodeType.CubicSpline)
										CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
								}
								// Spline levels are taken from the resampled run only where a
								// resampled time equals Start or End exactly.
								List<INode> NewCpNodes = GenerateDataNodes(CubicNodes);
								foreach (INode node in NewCpNodes)
								{
									if (node.Time == Start)
										NewNodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
									else if (node.Time == End)
									{
										NewNodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
										break;
									}
								}
							}
							break;
						}
					}
				}
				else if (NewNodes.Count > 0)
				{
					// A head node is needed only when the data starts before Start and the first
					// copied node comes after it.
					if (NewNodes[0].Time > Start && Nodes[0].Time < Start)
					{
						for (int i = 0; i < Nodes.Count; i++)
						{
							if (Nodes[i].Time > Start)
							{
								// The spline run is gathered around whichever of the two
								// neighbours is a spline node, bounded by the nearest General node
								// on each side.
								if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i - 1].Type == NodeType.CubicSpline)
								{
									int index = -1;
									if (Nodes[i].Type == NodeType.CubicSpline)
										index = i;
									else if (Nodes[i - 1].Type == NodeType.CubicSpline)
										index = i - 1;
									List<INode> CubicNodes = new();
									for (int p = index - 1; p >= 0; p--)
									{
										if (Nodes[p].Type == NodeType.General)
										{
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
											break;
										}
										else if (Nodes[p].Type == NodeType.CubicSpline)
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));

									}
									CubicNodes.Reverse();
									for (int p = index; p < Nodes.Count; p++)
									{
										if (Nodes[p].Type == NodeType.General)
										{
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
											break;
										}
										else if (Nodes[p].Type == NodeType.CubicSpline)
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
									}
									List<INode> NewCpNodes = GenerateDataNodes(CubicNodes);
									foreach (INode node in NewCpNodes)
									{
										if (node.Time == Start)
										{
											NewNodes.Insert(0, new GeneralNode(node.Time, node.Level, node.Type));
											break;
										}
									}
								}
								else
								{
									double level = Nodes[i - 1].Level + (Start - Nodes[i - 1].Time) * (Nodes[i].Level - Nodes[i - 1].Level) / (Nodes[i].Time - Nodes[i - 1].Time);
									NewNodes.Insert(0, new GeneralNode(Start, level));
								}
								break;
							}
						}
					}
					// Same treatment for the tail, searching backward for the last node before
					// End.
					if (NewNodes[NewNodes.Count - 1].Time < End && Nodes[Nodes.Count - 1].Time > End)
					{
						for (int i = Nodes.Count - 1; i >= 0; i--)
						{
							if (Nodes[i].Time < End)
							{
								if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i + 1].Type == NodeType.CubicSpline)
								{
									int index = -1;
									if (Nodes[i].Type == NodeType.CubicSpline)
										index = i;
									else if (Nodes[i + 1].Type == NodeType.CubicSpline)
										index = i + 1;
									List<INode> CubicNodes = new();
									for (int p = index - 1; p >= 0; p--)
									{
										if (Nodes[p].Type == NodeType.General)
										{
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
											break;
										}
										else if (Nodes[p].Type == NodeType.CubicSpline)
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));

									}
									CubicNodes.Reverse();
									for (int p = index; p < Nodes.Count; p++)
									{
										if (Nodes[p].Type == NodeType.General)
										{
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
											break;
										}
										else if (Nodes[p].Type == NodeType.CubicSpline)
											CubicNodes.Add(new GeneralNode(Nodes[p].Time, Nodes[p].Level, Nodes[p].Type));
									}
									List<INode> NewCpNodes = GenerateDataNodes(CubicNodes);
									foreach (INode node in NewCpNodes)
									{
										if (node.Time == End)
										{
											NewNodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
											break;
										}
									}
								}
								else
								{
									double level = Nodes[i].Level + (End - Nodes[i].Time) * (Nodes[i + 1].Level - Nodes[i].Level) / (Nodes[i + 1].Time - Nodes[i].Time);
									NewNodes.Add(new GeneralNode(End, level));
								}
								break;
							}
						}
					}
				}
			}
			return NewNodes;
		}

		/// <summary>
		/// Copies only nodes with times inside Start..End, adding no boundary nodes, and returns an
		/// empty list when Start is not before End.
		/// </summary>
		public static List<INode> CopyAssignRangeNodes(List<INode> Nodes, double Start, double End)
		{
			List<INode> NewNodes = new();
			if (Start < End)
				NewNodes.AddRange(Nodes.Where(t => Start <= t.Time && t.Time <= End).Select(t => new GeneralNode(t.Time, t.Level, t.Type)).Cast<INode>());
			return NewNodes;
		}

		/// <summary>
		/// Returns the level step for one more repeated change. Each call counts up, and from the
		/// fourth call on the step grows as 3 to the power (count / 4) times the vertical TimeBase.
		/// The step is capped at 160 pixels and floored to a TimeBase multiple: at 10 px per unit,
		/// a step of 27 becomes 16.
		/// </summary>
		public static double GetRepeatLevel()
		{
			if (repeatLevelTimes >= repeatLevelTimesCountBase)
				repeatLevel = Math.Pow(repeatLevelCountBase, repeatLevelTimes / repeatLevelTimesCountBase) * VRulerProperties.TimeBase;
			repeatLevelTimes++;
			if (repeatLevel / VRulerProperties.ValuePerScale * (VRulerProperties.PixelPerScale * VRulerProperties.CurrentRatio) > repeatLevelMaxPixel)
			{
				repeatLevel = (repeatLevelMaxPixel / (VRulerProperties.PixelPerScale * VRulerProperties.CurrentRatio) * VRulerProperties.ValuePerScale);
				repeatLevel = (int)(repeatLevel / VRulerProperties.TimeBase) * VRulerProperties.TimeBase;
			}
			return repeatLevel;
		}

		/**********************************************************
		Function	:	ResetRepeatLevelCount
		Description	:	change to original step
		Argument	:	none
		Return		:	none
		**********************************************************/
		public static void ResetRepeatLevelCount()
		{
			// Restores the step to one vertical TimeBase and restarts the count.
			repeatLevel = VRulerProperties.TimeBase;
			repeatLevelTimes = 0;
		}


		/// <summary>
		/// Restarts the count but keeps the current step, which the next four calls return
		/// unchanged.
		/// </summary>
		internal static void ResetRepeatLevelTimes()
		{
			repeatLevelTimes = 0;
		}

		/**********************************************************
		Function	:	TimeBaseIsVisible
		Description	:	judge whether TimeBase is visible
		Argument	:	none
		Return		:	bool
		**********************************************************/
		private static bool TimeBaseIsVisible()
		{
			// True when a single TimeBase already covers more than the 160-pixel repeat cap on the
			// horizontal ruler.
			bool visible = false;
			double RepeatTimeBasePixels = TimeBase / HRulerProperties.ValuePerScale * (HRulerProperties.PixelPerScale * HRulerProperties.CurrentRatio);
			if (RepeatTimeBasePixels > repeatOffsetMaxPixel)
				visible = true;
			return visible;
		}
		/**********************************************************
		Function	:	GetRepeatOffset
		Description	:	get every time the repeatOffset
		Argument	:	none
		Return		:	double
		**********************************************************/
		public static double GetRepeatOffset()
		{
			// When one TimeBase is already wider than the cap, the step stays at TimeBase and the
			// count restarts; otherwise the step grows and is capped exactly like the level step.
			if (TimeBaseIsVisible())
			{
				repeatOffset = TimeBase;
				repeatTimes = 0;
			}
			else
			{
				if (repeatTimes >= repeatTimesCountBase)
					repeatOffset = Math.Pow(repeatOffsetCountBase, repeatTimes / repeatTimesCountBase) * TimeBase;
				repeatTimes++;
				if (repeatOffset / HRulerProperties.ValuePerScale * (HRulerProperties.PixelPerScale * HRulerProperties.CurrentRatio) > repeatOffsetMaxPixel)
				{
					repeatOffset = (repeatOffsetMaxPixel / (HRulerProperties.PixelPerScale * HRulerProperties.CurrentRatio) * HRulerProperties.ValuePerScale);
					repeatOffset = (int)(repeatOffset / HRulerProperties.TimeBase) * HRulerProperties.TimeBase;
				}
			}
			return repeatOffset;
		}
		/**********************************************************
		Function	:	ResetRepeatCount
		Description	:	change to original step
		Argument	:	none
		Return		:	none
		**********************************************************/
		public static void ResetRepeatCount()
		{
			// Restores the offset step to TimeBase and restarts the count.
			repeatOffset = TimeBase;
			repeatTimes = 0;
		}

		public static void ResetRepeatTimes()
		{
			// Restarts the count but keeps the current offset step.
			repeatTimes = 0;
		}
		/// <summary>
		/// Solves a tridiagonal system in place over n unknowns: du and dd are rewritten during
		/// elimination and c receives the values from the forward and backward passes.
		/// </summary>
		private static void CalculateTridiagonal(int n, double[] dl, double[] dd, double[] du, double[] c)
		{
			int i;
			n--;
			for (i = 0; i < n; ++i)
			{
				du[i] /= dd[i];
				dd[i + 1] -= dl[i] * du[i];
			}
			c[0] /= dd[0];
			for (i = 1; i <= n; ++i)
			{
				c[i] = (c[i] - c[i - 1] * c[i - 1]) / dd[i];
			}
			for (i = n - 1; i >= 0; --i)
			{
				c[i] -= c[i + 1] * du[i];
			}
		}

		/// <summary>
		/// Per-interval polynomial coefficients shared between GetCubicSplineFormula, which fills
		/// them, and GetCubicNode, which reads them, so both must use the same node list.
		/// </summary>
		private static double[] b = null;//系数矩阵
		private static double[] c = null;
		private static double[] d = null;
		private static double[] f = null;

		/// <summary>
		/// Works out, for each interval, f + b*dx + c*dx^2 + d*dx^3 with dx measured from the
		/// interval's left node. The interior c values come from the tridiagonal system, and the
		/// end values are extrapolated from their neighbours. It reads h[n-3] and writes u[n-4], so
		/// it needs at least four nodes.
		/// </summary>
		private static void GetCubicSplineFormula(List<INode> CubicNodes)
		{
			int n = CubicNodes.Count;
			double[] h = new double[n];
			double[] u = new double[n];
			double[] l = new double[n];
			double[] r = new double[n];
			int i;
			for (i = 0; i < n - 1; ++i)
			{
				h[i] = CubicNodes[i + 1].Time - CubicNodes[i].Time;
			}
			for (i = 0; i < n - 3; ++i)
			{
				u[i] = l[i] = h[i + 1];
			}
			f = new double[n];
			for (int ii = 0; ii < CubicNodes.Count; ii++)
			{
				f[ii] = CubicNodes[ii].Level;
			}
			c = new double[n];
			for (i = 0; i < n - 2; ++i)
			{
				r[i] = 2 * (h[i] + h[i + 1]);
				c[i] = 3 / h[i + 1] * (f[i + 2] - f[i + 1]) - 3 / h[i] * (f[i + 1] - f[i]);
			}
			// The first and last rows are adjusted so that the end coefficients can be derived
			// from their neighbours after the solve.
			r[0] += h[0] + h[0] * h[0] / h[1];
			r[n - 3] += h[n - 2] + h[n - 2] * h[n - 2] / h[n - 3];
			l[0] -= h[0] * h[0] / h[1];
			u[n - 4] -= h[n - 2] * h[n - 2] / h[n - 3];

			CalculateTridiagonal(n - 2, u, r, l, c);

			// The solve fills c from index 0 for the interior unknowns, so the values are shifted
			// up by one to free c[0] for the left end.
			for (i = n - 3; i >= 0; --i)
			{
				c[i + 1] = c[i];
			}
			c[0] = (1 + h[0] / h[1]) * c[1] - h[0] / h[1] * c[2];
			c[n - 1] = (1 + h[n - 2] / h[n - 3]) * c[n - 2] - h[n - 2] / h[n - 3] * c[n - 3];
			b = new double[n];
			d = new double[n];
			for (i = 0; i < n - 1; i++)
			{
				d[i] = (c[i + 1] - c[i]) / (3 * h[i]);
				b[i] = (f[i + 1] - f[i]) / h[i] - h[i] * (c[i + 1] + 2 * c[i]) / 3;
			}
		}


		/// <summary>
		/// Finds the first interior node whose time is after X and evaluates the polynomial of the
		/// interval before it; an X past the last interior node uses the last interval.
		/// </summary>
		private static double GetCubicNode(List<INode> CubicNodes, double X)
		{
			int n = CubicNodes.Count;
			double CubicValue = 0;
			int i = 0;
			bool found = false;
			i = 1;
			while (!found && i < n - 1)
			{
				if (X < CubicNodes[i].Time)
					found = true;
				else i++;
			}
			CubicValue = f[i - 1] + (X - CubicNodes[i-1].Time) * (b[i - 1] + (X - CubicNodes[i - 1].Time) * (c[i - 1] + (X - CubicNodes[i - 1].Time) * d[i - 1]));
			return CubicValue;
		}
		/// <summary>
		/// Public entry point to the time–level spline sampler.
		/// </summary>
		public static List<INode> GetCublicSplineNodes(List<INode> Nodes)
		{
			return GetCublicSplineNodes2(Nodes);
		}

		/*************************************************************************
		NAME							: GetDuplicateNodes
		DESCRIPTION						: 出力重复节点
		*************************************************************************/
		private static List<INode> GetDuplicateNodes(INode node, int Index, IList<INode> nodes)
		{
			// Collects the contiguous neighbours on each side that share both time and level with
			// the node, in list order and without the node itself.
			List<INode> sameLevelNodes = new();
			for (int i = Index - 1; i >= 0; i--)
			{
				if (nodes[i].Time == node.Time && nodes[i].Level == node.Level)
				{
					sameLevelNodes.Add(nodes[i]);
				}
				else
				{
					break;
				}
			}
			if (sameLevelNodes.Count > 0)
				sameLevelNodes.Reverse();
			for (int i = Index + 1; i < nodes.Count; i++)
			{
				if (nodes[i].Time == node.Time && nodes[i].Level == node.Level)
				{
					sameLevelNodes.Add(nodes[i]);
				}
				else
				{
					break;
				}
			}
			return sameLevelNodes;
		}

		/*************************************************************************
		NAME							: OptimizeNodes
		DESCRIPTION						: Node Optimization
		*************************************************************************/
		public static List<INode> OptimizeNodes(List<INode> Nodes)
		{
			// Changes the given list in place and returns it. The passes remove, in order:
			// repeated nodes, vertical steps at either end, nodes caught inside a vertical edge,
			// and middle General nodes that lie on the line through their neighbours.
			for (int i = 0; i < Nodes.Count; i++)
			{
				List<INode> DuplicateNodes = GetDuplicateNodes(Nodes[i], i, Nodes);
				if (DuplicateNodes.Count > 0)
				{
					for (int j = DuplicateNodes.Count - 1; j >= 0; j--)
					{
						Nodes.Remove(DuplicateNodes[j]);
					}
				}
			}
			// Leading and trailing nodes that share a time with their neighbour are stripped, so
			// the list neither starts nor ends on a vertical step.
			if (Nodes.Count >= 2)
			{
				while (Nodes[0].Time == Nodes[1].Time)
				{
					Nodes.RemoveAt(0);
					if (Nodes.Count < 2)
						break;
				}
				while (Nodes[Nodes.Count - 1].Time == Nodes[Nodes.Count - 2].Time)
				{
					Nodes.RemoveAt(Nodes.Count - 1);
					if (Nodes.Count < 2)
						break;
				}
			}
			for (int i = 0; i < Nodes.Count; i++)
			{
				if (i != 0 && i != Nodes.Count - 1)
				{
					// A node between two neighbours at one time sits inside a vertical edge: it is
					// removed, and if the neighbours also have equal levels the right one goes
					// too. The scan then restarts.
					if (Nodes[i - 1].Time == Nodes[i + 1].Time && Nodes[i - 1].Type == NodeType.General && Nodes[i + 1].Type == NodeType.General)
					{
						if (Nodes[i - 1].Level == Nodes[i + 1].Level)
						{
							Nodes.Remove(Nodes[i + 1]);
							Nodes.Remove(Nodes[i]);
						}
						else
						{
							Nodes.Remove(Nodes[i]);
						}
						i = 0;
					}
					else if (Nodes[i].Time != Nodes[i - 1].Time && Nodes[i + 1].Time != Nodes[i].Time && Nodes[i - 1].Type == NodeType.General && Nodes[i].Type == NodeType.General && Nodes[i + 1].Type == NodeType.General)
					{
						INode L = Nodes[i - 1];
						INode R = Nodes[i + 1];
						INode M = Nodes[i];
						// Collinearity is checked on truncated levels: for (0,0),(5,50),(10,100)
						// the middle node is removed, while (5,52.7) is kept because 52 differs
						// from 50.
						double slope = (R.Level - L.Level) / (R.Time - L.Time);
						double level = (int)(slope * (M.Time - L.Time) + L.Level);
						double ActualLevel = (int)Nodes[i].Level;
						if (level == ActualLevel)
						{
							Nodes.Remove(Nodes[i]);
							i = 0;
						}
					}
				}
				else if (i == 0)
				{
					// A first node followed by a node at time 0 is dropped.
					if (i + 1 < Nodes.Count && Nodes[i + 1].Time == 0)
					{
						Nodes.Remove(Nodes[i]);
						i = 0;
					}
				}
				else if (i == Nodes.Count - 1)
				{

				}
			}
			return Nodes;
		}

		/// <summary>
		/// Resamples onto the shared TimeBase grid.
		/// </summary>
		public static List<INode> GenerateDataNodes(List<INode> Nodes)
		{
				//generate all action data node for store
			return GenerateNodesByTimeBase(Nodes, TimeBase);
		}

		public static List<INode> GenerateDataNodes(List<INode> Nodes, double TimeUnit)
		{
			return GenerateNodesByTimeBase(Nodes, TimeUnit);
		}

		/// <summary>
		/// Keeps General sections as they are and resamples only spline sections, through PathCurve
		/// at TimeUnit steps. Spline levels are clamped to 0..100 and otherwise rounded to the
		/// nearest whole level.
		/// </summary>
		public static List<INode> GenerateCublicSplineNodes(List<INode> Nodes,double TimeUnit)
		{
			List<INode> revNodes = new();

			List<NodeSection> NodeSections = AnalyzeDataNodes(Nodes);

			for (int i = 0; i < NodeSections.Count; i++)
			{
				if (NodeSections[i].Type == SectionType.General)
				{
					INode node = new GeneralNode(Nodes[NodeSections[i].StartIndex].Time, Nodes[NodeSections[i].StartIndex].Level, Nodes[NodeSections[i].StartIndex].Type);
					revNodes.Add(node);
					if (i == NodeSections.Count - 1)
					{
						INode node2 = new GeneralNode(Nodes[NodeSections[i].EndIndex].Time, Nodes[NodeSections[i].EndIndex].Level, Nodes[NodeSections[i].EndIndex].Type);
						revNodes.Add(node2);
					}
				}
				else if (NodeSections[i].Type == SectionType.CublicSpline)
				{
					List<INode> tempNodes = new();
					List<INode> CurveNodes = GetRangeNodes(Nodes, NodeSections[i].StartIndex, NodeSections[i].EndIndex);
					var dotList = CurveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
					PathCurve path = new(dotList);
					double time = CurveNodes[0].Time;
					double endTime = CurveNodes[CurveNodes.Count - 1].Time;
					tempNodes.Add(new GeneralNode(CurveNodes[0].Time, CurveNodes[0].Level));
					time += TimeUnit;
					// Times are cut to three decimals after each step so that floating drift
					// cannot build up: 0.1 + 0.2 gives 0.30000000000000004, and this line makes it
					// 0.3.
					time = (int)(time * 1000) / 1000d;
					while (time < endTime)
					{
						double level = path.GetOrdinate(time);
                        if (level > 100)
                            level = 100;
                        else if (level < 0)
                            level = 0;
                        else
                            level = AlignToTimeBase(level, 1);
						tempNodes.Add(new GeneralNode(time, level));
						time += TimeUnit;
						time = (int)(time * 1000) / 1000d;
					}
					tempNodes.Add(new GeneralNode(CurveNodes[CurveNodes.Count - 1].Time, CurveNodes[CurveNodes.Count - 1].Level));
					revNodes.AddRange(tempNodes);
					// The last curve node is also the next section's first node, so it is removed
					// unless this is the final section.
					if (i != NodeSections.Count - 1)
					{
						revNodes.RemoveAt(revNodes.Count - 1);

					}
				}
			}
			return revNodes;
		}

		/// <summary>
		/// Same as the overload above, but spline levels are rounded to the nearest multiple of
		/// LevelUnit instead of 1.
		/// </summary>
		public static List<INode> GenerateCublicSplineNodes(List<INode> Nodes, double TimeUnit, double LevelUnit)
		{
			List<INode> revNodes = new ();

			List<NodeSection> NodeSections = AnalyzeDataNodes(Nodes);

			for (int i = 0; i < NodeSections.Count; i++)
			{
				if (NodeSections[i].Type == SectionType.General)
				{
					INode node = new GeneralNode(Nodes[NodeSections[i].StartIndex].Time, Nodes[NodeSections[i].StartIndex].Level, Nodes[NodeSections[i].StartIndex].Type);
					revNodes.Add(node);
					if (i == NodeSections.Count - 1)
					{
						INode node2 = new GeneralNode(Nodes[NodeSections[i].EndIndex].Time, Nodes[NodeSections[i].EndIndex].Level, Nodes[NodeSections[i].EndIndex].Type);
						revNodes.Add(node2);
					}
				}
				else if (NodeSections[i].Type == SectionType.CublicSpline)
				{
					List<INode> tempNodes = new();
					List<INode> CurveNodes = GetRangeNodes(Nodes, NodeSections[i].StartIndex, NodeSections[i].EndIndex);
					var dotList = CurveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
					PathCurve path = new (dotList);
					double time = CurveNodes[0].Time;
					double endTime = CurveNodes[CurveNodes.Count - 1].Time;
					tempNodes.Add(new GeneralNode(CurveNodes[0].Time, CurveNodes[0].Level));
					time += TimeUnit;
					time = (int)(time * 1000) / 1000d;
					while (time < endTime)
					{
						double level = path.GetOrdinate(time);
						if (level > 100)
							level = 100;
						else if (level < 0)
							level = 0;
						else
							level = AlignToTimeBase(level, LevelUnit);
						tempNodes.Add(new GeneralNode(time, level));
						time += TimeUnit;
						time = (int)(time * 1000) / 1000d;
					}
					tempNodes.Add(new GeneralNode(CurveNodes[CurveNodes.Count - 1].Time, CurveNodes[CurveNodes.Count - 1].Level));
					revNodes.AddRange(tempNodes);
					if (i != NodeSections.Count - 1)
					{
						revNodes.RemoveAt(revNodes.Count - 1);

					}
				}
			}
			return revNodes;
		}

		/// <summary>
		/// Wraps node times and levels as dots for a PathCurve.
		/// </summary>
		private static PathCurve GeneratePathCurve(IEnumerable<INode> nodes)
		{
			var dotList = nodes.Select(node => new Dot(node.Time, node.Level)).Cast<IDot>().ToList();
			return new PathCurve(dotList);
		}

		/// <summary>
		/// Paints a node list into a new bitmap: background, two margin lines, straight lines for
		/// General pairs, and spline runs sampled once per horizontal pixel. A level maps to y =
		/// margin - 1 + (VerticalMax - level) x pixels per level. With height 100 and MarginRatio
		/// 1, the margin is 10 and levels 100 and 0 land at 9 and 89.
		/// </summary>
		public static Bitmap GetPreviewGraphic(ActionGraphicProperties GraphicProperties, List<INode> Nodes)
		{
			Bitmap bitmap = new (GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
			Graphics g = Graphics.FromImage(bitmap);
			previewActionBitmapMargin = GraphicProperties.GraphicSize.Height * (GraphicProperties.MarginRatio / 10f);
			g.FillRectangle(GraphicProperties.BackgroundColor, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
			g.DrawLine(GraphicProperties.BorderColor, 0, previewActionBitmapMargin - 1, GraphicProperties.GraphicSize.Width, previewActionBitmapMargin - 1);
			g.DrawLine(GraphicProperties.BorderColor, 0, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1);
			if (Nodes.Count >= 2)
			{
				pixelsPerHScaleValue = GraphicProperties.GraphicSize.Width / GraphicProperties.ScaleMaxValue.HorizontalMax;
				pixelsPerVScaleValue = ((GraphicProperties.GraphicSize.Height - (2 * previewActionBitmapMargin)) / GraphicProperties.ScaleMaxValue.VerticalMax);

				indexPairs.Clear();
				startIndex = -1;
				endIndex = -1;
				recording = false;

				// Straight pairs are drawn at once, while spline runs are only recorded here and
				// drawn in the second loop.
				for (i = 0; i < Nodes.Count - 1; i++)
				{
					if (Nodes[i].Type == NodeType.General && Nodes[i + 1].Type == NodeType.General)
						g.DrawLine(GraphicProperties.DrawLineColor, (float)(Nodes[i].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + ((GraphicProperties.ScaleMaxValue.VerticalMax - Nodes[i].Level) * pixelsPerVScaleValue)), (float)(Nodes[i + 1].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + ((GraphicProperties.ScaleMaxValue.VerticalMax - Nodes[i + 1].Level) * pixelsPerVScaleValue)));
					else
					{
						if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i + 1].Type == NodeType.CubicSpline)
						{
							if (!recording)
							{
								recording = true;
								startIndex = i;
							}
							else
							{
								if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.General)
								{
									recording = false;
									endIndex = i + 1;
									IndexPair sectionIndex = new (startIndex, endIndex);
									indexPairs.Add(sectionIndex);
									startIndex = -1;
									endIndex = -1;
								}
								else if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.CubicSpline && i+1 == Nodes.Count-1)
								{
									recording = false;
									endIndex = i + 1;
									IndexPair sectionIndex = new (startIndex, endIndex);
									indexPairs.Add(sectionIndex);
									startIndex = -1;
									endIndex = -1;
								}
							}
						}
					}
				}
				foreach (IndexPair sectionIndex in indexPairs)
				{
					List<INode> CurveNodes = new ();
					for (int index = sectionIndex.Index1; index <= sectionIndex.Index2; index++)
					{
						var CurveNode = Nodes[index];
						CurveNodes.Add(new GeneralNode(CurveNode.Time, CurveNode.Level, CurveNode.Type));
					}
					var dotList = CurveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
					PathCurve path = new (dotList);
					List<PointF> afterRevList = new ();
					double StartX = CurveNodes[0].Time * pixelsPerHScaleValue;
					double StartY = (100 - CurveNodes[0].Level) * pixelsPerVScaleValue;
					PointF p0 = new ((float)StartX, (float)StartY);
					double EndX = CurveNodes[CurveNodes.Count - 1].Time * pixelsPerHScaleValue;
					double EndY = (100 - CurveNodes[CurveNodes.Count - 1].Level) * pixelsPerVScaleValue;
					PointF p1 = new ((float)EndX, (float)EndY);

					// One horizontal pixel in time units, used as the sampling step along the
					// curve.
					double precision = (GraphicProperties.ScaleMaxValue.HorizontalMax) / (GraphicProperties.GraphicSize.Width);
					// Start and end are turned into whole pixels inside the run: StartX 10.3
					// rounds to 10 and is bumped to 11, while an exact EndX of 20 is pulled back
					// to 19.
					int xStart = Convert.ToInt32(StartX);
					if (StartX % 1 != 0)
						xStart += 1;
					int xEnd = Convert.ToInt32(EndX);
					if (EndX % 1 == 0)
						xEnd -= 1;
					float maxMargin = previewActionBitmapMargin;
					float maxHeight = GraphicProperties.GraphicSize.Height - previewActionBitmapMargin;

					for (int xApostrophe = 0; xApostrophe <= xEnd - xStart; xApostrophe += 1)
					{
						double xValue = CurveNodes[0].Time + xApostrophe * precision;
						double yValue = path.GetOrdinate(xValue);
						float xPixel = (float)(xValue / GraphicProperties.ScaleMaxValue.HorizontalMax * GraphicProperties.GraphicSize.Width);
						float yPixel = (float)(previewActionBitmapMargin + ((100 - yValue) / GraphicProperties.ScaleMaxValue.VerticalMax) * (GraphicProperties.GraphicSize.Height - 2 * previewActionBitmapMargin));
						// Curve samples are held between the two margin lines so overshoot is not
						// drawn outside the plot.
						if (yPixel < maxMargin)
							yPixel = maxMargin;
						if (yPixel > maxHeight)
							yPixel = maxHeight;
						afterRevList.Add(new PointF(xPixel, yPixel));
					}
					// The exact run endpoints are added around the sampled pixels so the curve
					// joins the neighbouring lines.
					afterRevList.Insert(0, p0);
					afterRevList.Add(p1);
					for (int xApostrophe = 0; xApostrophe < afterRevList.Count - 1; xApostrophe++)
					{
						g.DrawLine(GraphicProperties.DrawLineColor, afterRevList[xApostrophe], afterRevList[xApostrophe + 1]);
					}
					afterRevList.Clear();
					CurveNodes.Clear();
					dotList.Clear();
					path = null;
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Paints up to 7 enabled channels of a section as stacked rows below a name strip, on a
		/// background with rounded corners. Each row height is (height - 6 - 28 - 3 per row)
		/// divided by the row count: 200 px and 4 rows give 38.5 px. Each channel is scaled in X to
		/// its own last node time.
		/// </summary>
		public static Bitmap GetPreviewGraphic(ActionGraphicProperties GraphicProperties, ISection Section)
		{
			Bitmap bitmap = new (GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
			Graphics g = Graphics.FromImage(bitmap);
			if (Section != null && Section.Channels.Count > 0)
			{
				// The horizontal maximum is set from the first channel's last node time and stays
				// on GraphicProperties after the call.
				if (Section.Channels[0].Nodes.Count > 0)
					GraphicProperties.ScaleMaxValue.HorizontalMax = Section.Channels[0].Nodes[Section.Channels[0].Nodes.Count - 1].Time;
			}
			// A null Section counts as having no enabled channels.
			float nameCount = Section?.Channels.Where(ch => ch.Enable).Aggregate(0f, (current, ch) => current + 1) ?? 0f;
			if (nameCount > 7)
				nameCount = 7;
			int DrawNameStartIndex = 0;
			double totalHeight = GraphicProperties.GraphicSize.Height - 6 - nameHeight * 2 - nameCount * 3;
			double pixelHeight = totalHeight / nameCount;
			double pixelsPerScale = pixelHeight / 100;
			drawStartPosition = new PointF(arcRadius, arcRadius);
			// Two overlapping rectangles and four quarter pies build a background with rounded
			// corners.
			g.FillRectangle(GraphicProperties.BackgroundColor, drawStartPosition.X, 0, GraphicProperties.GraphicSize.Width - 2 * arcRadius, GraphicProperties.GraphicSize.Height);
			g.FillRectangle(GraphicProperties.BackgroundColor, 0, drawStartPosition.Y, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - 2 * arcRadius);
			g.FillPie(GraphicProperties.BackgroundColor, 0, 0, 2 * arcRadius, 2 * arcRadius, 180, 90);
			g.FillPie(GraphicProperties.BackgroundColor, 0, GraphicProperties.GraphicSize.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 90, 90);
			g.FillPie(GraphicProperties.BackgroundColor, GraphicProperties.GraphicSize.Width - 2 * arcRadius, 0, 2 * arcRadius, 2 * arcRadius, 270, 90);
			g.FillPie(GraphicProperties.BackgroundColor, GraphicProperties.GraphicSize.Width - 2 * arcRadius, GraphicProperties.GraphicSize.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 0, 90);
			if (Section != null && Section.Channels.Count < nameCount)
			{
				nameCount = Section.Channels.Count;
			}
			g.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius - 2, 6 + nameHeight - 1, GraphicProperties.GraphicSize.Width - arcRadius + 2, 6 + nameHeight - 1);
			for (i = 0; i < nameCount; i++)
			{
				double baseOffset = 6 + nameHeight + i * (pixelHeight + 3);
				double drawPixelPerHScaleValue = 0;
				// The search for the next enabled channel resumes after the one drawn in the
				// previous row, so each row shows a different channel.
				for (j = DrawNameStartIndex; j < Section.Channels.Count; j++)
				{
					if (Section.Channels[j].Enable)
					{
						if (Section.Channels[j].Nodes.Count > 0)
							drawPixelPerHScaleValue = (GraphicProperties.GraphicSize.Width - 2 * arcRadius) / (Section.Channels[j].Nodes[Section.Channels[j].Nodes.Count - 1].Time);
						List<NodeSection> NodeSections = AnalyzeDataNodes(Section.Channels[j].Nodes);
						List<PointF> pointFs = new ();
						foreach (NodeSection section in NodeSections)
						{
							if (section.Type == SectionType.General)
							{
								pointFs.Add(new PointF((float)(0 + arcRadius + Section.Channels[j].Nodes[section.StartIndex].Time * drawPixelPerHScaleValue), (float)(0 + baseOffset + (100 - Section.Channels[j].Nodes[section.StartIndex].Level) * pixelsPerScale)));
								pointFs.Add(new PointF((float)(0 + arcRadius + Section.Channels[j].Nodes[section.EndIndex].Time * drawPixelPerHScaleValue), (float)(0 + baseOffset + (100 - Section.Channels[j].Nodes[section.EndIndex].Level) * pixelsPerScale)));
							}
							else if (section.Type == SectionType.CublicSpline)
							{
								List<INode> CurveNodes = GetRangeNodes(Section.Channels[j].Nodes, section.StartIndex, section.EndIndex);
								INode start = CurveNodes[0];
								INode end = CurveNodes[CurveNodes.Count - 1];
								List<PointF> nodes = CurveNodes.Select(nd => new PointF((float)(nd.Time * drawPixelPerHScaleValue), (float)((100 - nd.Level) * pixelsPerScale))).ToList();
								double nodesXx = pointFs.Count > 0 ? pointFs[pointFs.Count - 1].X : arcRadius;
								// The spline is sampled in pixel space; the drawing width bounds
								// the samples in X and the vertical limit of 0..row height clamps
								// them in Y.
								DrawingActionProperties Properties = new () { DrawingSize = new Size((int)((end.Time - start.Time) * (GraphicProperties.GraphicSize.Width - 2 * arcRadius) / Section.Length + nodesXx), (int)pixelHeight), HScaleStatus = { Min = CurveNodes[0].Time, Max = CurveNodes[CurveNodes.Count - 1].Time, CurrentValue = CurveNodes[0].Time }, VScaleStatus = { Min = 0, Max = 100 }, Margin = { Left = 0, Right = 0, Top = 0, Bottom = 0 } };
								Properties.VerticalLimit = new Limit(0, Properties.DrawingSize.Height);
								List<PointF> cubicNodes = GetCublicSplineNodes(nodes, Properties);
								pointFs.AddRange(cubicNodes.Select(pt => new PointF(arcRadius + pt.X, (float)(baseOffset + pt.Y))));
								// Adjacent sections share a node, so the duplicate last sample is
								// removed except after the final section.
								if (NodeSections.IndexOf(section) != NodeSections.Count - 1)
									pointFs.RemoveAt(pointFs.Count - 1);
							}
						}
						for (int index = 0; index < pointFs.Count - 1; index++)
						{
							g.DrawLine(GraphicProperties.DrawLineColor, pointFs[index], pointFs[index + 1]);
						}
						DrawNameStartIndex = j + 1;
						break;
					}
				}
				g.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, (float)(6 + nameHeight + (i + 1) * (pixelHeight + 3) - 2), GraphicProperties.GraphicSize.Width - arcRadius, (float)(6 + nameHeight + (i + 1) * (pixelHeight + 3) - 2));
				g.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, (float)(6 + nameHeight + (i + 1) * (pixelHeight + 3)), GraphicProperties.GraphicSize.Width - arcRadius, (float)(6 + nameHeight + (i + 1) * (pixelHeight + 3)));
			}
			return bitmap;
		}

		/// <summary>
		/// Paints each curve by sampling GetOrdinate at every unit step from its first to its last
		/// dot, using curve units directly as pixels. Y is clamped to the bitmap, and a sample
		/// landing exactly on the last abscissa is pinned to the right edge.
		/// </summary>
		public static Bitmap GetGammaAdjustPreviewGraphic(GammaAdjustGraphicProperties GraphicProperties, List<ICurve> Curves)
		{
			Bitmap bitmap = new Bitmap((int)GraphicProperties.GraphicSize.Width, (int)GraphicProperties.GraphicSize.Height);
			Graphics g = Graphics.FromImage(bitmap);
			g.FillRectangle(GraphicProperties.BackgroundBrush, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
			if (GraphicProperties.MarginPen != null)
				g.DrawRectangle(GraphicProperties.MarginPen, 0, 0, GraphicProperties.GraphicSize.Width - 1, GraphicProperties.GraphicSize.Height - 1);
			foreach (ICurve curve in Curves)
			{
				List<PointF> revNodes = new();
				double start = curve.PathDots[0].Abscissa;
				double nowX = curve.PathDots[curve.PathDots.Count - 1].Abscissa;
				for (double i = start; i <= nowX; i += 1)
				{
					double valueY = curve.GetOrdinate(i);
					if (valueY >= GraphicProperties.GraphicSize.Height-1)
						valueY = GraphicProperties.GraphicSize.Height-1;
					else if (valueY <= 0)
						valueY = 0;
					double valueX = 0;
					if (i == nowX)
						valueX = GraphicProperties.GraphicSize.Width - 1;
					else
						valueX = i;
					PointF pt = new PointF((float)valueX, (float)valueY);
					revNodes.Add(pt);
				}
				if(revNodes.Count >= 2)
				    g.DrawLines(GraphicProperties.LinePen, revNodes.ToArray());
			}
			return bitmap;
		}

		/// <summary>
		/// An empty list is returned as the same instance instead of a copy.
		/// </summary>
		public static List<INode> GetInvertNodes(List<INode> Nodes)
		{
			return Nodes.Count > 0 ? GetInvertNodes(Nodes[0].Time, Nodes[Nodes.Count - 1].Time, Nodes) : Nodes;
		}

		public static List<INode> GetReverseNodes(List<INode> Nodes)
		{
			return Nodes.Count > 0 ? GetReverseNodes(Nodes[0].Time, Nodes[Nodes.Count - 1].Time, Nodes) : Nodes;
		}

		/// <summary>
		/// A lone vertical step of two General nodes is returned unchanged. Otherwise the nodes are
		/// resampled on the timeBase grid and each level is replaced by the curve's value taken at
		/// that level.
		/// </summary>
		private static IEnumerable<INode> GetCurveAdjustNodes(List<INode> nodes, ICurve curve, double timeBase)
		{
			if (nodes.Count == 2)
				if (nodes[0].Type == NodeType.General && nodes[1].Type == NodeType.General)
					if (nodes[0].Time == nodes[1].Time)
						return nodes;
			List<INode> revNodes = new();
			revNodes = GenerateNodesByTimeBase(nodes, timeBase);
			foreach (INode i in revNodes)
			{
				i.Level = curve.GetOrdinate(i.Level);
			}
			return revNodes;
		}

		/// <summary>
		/// Remaps levels through the curve in place, straight sections only. Sections are processed
		/// from last to first, so replacing one with a different node count leaves the index ranges
		/// of earlier sections valid.
		/// </summary>
		public static List<INode> GetGammaAdjustNodes(List<INode> Nodes, ICurve Curve, double TimeBase)
		{
			if (Curve == null || Curve.PathDots.Count < 2)
				return Nodes;
			List<NodeSection> NodeSections = AnalyzeDataNodes(Nodes);
			for (int j = NodeSections.Count - 1; j >= 0; j--)
			{
				if (NodeSections[j].Type == SectionType.General)
				{
					List<INode> temp = GetRangeNodes(Nodes, NodeSections[j].StartIndex, NodeSections[j].EndIndex);
					IEnumerable<INode> revNodes = GetCurveAdjustNodes(temp, Curve, TimeBase);
					Nodes.RemoveRange(NodeSections[j].StartIndex, NodeSections[j].EndIndex - NodeSections[j].StartIndex + 1);
					Nodes.InsertRange(NodeSections[j].StartIndex, revNodes);
				}
			}
			return Nodes;
		}

		/// <summary>
		/// Rounds halves away from zero and clamps to 0..100: 50.5 gives 51, -0.4 gives 0 and 100.6
		/// gives 100.
		/// </summary>
		private static int GetIntegerLevel(double Value)
		{
			int Result = (int)Math.Round(double.Parse(Value.ToString()), MidpointRounding.AwayFromZero);
			if (Result > 100)
				Result = 100;
			else if (Result < 0)
				Result = 0;
			return Result;
		}

		/// <summary>
		/// True for exactly four nodes shaped as a high plateau, a drop at one time, and a low
		/// plateau, with time moving forward: (0,80),(100,80),(100,0),(250,0).
		/// </summary>
		public static bool IsFlashingNodes(List<INode> Nodes)
		{
			bool isFlashingNode = false;
			if (Nodes != null && Nodes.Count == 4)
			{
				INode FirstNode = Nodes[0];
				INode SecondNode = Nodes[1];
				INode ThirdNode = Nodes[2];
				INode FourthNode = Nodes[3];
				if (FirstNode.Level == SecondNode.Level && SecondNode.Time > FirstNode.Time && SecondNode.Time == ThirdNode.Time && SecondNode.Level != ThirdNode.Level && ThirdNode.Level == FourthNode.Level && FourthNode.Time > ThirdNode.Time)
					if (SecondNode.Level > ThirdNode.Level)
						isFlashingNode = true;
			}
			return isFlashingNode;
		}

		/// <summary>
		/// Same shape test, with the first plateau lower than the second.
		/// </summary>
		public static bool IsInitialLowFlashingNodes(List<INode> Nodes)
		{
			bool isInitialLowFlashingNode = false;
			if (Nodes != null && Nodes.Count == 4)
			{
				INode FirstNode = Nodes[0];
				INode SecondNode = Nodes[1];
				INode ThirdNode = Nodes[2];
				INode FourthNode = Nodes[3];
				if (FirstNode.Level == SecondNode.Level && SecondNode.Time > FirstNode.Time && SecondNode.Time == ThirdNode.Time && SecondNode.Level != ThirdNode.Level && ThirdNode.Level == FourthNode.Level && FourthNode.Time > ThirdNode.Time)
					if (SecondNode.Level < ThirdNode.Level)
						isInitialLowFlashingNode = true;
			}
			return isInitialLowFlashingNode;
		}

		/// <summary>
		/// Finds time ranges where the list repeats the high-then-low four-node pattern. The first
		/// match gives the on-time and off-time, and the following groups of four are checked
		/// against them. Each range is added when its start is before its end, and at least six
		/// nodes are needed to enter the loop.
		/// </summary>
		public static List<Range> GetFlashingNodeSections(List<INode> Nodes)
		{
			List<Range> Sections = new();
			for (int i = 0; i < Nodes.Count - 5; i++)
			{
				List<INode> revNodes = GetRangeNodes(Nodes, i, i + 3);
				if (IsFlashingNodes(revNodes))
				{
					double start = revNodes[0].Time;
					double end = 0;
					double flname = 0;
					int j;
					flname = revNodes[1].Time - revNodes[0].Time;
					double flof = revNodes[3].Time - revNodes[2].Time;
					// Groups are tested four nodes at a time; a matching group jumps j past
					// itself, so the next test starts at the group that follows.
					for (j = i + 4; j <= Nodes.Count - 4; j++)//四个为一个点
					{
						List<INode> nnodes = GetRangeNodes(Nodes, j, j + 3);
						if (IsFlashingNodes(nnodes))
						{
							j = j + 3;
							// When the matching group is the last one in the list, the range end
							// is decided from how far this group still keeps the measured on-time
							// and off-time.
							if (j == Nodes.Count - 1)
							{
								if (nnodes[0].Level == nnodes[1].Level)//3,4,已经相等
								{
									if (nnodes[1].Time - nnodes[0].Time == flname)//T1正确
									{
										if (nnodes[1].Time == nnodes[2].Time)//4,5,相等
										{
											if (nnodes[3].Time - nnodes[2].Time > flof)//T2正确;Nodes[j]为t1变化点
											{
												end = nnodes[2].Time + flof;
											}
											else//后两个周期相等：节点数小于等于j=Nodes.Count-2
											{
												end = nnodes[3].Time;
											}
										}
										else end = nnodes[1].Time;//5,6,不相等，Nodes[j]为t1变化点
									}
									else if (nnodes[1].Time - nnodes[0].Time > flname)
									{
										end = nnodes[0].Time + flname;
									}
									else end = nnodes[1].Time;
								}
								else end = nnodes[0].Time;
							}
						}
						else//非周期点
						{
							// The first group that does not match ends the run, and the end is
							// placed at the last point that still follows the measured timing.
							if (nnodes[0].Level == nnodes[1].Level)//3,4,相等
							{
								if (nnodes[1].Time - nnodes[0].Time == flname)//T1正确
								{
									if (nnodes[1].Time == nnodes[2].Time)//4,5,相等
									{
										if (nnodes[3].Time - nnodes[2].Time > flof)//T2正确;
										{
											end = nnodes[2].Time + flof;
										}
										else//后两个周期相等：节点数小于等于j=Nodes.Count-2
										{
											end = nnodes[3].Time;
										}
									}
									else end = nnodes[1].Time;//4,5，不相等
								}
								else if (nnodes[1].Time - nnodes[0].Time > flname)
								{
									end = nnodes[0].Time + flname;
								}
								else end = nnodes[1].Time;
							}
							else end = nnodes[0].Time;
							break;
						}
					}
					// No end was set inside the loop, so it is taken from the last nodes: one
					// off-time after Nodes[j-2] when the last gap is at least that long, and
					// Nodes[j-2] itself otherwise.
					if (end == 0)//由于T2的长度，最后几个数均不变，而非周期点
					{
						if (Nodes.Count - 4 <= j && j <= Nodes.Count - 1)
						{
							if (Nodes[j - 1].Time - Nodes[j - 2].Time >= flof)
								end = Nodes[j - 2].Time + flof;//因为最后一个至少是一个周期
							else end = Nodes[j - 2].Time;
						}
					}
					if (start < end)
					{
						Range range = new (start, end);
						Sections.Add(range);
					}
					i = j + 1;
				}
			}
			return Sections;
		}

		/// <summary>
		/// Snaps an offset to the first mark or node, in list order, whose window contains it; the
		/// window spans 2 pixels before to 3 pixels after. With 10 values per scale at 10 px per
		/// scale and ratio 1, one pixel is 1 unit, so a mark at 50 catches offsets 48 to 53.
		/// </summary>
		public static double SnapTo(SnapType type, double offset, IChannel channel, HorizontalRulerProperties hRulerProperties)
		{
			double snapOffset = 0;
			// Value units covered by one pixel at the current zoom.
			double snapScope = hRulerProperties.ValuePerScale / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
			switch (type)
			{
				case SnapType.ToMarker:
					if (channel.Marks.Count > 0)
					{
						bool snapped = false;
						foreach (IMark mark in channel.Marks)
						{
							double MinValue = mark.Offset - 2 * snapScope;
							double MaxValue = mark.Offset + 3 * snapScope;
							if (MinValue <= offset && offset <= MaxValue)
							{
								snapped = true;
								snapOffset = mark.Offset;
								break;
							}
						}
						if (!snapped)
							snapOffset = offset;
					}
					else
						snapOffset = offset;
					break;
				case SnapType.ToRulerScale:
					break;
				case SnapType.ToTurningPoint:
					// Snapping to nodes needs at least two of them; otherwise the offset is
					// returned as given.
					if (channel.Nodes.Count >= 2)
					{
						bool snapped = false;
						foreach (INode node in channel.Nodes)
						{
							double MinValue = node.Time - 2 * snapScope;
							double MaxValue = node.Time + 3 * snapScope;
							if (MinValue <= offset && offset <= MaxValue)
							{
								snapped = true;
								snapOffset = node.Time;
								break;
							}
						}
						if (!snapped)
							snapOffset = offset;
					}
					else
						snapOffset = offset;
					break;
			}
			return snapOffset;
		}

		/// <summary>
		/// Returns the lowest and highest level nodes in index order, or null for an empty list.
		/// Mirrored pairs are compared from both ends, and only the larger of each pair is tested
		/// against the maximum. For levels 10, 90, 30 the result is the 10 node followed by the 90
		/// node. A single node is returned twice.
		/// </summary>
		public static List<INode> GetDrawNode(List<INode> Nodes)
		{
			List<INode> nodes = null;
			if (Nodes.Count > 0)
			{
				nodes = new List<INode>();
				INode max = Nodes[0];
				INode min = Nodes[0];
				int maxIndex = 0;
				int minIndex = 0;
				if (Nodes.Count % 2 == 1)
				{
					// With an odd count, index 0 seeds both results and indices 1..n-1 are paired
					// as (1,n-1), (2,n-2) and so on, so every node is examined.
					for (int i = 1; i <= (Nodes.Count - 1) / 2; i++)
					{
						if (Nodes[i].Level > Nodes[Nodes.Count - i].Level)
						{
							if (Nodes[i].Level > max.Level)
							{
								max = Nodes[i];
								maxIndex = i;
							}
							if (Nodes[Nodes.Count - i].Level < min.Level)
							{
								min = Nodes[Nodes.Count - i];
								minIndex = Nodes.Count - i;
							}
						}
						else
						{
							if (Nodes[Nodes.Count - i].Level > max.Level)
							{
								max = Nodes[Nodes.Count - i];
								maxIndex = Nodes.Count - i;
							}
							if (Nodes[i].Level < min.Level)
							{
								min = Nodes[i];
								minIndex = i;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < Nodes.Count / 2; i++)
					{
						if (Nodes[i].Level > Nodes[Nodes.Count - i - 1].Level)
						{
							if (Nodes[i].Level > max.Level)
							{
								max = Nodes[i];
								maxIndex = i;
							}
							if (Nodes[Nodes.Count - i - 1].Level < min.Level)
							{
								min = Nodes[Nodes.Count - i - 1];
								minIndex = Nodes.Count - i - 1;
							}
						}
						else
						{
							if (Nodes[Nodes.Count - i - 1].Level > max.Level)
							{
								max = Nodes[Nodes.Count - i - 1];
								maxIndex = Nodes.Count - i - 1;
							}
							if (Nodes[i].Level < min.Level)
							{
								min = Nodes[i];
								minIndex = i;
							}
						}
					}
				}
				// The two nodes go out in the order they appear in the list, so the segment drawn
				// between them rises or falls the same way as the data.
				if (maxIndex < minIndex)
				{
					nodes.Add(max);
					nodes.Add(min);
				}
				else
				{
					nodes.Add(min);
					nodes.Add(max);
				}
			}
			return nodes;
		}
	}
}
