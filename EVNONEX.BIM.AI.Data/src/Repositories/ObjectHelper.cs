/*
 * Reads fields from any object by serializing it to JSON and parsing that into a JObject, so names
 * are matched as they appear in the JSON. Both helpers swallow every exception and fall back to a
 * default instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EVNONEX.BIM.AI.Data.Repositories;

/// <summary>
/// Helper class for extracting identifiers and common fields from plain objects.
/// </summary>
internal static class ObjectHelper
{
    public static string ExtractId(object obj, params string[] possibleFieldNames)
    {
        try
        {
            var jObj = JObject.Parse(JsonConvert.SerializeObject(obj));
            foreach (var field in possibleFieldNames)
            {
                var val = jObj[field]?.ToString();
                if (!string.IsNullOrEmpty(val))
                    return val;
            }
        }
        catch { }

        // Reached when no listed field is non-empty, or when the object does not serialize to a
        // JSON object (a string or list, say, makes Parse throw), so each such call yields a
        // different id.
        return Guid.NewGuid().ToString();
    }

    public static string ExtractField(object obj, string fieldName)
    {
        try
        {
            var jObj = JObject.Parse(JsonConvert.SerializeObject(obj));
            // A missing field, a JSON null or any failure gives an empty string.
            return jObj[fieldName]?.ToString() ?? "";
        }
        catch { return ""; }
    }
}
