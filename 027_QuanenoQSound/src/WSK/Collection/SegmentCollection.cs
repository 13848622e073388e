/*
 * An ordered list of segments with no behaviour beyond List.
 */
using Quaneno.QSound.WSK.Core;
using System.Collections.Generic;

namespace Quaneno.QSound.WSK.Collection;

public class SegmentCollection : List<Segment> { }
