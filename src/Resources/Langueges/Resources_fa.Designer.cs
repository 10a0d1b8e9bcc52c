namespace ZenveRia.Resources.Langueges {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources_fa {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources_fa() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenveRia.Resources.Langueges.Resources-fa", typeof(Resources_fa).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Bookmark {
            get {
                return ResourceManager.GetString("Bookmark", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string Recom {
            get {
                return ResourceManager.GetString("Recom", resourceCulture);
            }
        }
        
        internal static string Risk {
            get {
                return ResourceManager.GetString("Risk", resourceCulture);
            }
        }
        
        internal static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        internal static string EditProfile {
            get {
                return ResourceManager.GetString("EditProfile", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string Favorite {
            get {
                return ResourceManager.GetString("Favorite", resourceCulture);
            }
        }
        
        internal static string InviteFriends {
            get {
                return ResourceManager.GetString("InviteFriends", resourceCulture);
            }
        }
        
        internal static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        internal static string MyAccount {
            get {
                return ResourceManager.GetString("MyAccount", resourceCulture);
            }
        }
        
        internal static string MyOrders {
            get {
                return ResourceManager.GetString("MyOrders", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string SwitchAccount {
            get {
                return ResourceManager.GetString("SwitchAccount", resourceCulture);
            }
        }
        
        internal static string AccountId {
            get {
                return ResourceManager.GetString("AccountId", resourceCulture);
            }
        }
        
        internal static string RegisterTitle {
            get {
                return ResourceManager.GetString("RegisterTitle", resourceCulture);
            }
        }
        
        internal static string LanguegeTitle {
            get {
                return ResourceManager.GetString("LanguegeTitle", resourceCulture);
            }
        }
        
        internal static string RiskTitle {
            get {
                return ResourceManager.GetString("RiskTitle", resourceCulture);
            }
        }
        
        internal static string BookmarkTitle {
            get {
                return ResourceManager.GetString("BookmarkTitle", resourceCulture);
            }
        }
        
        internal static string ReportTitle {
            get {
                return ResourceManager.GetString("ReportTitle", resourceCulture);
            }
        }
        
        internal static string DNAHealthReportTitle {
            get {
                return ResourceManager.GetString("DNAHealthReportTitle", resourceCulture);
            }
        }
        
        internal static string LifestylePlanTitle {
            get {
                return ResourceManager.GetString("LifestylePlanTitle", resourceCulture);
            }
        }
        
        internal static string LifestyleTitle {
            get {
                return ResourceManager.GetString("LifestyleTitle", resourceCulture);
            }
        }
        
        internal static string MainPageTitle {
            get {
                return ResourceManager.GetString("MainPageTitle", resourceCulture);
            }
        }
        
        internal static string MyAccountTitle {
            get {
                return ResourceManager.GetString("MyAccountTitle", resourceCulture);
            }
        }
        
        internal static string ProfileTitle {
            get {
                return ResourceManager.GetString("ProfileTitle", resourceCulture);
            }
        }
        
        internal static string SummaryTitle {
            get {
                return ResourceManager.GetString("SummaryTitle", resourceCulture);
            }
        }
        
        internal static string HighRisk {
            get {
                return ResourceManager.GetString("HighRisk", resourceCulture);
            }
        }
        
        internal static string TypicalRisk {
            get {
                return ResourceManager.GetString("TypicalRisk", resourceCulture);
            }
        }
        
        internal static string LowRisk {
            get {
                return ResourceManager.GetString("LowRisk", resourceCulture);
            }
        }
        
        internal static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        internal static string Overview {
            get {
                return ResourceManager.GetString("Overview", resourceCulture);
            }
        }
        
        internal static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }
        
        internal static string Recommendations {
            get {
                return ResourceManager.GetString("Recommendations", resourceCulture);
            }
        }
        
        internal static string YourResult {
            get {
                return ResourceManager.GetString("YourResult", resourceCulture);
            }
        }
        
        internal static string DISCLAIMER {
            get {
                return ResourceManager.GetString("DISCLAIMER", resourceCulture);
            }
        }
        
        internal static string DNARecomFixDesc1 {
            get {
                return ResourceManager.GetString("DNARecomFixDesc1", resourceCulture);
            }
        }
        
        internal static string DNARecomFixDesc2 {
            get {
                return ResourceManager.GetString("DNARecomFixDesc2", resourceCulture);
            }
        }
        
        internal static string AddAlltoLifestylePlan {
            get {
                return ResourceManager.GetString("AddAlltoLifestylePlan", resourceCulture);
            }
        }
        
        internal static string Searchbtn {
            get {
                return ResourceManager.GetString("Searchbtn", resourceCulture);
            }
        }
        
        internal static string SearchText {
            get {
                return ResourceManager.GetString("SearchText", resourceCulture);
            }
        }
        
        internal static string SearchOn {
            get {
                return ResourceManager.GetString("SearchOn", resourceCulture);
            }
        }
        
        internal static string ReportOption {
            get {
                return ResourceManager.GetString("ReportOption", resourceCulture);
            }
        }
        
        internal static string RecomOption {
            get {
                return ResourceManager.GetString("RecomOption", resourceCulture);
            }
        }
        
        internal static string PublishedOn {
            get {
                return ResourceManager.GetString("PublishedOn", resourceCulture);
            }
        }
        
        internal static string ReportTab {
            get {
                return ResourceManager.GetString("ReportTab", resourceCulture);
            }
        }
        
        internal static string SummaryTab {
            get {
                return ResourceManager.GetString("SummaryTab", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string PoweredBy {
            get {
                return ResourceManager.GetString("PoweredBy", resourceCulture);
            }
        }
        
        internal static string HaveExtend {
            get {
                return ResourceManager.GetString("HaveExtend", resourceCulture);
            }
        }
        
        internal static string Extend {
            get {
                return ResourceManager.GetString("Extend", resourceCulture);
            }
        }
        
        internal static string RemainingDays {
            get {
                return ResourceManager.GetString("RemainingDays", resourceCulture);
            }
        }
        
        internal static string Lookingforcustomsolutions {
            get {
                return ResourceManager.GetString("Lookingforcustomsolutions", resourceCulture);
            }
        }
        
        internal static string LETSTALK {
            get {
                return ResourceManager.GetString("LETSTALK", resourceCulture);
            }
        }
        
        internal static string CONTACTOURTEAM {
            get {
                return ResourceManager.GetString("CONTACTOURTEAM", resourceCulture);
            }
        }
        
        internal static string AccountSetting {
            get {
                return ResourceManager.GetString("AccountSetting", resourceCulture);
            }
        }
        
        internal static string Invoices {
            get {
                return ResourceManager.GetString("Invoices", resourceCulture);
            }
        }
        
        internal static string PaymentMethod {
            get {
                return ResourceManager.GetString("PaymentMethod", resourceCulture);
            }
        }
        
        internal static string Family {
            get {
                return ResourceManager.GetString("Family", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string BirthDate {
            get {
                return ResourceManager.GetString("BirthDate", resourceCulture);
            }
        }
        
        internal static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
            }
        }
        
        internal static string Ethnicity {
            get {
                return ResourceManager.GetString("Ethnicity", resourceCulture);
            }
        }
        
        internal static string SecoundaryEthnicity {
            get {
                return ResourceManager.GetString("SecoundaryEthnicity", resourceCulture);
            }
        }
        
        internal static string PrimaryEthnicity {
            get {
                return ResourceManager.GetString("PrimaryEthnicity", resourceCulture);
            }
        }
        
        internal static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }
        
        internal static string Weight {
            get {
                return ResourceManager.GetString("Weight", resourceCulture);
            }
        }
        
        internal static string AvailableEmail {
            get {
                return ResourceManager.GetString("AvailableEmail", resourceCulture);
            }
        }
        
        internal static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        internal static string Biannuallylicensefree {
            get {
                return ResourceManager.GetString("Biannuallylicensefree", resourceCulture);
            }
        }
        
        internal static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        internal static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        internal static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        internal static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
    }
}
