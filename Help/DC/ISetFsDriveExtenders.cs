namespace Alvovio.Help.DC
{
    /// <summary>
    /// Optional extenders that add OS-specific details to a drive row; each OS registers its own.
    /// </summary>
    public interface IDriveExtended : ISetFsDrive { }

    public interface IFSExtended : ISetFsDrive { }

    public interface IFSGeometry : ISetFsDrive { }
}
