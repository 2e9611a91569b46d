/*
 * Deletes a list of script files from the database under one shared id and reports whether all of
 * them succeeded.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// A class to temporarily delete script files to test them
    /// </summary>
    public class ScriptEngineDelete
    {
        private List<DeleteScriptFile> _Files;

        public ScriptEngineDelete(List<DeleteScriptFile> files)
        {
            _Files = files;
        }

        public bool DeleteFromDb(ScriptBackgroundWorker worker)
        {
            bool delete_succeed = true;
            string guid = SdGuid.Guid();
            // Every file is attempted even after one fails. A single failure makes the result
            // false, and an empty list returns true.
            foreach (var file in _Files)
                if (!file.DeleteFromDb(worker, guid)) delete_succeed = false;

            return delete_succeed;
        }
    }
}
