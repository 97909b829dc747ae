using System;
using System.Web;
using Jalrelix.Helpers;

namespace Jalrelix.EPiServer.UI.Models
{
    /// <summary>
    /// Model for an error page; Details stays null when no exception is given.
    /// </summary>
    public class ErrorModel
    {
        public ErrorModel(string header, string description) : this(header, description, null)
        {
        }

        public ErrorModel(string header, string description, Exception exception)
        {
            this.Header = header;
            this.Description = description;
            if (exception.IsNotNull())
            {
                // Builds HTML from the exception type, message and stack trace, turning newlines
                // into line breaks. The message and trace are HTML-encoded first.
                this.Details = string.Format("<p><strong>{0}: {1}</strong></p><p>{2}</p>",
                    exception.GetType().Name,
                    HttpUtility.HtmlEncode(exception.Message).Replace(Environment.NewLine, "<br />"),
                    HttpUtility.HtmlEncode(exception.StackTrace).Replace(Environment.NewLine, "<br />"));
            }
        }

        public string Header { get; private set; }

        public string Description { get; private set; }

        public string Details { get; set; }
    }
}
