using System;
using System.IO;
using Alvovio.Diag.Framework.WinApi;
using Path = System.IO.Path;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Executable reads the PE headers of files the build produced, and falls back to the
    /// extension for files that are not PE.
    /// </summary>
    public class ExecutableTests : IDisposable
    {
        readonly string _Dir;

        public ExecutableTests()
        {
            _Dir = Path.Combine(Path.GetTempPath(), "exetest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        string NewFile(string name, string text)
        {
            string path = Path.Combine(_Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void BuiltAssembliesAreWindowsPE()
        {
            // The test dll (IMAGE_FILE_DLL) and the program exe (AnyCPU: I386 machine, PE32 optional header).
            Assert.Equal(ExecutableFileType.WindowsPE, Executable.ExecutableFileType(typeof(ExecutableTests).Assembly.Location));
            Assert.Equal(ExecutableFileType.WindowsPE, Executable.ExecutableFileType(typeof(Executable).Assembly.Location));
            Assert.True(Executable.IsExecutable(typeof(Executable).Assembly.Location, false));
        }

        [Fact]
        public void NonPEFileFallsBackToItsExtension()
        {
            Assert.Equal(ExecutableFileType.None, Executable.ExecutableFileType(NewFile("notes.txt", "plain text")));
            Assert.Equal(ExecutableFileType.WindowsPE, Executable.ExecutableFileType(NewFile("tool.exe", "not really a program")));
            // The extension list is compared case-sensitively.
            Assert.Equal(ExecutableFileType.None, Executable.ExecutableFileType(NewFile("TOOL.EXE", "not really a program")));
        }

        [Fact]
        public void MZFileWithoutPESignatureUsesExtension()
        {
            string path = Path.Combine(_Dir, "dosonly.txt");
            byte[] data = new byte[128];
            data[0] = (byte)'M';
            data[1] = (byte)'Z';
            BitConverter.GetBytes(64).CopyTo(data, 60);   // e_lfanew points at zeros, not "PE\0\0"
            File.WriteAllBytes(path, data);
            Assert.Equal(ExecutableFileType.None, Executable.ExecutableFileType(path));
        }

        [Fact]
        public void MissingFileIsNotExecutable()
        {
            Assert.False(Executable.IsExecutable(Path.Combine(_Dir, "missing.exe"), false));
        }
    }
}
