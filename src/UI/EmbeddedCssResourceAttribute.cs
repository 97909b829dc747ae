/*
 * Attaches an embedded stylesheet name to a class; a class may carry several.
 */
using System;

namespace Jalrelix.EPiServer.UI
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class EmbeddedCssResourceAttribute : Attribute
	{
		public EmbeddedCssResourceAttribute(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; private set; }
	}
}
