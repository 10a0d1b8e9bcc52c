/*
 * Drives the signed-in app through the shared fixture's phone, tapping to the nutrition, traits
 * and risk lists and reading the report rows their view models expose to check gauge colours,
 * opacities, widths, margins and score text. The busy test sets RiskViewModel.IsBusy around a
 * bookmark tap and compares the bookmark ids read before and after it.
 */
using ZenveRia.Model;
using ZenveRia.Services;
using ZenveRia.ViewModel;

namespace ZenveRia.Tests;

/// <summary>
/// The rules the report jobs rest on: the gauge bands the view models compute from GaugeLabels
/// and the busy guard.
/// </summary>
[Collection("app")]
public class RulesTests(AppFixture app)
{
    Phone.Phone Phone => app.Phone;

    /// <summary>
    /// Single throws unless exactly one row of the list carries the title, so a renamed or
    /// duplicated report fails the test here.
    /// </summary>
    CategoryReportDetails Report(string title) =>
        app.Service<CategoryReportDetailsPageViewModel>().CategoryReportDetailsList_ForListView.Single(r => r.Title == title);

    [Fact]
    public void GaugeBands_ColoursOpacitiesWidthsAndScoreFromTheOutcome()
    {
        app.SignIn();
        Phone.Tap("Nutrition");
        Phone.Tap("List");
        Phone.Tap("List");

        // 1080 px at density 2.75 is 392 wide; the gauge takes 392 - 30 = 362.
        var vitaminD = Report("Vitamin D");
        Assert.Equal(new[] { Color.FromArgb("#58a758"), Color.FromArgb("#FFc400"), Color.FromArgb("#f04a4f") }, new[] { vitaminD.FirstColor, vitaminD.SecoundColor, vitaminD.ThirdColor });
        // The band holding the outcome gets opacity 1 and the others 0.2; for Vitamin D that is
        // the third band, which the red colour and the label colours asserted next agree with.
        Assert.Equal(new[] { 0.2, 0.2, 1 }, new[] { vitaminD.FirstOpacity, vitaminD.SecoundOpacity, vitaminD.ThirdOpacity });
        Assert.Equal(new[] { Colors.Gray, Colors.Gray, vitaminD.ThirdColor }, new[] { vitaminD.FirstLabelColor, vitaminD.SecoundLabelColor, vitaminD.ThirdLabelColor });
        // The risk opacities run in the opposite order to the bands, so HighRiskOpacity matches
        // the third band.
        Assert.Equal(new[] { 1, 0.2, 0.2 }, new[] { vitaminD.HighRiskOpacity, vitaminD.TypicalRiskOpacity, vitaminD.LowRiskOpacity });
        Assert.Equal(new[] { 108, 144, 108 }, new[] { vitaminD.FirstWidth, vitaminD.SecoundWidth, vitaminD.ThirdWidth });
        // Each band starts where the ones before it end: 108 for the second, 108 + 144 = 252 for
        // the third.
        Assert.Equal(new[] { 108d, 252d }, new[] { vitaminD.SecoundMargin.Left, vitaminD.ThirdMargin.Left });
        Assert.True(vitaminD.IsVisibleScore);
        Assert.Equal("82%", vitaminD.ScorePercent);
        Assert.Equal(296, vitaminD.MarginThumb.Left);
        // The percent label sits 7 left of the thumb, at 289 against 296.
        Assert.Equal(289, vitaminD.MarginPercentScore.Left);

        var lactose = Report("Lactose intolerance");
        Assert.Equal(Colors.Purple, lactose.SecoundColor);
        Assert.True(lactose.PurpleVisible);
        Assert.Equal("Intolerant", lactose.PurpleText);
        Assert.False(lactose.IsVisibleScore);
        // A zero third width leaves the lactose gauge with two visible bands and no score.
        Assert.Equal(0, lactose.ThirdWidth);

        Phone.Tap("Traits");
        Phone.Tap("List");
        Phone.Tap("List");
        // Earwax's outcome is in none of its bands: its outcome colour picks the band.
        var earwax = Report("Earwax type");
        Assert.Equal(new[] { 0.2, 1, 0.2 }, new[] { earwax.FirstOpacity, earwax.SecoundOpacity, earwax.ThirdOpacity });
        Assert.Equal(1, earwax.TypicalRiskOpacity);
        var bitter = Report("Bitter taste");
        Assert.Equal(new[] { 1, 0.2 }, new[] { bitter.FirstOpacity, bitter.SecoundOpacity });
        // Bitter taste has no third label, and only its first two opacities are checked.
        Assert.Null(bitter.ThirdLabel);
    }

    [Fact]
    public void GaugeBands_TheRiskListSizesItsBandsToItsOwnWidth()
    {
        app.SignIn();
        Phone.Tap("Risk");
        // The risk list's gauge takes 392 - 38 = 354.
        var vitaminD = app.Service<RiskViewModel>().CategoryReportDetailsList.Single(r => r.Title == "Vitamin D");
        Assert.Equal(new[] { 106, 141, 106 }, new[] { vitaminD.FirstWidth, vitaminD.SecoundWidth, vitaminD.ThirdWidth });
        Assert.Equal(1, vitaminD.HighRiskOpacity);
    }

    [Fact]
    public async Task BusyGuard_ASecondBookmarkWhileBusyIsRefused()
    {
        app.SignIn();
        Phone.Tap("Risk");
        var vm = app.Service<RiskViewModel>();
        var before = (await app.Run(() => app.Service<BookmarkService>().BookmarksAsync())).Reports.Select(r => r.Report_Id).ToList();
        // The flag is set by hand so that the tap below meets a busy view model.
        app.Run(() => vm.IsBusy = true);
        try
        {
            var mark = app.Mark();
            // Taps the first item of kind "tap image" by its number; the toast must appear in the
            // log written since the mark.
            Phone.Tap(Phone.Items().First(i => i.Kind == "tap image").Number.ToString());
            Assert.Contains("[toast] Is Busy!", app.Since(mark));
        }
        finally
        {
            // Resetting in finally keeps a failed assertion from leaving the shared fixture's view
            // model busy for later tests in the collection.
            app.Run(() => vm.IsBusy = false);
        }
        var after = (await app.Run(() => app.Service<BookmarkService>().BookmarksAsync())).Reports.Select(r => r.Report_Id).ToList();
        // Ordered equality of the id lists shows the refused tap added or removed no bookmark.
        Assert.Equal(before, after);
    }
}
