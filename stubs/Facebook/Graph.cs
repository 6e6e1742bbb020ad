// Stands in for the Facebook social graph: a small in-process graph fed by the JSON file named by FB_GRAPH_FILE (default graph.json beside the program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Facebook.Unity
{
    // File layout: { "app_id", "user": {id, name, picture?}, "friends": [{id, name, picture?}], "invitable_friends": [{id, name, picture}],
    //   "scores": { userId: score }, "apprequests": [{id, from: {id, name}, to, created_time, message, data}] }
    internal static class Graph
    {
        static JsonObject g;
        static long lastId;

        internal static string AppId => (string)g?["app_id"] ?? string.Empty;
        static JsonNode User => g["user"];
        static string UserId => (string)User["id"];
        static JsonArray List(string key) => g[key] as JsonArray ?? (JsonArray)(g[key] = new JsonArray());
        static JsonObject Scores => g["scores"] as JsonObject ?? (JsonObject)(g["scores"] = new JsonObject());

        internal static void Load()
        {
            string file = Environment.GetEnvironmentVariable("FB_GRAPH_FILE");
            if (string.IsNullOrEmpty(file)) file = Path.Combine(AppContext.BaseDirectory, "graph.json");
            g = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            lastId = 900000000000000;
        }

        internal static Result NotInitialized() => g == null ? Fail("FB.Init() has not been called") : null;

        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static Result Ok(JsonNode body) => new Result(null, body.ToJsonString(Plain));
        /// <summary>
        /// Errors here carry only a message and a type; the Graph API's error objects also hold a
        /// numeric code, which appears here only inside some messages, such as (#100).
        /// </summary>
        static Result Fail(string message) => new Result(message, new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["type"] = "OAuthException" } }.ToJsonString(Plain));
        static Result NoToken() => Fail("An active access token must be used to query information about the current user.");
        static Result NoPermission(string p) => Fail("Requires the " + p + " permission.");

        internal static Result Login(IEnumerable<string> perms) =>
            Ok(new JsonObject { ["user_id"] = UserId, ["granted_permissions"] = new JsonArray(perms.Select(p => (JsonNode)p).ToArray()) });

        // A person with the asked fields (id always); a picture not in the file is the person's picture endpoint.
        static JsonObject Person(JsonNode p, string[] fields)
        {
            var o = new JsonObject { ["id"] = (string)p["id"] };
            if (fields.Contains("name")) o["name"] = (string)p["name"];
            if (fields.Contains("picture"))
                o["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = (string)p["picture"] ?? "https://graph.facebook.com/" + (string)p["id"] + "/picture" } };
            return o;
        }

        static string Cursor(int offset) => Convert.ToBase64String(Encoding.UTF8.GetBytes(offset.ToString()));

        // One page (limit, default 25) after the 'after' cursor, with paging.cursors.
        static Result Page(JsonArray people, string[] fields, Dictionary<string, string> q)
        {
            int limit = q.TryGetValue("limit", out string l) ? int.Parse(l) : 25;
            int from = q.TryGetValue("after", out string a) && a != string.Empty ? int.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(a))) : 0;
            JsonNode[] items = people.Skip(from).Take(limit).Select(p => (JsonNode)Person(p, fields)).ToArray();
            var body = new JsonObject { ["data"] = new JsonArray(items) };
            // Only cursors are given; the Graph API also adds a next link while more entries
            // follow. A page here never says whether another exists, and reading past the end
            // gives an empty data list with no paging.
            if (items.Length > 0)
                body["paging"] = new JsonObject { ["cursors"] = new JsonObject { ["before"] = Cursor(from), ["after"] = Cursor(from + items.Length) } };
            return Ok(body);
        }

        static JsonNode ScoreOf(JsonNode p) => new JsonObject
        {
            ["user"] = new JsonObject { ["id"] = (string)p["id"], ["name"] = (string)p["name"] },
            ["score"] = (int)Scores[(string)p["id"]],
            ["application"] = new JsonObject { ["id"] = AppId }
        };

        static bool IsMine(JsonNode r) => (string)r["to"] == UserId;

        internal static Result Api(string query, HttpMethod method, IDictionary<string, string> form, IEnumerable<string> perms)
        {
            if (perms == null) return NoToken();
            string[] parts = query.TrimStart('/').Split('?', 2);
            string path = parts[0].TrimEnd('/');
            var q = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string kv in parts[1].Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] p = kv.Split('=', 2);
                    q[Uri.UnescapeDataString(p[0])] = p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty;
                }
            if (q.TryGetValue("method", out string m)) method = Enum.Parse<HttpMethod>(m, true);
            string[] fields = q.TryGetValue("fields", out string f) ? f.Split(',') : new[] { "id", "name" };
            bool friendsOk = perms.Contains("user_friends"), publishOk = perms.Contains("publish_actions");

            if (method == HttpMethod.GET)
                switch (path)
                {
                    case "me": return Ok(Person(User, fields));
                    case "me/friends": return friendsOk ? Page(List("friends"), fields, q) : NoPermission("user_friends");
                    case "me/invitable_friends": return friendsOk ? Page(List("invitable_friends"), fields, q) : NoPermission("user_friends");
                    case "me/scores":
                        return Ok(new JsonObject { ["data"] = new JsonArray(Scores.ContainsKey(UserId) ? new[] { ScoreOf(User) } : new JsonNode[0]) });
                    case "me/apprequests":
                        return Ok(new JsonObject { ["data"] = new JsonArray(List("apprequests").Where(IsMine).Select(r => r.DeepClone()).ToArray()) });
                }
            if (method == HttpMethod.GET && path == AppId + "/scores")
            {
                // The user and (with user_friends) the friends that have a score, highest first.
                var people = new[] { User }.Concat(friendsOk ? (IEnumerable<JsonNode>)List("friends") : Enumerable.Empty<JsonNode>());
                return Ok(new JsonObject { ["data"] = new JsonArray(people.Where(p => Scores.ContainsKey((string)p["id"]))
                    .OrderByDescending(p => (int)Scores[(string)p["id"]]).Select(ScoreOf).ToArray()) });
            }
            if (method == HttpMethod.POST && path == "me/scores")
            {
                if (!publishOk) return NoPermission("publish_actions");
                if (form == null || !form.TryGetValue("score", out string s) || !int.TryParse(s, out int score)) return Fail("(#100) score must be an integer");
                Scores[UserId] = score;
                return Ok(new JsonObject { ["success"] = true });
            }
            // The Graph API stores an uploaded photo; here nothing is kept, and the answer holds
            // only a freshly numbered id.
            if (method == HttpMethod.POST && path == "me/photos")
                return publishOk ? Ok(new JsonObject { ["id"] = (++lastId).ToString() }) : NoPermission("publish_actions");
            if (method == HttpMethod.DELETE)
            {
                JsonNode req = List("apprequests").FirstOrDefault(r => (string)r["id"] == path && IsMine(r));
                if (req == null) return Fail("(#100) Unknown app request " + path);
                List("apprequests").Remove(req);
                return Ok(new JsonObject { ["success"] = true });
            }
            return Fail("(#803) Unknown path or method: " + method + " /" + path);
        }

        // Records one request per recipient (id "<request>_<recipient>") and answers with the request id and the 'to' list.
        internal static Result AppRequest(string message, IEnumerable<string> to, string data, IEnumerable<string> perms)
        {
            if (perms == null) return NoToken();
            string[] ids = (to ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrEmpty(id)).Distinct().ToArray();
            if (ids.Length == 0) return Fail("No recipients");
            string request = (++lastId).ToString();
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
            foreach (string id in ids)
                List("apprequests").Add(new JsonObject
                {
                    ["id"] = request + "_" + id, ["from"] = new JsonObject { ["id"] = UserId, ["name"] = (string)User["name"] },
                    ["to"] = id, ["created_time"] = now, ["message"] = message, ["data"] = data
                });
            return Ok(new JsonObject { ["request"] = request, ["to"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray()) });
        }
    }
}
