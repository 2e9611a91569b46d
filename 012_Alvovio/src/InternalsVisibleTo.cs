// The tests (tests/Alvovio.Tests) drive the agent tools' internal classes directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Alvovio.Tests")]
