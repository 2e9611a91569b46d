/*
 * Abstract base for rows shown in the threat lists. Name, ProcessId and the file behind the row
 * come from derived classes. File details fall back to empty strings when the file or its version
 * data is missing, and the raw status is mapped to an icon status and a translation id.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using System;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
   [Localize]
   public abstract class ThreatListItem : NotifyPropertyChanged
   {
      #region DisplayItem Properties
      //DisplayItem
      public abstract string Name { get; } // Unique

      public abstract int ProcessId { get; } // Unique

      /// <summary>
      /// May be null; each getter below checks it before use.
      /// </summary>
      protected CombinedSmrItem _File;

      /// <summary>
      /// Derived classes may override this; the base value is 0.
      /// </summary>
      public virtual int Score
      {
         get
         {
            return 0;
         }
      }

      public LtString Reputation { get; protected set; }

      public string ProductName
      {
         get
         {
            // Each link in the chain can be null, and any null yields an empty string.
            if( _File != null && _File.FileInfo != null && _File.FileInfo.Version != null )
            {
               return _File.FileInfo.Version.ProductName;
            }
            return "";
         }
      }

      public string CompanyName
      {
         get
         {
            if( _File != null && _File.FileInfo != null && _File.FileInfo.Version != null )
            {
               return _File.FileInfo.Version.CompanyName;
            }
            return "";
         }
      }

      public string NativePath
      {
         get
         {
            if( _File != null )
            {
               return _File.FilePath;
            }
            return "";
         }
      }

      // The raw status.
      public SmrLpFileTbl.StatusType Status { get; protected set; }

      // The status icon.
      public SdRptTbl.StatusType IconStatus
      {
         get
         {
            // Recomputed on each get, so it follows changes to Status.
            return this.Status.ToRptStatus();
         }
      }

      // The status text.
      public string StatusText
      {
         get
         {
            // Any status not listed falls to Unknown_LT.
            switch( IconStatus )
            {
               case SdRptTbl.StatusType.BAD:
                  return "Bad_LT";
               case SdRptTbl.StatusType.INVESTIGATE:
                  return "Investigate_LT";
               case SdRptTbl.StatusType.GOOD:
                  return "Good_LT";
               case SdRptTbl.StatusType.UNKNOWN:
               default:
                  return "Unknown_LT";
            }
         }
      }

      #endregion DisplayItem Properties

      public ThreatListItem()
      {
         // Starts non-null so bindings and derived classes can use it at once.
         Reputation = new LtString();
      }
   }
}
