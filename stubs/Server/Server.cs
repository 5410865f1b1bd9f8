// Stand-in for the outside servers the ZalsaRo app calls: the agency's web API, the YouTube
// Data API v3 (search, videos) and Flickr's REST API (flickr.people.getPublicPhotos).
// Loopback only. Answers come from the data file and the request; no canned answers.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server;

public sealed class ApiServer
{
    private WebApplication app;

    public JObject Data { get; private set; }
    public string Address { get; private set; }

    public static async Task<ApiServer> StartAsync(int port, string dataPath = null)
    {
        var s = new ApiServer();
        s.Data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json")),
            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        var app = s.app = builder.Build();
        app.MapPost("/Token", s.Token);
        app.MapPost("/api/Account/Register", s.Register);
        app.MapGet("/api/Alerts", () => s.Get("alerts", Active));
        app.MapGet("/api/Stories", () => s.Get("stories", _ => true));
        app.MapGet("/api/Leaders", () => s.Get("leaders", _ => true));
        app.MapPost("/api/Upload", s.Upload);
        app.MapPost("/api/DeviceTokens", s.DeviceTokens);
        app.MapGet("/youtube/v3/search", s.Search);
        app.MapGet("/youtube/v3/videos", s.Videos);
        app.MapGet("/services/rest", s.Flickr);
        await app.StartAsync();
        s.Address = "http://127.0.0.1:" + new Uri(app.Urls.First()).Port + "/";
        return s;
    }

    public static async Task Main(string[] args)
    {
        var server = await StartAsync(args.Length > 0 ? int.Parse(args[0]) : 5080, args.Length > 1 ? args[1] : null);
        Console.WriteLine("listening on " + server.Address);
        await server.app.WaitForShutdownAsync();
    }

    private IResult Get(string name, Func<JToken, bool> filter)
    {
        lock (Data)
        {
            return Json(List(name).Where(filter));
        }
    }

    private async Task<IResult> Token(HttpRequest request)
    {
        var form = await Form(request);
        lock (Data)
        {
            var user = FindUser(form["username"]);
            if (form["grant_type"] != "password" || user == null || (string)user["Password"] != form["password"])
                return Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, 400);
            string token = Guid.NewGuid().ToString("N");
            return Json(new { access_token = token, token_type = "bearer", expires_in = "1209599", userName = user["Email"] });
        }
    }

    private async Task<IResult> Register(HttpRequest request)
    {
        var body = await ReadJson(request) ?? new JObject();
        string email = (string)body["Email"], password = (string)body["Password"] ?? "";
        var errors = new JObject();
        void Check(bool ok, string field, string reason)
        {
            if (!ok)
                ((JArray)(errors[field] ??= new JArray())).Add(reason);
        }
        lock (Data)
        {
            Check(email?.Contains('@') == true, "Email", "Not a valid e-mail address.");
            Check(FindUser(email) == null, "Email", "Already taken.");
            Check(password.Length >= 8, "Password", "At least 8 characters.");
            Check(password.Any(char.IsDigit), "Password", "Needs a digit.");
            Check(!password.All(char.IsLetterOrDigit), "Password", "Needs a symbol.");
            Check((string)body["ConfirmPassword"] == password, "ConfirmPassword", "Does not match the password.");
            if (errors.Count > 0)
                return Json(new { Message = "The request is invalid.", ModelState = errors }, 400);
            string born = Date(body["DateOfBirth"])?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            List("users").Add(JObject.FromObject(new { Email = email, Password = password,
                FirstName = body["FirstName"], LastName = body["LastName"], DateOfBirth = born }));
            return Results.Ok();
        }
    }

    private async Task<IResult> Upload(HttpRequest request)
    {
        var form = await Form(request);
        var file = form.Files.FirstOrDefault(f => f.Name.Trim('"') == "file");
        if (file == null)
            return Json(new { Message = "No file." }, 400);
        string fileName = file.FileName.Trim('"'), folder = Path.Combine(Path.GetTempPath(), "zalsaro-uploads");
        string path = Path.Combine(Directory.CreateDirectory(folder).FullName, Guid.NewGuid().ToString("N") + Path.GetExtension(fileName));
        using (var stream = File.Create(path))
        {
            await file.CopyToAsync(stream);
        }
        var upload = new JObject();
        foreach (string field in new[] { "name", "rank", "unit", "email", "description" })
            upload[field] = form.FirstOrDefault(p => p.Key.Trim('"') == field).Value.ToString();
        upload.Add("FileName", fileName);
        upload.Add("Path", path);
        lock (Data)
        {
            List("uploads").Add(upload);
            return Json(new { Id = List("uploads").Count - 1 });
        }
    }

    private async Task<IResult> DeviceTokens(HttpRequest request)
    {
        var body = await ReadJson(request);
        string token = (string)body?["DeviceToken"];
        if (string.IsNullOrEmpty(token))
            return Json(new { Message = "DeviceToken is required." }, 400);
        lock (Data)
        {
            List("tokens").Add(new JObject { ["DeviceToken"] = token, ["Platform"] = body["Platform"] });
        }
        return Results.Ok();
    }

    private IResult Search(HttpRequest request)
    {
        var q = request.Query;
        // Any non-empty key passes here; YouTube rejects keys it does not know.
        if (string.IsNullOrEmpty(q["key"]))
            return NoKey();
        lock (Data)
        {
            // Always sorted by publish date, newest first, whatever the order parameter says;
            // YouTube's search defaults to relevance.
            var videos = List("videos").Where(v => (string)v["channelId"] == q["channelId"])
                .OrderByDescending(v => Date(v["publishedAt"])).ToList();
            // the page token is the offset of the page, empty for the first
            int max = int.Parse(q["maxResults"]), offset = string.IsNullOrEmpty(q["pageToken"]) ? 0 : int.Parse(q["pageToken"]);
            // YouTube's page tokens are opaque. Here, with maxResults 10 and 25 videos, the pages
            // starting at 0, 10 and 20 give the tokens "10", "20" and none.
            string next = offset + max < videos.Count ? (offset + max).ToString() : null;
            var items = videos.Skip(offset).Take(max)
                .Select(v => new { kind = "youtube#searchResult", id = new { kind = "youtube#video", videoId = v["id"] } });
            return Json(new { kind = "youtube#searchListResponse", nextPageToken = next, items });
        }
    }

    private IResult Videos(HttpRequest request)
    {
        if (string.IsNullOrEmpty(request.Query["key"]))
            return NoKey();
        var ids = request.Query["id"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
        lock (Data)
        {
            // Every part is returned whatever the part parameter asks, and viewCount is always
            // "0"; YouTube returns only the requested parts and real counts.
            var items = ids.Select(id => List("videos").FirstOrDefault(v => (string)v["id"] == id)).Where(v => v != null)
                .Select(v => new
                {
                    id = v["id"],
                    snippet = new { title = v["title"], description = v["description"], publishedAt = v["publishedAt"],
                        thumbnails = new { high = new { url = v["thumbnail"] } } },
                    statistics = new { viewCount = "0" }
                });
            return Json(new { items });
        }
    }

    private IResult Flickr(HttpRequest request)
    {
        var q = request.Query;
        // No api_key check here, while Flickr refuses a missing or invalid key.
        if (q["method"] != "flickr.people.getPublicPhotos")
            return Json(new { stat = "fail", code = 112, message = "Method \"" + q["method"] + "\" not found" });
        lock (Data)
        {
            // All of the owner's photos come as one page with every extra filled in; Flickr pages
            // them (100 per page by default) and adds only the extras asked for.
            var photo = List("photos").Where(p => (string)p["owner"] == q["user_id"]).Select(p => new
            {
                id = p["id"], owner = p["owner"], title = p["title"], dateupload = p["dateupload"],
                description = new { _content = p["description"] }, url_m = p["url"]
            }).ToList();
            return Json(new { photos = new { page = 1, pages = 1, perpage = photo.Count, total = photo.Count, photo }, stat = "ok" });
        }
    }

    private JArray List(string name) => (JArray)Data[name];

    private JToken FindUser(string email) =>
        List("users").FirstOrDefault(u => email != null && string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase));

    private static bool Active(JToken alert) =>
        Date(alert["StartDateTime"]) <= DateTime.UtcNow && DateTime.UtcNow <= Date(alert["EndDateTime"]);

    // a JavaScript date (new Date(ms since the Unix epoch, UTC)) or an ISO string
    private static DateTime? Date(JToken token) => token is JConstructor date
        ? DateTime.UnixEpoch.AddMilliseconds((double)date.First)
        : token == null ? null : DateTime.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);

    private static async Task<IFormCollection> Form(HttpRequest request) =>
        request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;

    private static async Task<JObject> ReadJson(HttpRequest request)
    {
        try
        {
            return JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static IResult NoKey() => Json(new { error = new { code = 403, message = "The request is missing a valid API key." } }, 403);

    private static IResult Json(object value, int status = 200) =>
        Results.Text(JsonConvert.SerializeObject(value, Settings), "application/json", null, status);

    private static readonly JsonSerializerSettings Settings = new() { NullValueHandling = NullValueHandling.Ignore };
}
