/*
 * Display row for one stored best bet: id, phrases, target description, date added and an
 * InitFunction string.
 */
using System;

namespace Jalrelix.EPiServer.UI.Models
{
    public class BestBetModel
    {
        public string Id { get; set; }

        public string Phrases { get; set; }

        public string TargetDescription { get; set; }

        public DateTime DateAdded { get; set; }

        public string InitFunction { get; set; }
    }
}
