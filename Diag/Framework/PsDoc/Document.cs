/*
 * Holds a document as a title, short title, company and three ordered section lists: preface, main
 * sections and appendices. The constructor creates the empty lists so that CreateFrom can fill
 * them from a set of reports without null checks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.ExceptionReporting;
using Exception = System.Exception;

namespace Alvovio.Diag.Framework.PsDoc
{
    #region Document

    [Serializable]
    public class Document : DbVarClass<Document>
    { 
        #region Properties

        protected override string Dll { get { return "Alvovio.exe"; } }

        public SpanBase Title { get; set; }
        public SpanBase ShortTitle { get; set; }
        public SpanBase Company { get; set; }

        /// <summary>
        /// Preface, Sections and Appendices are created empty by the constructor.
        /// </summary>
        public List<Section> Preface { get; set; }
        public List<Section> Sections { get; set; }
        public List<Section> Appendices { get; set; }

        public SdVersion DocVersion { get; set; }

        #endregion Properties

        #region Member functions

        public Document()
        {
            Init();
        }

        /// <summary>
        /// Returns false only for a null or empty collection; otherwise appends each report's
        /// sections to the existing lists, so repeated calls add them again.
        /// </summary>
        public bool CreateFrom(ICollection<PsReport> reports, Display context)
        {
            if (reports == null || reports.Count <= 0)
                return false;

            foreach (var report in reports)
            {
                // IsPreface is tested first, so a report marked both preface and appendix goes to
                // Preface; unmarked reports go to Sections.
                if (report.IsPreface)
                    Preface.AddRange(report.Sections);
                else if (report.IsAppendix)
                    Appendices.AddRange(report.Sections);
                else
                    Sections.AddRange(report.Sections);
            }

            return true;
        }

        #endregion Member functions

        #region Helper functions

        private void Init()
        {
            Preface = new List<Section>();
            Sections = new List<Section>();
            Appendices = new List<Section>();
        }


        #endregion Helper functions
    }

    #endregion
}
