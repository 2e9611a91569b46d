/*
 * Routes each document element to the formatter registered for its runtime type. A static table
 * holds one shared formatter per element type, and lookups walk up the base-type chain, so a type
 * without its own entry uses its nearest registered ancestor. Elements with no match, or that
 * Display.IsWordDoc(context) rejects, are skipped. The generic subclass casts Element to T and
 * forwards to typed overloads, and the paragraph-based overload does nothing unless a formatter
 * overrides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net4
{
    abstract class PsDocxFormatter
    {
        /// <summary>
        /// Static field initializers run before this body, so _TypeMappings already exists although
        /// it is declared further down.
        /// </summary>
        static PsDocxFormatter()
        {
            _TypeMappings[typeof(SpanBase)] = new PsDocxSpanFormatter();
            _TypeMappings[typeof(Alvovio.Diag.Framework.PsDoc.Paragraph)] = new PsDocxParagraphFormatter();
            _TypeMappings[typeof(BulletList)] = new PsDocxBulletListFormatter();
            _TypeMappings[typeof(Alvovio.Diag.Framework.PsDoc.Table)] = new PsDocxTableFormatter();
            _TypeMappings[typeof(Alvovio.Diag.Framework.PsDoc.PieChart)] = new PsDocxPieChartFormatter();
            _TypeMappings[typeof(BarGraph)] = new PsDocxBarGraphFormatter();
        }

        static readonly Dictionary<Type, PsDocxFormatter> _TypeMappings = new Dictionary<Type, PsDocxFormatter>();

        public static void Format(DocX doc, Element e, Display context, FontStyle parent_style)
        {
            if (e.Display.IsWordDoc(context))
            {
                PsDocxFormatter f = GetFormatter(e.GetType());
                if (f != null)
                    f.DoFormat(doc, e, context, parent_style);
            }
        }

        /// <summary>
        /// Used when the element belongs inside an existing Novacode paragraph, as spans within a
        /// paragraph or list item do; formatters that don't override the paragraph overload produce
        /// nothing here.
        /// </summary>
        public static void Format(DocX doc, Novacode.Paragraph paragraph, Element e, Display context, FontStyle parent_style)
        {
            if (e.Display.IsWordDoc(context))
            {
                PsDocxFormatter f = GetFormatter(e.GetType());
                if( f != null )
                    f.DoFormat(doc, paragraph, e, context, parent_style );
            }
        }

        protected abstract void DoFormat(DocX doc, Element e, Display context, FontStyle parent_style);

        private static PsDocxFormatter GetFormatter( Type t )
        {
            // Example: an element whose class derives from SpanBase without its own entry resolves
            // to the SpanBase formatter; reaching object returns null, so Format skips the
            // element.
            for (Type mappedType = t; mappedType != null && mappedType != typeof(object); mappedType = mappedType.BaseType)
            {
                PsDocxFormatter formatter;
                if (_TypeMappings.TryGetValue(mappedType, out formatter))
                {
                    return formatter;
                }
            }

            return null;
        }

        protected virtual void DoFormat(DocX doc, Novacode.Paragraph paragraph, Element e, Display context, FontStyle parent_style)
        {
            //To be implement by the subclass
        }
    }

    abstract class PsDocxFormatter<T> : PsDocxFormatter where T : Element
    {
        protected abstract void DoFormat(DocX doc, T e, Display context, FontStyle parent_style);

        protected override void DoFormat(DocX doc, Element e, Display context, FontStyle parent_style)
        {
            // The cast matches the lookup as long as each table entry pairs a type with a
            // formatter for that same type; otherwise it throws InvalidCastException.
            DoFormat(doc, (T)e, context, parent_style);
        }

        protected override void DoFormat(DocX doc, Novacode.Paragraph paragraph, Element e, Display context, FontStyle parent_style)
        {
            DoFormat(doc, paragraph, (T)e, context, parent_style);
        }

        protected virtual void DoFormat(DocX doc, Novacode.Paragraph paragraph, T e, Display context, FontStyle parent_style)
        {
            //just a stub... we can do better by making this abstract, but this will save
            //callers from having to create this method even if there isn't anything relative
            //to do... should this happen poor man's polymorphism can take over here to dispatch
            //the work.
        }
    }
}
