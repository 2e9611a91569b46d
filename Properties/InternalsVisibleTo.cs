// The tests (tests/Alvovio.Tests) drive the agent tools' internal classes directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Alvovio.Tests")]
// The 64-bit native helper (IpcClient64) reads and answers the Ipc packets of IpcServerWin64.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IpcClient64")]
