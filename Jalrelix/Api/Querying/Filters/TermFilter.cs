/*
 * Matches documents whose field holds exactly the given value. It is written as
 * {"term":{field:value}}, and DocumentSelector uses it on "_id".
 */
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Filters
{
    public class TermFilter : Filter
    {
        private readonly string field;
        private readonly string value;

        public TermFilter(string field, string value)
        {
            this.field = field;
            this.value = value;
        }

        public override JObject ToJson()
        {
            return new JObject(new JProperty("term", new JObject(new JProperty(field, value))));
        }
    }
}
