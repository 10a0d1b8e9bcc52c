/*
 * Drives the app through Phone taps, typing and picks, then checks the rendered screen text, the
 * current Shell route, the Phone's log lines and shared state such as GlobalClass.CurrentProfile
 * and Preferences. Every test shares one AppFixture through the "app" collection, so the app, its
 * statics and the server persist from test to test. Most tests therefore begin with app.SignIn()
 * or app.GoTo to reach a known route instead of relying on where the previous test stopped. Log
 * checks take app.Mark() first and read only the lines printed after it, so output from earlier
 * steps cannot satisfy them.
 */
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using ZenveRia.Model;
using ZenveRia.Phone;
using ZenveRia.View;
using ZenveRia.ViewModel;

namespace ZenveRia.Tests;

/// <summary>
/// The account jobs, each run from the phone stand-in against the server stand-in.
/// </summary>
[Collection("app")]
public class AccountJobsTests(AppFixture app)
{
    /// <summary>
    /// Shortcut to the fixture's single Phone, which every test in the collection drives.
    /// </summary>
    Phone.Phone Phone => app.Phone;

    [Fact]
    public void Start_ShowsTheVersionThenOpensSignIn()
    {
        // FirstScreen was captured right after start, before the fixture waited for sign in, so it
        // must show the loading page with the assembly version label and no Sign In button yet.
        Assert.Contains("(LoadingPage)", app.FirstScreen);
        Assert.Contains($"label: {typeof(App).Assembly.GetName().Version}", app.FirstScreen);
        Assert.DoesNotContain("Sign In", app.FirstScreen);
        // True only if the loading page moved on to the sign in form without any tap.
        Assert.True(app.SignInOpenedByItself);
    }

    [Fact]
    public void SignIn_WrongPairAlertsAndRightPairOpensHomeWithTheFlyoutHeader()
    {
        // Marking before the wrong attempt means the alert check below sees only this attempt's
        // output.
        var mark = app.Mark();
        app.SignIn("demo", "wrong");
        Assert.Contains(app.Since(mark), line => line.StartsWith("[alert] Sign in failed!"));
        // A failed sign in must leave the route on the login page.
        Assert.Equal("//LoginPage", Phone.Route);

        // With no arguments SignIn uses the fixture's default user name and password.
        app.SignIn();
        Assert.Equal("//MainPage", Phone.Route);
        Phone.Tap("Menu");
        var flyout = Phone.Screen();
        // The header joins the current profile's Name and Family with a single space.
        Assert.Contains($"label: {GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family}", flyout);
        Assert.Contains("label: Account ID: 100001", flyout);
        Assert.Contains("label: sara@example.com", flyout);
        Phone.Tap("back.png");
        // FlyoutIsPresented is read through app.Run so the read happens on the Phone's loop.
        Assert.False(app.Run(() => Shell.Current.FlyoutIsPresented));
    }

    [Fact]
    public void Register_ChecksTheFormAndTermsThenTheNewAccountSignsIn()
    {
        app.GoTo("//LoginPage");
        Phone.Tap("Register");
        // Waiting for the last ethnicity option makes sure the picker has loaded before the form
        // is used.
        Assert.True(Phone.WaitFor("Middle Eastern"));

        var mark = app.Mark();
        // TapLast taps the last item whose text is exactly Register; with an empty form only Name
        // is marked red, and no [register] line proves nothing reached the server.
        app.TapLast("Register");
        Assert.Contains("(Name) [red border]", Phone.Screen());
        Assert.DoesNotContain(app.Since(mark), line => line.StartsWith("[register]"));

        Phone.Tap("Terms and conditions");
        Assert.Contains("Your DNA data is yours.", Phone.Screen());
        Phone.Back();
        Assert.EndsWith("/RegisterPage", Phone.Route);
        // With the network off the terms link must raise the connectivity alert and must not leave
        // a busy indicator on screen.
        app.Offline(() =>
        {
            Phone.Tap("Terms and conditions");
            Assert.Contains(app.Since(mark), line => line.StartsWith("[alert] No connectivity!"));
            Assert.DoesNotContain("busy: loading", Phone.Screen());
        });
        Phone.Back();

        Phone.Type("Name", "Ali");
        Phone.Type("Family name", "Karimi");
        Phone.Pick("Month", "March");
        Phone.Pick("Day", "5");
        Phone.Pick("Year", "1985");
        Phone.Tap("Male");
        // Sex is read from the page's view model to prove the Male radio tap reached the binding.
        Assert.Equal("Male", app.Run(() => ((RegisterViewModel)Shell.Current.CurrentPage.BindingContext).Sex));
        Phone.Pick("Ethnicity", "Mixed");
        app.TapLast("Register");
        // Mixed is not accepted as a primary ethnicity: the extra picker shows (none) with a red
        // border until another choice is made.
        Assert.Contains("Primary ethnicity: (none) [Mixed | Asian | European | African | Middle Eastern] [red border]", Phone.Screen());
        Phone.Pick("Ethnicity", "Asian");
        Assert.DoesNotContain("Primary ethnicity", Phone.Screen());
        Phone.Type("Email", "ali@example.com");
        app.TapLast("Register");
        // With every field filled, the unchecked terms box is what blocks registration, and still
        // no [register] line is logged.
        Assert.Contains("checkbox: [ ] [red border]", Phone.Screen());
        Assert.DoesNotContain(app.Since(mark), line => line.StartsWith("[register]"));

        Phone.Tap("checkbox");
        app.TapLast("Register");
        Assert.EndsWith("/RegisterSuccessfullyPage", Phone.Route);
        Phone.Tap("Sign in");
        Assert.Equal("//LoginPage", Phone.Route);
        Phone.Tap("Register");
        Assert.True(Phone.WaitFor("Middle Eastern"));
        // Reopening Register shows an empty Name entry, so the form does not keep the previous
        // values after success.
        Assert.Contains("entry : \"\" (Name)", Phone.Screen());

        // The server's [register] line is split on spaces; word 5, without its trailing comma, is
        // used as the user name and word 7 as the password, so this depends on that line's exact
        // word order.
        var printed = app.Since(mark).Single(line => line.StartsWith("[register]")).Split(' ');
        app.SignIn(printed[5].TrimEnd(','), printed[7]);
        Assert.Equal("//MainPage", Phone.Route);
        Assert.Equal("Ali", GlobalClass.CurrentProfile.Name);
    }

    [Fact]
    public void Flyout_OpensItsPagesAndTheGreyRowsOnlyCloseIt()
    {
        // Each navigating row is tried after a fresh sign in, because tapping it leaves MainPage;
        // the route suffix is checked and the flyout must be closed.
        foreach (var (row, page) in new[] { ("My account", "/MyAccountPage"), ("Language", "/LanguagePage"), ("About", "/AboutPage"), ("Edit profile", "/ProfilePage") })
        {
            app.SignIn();
            Phone.Tap("Menu");
            Phone.Tap(row);
            Assert.EndsWith(page, Phone.Route);
            Assert.False(app.Run(() => Shell.Current.FlyoutIsPresented));
        }

        app.SignIn();
        // These rows only close the flyout, so one sign in covers all of them and the route stays
        // //MainPage.
        foreach (var row in new[] { "Switch account", "My orders", "Favorites", "Settings", "Invite friends" })
        {
            Phone.Tap("Menu");
            Phone.Tap(row);
            Assert.Equal("//MainPage", Phone.Route);
            Assert.False(app.Run(() => Shell.Current.FlyoutIsPresented));
        }

        Phone.Tap("Menu");
        // TapLast and the plain Tap below both reach Log out, and each must land on the login
        // page.
        app.TapLast("Log out");
        Assert.Equal("//LoginPage", Phone.Route);

        app.SignIn();
        Phone.Tap("Menu");
        Phone.Tap("Log out");
        Assert.Equal("//LoginPage", Phone.Route);
        Assert.False(app.Run(() => Shell.Current.FlyoutIsPresented));
        // The read defaults to true, so false proves log out wrote AuthState.
        Assert.False(Preferences.Get("AuthState", true));
    }

    [Fact]
    public void Profile_LoadsUpdatesAndMarksAnEmptiedField()
    {
        app.SignIn();
        Phone.Tap("Menu");
        Phone.Tap("Edit profile");
        // The form is filled from the signed-in profile, including the Female radio.
        Assert.Contains("entry : \"Rahimi\" (Family)", Phone.Screen());
        Assert.Contains("radio: (o) Female", Phone.Screen());

        var mark = app.Mark();
        Phone.Type("Family", "Rahimi-Moradi");
        Phone.Tap("Update");
        Assert.Contains("[toast] Profile updated", app.Since(mark));
        // A successful update shows a toast and also changes the shared
        // GlobalClass.CurrentProfile.
        Assert.Equal("Rahimi-Moradi", GlobalClass.CurrentProfile.Family);

        app.GoTo("//MainPage");
        Phone.Tap("Menu");
        // The flyout header picks up the new family name.
        Assert.Contains("Sara Rahimi-Moradi", Phone.Screen());
        Phone.Tap("Edit profile");
        Assert.Contains("entry : \"Rahimi-Moradi\" (Family)", Phone.Screen());

        mark = app.Mark();
        Phone.Type("Name", "");
        Phone.Tap("Update");
        // An emptied Name is marked red and no update toast appears, so nothing is saved.
        Assert.Contains("(Name) [red border]", Phone.Screen());
        Assert.DoesNotContain("[toast] Profile updated", app.Since(mark));

        // Restoring Name and Family matters because later tests in the shared fixture check the
        // header and entries against the original values.
        Phone.Type("Name", "Sara");
        Phone.Type("Family", "Rahimi");
        Phone.Tap("Update");
        Assert.Equal("Rahimi", GlobalClass.CurrentProfile.Family);
    }

    [Fact]
    public async Task MyAccount_ShowsTheProfileAndTheAccountTotals()
    {
        app.SignIn();
        Phone.Tap("Menu");
        Phone.Tap("My account");
        var screen = Phone.Screen();
        Assert.Contains("entry : \"Sara Rahimi\" ()", screen);
        Assert.Contains("entry : \"100001\" ()", screen);
        Assert.Contains("entry : \"sara@example.com\" ()", screen);

        // Fetches the same account straight from the server with a plain HttpClient, so the chart
        // is compared against server data rather than the app's own copy.
        var account = JObject.Parse(await new HttpClient().GetStringAsync($"{GlobalClass.IPServer}/Profiles/GetAccount/{GlobalClass.CurrentProfile.UniqId}/en-US"));
        var values = app.Service<MyAccountPageViewMode>().Series.Select(s => ((IEnumerable<int>)s.Values).Single());
        // Each chart series holds exactly one value, and the series must follow the order
        // HighRisk, TypicalRisk, LowRisk.
        Assert.Equal(new[] { (int)account["HighRisk"], (int)account["TypicalRisk"], (int)account["LowRisk"] }, values);

        Phone.Tap("Profile details");
        Assert.EndsWith("/MyAccountPage/ProfilePage", Phone.Route);
        Phone.Back();
        Phone.Tap("Login");
        // The Login button on this page goes back to the sign in route.
        Assert.Equal("//LoginPage", Phone.Route);
    }

    [Fact]
    public void Language_SwitchesTextsFlowAndServerCallsAndComesBackAtTheNextStart()
    {
        // Register and its terms are opened once in English here and checked again in Persian
        // after the restart below.
        app.GoTo("//LoginPage");
        Phone.Tap("Register");
        Phone.Tap("Terms and conditions");
        app.SignIn();
        Phone.Tap("Menu");
        Phone.Tap("Language");
        Phone.Tap("فارسی");
        Assert.Equal("//MainPage", Phone.Route);
        var screen = Phone.Screen();
        // Switching to Persian also switches the layout to right to left.
        Assert.Contains("right to left", screen);
        Assert.Contains("tap label: خانه", screen);
        // Index 2 of the screen dump's lines must also show the translated Home label, beyond the
        // tab.
        Assert.Contains("label: خانه", screen.Split('\n')[2]);
        Assert.Contains("tap label: تغذیه", screen);
        // The choice is written to the preferences file at PreferencesPath, read here through a
        // fresh FilePreferences.
        Assert.Equal("fa-IR", new FilePreferences(app.PreferencesPath).Get("user_language", "en-US"));
        var mark = app.Mark();
        Phone.Tap("Order a DNA kit");
        Assert.Contains("[toast] به‌زودی اضافه خواهد شد!", app.Since(mark));

        // Setting the culture to en-US and then building a new LoadingPage acts as a restart; the
        // test expects the saved user_language to win, so the screen stays Persian.
        app.Run(() => { LocalizationResourceManager.Instance.SetCulture(new CultureInfo("en-US")); return new LoadingPage(); });
        Assert.Contains("tap label: خانه", Phone.Screen());
        // The restarted loading page must still move on to the login route by itself.
        Assert.True(Phone.WaitFor("== //LoginPage"));
        Phone.Tap("Register");
        Assert.True(Phone.WaitFor("خاورمیانه‌ای"));
        Phone.Tap("Terms and conditions");
        Assert.Contains("داده‌های DNA شما", Phone.Screen());

        app.GoTo("//MainPage");
        Phone.Tap("Menu");
        // The Language row is now reached by its Persian text.
        Phone.Tap("زبان");
        Phone.Tap("English");
        screen = Phone.Screen();
        // Going back to English removes the right to left flow and restores the English tab
        // labels.
        Assert.DoesNotContain("right to left", screen);
        Assert.Contains("tap label: Home", screen);
        Assert.Contains("tap label: Nutrition", screen);
    }

    [Fact]
    public void About_ShowsTheServersTextAndLoadsItAgainAfterAnOfflineVisit()
    {
        app.SignIn();
        Phone.Tap("Menu");
        Phone.Tap("About");
        Assert.Contains("label: We turn your DNA into reports you can act on.", Phone.Screen());

        // Setting user_language before the offline visit means the next online visit must fetch
        // the Persian text again, instead of keeping the English text from the first visit.
        Preferences.Set("user_language", "fa-IR");
        try
        {
            app.Offline(() =>
            {
                app.GoTo("//MainPage");
                Phone.Tap("Menu");
                var mark = app.Mark();
                Phone.Tap("About");
                Assert.Contains(app.Since(mark), line => line.StartsWith("[alert] No connectivity!"));
            });
            app.GoTo("//MainPage");
            Phone.Tap("Menu");
            Phone.Tap("About");
            Assert.Contains("label: ما DNA شما را به گزارش‌هایی تبدیل می‌کنیم", Phone.Screen());
        }
        finally
        {
            // Restored in finally so other tests start in English even if an assertion fails.
            Preferences.Set("user_language", "en-US");
        }
    }

    [Fact]
    public void LogOutPage_SignsOut()
    {
        app.SignIn();
        // nameof gives a relative route, pushing LogOutPage onto the current page.
        app.GoTo(nameof(LogOutPage));
        Phone.Tap("Sign Out");
        Assert.Equal("//LoginPage", Phone.Route);
        // AuthState is read with a true default, so false shows the sign out stored it.
        Assert.False(Preferences.Get("AuthState", true));
    }

    [Fact]
    public void ErrorLog_AnErrorAViewModelMeetsReachesTheServer()
    {
        app.SignIn();
        var mark = app.Mark();
        // Navigates straight to the report page with Report_Id 999 and Category_Id -1; the test
        // expects the view model to meet an error on that load.
        app.Run(() => Shell.Current.GoToAsync(nameof(DNAHealthReportPage), false, new Dictionary<string, object> { { "Report_Id", 999 }, { "Category_Id", -1 }, { "CallFromPage", "SearchPage" } }));
        // Settle lets the async load and its error report finish before the log is read.
        Phone.Settle();
        // The error line must name GetDNHHealthReportAsync and carry the current profile's UniqId.
        Assert.Contains(app.Since(mark), line => line.StartsWith("[error]") && line.Contains("GetDNHHealthReportAsync") && line.Contains(GlobalClass.CurrentProfile.UniqId));
    }
}
