/*
 * Builds the debug model that the product subclasses share: one submodel with three options in a
 * fixed order, namely the autolog option, the WPP level drop-down and a hidden TotalDriveSpace
 * registry value. Bind wires the second and third option into the first by position, and it runs
 * after each construction and before each commit. Values travel as a dictionary keyed by
 * "key\value", and Equals compares two such dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Products.Debug.WPP;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// One group of debug options; each registry-backed option saves its value under "key\value".
    /// </summary>
    public class SelsarexDebugSubmodel : DebugSubmodel
    {
        /// <summary>
        /// Controls keep the order given here, and SelsarexDebugModel.Bind reads them by index.
        /// </summary>
        public SelsarexDebugSubmodel(params DebugOption[] controls) { Controls.AddRange(controls); }

        public SelsarexDebugSubmodel(SelsarexDebugSubmodel that) : base(that) { }

        /// <summary>
        /// Only controls that are DebugRegValue, or derive from it, are written. Two controls with
        /// the same key and value name share one entry, and the later control wins.
        /// </summary>
        public override void SaveValues(Dictionary<string, object> value_list)
        {
            foreach (var c in Controls.OfType<DebugRegValue>())
                value_list[c.KeyName + "\\" + c.ValueName] = c.Value;
        }

        /// <summary>
        /// Uses the same "key\value" form that SaveValues writes, so a dictionary from SaveValues
        /// loads back into the matching controls.
        /// </summary>
        public override void LoadValues(Dictionary<string, object> value_list)
        {
            foreach (var c in Controls.OfType<DebugRegValue>())
                c.LoadValue(value_list, c.KeyName + "\\" + c.ValueName);
        }
    }

    /// <summary>
    /// Debug settings of a Selsarex product: debug logging (off, WPP only or full autologging), its
    /// trace level, and the drive space the WPP-only logger may use.
    /// </summary>
    public class SelsarexDebugModel : DebugModel
    {
        readonly SelsarexDebugSubmodel _Submodel;

        public SelsarexDebugModel()
        {
            // The order is load-bearing: Bind casts index 0 to AutologOptionModel, index 1 to
            // WPPLevelDropDown and index 2 to DebugRegValue. Reordering the options makes those
            // casts throw.
            _Submodel = new SelsarexDebugSubmodel(
                new SelsarexAutologOptionModel(),
                new WPPLevelDropDown(),
                new DebugRegValue(string.Empty, SelsarexAutologOptionModel.DebugLoggingKey, "TotalDriveSpace", RegValueKind.REG_DWORD, SystemView.x64, null)
                {
                    InterpretIfMissingValue = 500,
                    DefaultDebugEnabledValue = DebugOption.NoChange,
                    Visible = false
                });
            Bind();
        }

        protected SelsarexDebugModel(SelsarexDebugModel that)
        {
            _Submodel = new SelsarexDebugSubmodel(that._Submodel);
            // The copied submodel holds its own controls, so the links must be made again to point
            // at the copy's controls and not the source's.
            Bind();
        }

        /// <summary>
        /// The WPP-only logger takes its drive space and the trace level picked in the drop-down.
        /// </summary>
        void Bind()
        {
            var autolog = (AutologOptionModel)_Submodel.Controls[0];
            // Because Commit binds again, the autolog option gets the trace level picked at save
            // time, not the one from construction.
            autolog.LogTraceLevel = ((WPPLevelDropDown)_Submodel.Controls[1]).TraceLevelValue;
            autolog.TotalDriveSpaceValue = (DebugRegValue)_Submodel.Controls[2];
        }

        protected override IEnumerable<DebugSubmodel> Submodels { get { return new DebugSubmodel[] { _Submodel }; } }

        public override DebugModel Clone() { return new SelsarexDebugModel(this); }

        public override bool Equals(DebugModel that)
        {
            var mine = SaveValues();
            var theirs = that.SaveValues();
            // The models are equal when both dictionaries have the same number of keys and every
            // key holds an equal value under object.Equals; the concrete types are not compared.
            // For example, {A:1, B:2} against {A:1, B:3} fails at B.
            return mine.Count == theirs.Count && mine.All(kv => theirs.ContainsKey(kv.Key) && Equals(kv.Value, theirs[kv.Key]));
        }

        public override void Commit(bool restoring = false)
        {
            // Rebinding first hands the current drop-down level and drive-space value to the
            // autolog option before the base class writes anything.
            Bind();
            base.Commit(restoring);
        }
    }

    /// <summary>
    /// The subclasses add no settings of their own; each has a private copy constructor and a Clone
    /// override only so that a clone keeps its concrete type.
    /// </summary>
    public class NAVDebugModel : SelsarexDebugModel
    {
        public NAVDebugModel() { }
        NAVDebugModel(NAVDebugModel that) : base(that) { }
        public override DebugModel Clone() { return new NAVDebugModel(this); }
    }

    public class NISDebugModel : SelsarexDebugModel
    {
        public NISDebugModel() { }
        NISDebugModel(NISDebugModel that) : base(that) { }
        public override DebugModel Clone() { return new NISDebugModel(this); }
    }

    public class N360DebugModel : SelsarexDebugModel
    {
        public N360DebugModel() { }
        N360DebugModel(N360DebugModel that) : base(that) { }
        public override DebugModel Clone() { return new N360DebugModel(this); }
    }

    public class NSTDebugModel : SelsarexDebugModel
    {
        public NSTDebugModel() { }
        NSTDebugModel(NSTDebugModel that) : base(that) { }
        public override DebugModel Clone() { return new NSTDebugModel(this); }
    }

    public class SEPCDebugModel : SelsarexDebugModel
    {
        public SEPCDebugModel() { }
        SEPCDebugModel(SEPCDebugModel that) : base(that) { }
        public override DebugModel Clone() { return new SEPCDebugModel(this); }
    }

    public class SelsarexLogsDebugModel : SelsarexDebugModel
    {
        public SelsarexLogsDebugModel() { }
        SelsarexLogsDebugModel(SelsarexLogsDebugModel that) : base(that) { }
        public override DebugModel Clone() { return new SelsarexLogsDebugModel(this); }
    }
}
