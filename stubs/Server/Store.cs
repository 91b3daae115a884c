// Stand-in for the SolriTra conference server: its seed data (seed.json) and what clients change, held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace SolriTra.Server
{
    public class Store
    {
        public readonly JsonObject Seed;
        public readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();   // access token -> registrant key

        public Store(string path) { Seed = JsonNode.Parse(File.ReadAllText(path)).AsObject(); }

        public JsonObject Program => Seed["Program"].AsObject();
        public IEnumerable<JsonObject> All(string list) => Seed[list].AsArray().Select(n => n.AsObject());
        public JsonObject Find(string list, string id, string key = "Id") => string.IsNullOrEmpty(id) ? null : All(list).FirstOrDefault(o => Eq(S(o, key), id));
        public JsonObject Reg(string key) => Find("Registrants", key, "Key");

        public static string S(JsonNode n, string key) => n?[key]?.ToString();
        public static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static bool Has(JsonNode array, string id) => array.AsArray().Any(x => Eq(x?.ToString(), id));
        public static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());
        public static bool Match(JsonObject o, string keyword, params string[] fields) =>
            string.IsNullOrWhiteSpace(keyword) || fields.Any(f => (S(o, f) ?? "").Contains(keyword.Trim(), StringComparison.OrdinalIgnoreCase));
        public static JsonObject Response(bool success, string message, string id = null) => new JsonObject { ["Success"] = success, ["Message"] = message, ["Id"] = id };

        // A topic as the app reads it: room, times and documents come from its first session, its timeslot and the document list.
        public JsonObject Topic(JsonObject t, bool info = true)
        {
            var o = t.DeepClone().AsObject();
            var session = t["Sessions"][0];
            var slot = Find("Timeslots", S(session, "TimeslotId"));
            o["Room"] = S(Find("Rooms", S(session, "RoomId")), "Name");
            o["Start"] = slot?["Start"]?.DeepClone();
            o["Finish"] = slot?["Finish"]?.DeepClone();
            o["Documents"] = Arr(All("Documents").Where(d => Eq(S(d, "ObjectId"), S(t, "Id"))).Select(d => d.DeepClone()));
            if (!info) o.Remove("Info");
            return o;
        }

        public JsonObject Speaker(JsonObject s)
        {
            var o = s.DeepClone().AsObject();
            o["Name"] = S(s, "FirstName") + " " + S(s, "LastName");
            o["TopicIds"] = Arr(All("Topics").Where(t => Has(t["SpeakerIds"], S(s, "Id"))).Select(t => t["Id"].DeepClone()));
            return o;
        }

        public static JsonObject Attendee(JsonObject r) => new JsonObject
        {
            ["Key"] = S(r, "Key"), ["Name"] = S(r, "FirstName") + " " + S(r, "LastName"), ["UserName"] = S(r, "UserName"),
            ["CompanyName"] = S(r, "CompanyName"), ["JobTitle"] = S(r, "JobTitle"), ["Bio"] = S(r, "Bio"),
            ["Photo"] = S(r, "Photo"), ["ImageURL"] = S(r, "Photo"), ["CategoryIds"] = r["CategoryIds"].DeepClone()
        };

        public static JsonObject Registrant(JsonObject r) => r == null ? null : new JsonObject
        {
            ["Key"] = S(r, "Key"), ["Name"] = S(r, "FirstName") + " " + S(r, "LastName"), ["FirstName"] = S(r, "FirstName"), ["LastName"] = S(r, "LastName"),
            ["Email"] = S(r, "Email"), ["Photo"] = S(r, "Photo"), ["CompanyName"] = S(r, "CompanyName"), ["JobTitle"] = S(r, "JobTitle"),
            ["DirectoryOptIn"] = (bool)r["DirectoryOptIn"]
        };

        public JsonObject Meeting(JsonObject m)
        {
            var o = m.DeepClone().AsObject();
            o.Remove("OrganizerKey");
            o["Organizer"] = Registrant(Reg(S(m, "OrganizerKey")));
            o["Participants"] = Arr(m["Participants"].AsArray().Select(p => new JsonObject { ["Registrant"] = Registrant(Reg(S(p, "Key"))), ["Status"] = S(p, "Status") }));
            return o;
        }

        // Survey (evaluation form) for a session: a session evaluation whose categories include one of the topic's.
        public JsonObject SurveyFor(JsonObject topic) =>
            All("Surveys").FirstOrDefault(s => (int)s["EvaluationType"] == 1 && s["CategoryIds"].AsArray().Any(c => Has(topic["CategoryIds"], c.ToString())));

        public JsonObject Submission(JsonObject reg, string surveyId, string objectId) =>
            All("Submissions").FirstOrDefault(s => Eq(S(s, "RegistrantKey"), S(reg, "Key")) && Eq(S(s, "SurveyId"), surveyId) && Eq(S(s, "ObjectId"), objectId));

        // One row of the "user program" replies (sessions to evaluate, completed evaluations).
        public JsonObject UserProgramItem(JsonObject survey, JsonObject topic, JsonObject submission)
        {
            var speakers = topic["SpeakerIds"].AsArray().Select(id => Find("Speakers", id.ToString())).Where(s => s != null)
                .Select(s => (JsonNode)new JsonObject { ["FirstName"] = S(s, "FirstName"), ["LastName"] = S(s, "LastName"), ["FullName"] = S(s, "FirstName") + " " + S(s, "LastName") });
            var o = new JsonObject
            {
                ["Id"] = S(survey, "Id"), ["ObjectId"] = S(topic, "Id"), ["ObjectTitle"] = S(topic, "Title"), ["ObjectType"] = (int)survey["EvaluationType"],
                ["ObjectData"] = new JsonObject { ["Topic"] = new JsonObject { ["Id"] = S(topic, "Id"), ["Title"] = S(topic, "Title"), ["Speakers"] = Arr(speakers) } }
            };
            if (submission != null) o["CompletedDate"] = S(submission, "Created");
            return o;
        }

        // Announcements (no recipient) reach everyone; a message reaches its author and its recipient.
        public static bool Sees(JsonObject reg, JsonObject m) => S(m, "ToKey") == null || Eq(S(m, "ToKey"), S(reg, "Key")) || Eq(S(m, "AuthorKey"), S(reg, "Key"));

        public JsonObject Message(JsonObject reg, JsonObject m)
        {
            var o = m.DeepClone().AsObject();
            o.Remove("AuthorKey"); o.Remove("ToKey");
            o["Author"] = Registrant(Reg(S(m, "AuthorKey")));
            o["IsRead"] = Eq(S(m, "AuthorKey"), S(reg, "Key")) || Has(reg["Read"], S(m, "Id"));
            return o;
        }
    }
}
