// Stand-in for the automation backend and the web service (announcements, activities, strategies,
// level lists), which can't be had here. It drives no game: a task run only walks the enabled tasks
// of each config it is sent, about a second each, prints them and answers with what it "ran".
// Data comes from the JSON files in data/; extension state lives in memory.
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5280");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var dataDir = Path.Combine(AppContext.BaseDirectory, "data");
JsonNode Load(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, file)))!;
IResult Text(int status, string text) => Results.Text(text, "text/plain; charset=utf-8", statusCode: status);
async Task<JsonObject?> ReadObject(HttpRequest req)
{
    try { return await JsonNode.ParseAsync(req.Body) as JsonObject; }
    catch (JsonException) { return null; }
}
string? Str(JsonNode? n) => n is JsonValue v && v.TryGetValue(out string? s) ? s : null;

app.MapGet("/announcements", () => Results.Json(Load("announcements.json")));
app.MapGet("/strategies", () => Results.Json(Load("strategies.json")));
app.MapGet("/tp-config", () => Results.Json(Load("tp-config.json")));

// Dates in the data file are day offsets from today, at a fixed hour.
app.MapGet("/activities", () =>
{
    var d = Load("activities.json");
    var hour = (int)d["hour"]!;
    string At(JsonNode? day) => DateTime.Today.AddDays((int)day!).AddHours(hour).ToString("s");
    var v = d["version"]!;
    return Results.Json(new
    {
        version = new { number = Str(v["number"]), name = Str(v["name"]), start = At(v["startDay"]), end = At(v["endDay"]) },
        activities = d["activities"]!.AsArray().Select(a => new
        {
            name = Str(a!["name"]), start = At(a["startDay"]), end = At(a["endDay"]),
            description = Str(a["description"]) ?? ""
        })
    });
});

// ---- task runs ----
string[] tasks = ["StartGameTask", "TrailblazePowerTask", "ReceiveRewardsTask", "CosmicStrifeTask", "MissionAccomplishTask"];
(string Section, string Flag)[] flags =
[
    ("startGameConfig", "startGameIsEnabled"), ("trailblazePowerConfig", "powerIsEnabled"),
    ("receiveRewardsConfig", "receiveRewardsIsEnabled"), ("cosmicStrifeConfig", "cosmicStrifeIsEnabled"),
    ("missionAccomplishedConfig", "missionIsEnabled")
];
var gate = new object();
CancellationTokenSource? running = null;

app.MapPost("/task/run", async (HttpContext ctx) =>
{
    var body = await ReadObject(ctx.Request);
    if (body is null) return Text(400, "body must be a JSON object");
    var task = Str(body["task"]);
    if (task is not null && !tasks.Contains(task)) return Text(400, $"unknown task: {task}");
    var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted);
    lock (gate)
    {
        if (running is not null) { cts.Dispose(); return Text(409, "a run is under way"); }
        running = cts;
    }
    var ran = new List<string>();
    var stopped = false;
    try
    {
        var keys = (body["hotkeys"] as JsonObject)?.Select(p => $"{p.Key}={Str(p.Value)}") ?? [];
        Console.WriteLine($"[run] hotkeys: {string.Join(", ", keys)}");
        var i = 0;
        foreach (var config in body["configs"] as JsonArray ?? [])
        {
            var name = Str(config?["name"]) ?? $"config{i}";
            i++;
            for (var t = 0; t < tasks.Length; t++)
            {
                var on = task is null
                    ? config?[flags[t].Section]?[flags[t].Flag]?.GetValueKind() == JsonValueKind.True
                    : task == tasks[t];
                if (!on) continue;
                Console.WriteLine($"[run] {name} / {tasks[t]}");
                await Task.Delay(1000, cts.Token);
                ran.Add($"{name}/{tasks[t]}");
            }
        }
    }
    catch (OperationCanceledException) { stopped = true; }
    finally
    {
        lock (gate) running = null;
        cts.Dispose();
    }
    Console.WriteLine($"[run] {(stopped ? "stopped" : "done")} after {ran.Count} task(s)");
    return Results.Json(new { ran, stopped });
});

app.MapPost("/task/stop", () =>
{
    lock (gate)
    {
        Console.WriteLine(running is null ? "[stop] no run under way" : "[stop] stopping the run");
        running?.Cancel();
    }
    return Results.Ok();
});

// ---- extensions ----
var extensions = Load("extensions.json").AsArray().Select(e => e!.AsObject()).ToList();
JsonObject? Ext(string id) => extensions.FirstOrDefault(e => Str(e["id"]) == id);
IResult NoExt(string id) => Text(404, $"unknown extension: {id}");
JsonArray Fields(JsonObject e) => e["config"] as JsonArray ?? [];
JsonArray FieldList(JsonObject e) => new(Fields(e).Select(f => (JsonNode)new JsonObject
{
    ["key"] = f!["key"]?.DeepClone(), ["label"] = f["label"]?.DeepClone(),
    ["description"] = Str(f["description"]) ?? "", ["type"] = f["type"]?.DeepClone(),
    ["value"] = f["value"]?.DeepClone(), ["minimum"] = f["minimum"]?.DeepClone(),
    ["maximum"] = f["maximum"]?.DeepClone()
}).ToArray());

app.MapGet("/extensions", () =>
{
    lock (gate)
        return Results.Json(extensions.Select(e => new
        {
            id = Str(e["id"]), name = Str(e["name"]), description = Str(e["description"]) ?? "",
            classes = e["classes"]?.DeepClone() ?? new JsonArray(),
            isRunning = e["isRunning"]?.GetValueKind() == JsonValueKind.True,
            hasConfig = Fields(e).Count > 0
        }).ToList());
});

foreach (var verb in new[] { "run", "stop" })
    app.MapPost($"/extensions/{{id}}/{verb}", (string id) =>
    {
        lock (gate)
        {
            var e = Ext(id);
            if (e is null) return NoExt(id);
            e["isRunning"] = verb == "run";
        }
        Console.WriteLine($"[extension] {id}: {verb}");
        return Results.Ok();
    });

app.MapGet("/extensions/{id}/config", (string id) =>
{
    lock (gate)
        return Ext(id) is { } e ? Results.Json(FieldList(e)) : NoExt(id);
});

app.MapPut("/extensions/{id}/config", async (string id, HttpRequest req) =>
{
    var body = await ReadObject(req);
    lock (gate)
    {
        var e = Ext(id);
        if (e is null) return NoExt(id);
        if (body is null) return Text(400, "body must be a JSON object");
        var fields = Fields(e);
        JsonNode? Field(string key) => fields.FirstOrDefault(f => Str(f!["key"]) == key);
        foreach (var (key, value) in body)
        {
            if (Field(key) is not { } f) return Text(400, $"unknown key: {key}");
            var kind = value?.GetValueKind() ?? JsonValueKind.Null;
            string? error = Str(f["type"]) switch
            {
                "string" => kind == JsonValueKind.String ? null : "expected a string",
                "boolean" => kind is JsonValueKind.True or JsonValueKind.False ? null : "expected true or false",
                "integer" => kind != JsonValueKind.Number || !value!.AsValue().TryGetValue(out long n)
                    ? "expected an integer"
                    : (f["minimum"] is { } min && n < (long)min) || (f["maximum"] is { } max && n > (long)max)
                        ? $"out of range {f["minimum"]}..{f["maximum"]}"
                        : null,
                _ => "field of unknown type"
            };
            if (error is not null) return Text(400, $"{key}: {error}");
        }
        foreach (var (key, value) in body) Field(key)!["value"] = value?.DeepClone();
        Console.WriteLine($"[extension] {id}: config set ({string.Join(", ", body.Select(p => p.Key))})");
        return Results.Json(FieldList(e));
    }
});

app.Run();
