using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Text;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// This abstarct class deletes containers.
    /// </summary>
    public abstract class DeleteContainer : DebugActionItem
    {
        /// <summary>
        /// This method will masquerade the full file path with elispesis.
        /// </summary>
        /// <returns>Returns masked path.</returns>
        private string GetSubPath()
        {
            // Shortens a path for display to ".." plus its last two segments. Example: C:\a\b\c
            // gives ..\b\c.
            if (string.IsNullOrEmpty(Path)) return string.Empty;

            var pathSegments = Path.Split('\\');

            // Paths with fewer than three segments are shown whole.
            if (pathSegments.Length < 3) return Path;

            var subPath = new StringBuilder(@"..");

            subPath.AppendFormat(@"\{0}", pathSegments[pathSegments.Length - 2]);
            subPath.AppendFormat(@"\{0}", pathSegments[pathSegments.Length - 1]);

            return subPath.ToString();
        }

        /// <summary>
        /// The Delete Type specifies how the item will be deleted.
        /// </summary>
        public enum DeleteType
        {
            /// <summary>
            /// Delete the container item.
            /// </summary>
            Container,

            /// <summary>
            /// Delete the content of a container only.
            /// </summary>
            ContentsOnly,

            /// <summary>
            /// Delete the container and all content and subitems.
            /// </summary>
            ContentsAndSubItems,

            /// <summary>
            /// Delete the subitems container, but leave the content.
            /// </summary>
            SubItemsOnly,

            /// <summary>
            /// Delete only the specified content.
            /// </summary>
            SpecificContents
        }

        /// <summary>
        /// This method defines the known status for this task.
        /// </summary>
        protected abstract Dictionary<Tables.SdCmdTbl.Status, Dictionary<DeleteType, string>> KnownStatus { get; }

        /// <summary>
        /// This method defines the unknown status for this task.
        /// </summary>
        protected abstract Dictionary<DeleteType, string> UnknownStatus { get; }

        #region public Fields
        /// <summary>
        /// Determines how the item should be removed.
        /// </summary>
        public DeleteType Type { get; set; }

        /// <summary>
        /// The file or directory path to delete.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Specifies if any numbered failures are acceptable.
        /// </summary>
        public bool IsFailureOk { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// This method returns the masked name for the file or directory.
        /// </summary>
        public override string Name
        {
            get
            {
                return GetSubPath();
            }
        }

        /// <summary>
        /// The StatusText determines and sets the Status related text.
        /// </summary>
        public override string StatusText
        {
            get
            {
                Dictionary<DeleteType, string> staustTextDictionary;

                // Statuses with no entry in KnownStatus fall back to the failure texts.
                if (!KnownStatus.TryGetValue(RunStatus, out staustTextDictionary))
                    staustTextDictionary = UnknownStatus;

                // Generic text naming the status and delete type, used when no specific text is
                // defined.
                var resultString = LtString.Format("DeleteContainerUnknownStatus_LT", RunStatus, Type);

                if (staustTextDictionary == null)
                    return resultString;

                string statusText;
                // A delete type missing from the chosen table also gets the generic text.
                if (!staustTextDictionary.TryGetValue(Type, out statusText))
                    return resultString;

                return statusText;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance with an overridden DebugActionRebootType.
        /// </summary>
        /// <param name="rebootType">This parameter determines the DebugActionRebootType.</param>
        protected DeleteContainer(DebugActionRebootType rebootType)
            : base(rebootType)
        {
        }
        #endregion

    }
}
