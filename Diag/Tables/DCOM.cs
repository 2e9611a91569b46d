using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Item class for set "DCOM".
    /// </summary>
    public class DCOM : TableRow<DCOM, DCOMTbl>
    {
        /// <summary>
        /// A GUID associated with the planned and running states of the service instance.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.AppID_LTH)]
        public string AppID { get; set; }

        /// <summary>
        /// Acceptable values of types
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.AuthenticationLevelI, DCOMTbl.Fields.AuthenticationLevel_LTHD)]
        public DCOMTbl.AuthLevelType AuthenticationLevel { get; set; }

        /// <summary>
        /// A short textual description of the object.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.Caption_LTH)]
        public string Caption { get; set; }

        /// <summary>
        /// The name of the COM+ surrogate server being used to load the service.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.CustomSurrogate_LTH)]
        public string CustomSurrogate { get; set; }

        /// <summary>
        /// A textual description of the COM+ service.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.Description_LTH)]
        public string Description { get; set; }

        /// <summary>
        /// Indicates whether lazy activation is in effect, that is, whether the class is 
        /// currently enabled for lazy activation.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.EnableAtStorageActivation_LTH)]
        public string EnableAtStorageActivation { get; set; }

        /// <summary>
        /// The name of the COM+ local services.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.LocalService_LTH)]
        public string LocalService { get; set; }

        /// <summary>
        /// Name of the computer on which the application should run.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.RemoteServerName_LTH)]
        public string RemoteServerName { get; set; }

        /// <summary>
        /// Account name in the form DOMAIN\Name under which to run the service, 
        /// or SYSTEM to denote the local system account.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.RunAsUser_LTH)]
        public string RunAsUser { get; set; }

        /// <summary>
        /// A string that is passed to the binary when it is launched.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.ServiceParameters_LTH)]
        public string ServiceParameters { get; set; }

        /// <summary>
        /// A GUID, also known as the class ID or CLSID, associated with the service.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.SettingID_LTH)]
        public string SettingID { get; set; }

        /// <summary>
        /// A copy of the library COM+ application is in use.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.UseSurrogate_LTH)]
        public string UseSurrogate { get; set; }

        /// <summary>
        /// Launch permissions
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.LaunchPermission_LTH)]
        public string LaunchPermission { get; set; }

        /// <summary>
        /// The binary security descriptor for the Access identified by the Name property.
        /// </summary>
        [FieldPropertyAttribute(typeof(DCOMTbl), DCOMTbl.Fields.AccessPermission_LTH)]
        public string AccessPermission { get; set; }
    }
}
