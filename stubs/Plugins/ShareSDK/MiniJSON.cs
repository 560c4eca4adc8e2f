// Stand-in for the MiniJSON helper that ships with ShareSDK: it hands JSON on to Newtonsoft.Json.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            return ToPlain(JToken.Parse(json));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        return JsonConvert.SerializeObject(json);
    }

    private static object ToPlain(JToken token)
    {
        if (token is JObject)
        {
            Hashtable table = new Hashtable();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                table[property.Name] = ToPlain(property.Value);
            }
            return table;
        }
        if (token is JArray)
        {
            ArrayList list = new ArrayList();
            foreach (JToken item in (JArray)token)
            {
                list.Add(ToPlain(item));
            }
            return list;
        }
        // Integer values come back here as long, unlike MiniJSON, which parses every number as
        // double.
        return ((JValue)token).Value;
    }
}

public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }
}
