/*
 * Sends an object as a JSON-serialized ping parameter, under a module named after the source type
 * unless an override is set. Also provides a reflective copy between types that matches properties
 * by name. Static helpers build and send a ping in one call, optionally over the secure channel.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Alvovio.Diag.Framework;
using Newtonsoft.Json;
using Alvovio.Diag.Reporting;

namespace Alvovio.Help.Pings
{
    public class JsonPing<TSource> : JsonPing where TSource : class
    {
        private readonly TSource _tSource;
        internal string OverrideModule { get; set; }

        public JsonPing(TSource tSource)
        {
            _tSource = tSource;
        }

        public override void Send()
        {
            // OverrideModule lets JsonListPing label its batches with its own module name;
            // otherwise the module is the source type's short name.
            Module = OverrideModule ?? typeof(TSource).Name;

            StringBuilder sb = new StringBuilder();
            foreach (Type faceType in typeof(TSource).GetInterfaces())
            {
                sb.AppendDelimited(faceType.FullName, ",");
            }

            // The error field carries only the marker, and the payload travels in the json
            // parameter added below.
            Error = "json";

            ParameterList.Add(
                new Parameter("json", JsonConvert.SerializeObject(_tSource)));
            base.Send();
        }
    }

    public class JsonPing : Ping
    {

        public static TTo Copy<TTo, TFrom>(TFrom from) where TTo : new()
        {
            TTo to = new TTo();
            Type toInfo = typeof(TTo);
            Type fromInfo = typeof(TFrom);

            // Properties are matched by name against the static type TFrom, not the runtime type
            // of from. Properties missing on TFrom are skipped. A set that throws, for example
            // through a type mismatch or a missing setter, is ignored and leaves the value that
            // new TTo() gave.
            foreach (var property in toInfo.GetProperties())
            {
                PropertyInfo fromProperty = fromInfo.GetProperty(property.Name);
                if (fromProperty != null)
                {
                    try
                    {
                        property.SetValue(to, fromProperty.GetValue(from, null), null);
                    }
                    catch
                    {
                    }
                }
            }
            return to;

        }

        /// <summary>
        /// Sends source as a json ping; SendSecure sends it over the secure channel.
        /// </summary>
        public static void Send<T>(T source) where T : class
        {
            new JsonPing<T>(source).Send();
        }

        public static void SendSecure<T>(T source) where T : class
        {
            new JsonPing<T>(source) { Secure = true }.Send();
        }
    }
}
