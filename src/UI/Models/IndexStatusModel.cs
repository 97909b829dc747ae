/*
 * Holds a document total and per-type counts as name and count tuples. TypeCounts starts null.
 */
using System;
using System.Collections.Generic;

namespace Jalrelix.EPiServer.UI.Models
{
    public class IndexStatusModel
    {
        public int TotalNumberOfDocuments { get; set; }

        public List<Tuple<string, int>> TypeCounts { get; set; }
    }
}
