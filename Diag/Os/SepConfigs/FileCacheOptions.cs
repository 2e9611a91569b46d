namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileCacheOptions : Schema {
        private FileCacheOptionsFileCacheSizeControl fileCacheSizeControlField;
        
        private bool lockFileCacheSizeControlField;
        
        private FileCacheOptionsApplyModeFileCacheSizeControl applyModeFileCacheSizeControlField;
        
        private long fileCacheEntriesField;
        
        private bool lockFileCacheEntriesField;
        
        private FileCacheOptionsApplyModeFileCacheEntries applyModeFileCacheEntriesField;
        
        private bool rescanOnDefReloadField;
        
        private bool lockRescanOnDefReloadField;
        
        private FileCacheOptionsApplyModeRescanOnDefReload applyModeRescanOnDefReloadField;
        
        public FileCacheOptions() {
            this.fileCacheSizeControlField = FileCacheOptionsFileCacheSizeControl.DEFAULT;
            this.lockFileCacheSizeControlField = false;
            this.applyModeFileCacheSizeControlField = FileCacheOptionsApplyModeFileCacheSizeControl.ADMIN;
            this.fileCacheEntriesField = ((long)(30000));
            this.lockFileCacheEntriesField = false;
            this.applyModeFileCacheEntriesField = FileCacheOptionsApplyModeFileCacheEntries.ADMIN;
            this.rescanOnDefReloadField = true;
            this.lockRescanOnDefReloadField = false;
            this.applyModeRescanOnDefReloadField = FileCacheOptionsApplyModeRescanOnDefReload.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileCacheOptionsFileCacheSizeControl.DEFAULT)]
        public FileCacheOptionsFileCacheSizeControl FileCacheSizeControl {
            get {
                return this.fileCacheSizeControlField;
            }
            set {
                this.fileCacheSizeControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFileCacheSizeControl {
            get {
                return this.lockFileCacheSizeControlField;
            }
            set {
                this.lockFileCacheSizeControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileCacheOptionsApplyModeFileCacheSizeControl.ADMIN)]
        public FileCacheOptionsApplyModeFileCacheSizeControl ApplyModeFileCacheSizeControl {
            get {
                return this.applyModeFileCacheSizeControlField;
            }
            set {
                this.applyModeFileCacheSizeControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "30000")]
        public long FileCacheEntries {
            get {
                return this.fileCacheEntriesField;
            }
            set {
                this.fileCacheEntriesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFileCacheEntries {
            get {
                return this.lockFileCacheEntriesField;
            }
            set {
                this.lockFileCacheEntriesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileCacheOptionsApplyModeFileCacheEntries.ADMIN)]
        public FileCacheOptionsApplyModeFileCacheEntries ApplyModeFileCacheEntries {
            get {
                return this.applyModeFileCacheEntriesField;
            }
            set {
                this.applyModeFileCacheEntriesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool RescanOnDefReload {
            get {
                return this.rescanOnDefReloadField;
            }
            set {
                this.rescanOnDefReloadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockRescanOnDefReload {
            get {
                return this.lockRescanOnDefReloadField;
            }
            set {
                this.lockRescanOnDefReloadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileCacheOptionsApplyModeRescanOnDefReload.ADMIN)]
        public FileCacheOptionsApplyModeRescanOnDefReload ApplyModeRescanOnDefReload {
            get {
                return this.applyModeRescanOnDefReloadField;
            }
            set {
                this.applyModeRescanOnDefReloadField = value;
            }
        }
    }
}
