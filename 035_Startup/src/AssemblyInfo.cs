using Quaneno.Core;

// The window caption and the About dialog read the product name, version and copyright from the
// entry assembly.
[assembly: QuanenoProductName(QuanenoQSoundAssemblyInfo.QuanenoProductName, QuanenoQSoundAssemblyInfo.QuanenoShortProductName)]
[assembly: QuanenoProductVersion(QSoundAssemblyInfo.Major, QSoundAssemblyInfo.Minor, QuanenoQSoundAssemblyInfo.QuanenoBuild, QuanenoQSoundAssemblyInfo.QuanenoRevision)]
[assembly: QuanenoCopyright("2009")]
