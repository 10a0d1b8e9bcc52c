// Stand-in for the app's REST server: the seed data (seed.json) and the state kept in memory per
// profile: accounts, bookmarks and lifestyle plans.
using System.Text.Json;
using static ZenveRia.Server.ServerApp;

namespace ZenveRia.Server;

/// <summary>
/// The records mirror seed.json, which is read case-insensitively, and the request bodies. Store
/// holds the Seed and one ProfileState per UniqId, created on its first State call, which keeps the
/// bookmarked report ids, the bookmarked category ids and the planned recommendation ids; Load puts
/// DemoPlan into the plan of the first seeded profile. A report counts for a profile only when
/// Seed.Outcomes pairs them. Its colour is taken from the gauge band whose outcome_id matches the
/// outcome, or else from the outcome itself, and red, yellow and green are counted as high, typical
/// and low risk. Details divides band bounds by 100, while HealthReport leaves them as they are.
/// Register and Update change Seed.Profiles, and the bookmark and plan requests change the sets
/// under the gate; none of it is written back to the file. A new account gets an Id one above the
/// highest and an eight-character hex password cut from a GUID.
/// </summary>
public record ProfileRecord
{
    public int Id { get; set; }
    public string UniqId { get; set; }
    public string IdNumber { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Name { get; set; }
    public string Family { get; set; }
    public string FullName => $"{Name} {Family}";
    public string ValidEmail { get; set; }
    public string Sex { get; set; }
    public int? BirthDay { get; set; }
    public int? BirthMonth { get; set; }
    public int? BirthYear { get; set; }
    public int? Ethnicity_Id { get; set; }
    public int? PrimaryEthnicity_Id { get; set; }
    public int? SecoundaryEthnicity_Id { get; set; }
    public double? Height { get; set; }
    public double? Weight { get; set; }
    public int? HeightMeasure_Id { get; set; }
    public int? WeightMeasure_Id { get; set; }

    /// <summary>
    /// The profile as the app is sent it: everything but the password.
    /// </summary>
    public ProfileRecord Public() => this with { Password = null };
}

public class Item { public int Id { get; set; } public Dictionary<string, string> Title { get; set; } }
public class Texts { public Dictionary<string, string> Title { get; set; } public Dictionary<string, string> Description { get; set; } }
public class CategoryRecord { public int Id { get; set; } public Dictionary<string, string> Title { get; set; } public Dictionary<string, string> Description { get; set; } public string ReportType { get; set; } public string ImageName { get; set; } public string IconName { get; set; } public string PublishDate { get; set; } }
public class GaugeBand { public double score_from { get; set; } public double score_to { get; set; } public string label_color { get; set; } public Dictionary<string, string> label_text { get; set; } public int outcome_id { get; set; } }
public class RecommendationRecord { public int Id { get; set; } public string Type { get; set; } public Dictionary<string, string> Title { get; set; } public Dictionary<string, string> Description { get; set; } }
public class ReportRecord
{
    public int Id { get; set; }
    public int Category_Id { get; set; }
    public Dictionary<string, string> Title { get; set; }
    public Dictionary<string, string> Description { get; set; }
    public Dictionary<string, string> GaugeText { get; set; }
    public string PublishedOn { get; set; }
    public List<GaugeBand> GaugeLabels { get; set; }
    public List<RecommendationRecord> Recommendations { get; set; } = new();
}
public class RecommendationType { public string Type { get; set; } public string Icon_B { get; set; } public string Icon_W { get; set; } }
public class Outcome { public string Profile { get; set; } public int Report_Id { get; set; } public int Outcome_Id { get; set; } public string Color { get; set; } public int Score { get; set; } }
public class Seed
{
    public List<ProfileRecord> Profiles { get; set; }
    public Texts About { get; set; }
    public Texts Terms { get; set; }
    public Dictionary<string, string> FixDescription { get; set; }
    public List<Item> Ethnicities { get; set; }
    public List<Item> Measures { get; set; }
    public List<Item> Months { get; set; }
    public int FirstBirthYear { get; set; }
    public int LastBirthYear { get; set; }
    public List<CategoryRecord> Categories { get; set; }
    public List<ReportRecord> Reports { get; set; }
    public List<RecommendationType> RecommendationTypes { get; set; }
    public List<Outcome> Outcomes { get; set; }
    public List<int> DemoPlan { get; set; }
}

public class BookmarkRequest { public string ProfileUniqId { get; set; } public int? Report_Id { get; set; } public int? CustomCategory_Id { get; set; } public bool Status { get; set; } }
public class LifeStyleRequest { public string ProfileUniqId { get; set; } public int Report_Id { get; set; } public int Recommendation_Id { get; set; } public bool Status { get; set; } }

public class ProfileState
{
    public HashSet<int> Reports { get; } = new();
    public HashSet<int> Categories { get; } = new();
    public HashSet<int> Plan { get; } = new();
}

public class SummaryRow
{
    public string ProfileUniqId { get; set; }
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string PublishDate { get; set; }
    public string ImageName { get; set; }
    public string IconName { get; set; }
    public int HighRisk { get; set; }
    public int TypicalRisk { get; set; }
    public int LowRisk { get; set; }
    public string ReportType { get; set; }
    public bool IsBookmerked { get; set; }
}

public class Store
{
    public Seed Seed { get; private init; }
    readonly Dictionary<string, ProfileState> states = new();
    readonly Lock gate = new();

    public static Store Load(string path)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        var store = new Store { Seed = seed };
        foreach (var id in seed.DemoPlan)
            store.State(seed.Profiles[0].UniqId).Plan.Add(id);
        return store;
    }

    public ProfileState State(string uniqId)
    {
        lock (gate)
        {
            if (!states.TryGetValue(uniqId, out var state))
                states[uniqId] = state = new ProfileState();
            return state;
        }
    }

    public ProfileRecord SignIn(string user, string password) { lock (gate) return Seed.Profiles.FirstOrDefault(p => p.UserName == user && p.Password == password); }

    public ProfileRecord Profile(string uniqId) { lock (gate) return Seed.Profiles.FirstOrDefault(p => p.UniqId == uniqId); }

    /// <summary>
    /// Stores a new account with a new UniqId and account id; its user name is its e-mail and its
    /// password is made here, as a real backend would send them.
    /// </summary>
    public ProfileRecord Register(ProfileRecord profile)
    {
        lock (gate)
        {
            var created = profile with
            {
                Id = Seed.Profiles.Max(p => p.Id) + 1,
                UniqId = Guid.NewGuid().ToString(),
                IdNumber = $"{100001 + Seed.Profiles.Count}",
                UserName = profile.ValidEmail,
                Password = Convert.ToHexString(Guid.NewGuid().ToByteArray())[..8].ToLowerInvariant(),
            };
            Seed.Profiles.Add(created);
            return created;
        }
    }

    /// <summary>
    /// Stores the form's fields on the profile with that UniqId; its account stays as it was.
    /// </summary>
    public ProfileRecord Update(ProfileRecord profile)
    {
        lock (gate)
        {
            var index = Seed.Profiles.FindIndex(p => p.UniqId == profile.UniqId);
            if (index < 0) return null;
            var old = Seed.Profiles[index];
            return Seed.Profiles[index] = profile with { Id = old.Id, IdNumber = old.IdNumber, UserName = old.UserName, Password = old.Password };
        }
    }

    public object RegisterLists(string lang, ProfileRecord profile) => new
    {
        Profile = profile,
        EthnicityList = Seed.Ethnicities.Select(e => new { e.Id, Title = T(e.Title, lang) }),
        MeasureList = Seed.Measures.Select(m => new { m.Id, Title = T(m.Title, lang) }),
        DayList = Enumerable.Range(1, 31).Select(d => new { Id = d, Title = $"{d}" }),
        MonthList = Seed.Months.Select(m => new { m.Id, Title = T(m.Title, lang) }),
        YearList = Enumerable.Range(Seed.FirstBirthYear, Seed.LastBirthYear - Seed.FirstBirthYear + 1).Select(y => new { Id = y, Title = $"{y}" }),
    };

    public ReportRecord Report(int id) => Seed.Reports.FirstOrDefault(r => r.Id == id);

    Outcome OutcomeOf(string uniqId, ReportRecord report) => Seed.Outcomes.FirstOrDefault(o => o.Profile == uniqId && o.Report_Id == report.Id);

    /// <summary>
    /// The reports the profile has an outcome for.
    /// </summary>
    public IEnumerable<ReportRecord> ReportsOf(string uniqId) => Seed.Reports.Where(r => OutcomeOf(uniqId, r) != null);

    /// <summary>
    /// The colour of the band the profile's outcome falls in (the outcome's own colour when it is in
    /// none), or null without an outcome.
    /// </summary>
    public string OutcomeColor(string uniqId, ReportRecord report) =>
        OutcomeOf(uniqId, report) is { } outcome ? report.GaugeLabels.FirstOrDefault(b => b.outcome_id == outcome.Outcome_Id)?.label_color ?? outcome.Color : null;

    /// <summary>
    /// Every category with the profile's high, typical and low risk counts and its bookmark.
    /// </summary>
    public List<SummaryRow> SummaryList(string uniqId, string lang)
    {
        var state = State(uniqId);
        return Seed.Categories.Select(c =>
        {
            var colors = ReportsOf(uniqId).Where(r => r.Category_Id == c.Id).Select(r => OutcomeColor(uniqId, r)).ToList();
            return new SummaryRow
            {
                ProfileUniqId = uniqId, Id = c.Id, Title = T(c.Title, lang), Description = T(c.Description, lang), PublishDate = c.PublishDate,
                ImageName = c.ImageName, IconName = c.IconName, ReportType = c.ReportType, IsBookmerked = state.Categories.Contains(c.Id),
                HighRisk = colors.Count(x => x == "red"), TypicalRisk = colors.Count(x => x == "yellow"), LowRisk = colors.Count(x => x == "green"),
            };
        }).ToList();
    }

    object Bands(ReportRecord report, string lang, double scale) => report.GaugeLabels.Select(b => new
    {
        score_from = b.score_from / scale, score_to = b.score_to / scale, b.label_color, label_text = T(b.label_text, lang), b.outcome_id,
    });

    List<string> Icons(ReportRecord report) => new() { Seed.Categories.First(c => c.Id == report.Category_Id).IconName };

    /// <summary>
    /// A report in a list, with the profile's outcome and bookmark; its bands are fractions of the gauge.
    /// </summary>
    public object Details(string uniqId, ReportRecord report, string lang)
    {
        var outcome = OutcomeOf(uniqId, report);
        return new
        {
            report.Id, Report_Id = report.Id, report.Category_Id, Title = T(report.Title, lang), Description = T(report.Description, lang),
            Score = outcome?.Score, OutcomeId = outcome?.Outcome_Id ?? 0, OutcomeColor = OutcomeColor(uniqId, report),
            GaugeNumOfDivisions = report.GaugeLabels.Count, GaugeLabels = Bands(report, lang, 100), CategoryIcons = Icons(report),
            IsBookmarked = State(uniqId).Reports.Contains(report.Id),
        };
    }

    public object Recommendation(string uniqId, ReportRecord report, RecommendationRecord recommendation, string lang)
    {
        var type = Seed.RecommendationTypes.First(t => t.Type == recommendation.Type);
        var description = T(recommendation.Description, lang);
        return new
        {
            recommendation.Id, Report_Id = report.Id, Number = report.Recommendations.IndexOf(recommendation) + 1, Title = T(recommendation.Title, lang),
            Description = description, HasDescription = !string.IsNullOrEmpty(description), RecommendationType = recommendation.Type,
            RecommendationIcon = type.Icon_B, RecommendationIcon_B = type.Icon_B, RecommendationIcon_W = type.Icon_W,
            IsLifeStyle = State(uniqId).Plan.Contains(recommendation.Id),
        };
    }

    /// <summary>
    /// The recommendation types among the recommendations, to filter by.
    /// </summary>
    public IEnumerable<object> Types(IEnumerable<RecommendationRecord> recommendations) =>
        Seed.RecommendationTypes.Where(t => recommendations.Any(m => m.Type == t.Type))
            .Select(t => new { RecommendationType = t.Type, RecommendationIcon = t.Icon_B, RecommendationIcon_B = t.Icon_B, RecommendationIcon_W = t.Icon_W });

    /// <summary>
    /// One report with the profile's outcome and a page of its recommendations of the type ("All"
    /// for every type); its bands are percentages of the gauge.
    /// </summary>
    public object HealthReport(string uniqId, ReportRecord report, int page, string type, string lang)
    {
        var outcome = OutcomeOf(uniqId, report);
        var ofType = report.Recommendations.Where(m => type == "All" || m.Type == type).ToList();
        return new
        {
            report.Id, Title = T(report.Title, lang), Description = T(report.Description, lang), FixDescription = T(Seed.FixDescription, lang),
            GaugeText = T(report.GaugeText, lang), report.PublishedOn, BookMark = State(uniqId).Reports.Contains(report.Id),
            HasRecommendation = report.Recommendations.Count > 0, RecommCount = report.Recommendations.Count,
            RecommCountString = $"{report.Recommendations.Count} recommendations",
            OutComePercent = outcome?.Score, OutcomeId = outcome?.Outcome_Id ?? 0, OutComeColor = OutcomeColor(uniqId, report),
            GaugeNumOfDivisions = report.GaugeLabels.Count, GaugeLabels = Bands(report, lang, 1), CategoryIcons = Icons(report),
            PaginationCount = Pages(ofType.Count, RecommendationPageSize), ScoreVisible = true,
            Recommendations = PageOf(ofType, page, RecommendationPageSize).Select(m => Recommendation(uniqId, report, m, lang)),
            RecommendationCategory = Types(report.Recommendations),
        };
    }

    /// <summary>
    /// Toggles the bookmark of a report (Report_Id) or of a summary category (CustomCategory_Id).
    /// </summary>
    public bool ToggleBookmark(BookmarkRequest bookmark)
    {
        var state = State(bookmark.ProfileUniqId);
        lock (gate)
        {
            var (set, id) = bookmark.Report_Id is { } report ? (state.Reports, report) : (state.Categories, bookmark.CustomCategory_Id ?? 0);
            if (!set.Remove(id)) set.Add(id);
            return true;
        }
    }

    /// <summary>
    /// Adds (Status false) or removes (Status true) one recommendation of the plan; Recommendation_Id
    /// -1 adds all of the report's.
    /// </summary>
    public bool SaveLifeStyle(LifeStyleRequest lifeStyle)
    {
        var state = State(lifeStyle.ProfileUniqId);
        lock (gate)
        {
            if (lifeStyle.Recommendation_Id == -1)
            {
                if (Report(lifeStyle.Report_Id) is not { } report) return false;
                state.Plan.UnionWith(report.Recommendations.Select(m => m.Id));
            }
            else if (lifeStyle.Status)
                state.Plan.Remove(lifeStyle.Recommendation_Id);
            else
                state.Plan.Add(lifeStyle.Recommendation_Id);
            return true;
        }
    }
}
