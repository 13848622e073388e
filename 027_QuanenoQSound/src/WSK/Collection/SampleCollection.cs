/*
 * A plain list of integer sample values with no added behaviour.
 */
using System.Collections.Generic;

namespace Quaneno.QSound.WSK.Collection;
public class SampleCollection : List<int> { }
