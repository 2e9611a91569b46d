using System;

namespace Alvovio.Help.DC.OS.Files
{
    /// <summary>
    /// Keeps the system from showing error dialogs (for example for an empty drive) while the
    /// object lives; the platform registers its implementation with the factory.
    /// </summary>
    public interface IErrorSuppressor : IDisposable
    {
    }
}
