/*
 * Attaches an embedded script file name to a class, repeatable on the same class.
 */
using System;

namespace Jalrelix.EPiServer.UI
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class EmbeddedJavascriptResourceAttribute : Attribute
	{
		public EmbeddedJavascriptResourceAttribute(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; private set; }
	}
}
