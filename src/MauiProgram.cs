/*
 * Registers the app's services, view models and pages with the dependency container and then
 * builds the app. The platform's connectivity and file-saver instances are registered under their
 * interfaces, so view models receive them through their constructors. Each service is one shared
 * instance. Every page is created anew each time it is resolved, while all view models except
 * RegisterViewModel and TermsViewModel are shared, so a new page bound to a shared view model
 * starts with whatever that view model held before.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Storage;
using ZenveRia.Services;
using ZenveRia.View;
using ZenveRia.ViewModel;

namespace ZenveRia;

public static class MauiProgram
{
	/// <summary>
	/// Builds the app. View models that compare CurrentLang are singletons, so they keep their lists
	/// between visits; the register and terms forms start anew with each page, as pages are transient.
	/// </summary>
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit();

		// Connectivity.Current and FileSaver.Default are existing platform objects. Registering
		// them lets view models such as LoginViewModel take IConnectivity as a constructor
		// argument.
		builder.Services.AddSingleton<IConnectivity>(Connectivity.Current);
		builder.Services.AddSingleton<IFileSaver>(FileSaver.Default);

		builder.Services.AddSingleton<AboutService>();
		builder.Services.AddSingleton<AuthService>();
		builder.Services.AddSingleton<BookmarkService>();
		builder.Services.AddSingleton<CategoryReportDetailsService>();
		builder.Services.AddSingleton<CategoryService>();
		builder.Services.AddSingleton<DNAHealthReportService>();
		builder.Services.AddSingleton<LifeStyleService>();
		builder.Services.AddSingleton<RegisterService>();
		builder.Services.AddSingleton<RiskService>();
		builder.Services.AddSingleton<SearchService>();
		builder.Services.AddSingleton<SummaryService>();
		builder.Services.AddSingleton<TermsService>();
		builder.Services.AddSingleton<ToolsService>();

		builder.Services.AddSingleton<AboutViewModel>();
		builder.Services.AddSingleton<BookmarkViewModel>();
		builder.Services.AddSingleton<CategoryReportDetailsPageViewModel>();
		builder.Services.AddSingleton<DNAHealthReportPageViewModel>();
		builder.Services.AddSingleton<LanguageViewModel>();
		builder.Services.AddSingleton<LifeStylePlanReportsViewModel>();
		builder.Services.AddSingleton<LifeStyleViewModel>();
		builder.Services.AddSingleton<LoadingViewModel>();
		builder.Services.AddSingleton<LoginViewModel>();
		builder.Services.AddSingleton<MainPageViewModel>();
		builder.Services.AddSingleton<MyAccountPageViewMode>();
		builder.Services.AddSingleton<ProfileViewModel>();
		builder.Services.AddSingleton<RiskViewModel>();
		builder.Services.AddSingleton<SearchViewModel>();
		builder.Services.AddSingleton<SummaryPageViewModel>();

		// Each resolution of these two gives a new instance, so form entries from one visit do not
		// carry into the next.
		builder.Services.AddTransient<RegisterViewModel>();
		builder.Services.AddTransient<TermsViewModel>();

		builder.Services.AddTransient<AboutPage>();
		builder.Services.AddTransient<BookmarkPage>();
		builder.Services.AddTransient<CategoryReportDetailsPage>();
		builder.Services.AddTransient<DNAHealthReportPage>();
		builder.Services.AddTransient<LanguagePage>();
		builder.Services.AddTransient<LifeStylePage>();
		builder.Services.AddTransient<LifeStylePlanReportsPage>();
		builder.Services.AddTransient<LoadingPage>();
		builder.Services.AddTransient<LoginPage>();
		builder.Services.AddTransient<LogOutPage>();
		builder.Services.AddTransient<MainPage>();
		builder.Services.AddTransient<MyAccountPage>();
		builder.Services.AddTransient<ProfilePage>();
		builder.Services.AddTransient<RegisterPage>();
		builder.Services.AddTransient<RegisterSuccessfullyPage>();
		builder.Services.AddTransient<RiskPage>();
		builder.Services.AddTransient<SearchPage>();
		builder.Services.AddTransient<SummaryPage>();
		builder.Services.AddTransient<TermsPage>();

		// Build creates the service provider from the registrations above, so all registrations
		// must be made before this call.
		return builder.Build();
	}
}
