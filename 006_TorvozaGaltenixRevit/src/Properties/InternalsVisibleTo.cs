using System.Runtime.CompilerServices;

// The tests drive the plug-in's internal managers and synchronizer through the Revit stand-in.
[assembly: InternalsVisibleTo("Galtenix.Tests")]
