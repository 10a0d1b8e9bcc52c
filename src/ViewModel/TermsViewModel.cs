/*
 * Loads the terms when the view model is created and exposes them as the observable Terms
 * property, with an HTML source for a web view. The load toggles IsLoading and shows an alert when
 * there is no internet. Any exception is sent to ToolsService.SaveError; the Back command goes to
 * the register page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Services;
using Microsoft.Maui.Networking;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace ZenveRia.ViewModel
{
    public partial class TermsViewModel : BaseViewModel
    {
        [ObservableProperty]
        public Model.Terms _Terms;
        TermsService TermsService;

        public TermsViewModel(TermsService TermsService, IConnectivity connectivity, Services.ToolsService toolsService)
        {
            this.TermsService = TermsService;
            this.connectivity = connectivity;
            ToolsService = toolsService;

            // Started without await, so the constructor finishes and sets DisplayStatus before the
            // terms arrive.
            GetTermsAsync();

            DisplayStatus = false;

        }

        async Task GetTermsAsync()
        {
            try
            {
                IsLoading = true;
                if (connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsLoading = false;
                    await Shell.Current.DisplayAlert("No connectivity!",
                        $"Please check internet and try again.", "OK");
                    return;
                }

                var result = await TermsService.GetTerms();
                // The web view needs an HtmlWebViewSource, so the Description text is copied into
                // a new one on the result.
                result.HtmlWebViewSource = new Microsoft.Maui.Controls.HtmlWebViewSource();
                result.HtmlWebViewSource.Html = result.Description;


                IsLoading = false;



                Terms = result;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                // Logs the failure with the method name and the profile id; the boolean that
                // SaveError returns is not checked.
                await ToolsService.SaveError(new Model.ErrorLog() { ErrorMessage = ex.Message, page = this.ToString(), Method = "GetTermsAsync", Client = Model.GlobalClass.CurrentProfile.UniqId });
            }
        }

        [RelayCommand]
        async Task Back()
        {
            await Shell.Current.GoToAsync(nameof(View.RegisterPage));
        }
    }
}
