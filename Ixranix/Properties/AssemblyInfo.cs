using System.Runtime.CompilerServices;

// The tests call the internal exporter classes.
[assembly: InternalsVisibleTo("Ixranix.Tests")]
