/*
 * Holds the parts of a postal address as strings, including latitude and longitude, so coordinates
 * arrive as text and are not parsed as numbers here.
 */
using Alvovio.Diag.Framework.Sfdc;

namespace Alvovio.Diag.Framework.Sfdc
   {
   public class Address
      {
      public string city { get; set; }
      public string country { get; set; }
      public string countryCode { get; set; }
      public string latitude { get; set; }
      public string longitude { get; set; }
      public string postalCode { get; set; }
      public string state { get; set; }
      public string stateCode { get; set; }
      public string street { get; set; }
      };

   }
