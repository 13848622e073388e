using System.Runtime.CompilerServices;

// The tests run Q-Sound's services (internal classes of this part) the way the main form calls them.
[assembly: InternalsVisibleTo("Quaneno.Tests")]
