// Stand-in for the app's REST server: the routes, exactly as the app's services call them, doing the
// work for real on the seed data and the state kept in memory.
using System.Text.Json;

namespace ZenveRia.Server;

/// <summary>
/// Build creates the web app on the --urls address or on localhost:5080. JSON property names are
/// kept as declared and are read case-insensitively. It loads the Store from seed.json beside the
/// binary, and Map registers routes that read or change that Store. T picks the text by the first
/// two letters of the language, falling back to "en". Pages rounds up, so 7 items at 3 per page
/// give 3 pages, and PageOf treats a page below 1 as page 1. Several routes answer 404 when the
/// profile or report they name is absent.
/// </summary>
public static class ServerApp
{
    public const int RecommendationPageSize = 3;
    const int RiskPageSize = 5;

    /// <summary>
    /// Builds the server on the address --urls names (by default the one the app calls).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNamingPolicy = null; o.SerializerOptions.PropertyNameCaseInsensitive = true; });
        var app = builder.Build();
        var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        Map(app, store);
        return app;
    }

    static void Map(WebApplication app, Store store)
    {
        app.MapGet("/Auth/{user}/{password}", (string user, string password) =>
            store.SignIn(user, password) is { } profile ? Results.Ok(profile.Public()) : Results.NotFound());

        app.MapGet("/About/{lang}", (string lang) => new { Title = T(store.Seed.About.Title, lang), Description = T(store.Seed.About.Description, lang) });
        app.MapGet("/Terms/{lang}", (string lang) => new { Title = T(store.Seed.Terms.Title, lang), Description = T(store.Seed.Terms.Description, lang) });

        app.MapGet("/Profiles/GetRegisterContent/{lang}", (string lang) => store.RegisterLists(lang, null));
        app.MapPost("/Profiles/PostRegisterContent", (ProfileRecord profile) =>
        {
            var created = store.Register(profile);
            Console.WriteLine($"[register] new account: user name {created.UserName}, password {created.Password}");
            return created.Public();
        });
        app.MapGet("/Profiles/GetProfile/{uniqId}/{lang}", (string uniqId, string lang) =>
            store.Profile(uniqId) is { } profile ? Results.Ok(store.RegisterLists(lang, profile.Public())) : Results.NotFound());
        app.MapPost("/Profiles/PostProfile", (ProfileRecord profile) =>
            store.Update(profile) is { } updated ? Results.Ok(updated.Public()) : Results.NotFound());
        app.MapGet("/Profiles/GetAccount/{uniqId}/{lang}", (string uniqId, string lang) =>
        {
            if (store.Profile(uniqId) is not { } profile) return Results.NotFound();
            var colors = store.Seed.Reports.Select(r => store.OutcomeColor(uniqId, r)).ToList();
            return Results.Ok(new { Profile = profile.Public(), HighRisk = colors.Count(c => c == "red"), TypicalRisk = colors.Count(c => c == "yellow"), LowRisk = colors.Count(c => c == "green") });
        });

        app.MapGet("/Summary/GetSummary_new/{uniqId}/{lang}", (string uniqId, string lang) => new { SummaryList = store.SummaryList(uniqId, lang) });
        app.MapGet("/Categories/GetTopMenuCategory/{uniqId}/{lang}", (string uniqId, string lang) => new { SummaryList = store.SummaryList(uniqId, lang) });
        app.MapGet("/Categories/{categoryId:int}/{lang}", (int categoryId, string lang) =>
            store.Seed.Categories.Where(c => c.Id == categoryId).Select(c => new { c.Id, Title = T(c.Title, lang), Description = T(c.Description, lang), c.ImageName, c.IconName }));
        app.MapGet("/Categories/GetCategoryReportDetails_new/{categoryId}/{uniqId}/{lang}", (int categoryId, string uniqId, string lang) =>
            store.ReportsOf(uniqId).Where(r => r.Category_Id == categoryId).Select(r => store.Details(uniqId, r, lang)));
        app.MapGet("/Categories/GetRiskCategoryReportDetails_new/{uniqId}/{page}/{lang}", (string uniqId, int page, string lang) =>
        {
            var risky = store.ReportsOf(uniqId).Where(r => store.OutcomeColor(uniqId, r) == "red").ToList();
            return new { PaginationCount = Pages(risky.Count, RiskPageSize), CategoryReportDetailsList = PageOf(risky, page, RiskPageSize).Select(r => store.Details(uniqId, r, lang)) };
        });
        app.MapGet("/Categories/GetSearchResult_new/{text}/{uniqId}/{reports}/{recommendations}/{lang}", (string text, string uniqId, bool reports, bool recommendations, string lang) =>
        {
            bool Matches(Dictionary<string, string> title) => T(title, lang)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
            var found = store.ReportsOf(uniqId).Where(r => (reports && Matches(r.Title)) || (recommendations && r.Recommendations.Any(m => Matches(m.Title)))).ToList();
            return new
            {
                Reports = found.Select(r => store.Details(uniqId, r, lang)),
                Categories = new object[0],
                Recommendations = recommendations ? store.ReportsOf(uniqId).SelectMany(r => r.Recommendations.Where(m => Matches(m.Title)).Select(m => store.Recommendation(uniqId, r, m, lang))) : new object[0],
            };
        });
        app.MapPost("/Categories/SaveBookmark", (BookmarkRequest bookmark) => store.ToggleBookmark(bookmark));
        app.MapGet("/Bookmarks/GetBookmark_new/{uniqId}/{lang}", (string uniqId, string lang) =>
        {
            var state = store.State(uniqId);
            return new
            {
                Reports = store.ReportsOf(uniqId).Where(r => state.Reports.Contains(r.Id)).Select(r => store.Details(uniqId, r, lang)),
                Categories = store.SummaryList(uniqId, lang).Where(c => c.IsBookmerked),
            };
        });

        app.MapGet("/Reports/GetDNAHealthReport_new/{reportId}/{uniqId}/{lang}", (int reportId, string uniqId, string lang) =>
            store.Report(reportId) is { } report ? Results.Ok(store.HealthReport(uniqId, report, 1, "All", lang)) : Results.NotFound());
        app.MapGet("/Reports/GetRecommendation_new/{reportId}/{uniqId}/{page}/{type}/{lang}", (int reportId, string uniqId, int page, string type, string lang) =>
            store.Report(reportId) is { } report ? Results.Ok(store.HealthReport(uniqId, report, page, type, lang)) : Results.NotFound());
        app.MapPost("/Reports/SaveLifeStyle", (LifeStyleRequest lifeStyle) => store.SaveLifeStyle(lifeStyle));
        app.MapGet("/Reports/GetLifeStyleReports_new/{categoryId}/{uniqId}/{lang}", (int categoryId, string uniqId, string lang) =>
        {
            var plan = store.State(uniqId).Plan;
            return store.ReportsOf(uniqId).Where(r => r.Category_Id == categoryId && r.Recommendations.Any(m => plan.Contains(m.Id))).Select(r => store.Details(uniqId, r, lang));
        });
        app.MapGet("/Reports/LifeStyleDetails/{uniqId}/{page}/{type}/{reportId}/{lang}", (string uniqId, int page, string type, int reportId, string lang) =>
        {
            if (store.Report(reportId) is not { } report) return Results.NotFound();
            var plan = store.State(uniqId).Plan;
            var planned = report.Recommendations.Where(m => plan.Contains(m.Id)).ToList();
            var ofType = planned.Where(m => type == "All" || m.Type == type).ToList();
            return Results.Ok(new
            {
                PaginationCount = Pages(ofType.Count, RecommendationPageSize),
                Recommendations = PageOf(ofType, page, RecommendationPageSize).Select(m => store.Recommendation(uniqId, report, m, lang)),
                RecommCategories = store.Types(planned),
            });
        });

        app.MapPost("/Tools/SaveError", (JsonElement error) =>
        {
            Console.WriteLine($"[error] {error}");
            return new { Result = true };
        });
    }

    /// <summary>
    /// The text in the language asked for (by its first two letters), else in English.
    /// </summary>
    public static string T(Dictionary<string, string> text, string lang) =>
        text == null ? null : text.TryGetValue(lang[..Math.Min(2, lang.Length)], out var value) ? value : text.GetValueOrDefault("en");

    public static int Pages(int count, int size) => (count + size - 1) / size;

    public static IEnumerable<T> PageOf<T>(IEnumerable<T> items, int page, int size) => items.Skip((Math.Max(page, 1) - 1) * size).Take(size);
}
