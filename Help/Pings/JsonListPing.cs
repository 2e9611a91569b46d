/*
 * Batches items into a list and sends them as JSON pings, flushing before the serialized list
 * grows past a size limit. JsonListPing keeps the pending items, wraps them in a new TSource,
 * sends it through JsonPing<TSource> under its module name, then clears the list.
 * JsonListPingSingleton shares one batcher per closed generic type and sets the module before each
 * explicit send. JsonPing<TSource,TTarget> instead copies same-named properties of a source object
 * into a TTarget and sends that, tagging the error field with TTarget's interface names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Newtonsoft.Json;

namespace Alvovio.Help.Pings
{
    public abstract class JsonListPingSingleton<T, TSource, TItem> : Singleton<T> where T : Singleton<T>, new() where TSource : class, IJsonList<TItem>, new()
    {
        /// <summary>
        /// This is a static field in a generic class, so one batch exists per combination of T,
        /// TSource and TItem and is shared by every instance.
        /// </summary>
        private static readonly JsonListPing<TSource, TItem> _JsonListPing = new JsonListPing<TSource, TItem>();

        public void Add(TItem item)
        {
            _JsonListPing.Add(item);
        }

        protected virtual string Module { get { return typeof(TSource).Name; } }

        /// <summary>
        /// Module is set here and not in Add. Flushes that Add triggers before the first Send
        /// therefore carry the constructor's default, typeof(TSource).Name.
        /// </summary>
        public void Send()
        {
            _JsonListPing.Module = Module;
            _JsonListPing.Send();
        }
    }

    public class JsonListPing<TSource,TItem> where TSource : class,IJsonList<TItem>, new()
    {
        readonly List<TItem> _List;

        public JsonListPing()
        {
            _List = new List<TItem>();

            Module = typeof(TSource).Name;
        }

        public JsonListPing( IEnumerable<TItem> list ) : this()
        {
            foreach (TItem item in list)
                Add(item);
        }

        public void Add(TItem item)
        {
            _List.Add(item);

            // The whole list is serialized again on each Add to measure its size.
            string json = JsonConvert.SerializeObject(_List);
            // Worked example: if the list with the new item measures 15000 characters, all of it
            // is sent and the list empties. At 17000 the new item is held back, the rest is sent,
            // and the item starts the next batch. Below 14000 nothing is sent.
            bool bSend = json.Length > 16000;

            bool bLogError = json.Length > 14000;

            if( !bSend && !bLogError )
                return;

            if (bSend)
                _List.RemoveAt(_List.Count - 1);

            Send();

            if (bSend)
                _List.Add(item);
        }

        internal string Module { get; set; }

        public void Send()
        {
            // The list is serialized inside JsonPing.Send, before the Clear below empties it.
            TSource source = new TSource();
            source.List = _List;

            new JsonPing<TSource>(source) { OverrideModule = Module }.Send();
            _List.Clear();
        }
    }

    public class JsonPing<TSource, TTarget> : Ping
        where TSource : class
        where TTarget : new()
    {
        private readonly TSource _tSource;

        protected JsonPing(TSource tSource, string moduleName)
        {
            Module = moduleName;
            _tSource = tSource;

            // TTarget must implement at least one interface, because the interface names are sent
            // with the ping; this is enforced at construction.
            if (!typeof(TTarget).GetInterfaces().Any())
                throw new System.NotSupportedException(
                    string.Format("TTarget of type {0} has no interface(s). It MUST have at least 1.", typeof(TTarget).Name));

        }

        public override void Send()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Type faceType in typeof(TTarget).GetInterfaces())
            {
                sb.AppendDelimited(faceType.Name, ",");
            }

            // The interface names, joined with commas by AppendDelimited, follow the json| prefix.
            Error = string.Format("json|{0}", sb);

            ParameterList.Add(
                new Parameter("json", JsonConvert.SerializeObject(CreatePingObject())));
            base.Send();
        }

        private TTarget CreatePingObject()
        {
            TTarget targetObject = new TTarget();


            Type sourceType = _tSource.GetType();
            Type targetType = typeof(TTarget);

            // Every public property of TTarget needs a readable property of the same name on the
            // source's runtime type, or the lookup returns null and this throws. Each TTarget
            // property also needs a setter.
            foreach (var property in typeof(TTarget).GetProperties())
            {
                targetType
                    .GetProperty(property.Name)
                    .SetValue(targetObject,
                        sourceType.GetProperty(property.Name).GetValue(_tSource, null),
                        null);
            }

            return targetObject;
        }
    }
}
