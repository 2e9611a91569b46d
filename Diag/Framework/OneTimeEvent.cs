/*
 * Closes the generic base over plain EventArgs, for events carrying no data.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class OneTimeEvent : OneTimeEvent<EventArgs>
    {
    }
}
