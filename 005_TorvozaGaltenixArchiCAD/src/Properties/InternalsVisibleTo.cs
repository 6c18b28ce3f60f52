using System.Runtime.CompilerServices;

// The native add-on's stand-in (stubs/ArchiCAD) and the tests reach ACCallbackHandler's
// constructor, which only GaltenixHandler.RegisterCallbacks calls in the program.
[assembly: InternalsVisibleTo("ArchiCAD")]
[assembly: InternalsVisibleTo("Galtenix.Tests")]
