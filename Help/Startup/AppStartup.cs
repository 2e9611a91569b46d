/*
 * Startup hooks: the OS platform as a PlatformID, a background initialisation step, and creation
 * of sdb views.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Config;

namespace Alvovio.Help.Startup
{
    public interface IOsPlatform
    {
        PlatformID PlatformID { get; }
    }

    public interface IStartupForOs
    {
        void BackgroundInit();
    }

    public interface ICreateSdbViews {
        void Create();
    }
}
