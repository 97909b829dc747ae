using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Facets
{
    /// <summary>
    /// Asks for the most common values of a field, counted over the matching documents.
    /// </summary>
    public class TermsFacetRequest
    {
        public TermsFacetRequest(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Field { get; set; }

        public int? Size { get; set; }

        /// <summary>
        /// Also lists values that no matching document has, with a count of 0.
        /// </summary>
        public bool AllTerms { get; set; }

        public JObject ToJson()
        {
            var terms = new JObject(new JProperty("field", Field));
            if (Size.HasValue)
                terms.Add("size", Size.Value);
            if (AllTerms)
                terms.Add("all_terms", true);
            return new JObject(new JProperty("terms", terms));
        }
    }
}
