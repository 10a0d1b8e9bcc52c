/*
 * Covers report browsing: home tiles and tabs, the summary radar, category report lists, single
 * report pages, risk, bookmarks, the lifestyle plan and search, by tapping through the Phone and
 * checking screen text, routes, toasts and view models taken from the app's services. The tests
 * share one AppFixture, so bookmark and lifestyle state kept by the server carries over between
 * tests. For that reason many checks first read the current bookmarked or planned flag and assert
 * the toggled outcome, so they pass from either starting state. Some tests prepare data directly
 * through services on the Phone loop, and Persian language changes are undone in finally blocks.
 */
using ZenveRia.Model;
using ZenveRia.Services;
using ZenveRia.View;
using ZenveRia.ViewModel;

namespace ZenveRia.Tests;

/// <summary>
/// The report jobs, signed in as the demo user, each run from the phone stand-in against the
/// server stand-in.
/// </summary>
[Collection("app")]
public class ReportJobsTests(AppFixture app)
{
    /// <summary>
    /// Shortcut to the fixture's single Phone, which every test in the collection drives.
    /// </summary>
    Phone.Phone Phone => app.Phone;

    [Fact]
    public void Home_TilesTabsMenuAndSearchOpenTheirPages()
    {
        app.SignIn();
        Phone.Tap("Nutrition");
        Assert.EndsWith("/CategoryReportDetailsPage", Phone.Route);
        // The Nutrition tile opens the category page with its reports listed.
        Assert.Contains("item: Vitamin D", Phone.Screen());

        app.GoTo("//MainPage");
        Phone.Tap("Lifestyle plan");
        Assert.EndsWith("/LifeStylePlanReportsPage", Phone.Route);

        app.GoTo("//MainPage");
        var mark = app.Mark();
        foreach (var tile in new[] { "Order a DNA kit", "Add client", "View orders" })
            Phone.Tap(tile);
        // Each of the three tiles must log exactly one Coming soon toast after the mark, three in
        // all.
        Assert.Equal(3, app.Since(mark).Count(line => line == "[toast] Coming soon!"));

        Phone.Tap("Search");
        Assert.EndsWith("/SearchPage", Phone.Route);
        app.GoTo("//MainPage");
        Phone.Tap("Menu");
        // Unlike the tiles, Menu opens the flyout instead of navigating.
        Assert.True(app.Run(() => Shell.Current.FlyoutIsPresented));

        // Each tab is tapped from a fresh MainPage, since tapping it pushes another page.
        foreach (var (tab, page) in new[] { ("Summary", "/SummaryPage"), ("Risk", "/RiskPage"), ("Bookmark", "/BookmarkPage"), ("Recom", "/LifeStylePlanReportsPage") })
        {
            app.GoTo("//MainPage");
            Phone.Tap(tab);
            Assert.EndsWith(page, Phone.Route);
        }
        // From a pushed AboutPage, Home must go back to the root route.
        app.GoTo("//MainPage/AboutPage");
        Phone.Tap("Home");
        Assert.Equal("//MainPage", Phone.Route);
    }

    [Fact]
    public void Summary_RadarLayersBookmarkAndCategoriesOpenTheirReports()
    {
        app.SignIn();
        Phone.Tap("Summary");
        var screen = Phone.Screen();
        Assert.Contains("item: A Nutrition", screen);
        Assert.Contains("item: F Traits", screen);

        var vm = app.Service<SummaryPageViewModel>();
        // Values reads series slot 2, the layer the risk buttons swap; it starts on HighRisk, and
        // each button loads the matching column from the summary list.
        int[] Values(int slot) => ((IEnumerable<int>)vm.Series[slot].Values).ToArray();
        var summary = vm.Summary.SummaryList;
        Assert.Equal(summary.Select(c => c.HighRisk), Values(2));
        Phone.Tap("Typical Risk");
        Assert.Equal(summary.Select(c => c.TypicalRisk), Values(2));
        // The selected risk button shows its colour in its label.
        Assert.Contains("button: Typical Risk (#FFC400)", Phone.Screen());
        Phone.Tap("Low Risk");
        Assert.Equal(summary.Select(c => c.LowRisk), Values(2));
        Assert.Contains("button: Low Risk (#3BA87A)", Phone.Screen());
        Phone.Tap("High Risk");
        Assert.Equal(summary.Select(c => c.HighRisk), Values(2));

        var mark = app.Mark();
        // The card is the first item starting with Health risks; its bookmark toggle is taken as
        // the first tap image after it in screen order.
        var card = Phone.Items().First(i => i.Kind == "item" && i.Text.StartsWith("Health risks "));
        // IsBookmerked is read before the tap so the expected toast and list result can follow
        // either starting state.
        var bookmarked = card.Item is SummaryCategory { IsBookmerked: true };
        Phone.Tap(Phone.Items().First(i => i.Number > card.Number && i.Kind == "tap image").Number.ToString());
        Assert.Contains(bookmarked ? "[toast] Bookmark Removed" : "[toast] Bookmark Added", app.Since(mark));
        app.GoTo("//MainPage");
        Phone.Tap("Bookmark");
        Phone.Tap("refresh.png");
        Phone.Tap("SUMMARY");
        // After refresh the SUMMARY tab lists the category only if it is now bookmarked.
        Assert.Equal(!bookmarked, Phone.Screen().Contains("item: Health risks"));

        // Each pair is the text tapped on the summary, as the screen shows it, and a report
        // expected on the opened category page.
        foreach (var (open, report) in new[] { ("B Fitness", "Endurance"), ("Skin", "Sun sensitivity"), ("Sleep and mind Sleep and stress.", "Stress response") })
        {
            app.GoTo("//MainPage");
            Phone.Tap("Summary");
            Phone.Tap(open);
            Assert.EndsWith("/SummaryPage/CategoryReportDetailsPage", Phone.Route);
            Assert.Contains(report, Phone.Screen());
        }
        // Opened from the summary, the category page kept in GlobalClass must show its list
        // holder.
        Assert.True(app.Run(() => GlobalClass.CategoryReportDetailsPage.FindByName<Microsoft.Maui.Controls.View>("listholder").IsVisible));
    }

    [Fact]
    public async Task CategoryReports_OverviewListPagesBookmarkStripAndOpen()
    {
        app.SignIn();
        Phone.Tap("Nutrition");
        var overview = Phone.Screen();
        Assert.Contains("item: Iron overload", overview);
        // The overview shows report items but not the percentage labels that the list view shows.
        Assert.DoesNotContain("tap label: 82%", overview);

        var vm = app.Service<CategoryReportDetailsPageViewModel>();
        var changedOffTheUiThread = false;
        // Sets the flag if any list change is raised while a dispatch would be required, that is,
        // off the Phone's loop; the command run through app.Run must make every change on that
        // loop.
        vm.CategoryReportDetailsList.CollectionChanged += (_, _) => changedOffTheUiThread |= Phone.Loop.IsDispatchRequired;
        await app.Run(() => vm.OverViewPaginationGenerateCommand.ExecuteAsync(1));
        Assert.False(changedOffTheUiThread);
        Assert.Contains("item: Iron overload", Phone.Screen());
        // The overview fits on one page, so exactly one pagination entry exists.
        Assert.Single(vm.OverView_Paginations);

        Phone.Tap("List");
        Phone.Tap("List");
        var list = Phone.Screen();
        Assert.Contains("tap label: Vitamin D", list);
        Assert.Contains("tap label: 82%", list);
        Assert.DoesNotContain("Iron overload", list);
        // Page 2 shows Iron overload and no longer shows Vitamin D, so the list is paged.
        app.TapPage(2);
        Assert.Contains("tap label: Iron overload", Phone.Screen());
        Assert.DoesNotContain("Vitamin D", Phone.Screen());

        var mark = app.Mark();
        var salt = vm.CategoryReportDetailsList.Single(r => r.Title == "Salt sensitivity");
        var bookmarked = salt.IsBookmarked;
        // In the list, a row's bookmark toggle is the last tap image before the row's text.
        Phone.Tap(Phone.Items().Last(i => i.Number < Phone.Find("Salt sensitivity").Number && i.Kind == "tap image").Number.ToString());
        // The row's IsBookmarked flips in place, in step with the toast below.
        Assert.Equal(!bookmarked, salt.IsBookmarked);
        Assert.Contains(bookmarked ? "[toast] Bookmark Removed" : "[toast] Bookmark Added", app.Since(mark));

        Phone.Tap("Fitness");
        Assert.Contains("item: Endurance", Phone.Screen());
        Phone.Tap("Endurance");
        Assert.EndsWith("/DNAHealthReportPage", Phone.Route);
        // Back from the report returns to the category page, still on the Fitness reports.
        Phone.Back();
        Assert.EndsWith("/CategoryReportDetailsPage", Phone.Route);
        Assert.Contains("item: Injury risk", Phone.Screen());
        Phone.Back();
        Phone.Tap("Overview");
        Phone.Tap("Overview");
        // After Overview is chosen, the overview holder must be visible again.
        Assert.True(app.Run(() => Shell.Current.CurrentPage.FindByName<Microsoft.Maui.Controls.View>("overviewholder").IsVisible));
    }

    /// <summary>
    /// Opens a report of the category from home, in the overview.
    /// </summary>
    DNAHealthReportPageViewModel OpenReport(string category, string report)
    {
        // Signing in again goes through the login route, so every call starts from home whatever
        // route the previous step left.
        app.SignIn();
        Phone.Tap(category);
        Phone.Tap(report);
        Assert.EndsWith("/DNAHealthReportPage", Phone.Route);
        return app.Service<DNAHealthReportPageViewModel>();
    }

    [Fact]
    public void Report_GaugeTabsFilterPagesBookmarkAndLifestylePlan()
    {
        var vm = OpenReport("Nutrition", "Vitamin D");
        var screen = Phone.Screen();
        Assert.Contains("label: Vitamin D", screen);
        Assert.Contains("label: 2024-02-11", screen);
        Assert.Contains("label: 82%", screen);
        Assert.Contains("label: High risk", screen);
        // The gauge is built with three divisions and the needle is set to the report's score of
        // 82.
        Assert.Equal(3, vm.DNAHealthReport.GaugeNumOfDivisions);
        Assert.Equal(82, vm.Needle.Value);
        // Recommendations are hidden until their tab is chosen.
        Assert.DoesNotContain("Take vitamin D in winter", screen);

        Phone.Tap("Recommendations");
        Assert.Contains("tap label: Take vitamin D in winter", Phone.Screen());
        Assert.DoesNotContain("Choose fortified milk", Phone.Screen());
        app.TapPage(2);
        Assert.Contains("tap label: Choose fortified milk", Phone.Screen());
        // With page 2 selected, the first page button turns white.
        Assert.Equal(Colors.White, vm.Paginations[0].BackgroundColor);
        // The black supplement icon filters to Supplement only and is then shown in its white
        // form.
        Phone.Tap("supplement_b.png");
        Assert.All(vm.Recommendations, r => Assert.Equal("Supplement", r.RecommendationType));
        Assert.Contains("tap: supplement_w.png", Phone.Screen());
        Phone.Tap("All");
        // All removes the filter and shows all three recommendations again.
        Assert.Equal(3, vm.Recommendations.Count);

        var mark = app.Mark();
        var bookmarked = vm.DNAHealthReport.BookMark;
        // The icon tapped depends on the current state, and after the tap the opposite icon must
        // be on screen.
        Phone.Tap(bookmarked ? "isbookmarked.svg" : "isnotbookmarked.svg");
        Assert.Contains(bookmarked ? "[toast] Bookmark Removed" : "[toast] Bookmark Added", app.Since(mark));
        Assert.Contains(bookmarked ? "tap image: isnotbookmarked.svg" : "tap image: isbookmarked.svg", Phone.Screen());

        var sunlight = vm.Recommendations.Single(r => r.Title == "Get morning sunlight");
        var planned = sunlight.IsLifeStyle;
        mark = app.Mark();
        // The plus for a recommendation is the first tap image after its title; tapping it twice
        // brings the flag back, and the two toasts must come in the order that matches the
        // starting state.
        var plus = Phone.Items().First(i => i.Number > Phone.Find("Get morning sunlight").Number && i.Kind == "tap image");
        Phone.Tap(plus.Number.ToString());
        Phone.Tap(plus.Number.ToString());
        Assert.Equal(new[] { planned ? "[toast] Removed from lifestyle" : "[toast] Added to lifestyle", planned ? "[toast] Added to lifestyle" : "[toast] Removed from lifestyle" }, app.Since(mark).Where(l => l.StartsWith("[toast]")));
        Assert.Equal(planned, sunlight.IsLifeStyle);

        Phone.Tap("Add all to lifestyle");
        Assert.Contains("[toast] All recommendations added to lifestyle", app.Since(mark));
        // After Add all, every recommendation shows the added.png image.
        Assert.All(vm.Recommendations, r => Assert.Equal("added.png", r.LifeStyleImage));

        Assert.DoesNotContain("Take vitamin D in winter: why", Phone.Screen());
        // The explanation text is hidden until the last item reading 2 is tapped.
        app.TapLast("2");
        Assert.Contains("label: Take vitamin D in winter: why it helps with vitamin d.", Phone.Screen());

        // A second report with one recommendation: after its plus is toggled and the Supplement
        // filter is applied, the screen must show that recommendation's current LifeStyleImage.
        vm = OpenReport("Fitness", "Injury risk");
        Phone.Tap("Recommendations");
        Phone.Tap(Phone.Items().First(i => i.Number > Phone.Find("Warm up for ten minutes").Number && i.Kind == "tap image").Number.ToString());
        Phone.Tap("supplement_b.png");
        Assert.Contains($"tap image: {vm.Recommendations.Single().LifeStyleImage}", Phone.Screen());
    }

    [Fact]
    public void Report_APurpleOutcomeHidesTheScoreAndPersianShowsThePersianDate()
    {
        var vm = OpenReport("Nutrition", "Lactose intolerance");
        // This outcome hides the score, so the percentage label is missing while the outcome text
        // still shows.
        Assert.False(vm.DNAHealthReport.ScoreVisible);
        Assert.DoesNotContain("label: 75%", Phone.Screen());
        Assert.Contains("label: Intolerant", Phone.Screen());

        // user_language is switched before going back, so the category list shows the Persian
        // title and the report date goes through ConvertToPersianDate; finally restores English
        // for other tests.
        Preferences.Set("user_language", "fa-IR");
        try
        {
            Phone.Back();
            Phone.Tap("ویتامین D");
            Assert.Equal(GlobalClass.ConvertToPersianDate(new DateTime(2024, 2, 11)), vm.DNAHealthReport.PublishedOn);
            Assert.Contains("label: 1402/11/22", Phone.Screen());
        }
        finally
        {
            Preferences.Set("user_language", "en-US");
        }
    }

    [Fact]
    public void Risk_HighRiskReportsInPagesBookmarkAndOpen()
    {
        app.SignIn();
        Phone.Tap("Risk");
        var vm = app.Service<RiskViewModel>();
        // The risk list holds only reports whose outcome colour is red.
        Assert.All(vm.CategoryReportDetailsList, r => Assert.Equal("red", r.OutcomeColor));
        Assert.Contains("tap label: Vitamin D", Phone.Screen());
        Assert.DoesNotContain("Stress response", Phone.Screen());
        app.TapPage(2);
        Assert.Contains("tap label: Stress response", Phone.Screen());
        // The selected second page button is coloured #1072B8.
        Assert.Equal(Color.FromArgb("#1072B8"), vm.Paginations[1].BackgroundColor);

        var mark = app.Mark();
        // Page 2 holds exactly one report, so Single picks it.
        var stress = vm.CategoryReportDetailsList.Single();
        var bookmarked = stress.IsBookmarked;
        Phone.Tap(bookmarked ? "isbookmarked.svg" : "isnotbookmarked.svg");
        Assert.Equal(!bookmarked, stress.IsBookmarked);
        Assert.Contains(bookmarked ? "[toast] Bookmark Removed" : "[toast] Bookmark Added", app.Since(mark));

        Phone.Tap("Stress response");
        // Reports opened here are pushed under the risk route.
        Assert.EndsWith("/RiskPage/DNAHealthReportPage", Phone.Route);
        Assert.Contains("label: Stress response", Phone.Screen());
    }

    [Fact]
    public async Task Bookmarks_ListRemoveRefreshAndOpen()
    {
        app.SignIn();
        var uniqId = GlobalClass.CurrentProfile.UniqId;
        var service = app.Service<BookmarkService>();
        // Through BookmarkService on the Phone loop, makes sure report 13 and category 5 are
        // bookmarked before the UI steps, because earlier tests may have removed them; the screen
        // is expected to show them as Cholesterol and icon5.png.
        var bookmarks = await app.Run(() => service.BookmarksAsync());
        if (!bookmarks.Reports.Any(r => r.Title == "Cholesterol"))
            Assert.True(await app.Run(() => service.SaveBookmark(new Bookmark { ProfileUniqId = uniqId, Report_Id = 13 })));
        if (!bookmarks.Categories.Any(c => c.Id == 5))
            Assert.True(await app.Run(() => service.SaveBookmark(new Bookmark { ProfileUniqId = uniqId, CustomCategory_Id = 5 })));

        Phone.Tap("Bookmark");
        Phone.Tap("refresh.png");
        // refresh.png reloads the list so the newly saved bookmarks appear.
        Assert.Contains("tap label: Cholesterol", Phone.Screen());
        Phone.Tap("SUMMARY");
        // The SUMMARY tab lists bookmarked categories only, not reports.
        Assert.DoesNotContain("Cholesterol", Phone.Screen());
        var mark = app.Mark();
        // Tapping the category's icon removes its bookmark.
        Phone.Tap("icon5.png");
        Assert.Contains("[toast] Bookmark Removed", app.Since(mark));
        Phone.Tap("REPORTS");

        Phone.Tap("Cholesterol");
        Assert.EndsWith("/BookmarkPage/DNAHealthReportPage", Phone.Route);
        Phone.Back();

        mark = app.Mark();
        // Find limited to kind item picks the report row, and its toggle is the first tap image
        // after it.
        var row = Phone.Find("Cholesterol", i => i.Kind == "item");
        Phone.Tap(Phone.Items().First(i => i.Number > row.Number && i.Kind == "tap image").Number.ToString());
        Assert.Contains("[toast] Bookmark Removed", app.Since(mark));
        Phone.Tap("refresh.png");
        // After refresh the removed report is gone from the list.
        Assert.DoesNotContain("Cholesterol", Phone.Screen());
    }

    [Fact]
    public void LifestylePlan_ReportsWithPlannedRecommendationsPerCategory()
    {
        app.SignIn();
        Phone.Tap("Recom");
        Assert.Contains("item: Vitamin D", Phone.Screen());
        Assert.DoesNotContain("Your lifestyle plan has no recommendations", Phone.Screen());

        Phone.Tap("Traits");
        Assert.EndsWith("/LifeStylePlanReportsPage", Phone.Route);
        // A category with no planned recommendations shows the empty message and no items.
        Assert.Contains("label: Your lifestyle plan has no recommendations in this category yet.", Phone.Screen());
        Assert.DoesNotContain("item:", Phone.Screen());

        Phone.Tap("Nutrition");
        Phone.Tap("Vitamin D");
        Assert.EndsWith("/LifeStylePage", Phone.Route);
        // Opening a report from the plan goes to LifeStylePage, titled with its category.
        Assert.Contains("label: Nutrition", Phone.Screen());
    }

    [Fact]
    public async Task LifestylePage_PlannedRecommendationsFilterPagesRemoveAddAndRefresh()
    {
        app.SignIn();
        var uniqId = GlobalClass.CurrentProfile.UniqId;
        // Saves a lifestyle entry for report 1 with Recommendation_Id -1, after which the Vitamin
        // D page is expected to list three planned recommendations.
        Assert.True(await app.Run(() => app.Service<LifeStyleService>().SaveLifeStyle(new LifeStyle { ProfileUniqId = uniqId, Report_Id = 1, Recommendation_Id = -1 })));
        Phone.Tap("Recom");
        Phone.Tap("Vitamin D");
        var vm = app.Service<LifeStyleViewModel>();
        Assert.Equal(3, vm.Recommendations.Count);
        app.TapPage(2);
        // Page 2 holds the last two, in this order.
        Assert.Equal(new[] { "Choose fortified milk", "Walk outdoors daily" }, vm.Recommendations.Select(r => r.Title));
        Phone.Tap("diet_b.png");
        Assert.All(vm.Recommendations, r => Assert.Equal("Diet", r.RecommendationType));

        // Refresh reloads the list, so Get morning sunlight, absent from the Diet filter and from
        // page 2, is on screen again.
        Phone.Tap("refresh.png");
        var mark = app.Mark();
        var plus = Phone.Items().First(i => i.Number > Phone.Find("Get morning sunlight").Number && i.Kind == "tap image");
        Phone.Tap(plus.Number.ToString());
        Phone.Tap(plus.Number.ToString());
        // Two taps remove and then re-add it, each with its own toast in that order.
        Assert.Equal(new[] { "[toast] Removed from lifestyle", "[toast] Added to lifestyle" }, app.Since(mark).Where(l => l.StartsWith("[toast]")));
        Phone.Tap(plus.Number.ToString());
        Phone.Tap("refresh.png");
        Assert.DoesNotContain("Get morning sunlight", Phone.Screen());
        // A third tap removes it; after refresh it is gone and no add.png remains, so this page
        // lists only planned recommendations.
        Assert.DoesNotContain("tap image: add.png", Phone.Screen());
    }

    [Fact]
    public void Search_ReportsAndRecommendationsOptionsNotFoundBookmarkAndOpen()
    {
        app.SignIn();
        Phone.Tap("Search");
        var mark = app.Mark();
        // Find with kind button picks the Search button rather than other Search text; with empty
        // text only a toast appears.
        Phone.Tap(Phone.Find("Search", i => i.Kind == "button").Number.ToString());
        Assert.Contains("[toast] Enter your text!", app.Since(mark));

        Phone.Type("searchText", "omega");
        // Offline, the search must raise the connectivity alert and leave no busy indicator.
        app.Offline(() =>
        {
            Phone.Tap(Phone.Find("Search", i => i.Kind == "button").Number.ToString());
            Assert.Contains(app.Since(mark), line => line.StartsWith("[alert] No connectivity!"));
            Assert.DoesNotContain("busy: loading", Phone.Screen());
        });
        Phone.Tap(Phone.Find("Search", i => i.Kind == "button").Number.ToString());
        Assert.Contains("tap label: Omega-3 levels", Phone.Screen());

        var vm = app.Service<SearchViewModel>();
        // The omega search returns exactly one report.
        var omega = vm.CategoryReportDetailsList.Single();
        var bookmarked = omega.IsBookmarked;
        Phone.Tap(bookmarked ? "isbookmarked.svg" : "isnotbookmarked.svg");
        Assert.Equal(!bookmarked, omega.IsBookmarked);

        Phone.Tap("Omega-3 levels");
        Assert.EndsWith("/SearchPage/DNAHealthReportPage", Phone.Route);
        Phone.Back();

        // With the checkbox ticked, omega finds nothing and shows No results found, while vitamin
        // c finds Iron overload.
        Phone.Tap("checkbox");
        Phone.Tap(Phone.Find("Search", i => i.Kind == "button").Number.ToString());
        Assert.DoesNotContain("Omega-3 levels", Phone.Screen());
        Assert.Contains("label: No results found", Phone.Screen());

        Phone.Type("searchText", "vitamin c");
        Phone.Tap(Phone.Find("Search", i => i.Kind == "button").Number.ToString());
        Assert.Contains("tap label: Iron overload", Phone.Screen());
        // Unticking the box restores the default search mode for later tests in the shared
        // fixture.
        Phone.Tap("checkbox");
    }
}
