/*
 * Starts the app with an AppShell root page and keeps a shared static client, initially null.
 */
using CommunityToolkit.Maui;
namespace ZenveRia;
public partial class App : Application
{
	public static Model.Client UserDetails = null;
	public App()
	{
		InitializeComponent();
		// Runs after InitializeComponent, so App.xaml resources exist before the shell is built.
		MainPage = new AppShell();
	}
}
