// Stand-in for the SolriTra conference server: configuration host, identity (implicit OAuth) and API 2.3 on one port.
// Start: dotnet SolriTra.Server.dll [--urls http://127.0.0.1:PORT]; without --urls / ASPNETCORE_URLS it binds to SOLRITRA_SERVER, else http://127.0.0.1:5080.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using SolriTra.Server;
using static SolriTra.Server.Store;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls(Environment.GetEnvironmentVariable("SOLRITRA_SERVER") ?? "http://127.0.0.1:5080");
var app = builder.Build();
var st = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var gate = new SemaphoreSlim(1);
app.Use(async (ctx, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "files")), RequestPath = "/files" });

// Seed URLs starting with "~/" point at this server.
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
IResult J(HttpRequest r, JsonNode n) => Results.Content(n.ToJsonString(json).Replace("\"~/", $"\"{r.Scheme}://{r.Host}/"), "application/json");
int Int(HttpRequest r, string k, int d) => int.TryParse(r.Query[k], out var v) && v > 0 ? v : d;
JsonObject Page(HttpRequest r, System.Collections.Generic.IEnumerable<JsonNode> items)
{
    var list = items.ToList(); int size = Int(r, "pagesize", 100), page = Int(r, "page", 1);
    return new JsonObject { ["Total"] = list.Count, ["Pagesize"] = size, ["Page"] = page, ["Results"] = Arr(list.Skip((page - 1) * size).Take(size)) };
}
async System.Threading.Tasks.Task<JsonNode> Body(HttpRequest r)
{
    var text = await new StreamReader(r.Body).ReadToEndAsync();
    try { return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }); } catch { return null; }
}
// First non-empty value among body keys, then query keys; a JSON string body counts for any key.
string V(JsonNode b, HttpRequest r, params string[] keys) =>
    (b is JsonValue ? b.ToString() : null) ?? keys.Select(k => b is JsonObject ? S(b, k) : null).Concat(keys.Select(k => (string)r.Query[k])).FirstOrDefault(v => !string.IsNullOrEmpty(v));
JsonObject Reg(HttpRequest r) => st.Reg(r.Query["registrantkey"]);
JsonObject Topic(string id) => st.Find("Topics", id);

// ---- Configuration host: GET /program/{code} with "Authorization: Bearer <token>"; an unknown token gets 401.
app.MapGet("/program/{code}", (string code, HttpRequest r) =>
{
    if (!Eq(code, S(st.Program, "Code"))) return Results.NotFound();
    var auth = r.Headers.Authorization.ToString();
    var reg = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && st.Tokens.TryGetValue(auth.Substring(7).Trim(), out var key) ? st.Reg(key) : null;
    if (reg == null) return Results.Unauthorized();
    return J(r, new JsonObject { ["RegistrantKey"] = S(reg, "Key"), ["Code"] = S(st.Program, "Code"), ["ApiKey"] = S(st.Seed, "ApiKey"), ["Email"] = S(reg, "Email"),
        ["First"] = S(reg, "FirstName"), ["Last"] = S(reg, "LastName"), ["Modules"] = st.Seed["Modules"].DeepClone() });
});

// ---- Identity: implicit grant. No user name -> sign-in form; right password -> 302 to redirect_uri#access_token=..&token_type=Bearer&state=..;
// wrong user name or password -> 302 to redirect_uri#error=access_denied&state=.. (the OAuth error reply, which the app's authenticator reports as an error).
app.MapMethods("/identity/connect/authorize", new[] { "GET", "POST" }, async (HttpRequest r) =>
{
    var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
    string F(string k) => form != null && !string.IsNullOrEmpty(form[k]) ? form[k].ToString() : r.Query[k].ToString();
    var redirect = F("redirect_uri");
    if (string.IsNullOrEmpty(redirect)) return Results.BadRequest("redirect_uri is required");
    string Back(params (string k, string v)[] p) => redirect + "#" + string.Join("&", p.Append((k: "state", v: F("state"))).Where(x => !string.IsNullOrEmpty(x.v)).Select(x => x.k + "=" + Uri.EscapeDataString(x.v)));
    if (F("response_type") != "token") return Results.Redirect(Back(("error", "unsupported_response_type")));
    if (string.IsNullOrEmpty(F("username")))
        return Results.Content("<html><body><h3>Sign in to " + WebUtility.HtmlEncode(S(st.Program, "Name")) + "</h3><form method=\"post\">User name <input name=\"username\"/><br/>Password <input name=\"password\" type=\"password\"/><br/><button type=\"submit\">Sign in</button></form></body></html>", "text/html");
    var reg = st.All("Registrants").FirstOrDefault(x => Eq(S(x, "UserName"), F("username")) && S(x, "Password") == F("password"));
    if (reg == null) return Results.Redirect(Back(("error", "access_denied"), ("error_description", "Wrong user name or password")));
    var token = Convert.ToHexString(Guid.NewGuid().ToByteArray()) + Convert.ToHexString(Guid.NewGuid().ToByteArray());
    st.Tokens[token] = S(reg, "Key");
    return Results.Redirect(Back(("access_token", token), ("token_type", "Bearer"), ("scope", F("scope"))));
});
app.MapGet("/auth/client.html", () => Results.Content("<html><body>Sign-in finished; the app takes it from here.</body></html>", "text/html"));

// ---- iCalendar file behind the schedule/ics link.
app.MapGet("/ics/{file}", (string file) =>
{
    var reg = st.Reg(Path.GetFileNameWithoutExtension(file));
    if (reg == null) return Results.NotFound();
    string D(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToString("yyyyMMdd'T'HHmmss'Z'");
    var sb = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//SolriTra stand-in//EN\r\n");
    foreach (var t in reg["Schedule"].AsArray().Select(id => st.Topic(Topic(id.ToString()))))
        sb.Append($"BEGIN:VEVENT\r\nUID:{S(t, "Id")}\r\nDTSTART:{D(S(t, "Start"))}\r\nDTEND:{D(S(t, "Finish"))}\r\nSUMMARY:{S(t, "Title")}\r\nLOCATION:{S(t, "Room")}\r\nEND:VEVENT\r\n");
    return Results.Text(sb.Append("END:VCALENDAR\r\n").ToString(), "text/calendar");
});

// ---- API 2.3: every call carries the headers code and apikey from the configuration reply; the user is the query's registrantkey.
var api = app.MapGroup("/2.3").AddEndpointFilter(async (ctx, next) =>
{
    var h = ctx.HttpContext.Request.Headers;
    return h["code"] == S(st.Program, "Code") && h["apikey"] == S(st.Seed, "ApiKey") ? await next(ctx) : Results.Unauthorized();
});

api.MapGet("/program", (HttpRequest r) => J(r, st.Program.DeepClone()));
foreach (var (path, list) in new[] { ("days", "Days"), ("categories", "Categories"), ("rooms", "Rooms"), ("timeslots", "Timeslots"), ("agenda", "Agenda"), ("surveys", "Surveys") })
    api.MapGet("/program/" + path, (HttpRequest r) => J(r, st.Seed[list].DeepClone()));
api.MapGet("/program/topics", (HttpRequest r) =>
{
    var kw = r.Query["keyword"].ToString();
    var topics = st.All("Topics").Select(t => st.Topic(t, !Eq(r.Query["includeinfo"], "false")))
        .Where(t => Match(t, kw, "Title", "Description", "Code", "Room", "TopicType"));
    return J(r, Page(r, Eq(r.Query["sort"], "title") ? topics.OrderBy(t => S(t, "Title")) : topics.OrderBy(t => S(t, "Start")).ThenBy(t => S(t, "Title"))));
});
api.MapGet("/program/speakers", (HttpRequest r) => J(r, Page(r, st.All("Speakers").Select(st.Speaker).Where(s => Match(s, r.Query["keyword"], "Name", "CompanyName", "JobTitle")).OrderBy(s => S(s, "LastName")))));
api.MapGet("/program/documents", (HttpRequest r) => J(r, Page(r, st.All("Documents").Where(d => Match(d, r.Query["keyword"], "Name")).Select(d => d.DeepClone()))));
api.MapGet("/program/pagecontent/{code}", (string code, HttpRequest r) => st.Find("HtmlContent", code, "Code") is JsonObject h ? J(r, h.DeepClone()) : Results.NotFound());
api.MapGet("/program/companies", (HttpRequest r) =>
    J(r, Page(r, st.All("Companies").Where(c => Match(c, r.Query["keyword"], "Name", "Description", "Booth")).OrderBy(c => S(c, "Name")).Select(c => c.DeepClone()))));

// People directory: only registrants who opted in.
api.MapGet("/directory/people", (HttpRequest r) =>
{
    var people = st.All("Registrants").Where(x => (bool)x["DirectoryOptIn"]).Select(Attendee).Where(a => Match(a, r.Query["keyword"], "Name", "CompanyName", "JobTitle"));
    var sort = r.Query["sort"].ToString().ToLowerInvariant();
    return J(r, Page(r, sort == "firstname" || sort == "lastname"
        ? people.OrderBy(a => st.Reg(S(a, "Key"))[sort == "firstname" ? "FirstName" : "LastName"].ToString()) : people.OrderBy(a => S(a, "Name"))));
});
api.MapGet("/registrant/directoryoptin", (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    if (!bool.TryParse(r.Query["optin"], out var optIn)) return J(r, new JsonObject { ["Registrant"] = Registrant(reg), ["IsValid"] = false, ["Message"] = "optin must be True or False" });
    reg["DirectoryOptIn"] = optIn;
    return J(r, new JsonObject { ["Registrant"] = Registrant(reg), ["IsValid"] = true, ["Message"] = optIn ? "You are listed in the directory" : "You are no longer listed in the directory" });
});
api.MapGet("/registrant/optedin", (HttpRequest r) => Reg(r) is JsonObject reg ? J(r, Response((bool)reg["DirectoryOptIn"], "", S(reg, "Key"))) : Results.Unauthorized());

// Contributor e-mails: when a registrant's contributor status differs from the one its e-mails were sent for, they are sent again (kept in SentEmails
// and written to the output, as this stand-in's mail).
api.MapPost("/registrant/updateemails", (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    bool contributor = (bool?)reg["Contributor"] ?? false;
    if (((bool?)reg["EmailedAsContributor"] ?? false) == contributor) return J(r, Response(true, "No emails to re-send", S(reg, "Key")));
    reg["EmailedAsContributor"] = contributor;
    var mail = new JsonObject { ["To"] = S(reg, "Email"), ["Subject"] = contributor ? "Your contributor details" : "Your attendee details", ["Created"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") };
    st.Seed["SentEmails"].AsArray().Add(mail);
    Console.WriteLine($"Mail to {mail["To"]}: {mail["Subject"]}");
    return J(r, Response(true, "1 email re-sent", S(reg, "Key")));
});

// The registrant's schedule.
api.MapGet("/schedule/get", (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    var key = S(reg, "Key");
    return J(r, new JsonObject
    {
        ["Topics"] = Arr(r.Query["sessions"] == "false" ? new JsonNode[0] : reg["Schedule"].AsArray().Select(id => st.Topic(Topic(id.ToString())))),
        ["Meetings"] = Arr(r.Query["meetings"] == "false" ? new JsonNode[0] : st.All("Meetings").Where(m => Eq(S(m, "OrganizerKey"), key) || m["Participants"].AsArray().Any(p => Eq(S(p, "Key"), key))).Select(st.Meeting))
    });
});
api.MapPost("/schedule/add", async (HttpRequest r) =>
{
    var reg = Reg(r); var topic = Topic(V(await Body(r), r, "Id", "TopicId"));
    if (reg == null) return Results.Unauthorized();
    if (topic == null) return J(r, Response(false, "Unknown session"));
    var session = topic["Sessions"][0];
    if (Has(reg["Schedule"], S(topic, "Id"))) return J(r, Response(true, "Session is already in your schedule", S(topic, "Id")));
    if (!(bool)session["AllowScheduling"]) return J(r, Response(false, "This session does not allow scheduling"));
    if (st.All("Registrants").Count(x => Has(x["Schedule"], S(topic, "Id"))) >= (int)session["Capacity"]) return J(r, Response(false, "This session is full"));
    reg["Schedule"].AsArray().Add(S(topic, "Id"));
    return J(r, Response(true, "Session added to your schedule", S(topic, "Id")));
});
api.MapPost("/schedule/remove", async (HttpRequest r) =>
{
    var reg = Reg(r); var id = V(await Body(r), r, "Id", "TopicId");
    if (reg == null) return Results.Unauthorized();
    var item = reg["Schedule"].AsArray().FirstOrDefault(x => Eq(x.ToString(), id));
    if (item == null) return J(r, Response(false, "Session is not in your schedule"));
    reg["Schedule"].AsArray().Remove(item);
    return J(r, Response(true, "Session removed from your schedule", id));
});
api.MapGet("/schedule/ics", (HttpRequest r) => Reg(r) is JsonObject reg ? J(r, Response(true, "", $"~/ics/{S(reg, "Key")}.ics")) : Results.Unauthorized());

// Evaluations. The trailing segment (the evaluation / survey type the app names) is accepted and not used: every survey here is a session evaluation.
IResult Completed(HttpRequest r) => Reg(r) is JsonObject reg
    ? J(r, new JsonObject { ["Data"] = Arr(st.All("Submissions").Where(s => Eq(S(s, "RegistrantKey"), S(reg, "Key")))
        .Select(s => st.UserProgramItem(st.Find("Surveys", S(s, "SurveyId")), Topic(S(s, "ObjectId")), s))) }) : Results.Unauthorized();
IResult Pending(HttpRequest r) => Reg(r) is JsonObject reg
    ? J(r, new JsonObject { ["Data"] = Arr(reg["Schedule"].AsArray().Select(id => Topic(id.ToString())).Select(t => (t, s: st.SurveyFor(t)))
        .Where(x => x.s != null && st.Submission(reg, S(x.s, "Id"), S(x.t, "Id")) == null).Select(x => st.UserProgramItem(x.s, x.t, null))) }) : Results.Unauthorized();
api.MapGet("/eval/completedsurveys/{type?}", (HttpRequest r, string type) => Completed(r));
api.MapGet("/eval/sessionstoevaluate/{type?}", (HttpRequest r, string type) => Pending(r));
string Refusal(JsonObject reg, JsonNode b, out JsonObject survey, out JsonObject topic)
{
    topic = Topic(S(b, "ObjectGUID")); survey = st.Find("Surveys", S(b, "SurveyGUID"));
    if (topic == null || survey == null) return "Unknown session or survey";
    if (!Eq(S(st.SurveyFor(topic), "Id"), S(survey, "Id"))) return "This survey is not for this session";
    return st.Submission(reg, S(survey, "Id"), S(topic, "Id")) != null ? "You have already evaluated this session" : null;
}
api.MapPost("/eval/cansubmitsurvey", async (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    var no = Refusal(reg, await Body(r), out _, out _);
    return J(r, Response(no == null, no ?? "You can evaluate this session"));
});
// Answers come as query parameters q1..qN in question order: a single-choice answer is the answer's id, a text answer is the text.
api.MapPost("/eval/submitsurvey", async (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    var no = Refusal(reg, await Body(r), out var survey, out var topic);
    if (no != null) return J(r, Response(false, no));
    var answers = new JsonObject();
    var questions = survey["Questions"].AsArray().OrderBy(q => (int)q["Num"]).ToList();
    for (int i = 0; i < questions.Count; i++)
    {
        var a = r.Query["q" + (i + 1)].ToString();
        if ((int)questions[i]["QuestionType"] is 1 or 2 or 5 && a != "" && !questions[i]["Answers"].AsArray().Any(x => Eq(S(x, "Id"), a)))
            return J(r, Response(false, $"Answer to question {i + 1} is not one of its choices"));
        answers["q" + (i + 1)] = a;
    }
    var id = Guid.NewGuid().ToString();
    st.Seed["Submissions"].AsArray().Add(new JsonObject { ["Id"] = id, ["RegistrantKey"] = S(reg, "Key"), ["SurveyId"] = S(survey, "Id"), ["ObjectId"] = S(topic, "Id"),
        ["Created"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"), ["Answers"] = answers });
    return J(r, Response(true, "Thank you for your evaluation", id));
});
api.MapPost("/eval/prizewinnerlookup", async (HttpRequest r) =>
{
    var reg = Reg(r);
    if (reg == null) return Results.Unauthorized();
    var objectId = V(await Body(r), r, "ObjectId");
    var won = st.All("Submissions").Any(s => Eq(S(s, "RegistrantKey"), S(reg, "Key")) && Eq(S(s, "ObjectId"), objectId));
    return J(r, Response(won, won ? "You are entered in the prize draw" : "Evaluate this session to enter the prize draw", objectId));
});

// Messages: inbox = messages sent to the registrant; bytype = what the registrant sees of one type (Announcement or Message).
IResult Messages(HttpRequest r, Func<JsonObject, JsonObject, bool> which) => Reg(r) is JsonObject reg
    ? J(r, Arr(st.All("Messages").Where(m => which(reg, m)).OrderByDescending(m => S(m, "Created")).Select(m => st.Message(reg, m)))) : Results.Unauthorized();
api.MapGet("/message/inbox", (HttpRequest r) => Messages(r, (reg, m) => Eq(S(m, "ToKey"), S(reg, "Key"))));
api.MapGet("/message/bytype/{type?}", (HttpRequest r, string type) =>
    Messages(r, (reg, m) => Sees(reg, m) && Eq(S(m, "MessageType"), type ?? V(null, r, "type", "messagetype")) && (S(m, "ToKey") == null || Eq(S(m, "ToKey"), S(reg, "Key")))));
// Send: JSON body (or query) with ToRegistrantKey (or To), Subject, Body and, for a reply, ParentMessageId (the message answered).
api.MapPost("/message/send", async (HttpRequest r) =>
{
    var reg = Reg(r); var b = await Body(r);
    if (reg == null) return Results.Unauthorized();
    var to = st.Reg(V(b, r, "ToRegistrantKey", "To")); string subject = V(b, r, "Subject"), text = V(b, r, "Body"), parentId = V(b, r, "ParentMessageId", "ParentId");
    var parent = st.Find("Messages", parentId);
    if (to == null) return J(r, Response(false, "Unknown recipient"));
    if (string.IsNullOrWhiteSpace(subject) || string.IsNullOrWhiteSpace(text)) return J(r, Response(false, "Subject and body are required"));
    if (parentId != null && (parent == null || !Sees(reg, parent) || S(parent, "MessageType") != "Message")) return J(r, Response(false, "Unknown message to reply to"));
    var id = Guid.NewGuid().ToString();
    var message = new JsonObject { ["Id"] = id, ["ThreadId"] = S(parent, "ThreadId") ?? Guid.NewGuid().ToString(), ["AuthorKey"] = S(reg, "Key"), ["ToKey"] = S(to, "Key"),
        ["Created"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"), ["Subject"] = subject, ["Body"] = text, ["Level"] = parent == null ? 0 : (int)parent["Level"] + 1,
        ["MessageType"] = "Message" };
    if (parent != null) message["ParentMessageId"] = parentId;
    st.Seed["Messages"].AsArray().Add(message);
    return J(r, Response(true, "Message sent", id));
});
// Mark read: a thread id (or one message id) as query threadid / id, or in the body.
api.MapMethods("/message/markread", new[] { "GET", "POST" }, async (HttpRequest r) =>
{
    var reg = Reg(r); var id = V(await Body(r), r, "ThreadId", "Id", "MessageId");
    if (reg == null) return Results.Unauthorized();
    var hit = st.All("Messages").Where(m => Sees(reg, m) && (Eq(S(m, "ThreadId"), id) || Eq(S(m, "Id"), id))).ToList();
    foreach (var m in hit.Where(m => !Has(reg["Read"], S(m, "Id")))) reg["Read"].AsArray().Add(S(m, "Id"));
    return J(r, Response(hit.Count > 0, $"{hit.Count} message(s) marked read", id));
});
// Thread: the first message is the thread's own subject/body/author; the later ones are its Replies.
api.MapGet("/discussion/thread/{id?}", (HttpRequest r, string id) =>
{
    var reg = Reg(r); id ??= V(null, r, "threadid", "id");
    if (reg == null) return Results.Unauthorized();
    var ms = st.All("Messages").Where(m => Eq(S(m, "ThreadId"), id) && Sees(reg, m)).OrderBy(m => S(m, "Created")).ToList();
    if (ms.Count == 0) return Results.NotFound();
    JsonObject first = ms[0], last = ms[^1];
    return J(r, new JsonObject
    {
        ["Id"] = id, ["Subject"] = S(first, "Subject"), ["ObjectID"] = S(first, "Id"), ["ObjectType"] = S(first, "MessageType"), ["Body"] = S(first, "Body"),
        ["NumPosts"] = ms.Count, ["LastMessageId"] = S(last, "Id"), ["IsArchived"] = false, ["LastPostDate"] = S(last, "Created"),
        ["LastAuthor"] = Registrant(st.Reg(S(last, "AuthorKey"))), ["Created"] = S(first, "Created"), ["Author"] = Registrant(st.Reg(S(first, "AuthorKey"))),
        ["Replies"] = Arr(ms.Skip(1).Select(m => st.Message(reg, m)))
    });
});

app.Run();
