/*
 * Supplies localized UI strings by key and builds enum-to-text lookup tables from them. Each
 * string property passes its own name to Get, which asks the primary resource manager for the
 * current culture. When that manager throws ResourceStringNotFoundException, Get retries against a
 * ResourceManager built on AppResources. The culture and the primary manager come from the Prism
 * container when Application.Current is a Prism application; each is resolved on first use and
 * then kept for the life of the instance. EnumDictionaryBase fills a dictionary keyed by boxed
 * enum values from the shared Instance when it is constructed. EnumDictionaryEntry turns one enum
 * type's part of that dictionary into index-aligned key and text lists.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.Shared.Model.Enums;
using Prism;
using Prism.Ioc;
using Veldatix.Base.App;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Localization
{
    /// <summary>
    /// This class fetches localized embedded resources from other ResourceManager instances
    /// </summary>
    public class EmbeddedResources : IResources
    {
        /// <summary>
        /// Lock object used only to guard the first creation of _instance.
        /// </summary>
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// NOTE: since this class need parameterless constructor, dependency is manually unpacked
        /// </summary>
        private static EmbeddedResources _instance;

        /// <summary>
        /// The shared instance is created on first access with double-checked locking, so
        /// concurrent first callers get the same object. Its constructor reads Application.Current
        /// once. If this property is first touched before the Prism application exists, the shared
        /// instance keeps the non-Prism choices ("en" culture, EmbeddedResourceManager) for the
        /// rest of the process. The public constructor still allows separate instances, which
        /// TranslateExtension creates.
        /// </summary>
        public static EmbeddedResources Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // The second check inside the lock is needed because another thread may
                        // have created the instance between the outer check and taking the lock.
                        if (_instance == null)
                        {
                            _instance = new EmbeddedResources();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Null when Application.Current was not a PrismApplicationBase at construction time; every
        /// lazy member below branches on it.
        /// </summary>
        protected readonly PrismApplicationBase PrismApplicationBase;

        private CultureInfo _currCult;

        /// <summary>
        /// The culture is resolved once and cached, so a later change to
        /// ILocalize.TranslationCultureInfo is not seen by this instance. Strings keep coming in
        /// the culture found on the first lookup.
        /// </summary>
        protected CultureInfo CurrentCultureInfo
        {
            get
            {
                if (_currCult != null)
                    return _currCult;

                // Without a Prism application there is no container to ask, so English is used.
                _currCult = PrismApplicationBase != null
                    ? PrismApplicationBase.Container
                        .Resolve<ILocalize>()
                        .TranslationCultureInfo
                    : new CultureInfo("en");

                return _currCult;
            }
        }

        private IResourceManager _resMgr;

        /// <summary>
        /// This is the primary lookup source, chosen once like the culture. It is the container's
        /// IResourceManagerBaseApp when Prism is available, otherwise a new
        /// EmbeddedResourceManager.
        /// </summary>
        private IResourceManager resourceManager
        {
            get
            {
                if (_resMgr != null)
                    return _resMgr;

                _resMgr = PrismApplicationBase == null
                    ? new EmbeddedResourceManager()
                    : PrismApplicationBase.Container.Resolve<IResourceManagerBaseApp>();

                return _resMgr;
            }
        }

        private ResourceManager _fallbackResMgr;

        /// <summary>
        /// The secondary source is built from the embedded resources named by AppResources' full
        /// type name in AppResources' own assembly. It needs no container, so it is built the same
        /// way with or without Prism.
        /// </summary>
        private ResourceManager fallbackResourceManager
        {
            get
            {
                if (_fallbackResMgr != null)
                    return _fallbackResMgr;

                _fallbackResMgr = new ResourceManager(typeof(AppResources).FullName,
                    typeof(AppResources).GetTypeInfo().Assembly);
                return _fallbackResMgr;
            }
        }

        /// <summary>
        /// Only reads Application.Current; the container is not touched until a string is first
        /// requested.
        /// </summary>
        public EmbeddedResources()
        {
            PrismApplicationBase = Application.Current as PrismApplicationBase;
        }

        /// <summary>
        /// A null or empty name returns "" without touching either manager. Otherwise the primary
        /// manager is asked, and only ResourceStringNotFoundException switches to the fallback; any
        /// other exception from the primary propagates. The fallback is a
        /// System.Resources.ResourceManager, whose GetString returns null for a key it does not
        /// hold, so a name found in neither source yields null rather than an exception.
        /// </summary>
        public string Get(string name)
        {
            try
            {
                return string.IsNullOrEmpty(name) ? "" : resourceManager.GetString(name, CurrentCultureInfo);
            }
            catch (ResourceStringNotFoundException)
            {
                // The fallback is asked for the same culture that the primary failed on.
                // ResourceManager itself then walks parent cultures down to the neutral resources,
                // so "de-AT" can still be answered from "de" or neutral text.
                return fallbackResourceManager.GetString(name, CurrentCultureInfo);
            }
        }

        /// <summary>
        /// The key is the name of the compile-time type T followed by the value's ToString.
        /// Example: Get(ProgressType.Retry) looks up "ProgressTypeRetry". The same value passed as
        /// Enum or object gets "Enum" or "Object" as its prefix instead. A null reference adds
        /// nothing, so only the type name is looked up.
        /// </summary>
        public string Get<T>(T enumValue)
        {
            var tName = typeof(T).Name;
            var s = $"{tName}{enumValue}";
            return Get(s);
        }

        /// <summary>
        /// Each property here and below uses its own name as the resource key through nameof, so
        /// renaming a property changes which key is looked up. Every read calls Get again; the text
        /// itself is not cached. Key case follows the property name exactly, including lowercase
        /// prefixes such as msg and dbg.
        /// </summary>
        public string Analysis=> Get(nameof(Analysis));

        public string Configuration=> Get(nameof(Configuration));

        public string BackupDatabase=> Get(nameof(BackupDatabase));

        public string CurrentBackendUrl=> Get(nameof(CurrentBackendUrl));

        public string GetCommonData=> Get(nameof(GetCommonData));

        public string NotLoggedIn=> Get(nameof(NotLoggedIn));

        public string SelectBackendUrl=> Get(nameof(SelectBackendUrl));

        public string Settings=> Get(nameof(Settings));

        public string WarnDestroyDatabase=> Get(nameof(WarnDestroyDatabase));

        public string Error=> Get(nameof(Error));

        public string Expected=> Get(nameof(Expected));

        public string msgContactingLoginServer=> Get(nameof(msgContactingLoginServer));

        public string msgLoginNotPossible=> Get(nameof(msgLoginNotPossible));

        public string msgLoginServerCancelled=> Get(nameof(msgLoginServerCancelled));

        public string msgLoginServerTimeOut=> Get(nameof(msgLoginServerTimeOut));

        public string msgLoginServerUnreachable=> Get(nameof(msgLoginServerUnreachable));

        public string msgPleaseWait=> Get(nameof(msgPleaseWait));

        public string msgResourceNoIncorrect=> Get(nameof(msgResourceNoIncorrect));

        public string msgWhenAccessingIdentityServer=> Get(nameof(msgWhenAccessingIdentityServer));

        public string OK=> Get(nameof(OK));

        public string About=> Get(nameof(About));

        public string Reason=> Get(nameof(Reason));

        public string Value=> Get(nameof(Value));

        public string msgPleaseLogin=> Get(nameof(msgPleaseLogin));

        public string Warning=> Get(nameof(Warning));

        public string Cause=> Get(nameof(Cause));

        public string Details=> Get(nameof(Details));

        public string Documents=> Get(nameof(Documents));

        public string InProgress=> Get(nameof(InProgress));

        public string Objects=> Get(nameof(Objects));

        public string Pending=> Get(nameof(Pending));

        public string Problem=> Get(nameof(Problem));

        public string Solution=> Get(nameof(Solution));

        public string AddSignatureAgain=> Get(nameof(AddSignatureAgain));

        public string dbgFoundResource=> Get(nameof(dbgFoundResource));

        public string dbgNull=> Get(nameof(dbgNull));

        public string LastBackupFilePlaceHolder=> Get(nameof(LastBackupFilePlaceHolder));

        public string msgOneWayConverter=> Get(nameof(msgOneWayConverter));

        public string NoDescription=> Get(nameof(NoDescription));

        public string Communication=> Get(nameof(Communication));

        public string ContactPerson=> Get(nameof(ContactPerson));

        public string CustomerName=> Get(nameof(CustomerName));

        public string CustomerNo=> Get(nameof(CustomerNo));

        public string Daysheet=> Get(nameof(Daysheet));

        public string Description=> Get(nameof(Description));

        public string Email=> Get(nameof(Email));

        public string EndingDate=> Get(nameof(EndingDate));

        public string General=> Get(nameof(General));

        public string MobilePhone=> Get(nameof(MobilePhone));

        public string Phone=> Get(nameof(Phone));

        public string ServiceOrder=> Get(nameof(ServiceOrder));

        public string StartDate=> Get(nameof(StartDate));

        public string AddSignature=> Get(nameof(AddSignature));

        public string Clear=> Get(nameof(Clear));

        public string CostObject=> Get(nameof(CostObject));

        public string Default=> Get(nameof(Default));

        public string Delete=> Get(nameof(Delete));

        public string EditLine=> Get(nameof(EditLine));

        public string abvHours=> Get(nameof(abvHours));

        public string Minutes=> Get(nameof(Minutes));

        public string abvMinutes=> Get(nameof(abvMinutes));

        public string Miscellaneous=> Get(nameof(Miscellaneous));

        public string PickerNoOfItemsText=> Get(nameof(PickerNoOfItemsText));

        public string Quantity=> Get(nameof(Quantity));

        public string Ready=> Get(nameof(Ready));

        public string Search=> Get(nameof(Search));

        public string SelectItem=> Get(nameof(SelectItem));

        public string SignatureHere=> Get(nameof(SignatureHere));

        public string Total=> Get(nameof(Total));

        public string Work=> Get(nameof(Work));

        public string Accept=> Get(nameof(Accept));

        public string CompleteOrderCommand=> Get(nameof(CompleteOrderCommand));

        public string OnHoldCommand=> Get(nameof(OnHoldCommand));

        public string Today=> Get(nameof(Today));

        public string Document=> Get(nameof(Document));

        public string Info=> Get(nameof(Info));

        public string msgCannotChangeLogin=> Get(nameof(msgCannotChangeLogin));

        public string msgCannotChangeProxy=> Get(nameof(msgCannotChangeProxy));

        public string msgMustEnterServer=> Get(nameof(msgMustEnterServer));

        public string InternalDescription=> Get(nameof(InternalDescription));

        public string ContractTerms=> Get(nameof(ContractTerms));

        public string Customer=> Get(nameof(Customer));

        public string Planned=> Get(nameof(Planned));

        public string ReportProcedure=> Get(nameof(ReportProcedure));

        public string ContactInformation=> Get(nameof(ContactInformation));

        public string Name=> Get(nameof(Name));

        public string Logout=> Get(nameof(Logout));

        public string ResourceCompany=> Get(nameof(ResourceCompany));

        public string ResourceNo=> Get(nameof(ResourceNo));

        public string SetupCompany=> Get(nameof(SetupCompany));

        public string Type=> Get(nameof(Type));

        public string UserName=> Get(nameof(UserName));

        public string Amount=> Get(nameof(Amount));

        public string Code=> Get(nameof(Code));

        public string SignatureCustomer=> Get(nameof(SignatureCustomer));

        public string CauseDescriptionTitle=> Get(nameof(CauseDescriptionTitle));

        public string ProblemDescriptionTitle=> Get(nameof(ProblemDescriptionTitle));

        public string SolutionDescriptionTitle=> Get(nameof(SolutionDescriptionTitle));

        public string NoNetworkMessage=> Get(nameof(NoNetworkMessage));

        public string NoNetworkTitle=> Get(nameof(NoNetworkTitle));

        public string UnknownError=> Get(nameof(UnknownError));

        public string ErrorSendingItem=> Get(nameof(ErrorSendingItem));

        public string CommonData=> Get(nameof(CommonData));

        public string CommonDataUpdateSuccess=> Get(nameof(CommonDataUpdateSuccess));

        public string EmptyDescription=> Get(nameof(EmptyDescription));

        public string msgLogoutNotPossible=> Get(nameof(msgLogoutNotPossible));

        public string msgLoggedOutSuccessfully=> Get(nameof(msgLoggedOutSuccessfully));

        public string msgPullToRefresh=> Get(nameof(msgPullToRefresh));

        public string Decline=> Get(nameof(Decline));

        public string msgProxyUrlInvalidForLogin=> Get(nameof(msgProxyUrlInvalidForLogin));

        public string SignerTitle=> Get(nameof(SignerTitle));

        public string IxsaRoPrivacyPolicy=> Get(nameof(IxsaRoPrivacyPolicy));

        public string PrivacyPolicies=> Get(nameof(PrivacyPolicies));

        public string PrivacyPolicy=> Get(nameof(PrivacyPolicy));

        /// <summary>
        /// "archived" starts lowercase and is a different key from Archive below, because the
        /// fallback ResourceManager compares keys case-sensitively by default.
        /// </summary>
        public string archived=> Get(nameof(archived));

        public string Archive=> Get(nameof(Archive));

        public string msgCanNotDeleteDocument=> Get(nameof(msgCanNotDeleteDocument));

        public string Created=> Get(nameof(Created));

        public string Download=> Get(nameof(Download));

        public string Open=> Get(nameof(Open));

        public string Size=> Get(nameof(Size));

        public string SendDbToServer=> Get(nameof(SendDbToServer));

        public string ObjectInfo=> Get(nameof(ObjectInfo));

        public string Object=> Get(nameof(Object));

        public string AccessAtServerDenied=> Get(nameof(AccessAtServerDenied));

        public string msgCanNotDownloadContent=> Get(nameof(msgCanNotDownloadContent));

        public string msgCanNotOpenFile=> Get(nameof(msgCanNotOpenFile));

        public string msgFeatureIsNotSupported=> Get(nameof(msgFeatureIsNotSupported));

        public string DbSendedMessage=> Get(nameof(DbSendedMessage));

        public string DbSendStatus=> Get(nameof(DbSendStatus));

        public string msgStoragePermissionDenied=> Get(nameof(msgStoragePermissionDenied));

        public string Cancel=> Get(nameof(Cancel));

        public string ErrorInProxyUrl=> Get(nameof(ErrorInProxyUrl));

        public string ValidProxyUrl=> Get(nameof(ValidProxyUrl));

        public string Navigate=> Get(nameof(Navigate));

        public string FileName=> Get(nameof(FileName));

        public string msgNavigationServicesDisabledGps=> Get(nameof(msgNavigationServicesDisabledGps));

        public string NavigationServicesErrorTitle=> Get(nameof(NavigationServicesErrorTitle));

        public string NavigationServicesNoPermissionError=> Get(nameof(NavigationServicesNoPermissionError));

        public string Items=> Get(nameof(Items));

        public string Collect=> Get(nameof(Collect));

        public string Used=> Get(nameof(Used));

        public string msgNotImplemented=> Get(nameof(msgNotImplemented));

        public string msgDownloadDocument=> Get(nameof(msgDownloadDocument));

        public string DownloadDocument=> Get(nameof(DownloadDocument));

        public string msgCanNotPickFile=> Get(nameof(msgCanNotPickFile));

        public string msgNotAllowedFileExtension=> Get(nameof(msgNotAllowedFileExtension));

        public string Continue=> Get(nameof(Continue));

        public string Errors=> Get(nameof(Errors));

        public string ErrorsFound=> Get(nameof(ErrorsFound));

        public string Warnings=> Get(nameof(Warnings));

        public string WarningsFound=> Get(nameof(WarningsFound));

        public string Comments=> Get(nameof(Comments));

        public string Leading=> Get(nameof(Leading));

        public string Status=> Get(nameof(Status));

        public string Brand=> Get(nameof(Brand));

        public string GenerateDemoData=> Get(nameof(GenerateDemoData));

        public string ResourceName=> Get(nameof(ResourceName));

        /// <summary>
        /// This property and WillBeProcesed, Retry, Processing, Processed and Error supply the base
        /// ProgressType entries that EnumDictionaryBase builds.
        /// </summary>
        public string AddedToQueue=> Get(nameof(AddedToQueue));

        public string Processed=> Get(nameof(Processed));

        public string Processing=> Get(nameof(Processing));

        /// <summary>
        /// The key is spelled exactly as the property name, and the ProgressType member of the same
        /// spelling is mapped to this property in EnumDictionaryBase.
        /// </summary>
        public string WillBeProcesed=> Get(nameof(WillBeProcesed));

        public string ItemsInQueue=> Get(nameof(ItemsInQueue));

        public string MessageQueue=> Get(nameof(MessageQueue));

        public string NextFlushCycle=> Get(nameof(NextFlushCycle));

        public string Retry=> Get(nameof(Retry));

        public string AppVersionTitle=> Get(nameof(AppVersionTitle));

        public string NavVersionTitle=> Get(nameof(NavVersionTitle));

        public string ProxyVersionTitle=> Get(nameof(ProxyVersionTitle));

        public string AppData=> Get(nameof(AppData));

        public string msgPickedFileNull=> Get(nameof(msgPickedFileNull));

        public string AllowedFileExtensions=> Get(nameof(AllowedFileExtensions));

        public string AppFeatures=> Get(nameof(AppFeatures));

        public string Versions=> Get(nameof(Versions));

        public string AppSetup=> Get(nameof(AppSetup));

        public string FileSizeExceedsNstLimit=> Get(nameof(FileSizeExceedsNstLimit));

        public string ErrorFromNav=> Get(nameof(ErrorFromNav));

        public string For=> Get(nameof(For));

        public string Draw=> Get(nameof(Draw));

        public string SaveChanges=> Get(nameof(SaveChanges));

        public string ClearAll=> Get(nameof(ClearAll));

        public string StartupIssueMustAskLink=> Get(nameof(StartupIssueMustAskLink));

        public string StartupIssueCannotChangeLogin=> Get(nameof(StartupIssueCannotChangeLogin));

        public string StartupIssueCannotChangeProxy=> Get(nameof(StartupIssueCannotChangeProxy));

        public string StartupIssueMustLogin=> Get(nameof(StartupIssueMustLogin));

        public string InfoProxyUrl=> Get(nameof(InfoProxyUrl));

        public string UseIPv4Server=> Get(nameof(UseIPv4Server));

        public string UseIPv6Server=> Get(nameof(UseIPv6Server));

        public string DemoDataTitle=> Get(nameof(DemoDataTitle));

        public string msgDemoDataCreated=> Get(nameof(msgDemoDataCreated));

        public string Login=> Get(nameof(Login));

        public string msgCameraPermissionDenied=> Get(nameof(msgCameraPermissionDenied));

        public string DeterminingIdentityProvider=> Get(nameof(DeterminingIdentityProvider));

        public string Comment=> Get(nameof(Comment));

        public string Copy=> Get(nameof(Copy));

        public string Duplicate=> Get(nameof(Duplicate));

        public string InputNumber=> Get(nameof(InputNumber));

        public string Message=> Get(nameof(Message));

        public string msgAreYouSureYouWantToContinue=> Get(nameof(msgAreYouSureYouWantToContinue));

        public string msgAreYouSureYouWantToDelete=> Get(nameof(msgAreYouSureYouWantToDelete));

        public string msgAreYouSureYouWantToSubmitThisOrderToTheBackoffice=> Get(nameof(msgAreYouSureYouWantToSubmitThisOrderToTheBackoffice));

        public string msgThatIsNotAValidValue=> Get(nameof(msgThatIsNotAValidValue));

        public string Next=> Get(nameof(Next));

        public string No=> Get(nameof(No));

        public string NoneOption=> Get(nameof(NoneOption));

        public string Number=> Get(nameof(Number));

        public string Question=> Get(nameof(Question));

        public string Scan=> Get(nameof(Scan));

        public string SelectOption=> Get(nameof(SelectOption));

        public string ServerSettings=> Get(nameof(ServerSettings));

        public string UserSettings=> Get(nameof(UserSettings));

        public string Yes=> Get(nameof(Yes));

        public string DocumentNotEditable=> Get(nameof(DocumentNotEditable));

        public string TestConnection=> Get(nameof(TestConnection));

        public string TestConnectionResult=> Get(nameof(TestConnectionResult));

        public string LogInAgain=> Get(nameof(LogInAgain));

        public string msgLoginExpired=> Get(nameof(msgLoginExpired));

        public string CleanStorage=> Get(nameof(CleanStorage));

        public string PleaseRestartApplication=> Get(nameof(PleaseRestartApplication));

        public string ExportDatabase=> Get(nameof(ExportDatabase));

        public string ImportDatabase=> Get(nameof(ImportDatabase));

        public string ExportDatabaseQuestion=> Get(nameof(ExportDatabaseQuestion));

        public string ExportDatabaseSuccessMessage=> Get(nameof(ExportDatabaseSuccessMessage));

        public string ImportDatabaseQuestion=> Get(nameof(ImportDatabaseQuestion));

        public string ImportDatabaseSuccessMessage=> Get(nameof(ImportDatabaseSuccessMessage));

        public string Dismiss=> Get(nameof(Dismiss));

        public string Service=> Get(nameof(Service));

        public string SaveAllDocuments=> Get(nameof(SaveAllDocuments));

        public string ValidateDataIntegrity=> Get(nameof(ValidateDataIntegrity));

        public string EmailSignerTitle=> Get(nameof(EmailSignerTitle));

        public string CollapseTree=> Get(nameof(CollapseTree));

        public string ExpandTree=> Get(nameof(ExpandTree));

        public string ApplicationRestartRequired=> Get(nameof(ApplicationRestartRequired));

        public string msgApplicationRestartRequired=> Get(nameof(msgApplicationRestartRequired));

        public string EnableDeveloperMode=> Get(nameof(EnableDeveloperMode));

        public string EnableLogToEventLog=> Get(nameof(EnableLogToEventLog));

        public string EnableVerboseLogging=> Get(nameof(EnableVerboseLogging));

        public string SendingData=> Get(nameof(SendingData));

        public string AlwaysCloseConnection=> Get(nameof(AlwaysCloseConnection));

        public string ErrorGettingProfileData=> Get(nameof(ErrorGettingProfileData));

        public string msgAreYouSureYouWantToCleanStorage=> Get(nameof(msgAreYouSureYouWantToCleanStorage));

        public string ForTestingPurposes=> Get(nameof(ForTestingPurposes));
    }

    /// <summary>
    /// Abstract base that maps enum values of any enum type to display text. Keys are boxed Enum
    /// values, and Enum equality compares both type and value. So ProgressType.Error and a member
    /// with the same number in another enum are separate keys.
    /// </summary>
    public abstract class EnumDictionaryBase : IEnumDictionary
    {
        /// <summary>
        /// Holds the base ProgressType entries plus the derived class's entries. It is written only
        /// by the constructor and addTranslations.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Enum, string> _dictionary;

        /// <summary>
        /// Use this list to add new enum translations
        /// <seealso cref="addTranslations(System.Collections.Generic.Dictionary{System.Enum,string})"/>
        /// </summary>
        protected abstract System.Collections.Generic.Dictionary<Enum, string> GetEnumTranslations();

        /// <summary>
        /// Texts are read from EmbeddedResources.Instance once here, so they stay in whatever
        /// culture that shared instance settled on; a later culture change needs a new dictionary.
        /// GetEnumTranslations is an abstract call made from this base constructor. The override
        /// therefore runs before the derived constructor's body and cannot rely on anything that
        /// body sets.
        /// </summary>
        protected EnumDictionaryBase()
        {
            /// IMPORTANT:
            /// CREATE NEW TRANSLATIONS IN GetEnumTranslations() METHOD (look for method's comments above <br/>
            /// ONLY CHANGE BASE TRANSLATIONS HERE <br/>
            var l = EmbeddedResources.Instance;
            _dictionary = new System.Collections.Generic.Dictionary<Enum, string>
            {
                {ProgressType.AddedToQueue, l.AddedToQueue},
                {ProgressType.WillBeProcesed, l.WillBeProcesed},
                {ProgressType.Retry, l.Retry},
                {ProgressType.Processing, l.Processing},
                {ProgressType.Error, l.Error},
                {ProgressType.Processed, l.Processed},
            };

            // Derived entries are merged after the base ones. An override that returns a
            // ProgressType key already added above makes construction throw.
            addTranslations(GetEnumTranslations());
        }

        /// <summary>
        /// Reverse lookup by text: a linear scan for an entry whose runtime type is exactly T and
        /// whose text equals value (ordinal ==). It throws InvalidOperationException when nothing
        /// matches. If two values of T share the same text, whichever the enumeration reaches first
        /// is returned. Example: GetEnum&lt;ProgressType&gt;(the Retry text) gives
        /// ProgressType.Retry.
        /// </summary>
        public Enum GetEnum<T>(string value)
        {
            return _dictionary
                .First(kv =>
                    kv.Key.GetType() == typeof(T) && kv.Value == value
                ).Key;
        }

        /// <summary>
        /// Copies entries one by one and rejects a key already present with ArgumentException.
        /// Entries copied before the duplicate stay in place, but since this runs inside the
        /// constructor the half-filled object is never handed out.
        /// </summary>
        private void addTranslations(System.Collections.Generic.Dictionary<Enum, string> dict)
        {
            foreach (var k in dict.Keys)
            {
                if (_dictionary.ContainsKey(k))
                {
                    throw new ArgumentException($"Enum {k.GetType().Name}.{k} already exists in {nameof(EnumDictionaryBase)}");
                }

                _dictionary[k] = dict[k];
            }
        }

        /// <summary>
        /// A value with no entry gives an ArgumentException naming the enum, unlike GetTranslation.
        /// A null argument makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public string this[Enum enumToTranslate]
        {
            get
            {
                if (_dictionary.TryGetValue(enumToTranslate, out var val))
                {
                    return val;
                }

                throw new ArgumentException($"Enum {enumToTranslate.GetType().Name}.{enumToTranslate} does not have a translation. Add a translation in {nameof(EnumDictionaryBase)} or its implementation");
            }
        }

        /// <summary>
        /// Use this method to transform base enum translation into specific enum translations
        /// </summary>
        public System.Collections.Generic.Dictionary<Enum, string> GetDictionary(Type enumType)
            => _dictionary
                .Where(x=>x.Key.GetType() == enumType)
                .ToDictionary(x => x.Key, x => x.Value);

        /// <summary>
        /// The typed variant builds a new filtered copy on each call and casts the keys back to
        /// TEnum. Matching is by exact runtime type, so the result holds only TEnum values that
        /// have translations and may be empty.
        /// </summary>
        public System.Collections.Generic.Dictionary<TEnum, string> GetDictionary<TEnum>() where TEnum : Enum 
            => _dictionary
                .Where(x=>x.Key.GetType() == typeof(TEnum))
                .ToDictionary(x => (TEnum)x.Key, x => x.Value);

        /// <summary>
        /// Builds a full filtered copy on every call before indexing it, so a missing value
        /// surfaces as KeyNotFoundException rather than the indexer's ArgumentException. For
        /// repeated lookups, fetch the dictionary once and use the two-argument overload.
        /// </summary>
        public string GetTranslation<TEnum>(TEnum e) where TEnum: Enum => GetTranslation(GetDictionary<TEnum>(), e);

        public string GetTranslation<TEnum>(System.Collections.Generic.Dictionary<TEnum, string> dictionary, TEnum e) where TEnum : Enum => dictionary[e];

        /// <summary>
        /// The entry is a snapshot of the dictionary's contents for T at the time of this call.
        /// </summary>
        public EnumDictionaryEntry<T> GetEntry<T>() where T: Enum => new EnumDictionaryEntry<T>(this);
    }

    /// <summary>
    /// Index-aligned view of one enum type's translations, for controls that work by position. Keys
    /// and Translations come from the same Dictionary's Keys and Values, which enumerate in
    /// matching order, so Translations[i] is the text for this[i]. Example: if Retry sits at
    /// position 2, IndexOf(Retry) returns 2 and Translations[2] is its text.
    /// </summary>
    public class EnumDictionaryEntry<T> where T : Enum
    {
        private readonly System.Collections.Generic.List<T> _keys;

        public EnumDictionaryEntry(System.Collections.Generic.Dictionary<T, string> dictionary)
        {
            _keys = dictionary.Keys.ToList();
            Translations = dictionary.Values.ToArray();
        }

        /// <summary>
        /// The order of keys and texts is that of the copy IEnumDictionary.GetDictionary&lt;T&gt;()
        /// returns for this entry.
        /// </summary>
        public EnumDictionaryEntry(IEnumDictionary enumDictionary) : this(enumDictionary.GetDictionary<T>())
        {            
        }

        public string[] Translations { get; }

        /// <summary>
        /// Returns -1 for a key not held by the entry, so check the result before using it as an
        /// index into Translations.
        /// </summary>
        public int IndexOf(T key) => _keys.IndexOf(key);

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to count minus one.
        /// </summary>
        public T this[int i] => _keys[i];
    }
}
