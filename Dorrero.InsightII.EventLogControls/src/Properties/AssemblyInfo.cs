using System.Runtime.CompilerServices;

// EventLogHost is internal: the data-log view factory and the tests create it.
[assembly: InternalsVisibleTo("Dorrero.InsightII.UIBuilder")]
[assembly: InternalsVisibleTo("InsightII.Tests")]
