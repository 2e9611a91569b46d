/*
 * Reads optional values from the application's appSettings and falls back when a key is missing.
 * It returns a string with a built-in default, whether a UI choice key exists, and whether the
 * mode is consumer.
 */
using System;
using System.Configuration;

namespace Alvovio.Help.Settings
{
    public static class ApplicationSettings
    {
        static string CONSUMER = "consumer";

        /// <summary>
        /// The appSettings value of key when it is set and not empty, so a run can point an
        /// address at another server; otherwise builtIn.
        /// </summary>
        public static string Get(string key, string builtIn)
        {
            try
            {
                // AppSettingsReader throws InvalidOperationException for an absent key; the catch
                // below turns that into the builtIn fallback.
                string value = (string)new AppSettingsReader().GetValue(key, typeof(string));
                if (!string.IsNullOrEmpty(value)) return value;
            }
            catch (InvalidOperationException) { }
            return builtIn;
        }

        public static bool HasUIChoice()
        {
            AppSettingsReader settingsReader = new AppSettingsReader();

            try
            {
                // Any value under UICHOICE, even an empty one, counts as a choice.
                if (settingsReader.GetValue("UICHOICE", typeof(string)) != null)
                    return true;
            }
            catch (InvalidOperationException) { }

            return false;
        }

        public static bool IsConsumerMode()
        {
            AppSettingsReader settingsReader = new AppSettingsReader();
            try
            {
                string mode = (string)settingsReader.GetValue("Mode", typeof(string));
                // The mode is lowered before comparing, so "Consumer" and "CONSUMER" both match.
                return CONSUMER.Equals(mode.ToLower());
            }
            catch (InvalidOperationException) { }

            return false;
        }
    }
}
