/*
 * Immutable reference to an embedded file, given by a Type and a file name string.
 */
using System;

namespace Jalrelix.EPiServer.UI.Models
{
    public class EmbeddedResource
    {
        public EmbeddedResource(Type type, string file)
        {
            this.Type = type;
            this.File = file;
        }

        public Type Type { get; private set; }

        public string File { get; private set; }
    }
}
