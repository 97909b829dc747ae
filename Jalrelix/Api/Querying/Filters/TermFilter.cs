using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Filters
{
    public class TermFilter : Filter
    {
        public TermFilter(string field, string value)
        {
            Field = field;
            Value = value;
        }

        public string Field { get; private set; }

        public string Value { get; private set; }

        public override JObject ToJson()
        {
            return new JObject(new JProperty("term", new JObject(new JProperty(Field, Value))));
        }
    }
}
