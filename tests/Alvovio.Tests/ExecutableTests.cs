using Alvovio.Diag.Framework.WinApi;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Executable reads the PE headers of files the build produced.
    /// </summary>
    public class ExecutableTests
    {
        [Fact]
        public void BuiltAssembliesAreWindowsPE()
        {
            // The test dll (IMAGE_FILE_DLL) and the program exe (AnyCPU: I386 machine, PE32 optional header).
            Assert.Equal(ExecutableFileType.WindowsPE, Executable.ExecutableFileType(typeof(ExecutableTests).Assembly.Location));
            Assert.Equal(ExecutableFileType.WindowsPE, Executable.ExecutableFileType(typeof(Executable).Assembly.Location));
            Assert.True(Executable.IsExecutable(typeof(Executable).Assembly.Location, false));
        }
    }
}
