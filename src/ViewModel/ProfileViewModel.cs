/*
 * Runs the profile form. It loads the pick lists and the stored profile, marks required fields by
 * colouring their borders, and posts edits back. GetFormAsync takes the loader as a delegate plus
 * a method name for the error log, so a subclass can fill the same form through another call.
 * SetForm assigns the lists before it picks selections by id. Update runs CheckForm, builds a
 * Profile with FormProfile, attaches the current UniqId and, when the server answers with a
 * profile that has an id, makes that answer the current profile.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenveRia.Model;
using ZenveRia.Resources.Langueges;
using ZenveRia.Services;

namespace ZenveRia.ViewModel;

/// <summary>
/// The profile form, which the register page shares: its lists, its values and the border colour
/// of each required field.
/// </summary>
public partial class ProfileViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// These are static readonly, so every border is compared against the same two values.
    /// CheckForm decides the form is valid only by equality with DefaultBorder.
    /// </summary>
    protected static readonly Color DefaultBorder = Colors.LightGray;
    protected static readonly Color ErrorBorder = Colors.Red;

    #region Form
    [ObservableProperty] public string _Name;
    [ObservableProperty] public string _Family;
    [ObservableProperty] public string _Sex;
    /// <summary>
    /// Height and Weight hold entry text. FormProfile turns "175" into 175 and "abc" into null,
    /// parsing with the current culture.
    /// </summary>
    [ObservableProperty] public string _Height;
    [ObservableProperty] public string _Weight;
    [ObservableProperty] public string _ValidEmail;
    /// <summary>
    /// When true, the primary and secondary ethnicity pickers become required and their ids are
    /// sent. When false, both ids are sent as null.
    /// </summary>
    [ObservableProperty] public bool _Ethnicity_S_P;

    [ObservableProperty] public List<BirthDatePicker> _DayList = new();
    [ObservableProperty] public List<BirthDatePicker> _MonthList = new();
    [ObservableProperty] public List<BirthDatePicker> _YearList = new();
    [ObservableProperty] public List<Ethnicity> _EthnicityList = new();
    [ObservableProperty] public List<Measure> _MeasureList = new();

    [ObservableProperty] public BirthDatePicker _SelectedDay;
    [ObservableProperty] public BirthDatePicker _SelectedMonth;
    [ObservableProperty] public BirthDatePicker _SelectedYear;
    [ObservableProperty] public Ethnicity _SelectedEthnicity;
    [ObservableProperty] public Ethnicity _SelectedPrimaryEthnicity;
    [ObservableProperty] public Ethnicity _SelectedSecoundaryEthnicity;
    [ObservableProperty] public Measure _SelectedMeasure_Height;
    [ObservableProperty] public Measure _SelectedMeasure_Weight;

    [ObservableProperty] public Color _NameBorder = DefaultBorder;
    [ObservableProperty] public Color _FamilyBorder = DefaultBorder;
    [ObservableProperty] public Color _DayBorder = DefaultBorder;
    [ObservableProperty] public Color _MonthBorder = DefaultBorder;
    [ObservableProperty] public Color _YearBorder = DefaultBorder;
    [ObservableProperty] public Color _EthtinyBorder = DefaultBorder;
    [ObservableProperty] public Color _PrimaryEthtinyBorder = DefaultBorder;
    [ObservableProperty] public Color _SecondaryEthtinyBorder = DefaultBorder;
    [ObservableProperty] public Color _EmailBorder = DefaultBorder;
    #endregion

    protected RegisterService RegisterService;

    public ProfileViewModel(RegisterService registerService, IConnectivity connectivity, ToolsService toolsService)
    {
        RegisterService = registerService;
        this.connectivity = connectivity;
        ToolsService = toolsService;
        ShowBack = false;
        ShowMenu = true;
    }

    /// <summary>
    /// Fills the lists, and the form from the profile when there is one.
    /// </summary>
    protected void SetForm(Register register)
    {
        // A missing list becomes an empty one, so the FirstOrDefault lookups below give null
        // selections instead of throwing.
        DayList = register.DayList ?? new();
        MonthList = register.MonthList ?? new();
        YearList = register.YearList ?? new();
        EthnicityList = register.EthnicityList ?? new();
        MeasureList = register.MeasureList ?? new();
        var profile = register.Profile;
        // Without a profile, only the lists are filled, and the field values stay as they were.
        if (profile == null)
            return;
        Name = profile.Name;
        Family = profile.Family;
        Sex = profile.Sex;
        ValidEmail = profile.ValidEmail;
        // A null Height interpolates to an empty string, which leaves the entry blank.
        Height = $"{profile.Height}";
        Weight = $"{profile.Weight}";
        // Selections are matched by Id against the lists just assigned. A null id, or an id
        // missing from its list, leaves that picker unselected.
        SelectedDay = DayList.FirstOrDefault(G => G.Id == profile.BirthDay);
        SelectedMonth = MonthList.FirstOrDefault(G => G.Id == profile.BirthMonth);
        SelectedYear = YearList.FirstOrDefault(G => G.Id == profile.BirthYear);
        SelectedEthnicity = EthnicityList.FirstOrDefault(G => G.Id == profile.Ethnicity_Id);
        SelectedPrimaryEthnicity = EthnicityList.FirstOrDefault(G => G.Id == profile.PrimaryEthnicity_Id);
        SelectedSecoundaryEthnicity = EthnicityList.FirstOrDefault(G => G.Id == profile.SecoundaryEthnicity_Id);
        SelectedMeasure_Height = MeasureList.FirstOrDefault(G => G.Id == profile.HeightMeasure_Id);
        SelectedMeasure_Weight = MeasureList.FirstOrDefault(G => G.Id == profile.WeightMeasure_Id);
    }

    /// <summary>
    /// Turns the border of each empty or unchosen required field red; true when none is.
    /// </summary>
    protected bool CheckForm()
    {
        // Every check runs before the result is computed, so all invalid fields turn red together
        // instead of stopping at the first.
        NameBorder = string.IsNullOrWhiteSpace(Name) ? ErrorBorder : DefaultBorder;
        FamilyBorder = string.IsNullOrWhiteSpace(Family) ? ErrorBorder : DefaultBorder;
        DayBorder = SelectedDay == null ? ErrorBorder : DefaultBorder;
        MonthBorder = SelectedMonth == null ? ErrorBorder : DefaultBorder;
        YearBorder = SelectedYear == null ? ErrorBorder : DefaultBorder;
        EthtinyBorder = SelectedEthnicity == null ? ErrorBorder : DefaultBorder;
        // These two are required only while Ethnicity_S_P is on. Otherwise their borders reset to
        // default even when nothing is chosen.
        PrimaryEthtinyBorder = Ethnicity_S_P && SelectedPrimaryEthnicity == null ? ErrorBorder : DefaultBorder;
        SecondaryEthtinyBorder = Ethnicity_S_P && SelectedSecoundaryEthnicity == null ? ErrorBorder : DefaultBorder;
        // Only emptiness is tested here; the text's form is not checked.
        EmailBorder = string.IsNullOrWhiteSpace(ValidEmail) ? ErrorBorder : DefaultBorder;
        // The form is valid only when all nine borders equal DefaultBorder. For example, an empty
        // Family turns FamilyBorder red and the method returns false.
        return new[] { NameBorder, FamilyBorder, DayBorder, MonthBorder, YearBorder, EthtinyBorder, PrimaryEthtinyBorder, SecondaryEthtinyBorder, EmailBorder }.All(G => G == DefaultBorder);
    }

    /// <summary>
    /// Builds a new Profile from the form without Id or UniqId. The caller adds whatever identity
    /// it needs, as Update does with UniqId.
    /// </summary>
    protected Profile FormProfile() => new Profile
    {
        Name = Name,
        Family = Family,
        Sex = Sex,
        ValidEmail = ValidEmail,
        BirthDay = SelectedDay?.Id,
        BirthMonth = SelectedMonth?.Id,
        BirthYear = SelectedYear?.Id,
        Ethnicity_Id = SelectedEthnicity?.Id,
        PrimaryEthnicity_Id = Ethnicity_S_P ? SelectedPrimaryEthnicity?.Id : null,
        SecoundaryEthnicity_Id = Ethnicity_S_P ? SelectedSecoundaryEthnicity?.Id : null,
        Height = double.TryParse(Height, out var height) ? height : null,
        Weight = double.TryParse(Weight, out var weight) ? weight : null,
        HeightMeasure_Id = SelectedMeasure_Height?.Id,
        WeightMeasure_Id = SelectedMeasure_Weight?.Id,
    };

    /// <summary>
    /// Loads the form: the signed-in profile's, or the register page's lists alone.
    /// </summary>
    protected async Task GetFormAsync(Func<Task<Register>> getForm, string method)
    {
        try
        {
            IsLoading = true;
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                IsLoading = false;
                await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                return;
            }
            // The loader is awaited inside the try, so its failures are logged under the given
            // method name instead of reaching the caller.
            SetForm(await getForm());
            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // CurrentProfile may be null here, so its id is read with ?..
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = method, Client = GlobalClass.CurrentProfile?.UniqId });
        }
    }

    /// <summary>
    /// Virtual, so a subclass can load the form another way. This version needs a signed-in
    /// profile, because the subtitle reads CurrentProfile without a null check.
    /// </summary>
    public virtual async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        PageTitle = AppResources.ProfileTitle;
        PageSubTitle = $"{GlobalClass.CurrentProfile.Name} {GlobalClass.CurrentProfile.Family} - {AppResources.AccountId} {GlobalClass.CurrentProfile.IdNumber}";
        // GetProfile is passed as a method group. "GetProfileAsync" is only the label written to
        // the error log.
        await GetFormAsync(RegisterService.GetProfile, "GetProfileAsync");
    }

    /// <summary>
    /// Stores the checked form; the answer becomes the current profile and fills the flyout header.
    /// </summary>
    [RelayCommand]
    async Task Update()
    {
        try
        {
            // Validation runs before the connectivity check and before IsLoading is set, so an
            // invalid form only shows red borders, with no alert or spinner.
            if (!CheckForm())
                return;
            if (connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Shell.Current.DisplayAlert("No connectivity!", "Please check internet and try again.", "OK");
                return;
            }
            IsLoading = true;
            var profile = FormProfile();
            // FormProfile carries no identity, so the current UniqId is attached to the posted
            // profile.
            profile.UniqId = GlobalClass.CurrentProfile.UniqId;
            var result = await RegisterService.PostProfile(profile);
            IsLoading = false;
            // A null answer, or one without a UniqId, counts as failure, and the current profile
            // is left unchanged.
            if (string.IsNullOrEmpty(result?.UniqId))
            {
                await Shell.Current.DisplayAlert("Error!", "The profile was not updated.", "OK");
                return;
            }
            // The server's answer, not the form, becomes the current profile, so the header and
            // subtitle show what the server returned.
            GlobalClass.CurrentProfile = result;
            GlobalClass.AppShellViewModel.SetData(result);
            PageSubTitle = $"{result.Name} {result.Family} - {AppResources.AccountId} {result.IdNumber}";
            // The toast uses the short duration and text size 14.
            await Toast.Make("Profile updated", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        }
        catch (Exception ex)
        {
            IsLoading = false;
            // This reads CurrentProfile without ?., so it assumes a signed-in profile.
            await ToolsService.SaveError(new ErrorLog { ErrorMessage = ex.Message, page = this.ToString(), Method = "Update", Client = GlobalClass.CurrentProfile.UniqId });
        }
    }
}
