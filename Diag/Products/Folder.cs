/*
 * Nested static classes hold constant string keys for well-known folders, where the key text
 * mirrors the nesting path, so ProgramFiles.CommonFiles.AlvovioShared.Licenses names the Licenses
 * folder under the shared folder in common program files.
 */
namespace Alvovio.Diag.Products
{
    public static class Folder
    {
        public static class ProgramFiles
        {
            public const string
                Alvovio = "ProgramFiles.Alvovio";

            public static class CommonFiles
            {
                public static class AlvovioShared
                {
                    /// <summary>
                    /// Names the shared folder itself, and its text ends at AlvovioShared rather
                    /// than at the member name.
                    /// </summary>
                    public const string
                        AlvovioSharedDir = "ProgramFiles.CommonFiles.AlvovioShared";

                    public const string
                        Licenses        = "ProgramFiles.CommonFiles.AlvovioShared.Licenses";
                    public const string
                        Definitions     = "ProgramFiles.CommonFiles.AlvovioShared.Definitions";
                    public const string
                        SPManifests     = "ProgramFiles.CommonFiles.AlvovioShared.SPManifests";
                }
            }
        }

        /// <summary>
        /// The 32-bit program files location has its own key, separate from ProgramFiles.
        /// </summary>
        public static class ProgramFiles_x86
        {
            public const string 
                Alvovio = "ProgramFiles_x86.Alvovio";
        }

        /// <summary>
        /// Per-user folders; Alvovio and AlvovioShared are separate keys.
        /// </summary>
        public static class AppData
        {
            public const string
                Alvovio = "AppData.Alvovio";

            public const string
                AlvovioShared = "AppData.AlvovioShared";
        }
    }
}
