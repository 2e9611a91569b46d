/*
 * Base for file-system views. It serializes itself as its own XML object and names FileSystem.dll
 * as its XML assembly.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    public abstract class ViewFiles : SdvView
    {
        public override Object XmlObject
        {
            get { return this; }
        }
        
        public override string XmlAssembly
        {
            get { return "FileSystem.dll"; }
        }
    }
}
