using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.WinApi.VssApi
{
    /// <summary>
    /// VSS_OBJECT_TYPE: what a VSS_OBJECT_PROP holds.
    /// </summary>
    public enum VssObjectType
    {
        Unknown = 0,
        None = 1,
        SnapshotSet = 2,
        Snapshot = 3,
        Provider = 4
    }

    /// <summary>
    /// VSS_SNAPSHOT_STATE, as read from a snapshot's properties.
    /// </summary>
    public enum VssSnapshotState
    {
        Unknown = 0
    }

    /// <summary>
    /// VSS_PROVIDER_TYPE, as read from a provider's properties.
    /// </summary>
    public enum VssProviderType
    {
        Unknown = 0
    }

    /// <summary>
    /// The vssapi.dll backup components object; VssBackupComponents checks that the object it
    /// creates answers to this interface.
    /// </summary>
    [ComImport]
    [Guid("665c1d5f-c218-414d-a05d-7fef5f9d5c86")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssBackupComponents
    {
    }
}
