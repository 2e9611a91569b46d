/*
 * Builds the list of ETW providers for a product type, and only NIS gets any. Its list is a copy
 * of the built-in list followed by GUIDs parsed from a file downloaded from a configurable base
 * URL. The file is saved in the working directory, read lazily line by line, and deleted when
 * enumeration ends. A failed download is logged and leaves only the built-in list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    internal static class ProviderFactory
    {
        /// <summary>
        /// Characters stripped from both ends of each regex match, so bracketed GUIDs come out
        /// bare.
        /// </summary>
        private static char[] GuidBrackets = { '{', '}', '(', ')' };
        /// <summary>
        /// Matches the 8-4-4-4-12 hex form, case-insensitive, with an optional opening ( or { and
        /// an optional closing ) or }, each side independent of the other. A single line may hold
        /// several matches.
        /// </summary>
        private static Regex GuidRegex = new Regex(@"[({]?[0-9A-F]{8}[-]{1}([0-9A-F]{4}[-]{1}){3}[0-9A-F]{12}[)}]?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        // url for downloading dynamic ETW Provider List
        private static string BaseUrl { get { return Alvovio.Help.Settings.ApplicationSettings.Get("SelsarexProviderListUrl", @"https://support-downloads.example/downloads/premium_services/support/"); } }
        private static string NS_ProviderFile = @"NS_Providers.txt";



        public static List<Provider> GetProviders<T>() where T : SelsarexProductWrite
        {
            // Create hard-code list of Providers.
            var providerList = new List<Provider>();
            // Any type other than NIS returns an empty list without downloading anything. For NIS
            // the built-in list is copied, so adding dynamic entries leaves the shared static list
            // unchanged, and the dynamic ids come after the built-in ones.
            if (typeof(T) == typeof(NIS))
            {
                providerList = new List<Provider>(NS_ProviderList); // get Selsarex Providers from cached / HardCoded as default  
            }
            else
            {
                return new List<Provider>();
            }

            foreach (var provider in GetDynamicProviders<T>())
            {
                providerList.Add(provider);
            }
            return providerList; // return all providers - cached+dynamic
        }

        /// <summary>
        /// An iterator: downloading, reading and deleting happen only while the caller enumerates.
        /// The finally block removes the file when enumeration finishes or is disposed early.
        /// </summary>
        private static IEnumerable<Provider> GetDynamicProviders<T>() where T : SelsarexProductWrite
        {
            var providerFile = DownloadDynamicProviderList<T>();

            if (String.IsNullOrEmpty(providerFile))
            {
                yield break;
            }

            try
            {
                using (var fp = File.OpenText(providerFile))
                {
                    string line;
                    while ((line = fp.ReadLine()) != null)
                    {
                        var match = GuidRegex.Match(line);

                        while (match.Success)
                        {
                            // Example: the line id=(12345678-ABCD-ABCD-ABCD-123456789ABC) yields
                            // one provider with the id 12345678-ABCD-ABCD-ABCD-123456789ABC after
                            // trimming.
                            yield return new Provider(match.Value.Trim(GuidBrackets));

                            match = match.NextMatch();
                        }
                    }
                }
            }
            finally
            {
                if (File.Exists(providerFile))
                {
                    File.Delete(providerFile); // cleanup
                }
            }

        }

        // Download dynamic ETW Provider List file from the given base URL
        private static string DownloadDynamicProviderList<T>() where T : SelsarexProductWrite
        {
            string url = string.Empty;
            string dynamicFile = string.Empty;
            // A fixed name, so each download replaces the file at the same path in the current
            // working directory.
            string localFile = "ProviderList.txt";

            // download dynamic list file
            try
            {
                if (typeof(T) == typeof(NIS))
                {
                    url = BaseUrl + NS_ProviderFile;
                }
                // if URL is empty. return empty
                if (String.IsNullOrEmpty(url))
                {
                    return String.Empty;
                }
                 //Download dynamic ETW Provider list from the given URL
                dynamicFile = Path.Combine(Environment.CurrentDirectory, localFile);
                using (var webClient = new WebClient())
                {
                    webClient.DownloadFile(url, dynamicFile);
                }

                // return the downloaded file name
                return dynamicFile;
            }
            catch
            {
                // Any failure, such as a network error or a directory that cannot be written,
                // becomes an error row in the command log and an empty path, which the caller
                // treats as having no dynamic providers.
                var logRow = new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.Error, string.Format("Failed to download dynamic provider list {0}.", url));
                logRow.Write(App.Current.Sdb.OpenDb());
                return String.Empty;
            }
        }

        /// <summary>
        /// Built-in provider ids that form the starting list for NIS; GetProviders copies this list
        /// and never changes it.
        /// </summary>
        private static List<Provider> NS_ProviderList = new List<Provider>
	    {	//NS BETA EXCEPTION PROVIDERS
            new Provider("4321B91D-5F9A-413C-9E44-25694C9FE289"),
            new Provider("95614180-1242-42d7-9127-73E7383FB864"),
            new Provider("E9D3F525-72D6-42d7-9716-516BBC380A79"),
            new Provider("86EE033A-2259-4e4e-82BC-79C7FB353D27"),
            new Provider("F3DC100B-E358-4b6f-A99B-87BD17F3799E"),
            new Provider("21CE9426-94D5-4569-BFDA-8316E782408B"),
            new Provider("E211DD18-5297-404a-AF6E-67B4E2C1DB36"),
            new Provider("35944F31-1963-43C8-8242-FC0ED8E4F7D8"),
            new Provider("E0577D16-0113-414A-9B26-8550F07CA273"),
            new Provider("29A90309-744B-46b2-9E4A-19B95D5916DA"),
            new Provider("7B47BF11-0840-436B-9FD9-9C7C6D389679"),
            new Provider("5B0C049F-9CEA-4C0f-9F77-85732D03717E"),
            new Provider("0A65EB75-9D22-44D5-959C-5DE3EB22D19C"),
            new Provider("A61EAACA-B936-4166-8C6A-2369E7B55E6B"),
            new Provider("26739461-97CC-497A-9BAC-EAA8501DFE81"),
            new Provider("26EECF01-A7ED-44fe-BDA4-128982F26B3D"),
            new Provider("2B57A096-D392-4b74-BA94-E719F5279A4A"),
            new Provider("4FE3F2A4-9FC2-46ff-819D-A5EE7755247A"),
            new Provider("600B6242-63F7-4B3E-AFDB-1E387DF81272"),
            new Provider("8CE8F013-5825-41fb-B9A0-497BDB32508C"),
            new Provider("9995C2AD-2BA8-4A46-BF2A-D50CD40C8A9A"),
            new Provider("9F4BAE25-E546-4307-AC98-DB55897FE597"),
            new Provider("A19D085E-2BF5-4cAc-9447-A842132FC7A9"),
            new Provider("Af6e6A50-d48A-4220-958f-3456e83505d0"),
            new Provider("B513074F-BF61-4b2b-9FA6-03BD7AC14130"),
            new Provider("D149D149-D149-D149-D149-D149D149D149"),
            new Provider("D150D150-D150-D150-D150-D150D150D150"),
            new Provider("D18FA946-DF75-4c66-B7AF-3E9A42C6F417"),
            new Provider("DE9D37C1-427D-4A3A-BCD1-E26B26976366"),
            new Provider("ED78D096-EBF4-11DC-B20B-0017F209DE16"),
            new Provider("F017AB8B-A0F2-45d6-AA9F-B8A6C20ACF72"),
            new Provider("7E4BD32C-58DF-4267-A249-506C7CD9BF93"),
            new Provider("10F63D6B-D8C5-49d9-881A-8F89235A16A3"),
            new Provider("B72EF58B-5B66-4fdf-BFCB-487E823605BD"),
            new Provider("16622EFD-7010-44bf-9AA7-7EF43EAE98C7"),
            new Provider("95319FE3-AFF1-402d-8D78-CA94513315E5"),
            new Provider("D2DE6C9B-CC63-4Aee-976C-8082A3AA28EE"),
            new Provider("A15DC926-1726-4d22-91FC-7DB5CE0EEA53"),
            new Provider("1502b869-2535-462e-8b46-c77c67Af2de7"),

            new Provider("88BA7E87-713D-496d-AC3C-69DF315BE435"),
            new Provider("8CE8F013-5825-41fb-B9A0-497BDB32508C"),
            new Provider("AD934B39-569D-48A0-9F1D-C0F912CF3A38"),
            new Provider("B0FAA7C1-ABD4-4d7C-B17A-E5E35DAA4114"),
            new Provider("BE4171F1-8285-41B8-A4AB-7D6E73BD8712"),
            new Provider("C38AF496-FDAD-460A-9ED0-FEBDD490FF89"),
            new Provider("B00DFFA4-D763-44e9-AEE4-3D55A646D86B"),
            new Provider("60EAE909-579D-4687-AAF9-A4A6F2B66F68"),
            new Provider("77DE93F7-82B7-44CF-B48A-B2C813380F24"),
            new Provider("DEEEF86B-FA8D-4F96-B5B2-A88D93B6B800"),
            //BWSS SAPI Related
            new Provider("08BD2E5D-3F5D-4A1F-8DDF-F51E2CFD8FC7"),
            new Provider("9FF3369E-B113-4DC0-9E96-A3D533A2E682"),
            //3.5 Update 
            new Provider("4a02c048-f91e-4504-af7a-178735435c00"),
            new Provider("E64B0F49-CFD4-48fd-A74A-5E72401ABF40"),
            new Provider("DDAAF380-34C6-492A-ACCB-F96A5BB71749")

	    };

    }
}
