/*
 * Drives a WPF setup window that installs and removes an updater and lists the components named in
 * an update manifest. The constructor wires six reactive commands, logs their exceptions, and
 * merges their IsExecuting streams with an initial-load flag into IsBusy, which starts true.
 * LoadData reads the saved configuration and device id, then runs LoadComponentsData and
 * CheckConfiguratorVersion in sequence before marking the initial load complete.
 * LoadComponentsData recreates four file-system watchers whose change events either reload the
 * component list or recompute Installed, guarded by a lock and a suppression flag. Work runs on
 * background threads through Observable.Start, and most bound-property changes go through View's
 * dispatcher, so View must be set before any command runs.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using App.Helpers;
using App.Interfaces;
using App.Models.Config;
using Autofac;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Contexts;
using ReactiveUI.Validation.Extensions;
using SetUp.Properties;
using Terminal.Sdk.Interfaces;
using Clients.UpdateSystem.Interfaces;
using IikoPlugin = Clients.UpdateSystem.Models.IikoPlugin;
using WindowsService = Clients.UpdateSystem.Models.WindowsService;
using Component = SetUp.Wpf.Models.Component;
using Serilog;

namespace SetUp.Wpf.ViewModels
{
    public class ConfiguratorViewModel : ReactiveObject, IValidatableViewModel
    {
        private readonly CompositeDisposable _disposables;
        /// <summary>
        /// Holds the current watchers and their change subscriptions; it is null until the first
        /// LoadComponentsData run and is replaced on each later run.
        /// </summary>
        private CompositeDisposable? _fileSystemWatcherDisposables;
        /// <summary>
        /// Serializes LoadComponentsData runs so that two reloads triggered by watcher events
        /// cannot interleave while swapping the watchers and the component list.
        /// </summary>
        private readonly object _loadComponentsSync = new object();
        /// <summary>
        /// True while LoadComponentsData holds the lock; ResetInstallPath checks it so watcher
        /// events raised during the rebuild do not start another reload.
        /// </summary>
        private bool _suppressWatcherReload;
        /// <summary>
        /// Set only at the end of LoadData's chain; until then IsBusy stays true and path edits do
        /// not trigger component reloads.
        /// </summary>
        private bool _initialLoadCompleted;
        /// <summary>
        /// Latest combined IsExecuting value of all six commands, written by the CombineLatest
        /// subscription below.
        /// </summary>
        private bool _anyCommandExecuting;
        private readonly IConfigurationService _configurationService;
        private readonly IPluginService _pluginService;
        private readonly IWindowsServicePathService _windowsServicePathService;
        private readonly IWindowsServiceService _windowsServiceService;
        private readonly IUpdaterService _updaterService;
        private readonly IZipArchiveService _zipArchiveService;
        private readonly IUpdaterPathService _updaterPathService;
        private readonly IComponentClient _componentClient;
        private readonly IUpdateManifestService _updateManifestService;
        private readonly IDeviceService _deviceService;
        private readonly ILogger _logger;

        public ConfiguratorViewModel(
            IConfigurationService configurationService,
            IPluginService pluginService,
            IWindowsServicePathService windowsServicePathService,
            IWindowsServiceService windowsServiceService,
            IUpdaterService updaterService,
            IZipArchiveService zipArchiveService,
            IUpdaterPathService updaterPathService,
            IComponentClient componentClient,
            IUpdateManifestService updateManifestService,
            IDeviceService deviceService,
            ILogger logger)
        {
            // IsBusy starts true so the window stays blocked until LoadData finishes;
            // UpdateBusyState can only clear it once _initialLoadCompleted is set.
            IsBusy = true;
            // Required by IValidatableViewModel; no validation rules are added to it here.
            ValidationContext = new ValidationContext();

            _configurationService = configurationService;
            _pluginService = pluginService;
            _windowsServicePathService = windowsServicePathService;
            _windowsServiceService = windowsServiceService;
            _zipArchiveService = zipArchiveService;
            _updaterPathService = updaterPathService;
            _deviceService = deviceService;
            _componentClient = componentClient;
            _updateManifestService = updateManifestService;
            _updaterService = updaterService;
            _logger = logger;

            ComponentItems = new ObservableCollection<Component>();

            LoadComponentsDataCommand = ReactiveCommand.CreateFromObservable(LoadComponentsData);
            // Save and Install are enabled only while each path is blank or names an existing
            // directory; Delete is enabled only while Installed is true.
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig, CanSaveConfigObservable);
            LoadDataCommand = ReactiveCommand.CreateFromObservable(LoadData);
            InstallCommand = ReactiveCommand.CreateFromObservable(Install, CanInstallObservable);
            DeleteCommand = ReactiveCommand.CreateFromObservable(Delete, CanDeleteObservable);
            CloseCommand = ReactiveCommand.CreateFromObservable(Close);

            _disposables = new CompositeDisposable();
            // Each command's errors are logged here; without a ThrownExceptions subscriber
            // ReactiveUI would pass them to its default exception handler.
            _disposables.Add(LoadComponentsDataCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            _disposables.Add(SaveConfigCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            _disposables.Add(LoadDataCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            _disposables.Add(InstallCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            _disposables.Add(DeleteCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            _disposables.Add(CloseCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            // The 500 ms throttle keeps typing from reloading components on every keystroke. The
            // reload is skipped before the initial load, so the path assignment inside LoadData
            // does not start a second LoadComponentsData. Throttle emits on a scheduler thread, so
            // this call to UpdatePathStatuses runs off the UI thread.
            _disposables.Add(this.WhenAnyValue(vm => vm.PluginsFolderPath, vm => vm.CashServerFolderPath)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(_ =>
                {
                    UpdatePathStatuses();
                    if (_initialLoadCompleted)
                        ResetInstallPath();
                }));
            // Unthrottled, so folder status and hints follow each edit immediately; WhenAnyValue
            // also emits the current values on subscribe, so hints are set as soon as the model is
            // built.
            _disposables.Add(this.WhenAnyValue(vm => vm.PluginsFolderPath, vm => vm.CashServerFolderPath)
                .Subscribe(_ => UpdatePathStatuses()));
            // CombineLatest emits once every IsExecuting stream has produced a value, and each
            // starts with false, so this fires at construction; DistinctUntilChanged makes
            // UpdateBusyState run only when the combined flag flips.
            _disposables.Add(LoadDataCommand.IsExecuting
                .CombineLatest(
                    LoadComponentsDataCommand.IsExecuting,
                    SaveConfigCommand.IsExecuting,
                    InstallCommand.IsExecuting,
                    DeleteCommand.IsExecuting,
                    CloseCommand.IsExecuting,
                    (load, loadComponents, save, install, delete, close) =>
                        load || loadComponents || save || install || delete || close)
                .DistinctUntilChanged()
                .Subscribe(isExecuting =>
                {
                    _anyCommandExecuting = isExecuting;
                    UpdateBusyState();
                }));
        }

        /// <summary>
        /// Before the initial load completes, busy is true even with no command running; afterwards
        /// it mirrors command activity, e.g. load finished and Install running gives true, nothing
        /// running gives false.
        /// </summary>
        private void UpdateBusyState()
        {
            IsBusy = _anyCommandExecuting || !_initialLoadCompleted;
        }

        /// <summary>
        /// Recomputes folder flags, hints, banner and install hint from the two paths and the file
        /// system. Example: plugins path existing and cash-server path blank gives plugins active,
        /// cash-server hint set to the NotSet text, and the banner showing the cash-server-inactive
        /// text.
        /// </summary>
        internal void UpdatePathStatuses()
        {
            IsPluginsFolderActive = !string.IsNullOrWhiteSpace(PluginsFolderPath) && Directory.Exists(PluginsFolderPath);
            IsCashServerFolderActive = !string.IsNullOrWhiteSpace(CashServerFolderPath) && Directory.Exists(CashServerFolderPath);
            PluginsFolderHint = GetFolderHint(PluginsFolderPath, Resources.PluginsFolderHint_NotSet, Resources.PluginsFolderHint_NotFound);
            CashServerFolderHint = GetFolderHint(CashServerFolderPath, Resources.CashServerFolderHint_NotSet, Resources.CashServerFolderHint_NotFound);
            ShowPluginsFolderHint = !string.IsNullOrEmpty(PluginsFolderHint);
            ShowCashServerFolderHint = !string.IsNullOrEmpty(CashServerFolderHint);
            ShowIikoPathsBanner = ShowPluginsFolderHint || ShowCashServerFolderHint;

            // Banner text depends on which folders are inactive; when both exist the banner is
            // hidden and its text cleared.
            if (!IsPluginsFolderActive && !IsCashServerFolderActive)
                IikoPathsBannerText = Resources.IikoPathsBanner_BothInactive;
            else if (!IsPluginsFolderActive)
                IikoPathsBannerText = Resources.IikoPathsBanner_PluginsInactive;
            else if (!IsCashServerFolderActive)
                IikoPathsBannerText = Resources.IikoPathsBanner_CashServerInactive;
            else
            {
                IikoPathsBannerText = string.Empty;
                ShowIikoPathsBanner = false;
            }

            // Null means install is allowed; here a blank path counts as allowed, while the active
            // flags above treat a blank path as inactive.
            InstallBlockedHint = CanInstall(PluginsFolderPath, CashServerFolderPath)
                ? null
                : Resources.InstallBlockedHint;
        }

        /// <summary>
        /// Returns notSetMessage for null or blank, an empty string for an existing directory, and
        /// notFoundMessage otherwise; the empty result is what hides a hint.
        /// </summary>
        private static string GetFolderHint(string? path, string notSetMessage, string notFoundMessage)
        {
            if (string.IsNullOrWhiteSpace(path))
                return notSetMessage;

            return Directory.Exists(path) ? string.Empty : notFoundMessage;
        }

        /// <summary>
        /// Loaded from config in LoadData and editable from the view; drives folder status, command
        /// gating, reloads and the install path of plugin components.
        /// </summary>
        [Reactive] public string PluginsFolderPath { get; set; }

        [Reactive] public string CashServerFolderPath { get; set; }

        [Reactive] public string DeviceId { get; set; }

        [Reactive] public string ReleaseVersion { get; set; }

        [Reactive] public string ReleaseType { get; set; }
        
        [Reactive] public string OrganizationKey { get; set; }

        /// <summary>
        /// Set only through UpdateInstalledProperty from InstallCheck; gates DeleteCommand.
        /// </summary>
        [Reactive] public bool Installed { get; set; }

        [Reactive] public bool ShowIikoPathsBanner { get; set; }

        [Reactive] public string? IikoPathsBannerText { get; set; }

        [Reactive] public bool ShowPluginsFolderHint { get; set; }

        [Reactive] public bool ShowCashServerFolderHint { get; set; }

        [Reactive] public string? PluginsFolderHint { get; set; }

        [Reactive] public string? CashServerFolderHint { get; set; }

        [Reactive] public bool IsPluginsFolderActive { get; set; }

        [Reactive] public bool IsCashServerFolderActive { get; set; }

        [Reactive] public string? InstallBlockedHint { get; set; }

        /// <summary>
        /// Written only by the constructor and UpdateBusyState.
        /// </summary>
        [Reactive] public bool IsBusy { get; set; }

        [Reactive] public bool ShowOutdatedVersionBanner { get; set; }

        [Reactive] public string? OutdatedVersionBannerText { get; set; }

        [Reactive] public string? LatestAvailableVersion { get; set; }

        [Reactive] public bool IsVersionOutdated { get; set; }

        /// <summary>
        /// Replaced as a whole by LoadComponentsData rather than changed in place, so this setter's
        /// change notification is what refreshes bound views.
        /// </summary>
        [Reactive]
        public ObservableCollection<Component> ComponentItems { get; set; }

        public ValidationContext ValidationContext { get; }

        public ReactiveCommand<Unit, Unit> LoadComponentsDataCommand { get; }

        public ReactiveCommand<Unit, Unit> LoadDataCommand { get; }

        /// <summary>
        /// Each read builds a new observable; the commands use the instances taken in the
        /// constructor.
        /// </summary>
        public IObservable<bool> CanSaveConfigObservable =>
            this.WhenAnyValue(x => x.PluginsFolderPath, x => x.CashServerFolderPath, CanSaveConfig);

        public IObservable<bool> CanInstallObservable =>
            this.WhenAnyValue(x => x.PluginsFolderPath, x => x.CashServerFolderPath, CanInstall);

        public IObservable<bool> CanDeleteObservable => this.WhenAnyValue(x => x.Installed, CanDelete);

        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        public ReactiveCommand<Unit, Unit> InstallCommand { get; }

        public ReactiveCommand<Unit, Unit> DeleteCommand { get; }

        public ReactiveCommand<Unit, Unit> CloseCommand { get; }

        /// <summary>
        /// Must be assigned before LoadData or any command runs, since the background methods
        /// dispatch to this window's thread.
        /// </summary>
        public System.Windows.Window View { get; internal set; } = null!;
        
        /// <summary>
        /// Reads config and device id off the UI thread, sets properties on it, refreshes
        /// Installed, then chains the component load and version check through SelectMany;
        /// _initialLoadCompleted is set only after both have produced their value.
        /// </summary>
        internal IObservable<Unit> LoadData()
        {
            return Observable.Start(() =>
                {
                    _logger.Information("[SetUp] Loading installer data");

                    var config = _configurationService.Load();
                    var deviceId = _deviceService.TryGetDeviceGuid().ToString();

                    // Bound properties are set through the dispatcher; the path assignments fire
                    // the WhenAnyValue subscriptions, but _initialLoadCompleted is still false so
                    // no reload starts.
                    View.Dispatcher.Invoke(() =>
                    {
                        PluginsFolderPath = config.IikoPluginsFolderPath ?? string.Empty;
                        CashServerFolderPath = config.IikoCashServerFolderPath ?? string.Empty;
                        DeviceId = deviceId;
                        // Literal version; the same literal is compared with the remote version in
                        // UpdateVersionStatus.
                        ReleaseVersion = "2.6.0.2";
                        ReleaseType = "prod";
                        // Example: key "abc" with a local manifest gives "lantavel | abc | local
                        // manifest"; a blank key with a local manifest gives "lantavel | local
                        // manifest".
                        OrganizationKey = string.IsNullOrWhiteSpace(config.OrganizationKey)
                            ? "lantavel"
                            : $"lantavel | {config.OrganizationKey}";
                        if (config.UpdateManifest != null)
                            OrganizationKey += " | local manifest";
                        UpdatePathStatuses();
                    });
                    // Called outside the Invoke block because UpdateInstalledProperty dispatches
                    // by itself.
                    UpdateInstalledProperty();

                    _logger.Information("[SetUp] Installer data loaded");
                })
                .SelectMany(_ => LoadComponentsData())
                .SelectMany(_ => CheckConfiguratorVersion())
                .Do(_ =>
                {
                    _initialLoadCompleted = true;
                    UpdateBusyState();
                    _logger.Information("[SetUp] Initial load completed");
                });
        }

        internal IObservable<Unit> LoadComponentsData()
        {
            return Observable.Start(() =>
            {
                lock (_loadComponentsSync)
                {
                    _logger.Information("[SetUp] Loading components from update manifest");

                    // Set before disposing the old watchers so events raised during teardown and
                    // setup do not queue another reload; reset in finally so later watcher events
                    // work even if loading throws.
                    _suppressWatcherReload = true;
                    try
                    {
                        // The field is cleared before Dispose so the old set is no longer
                        // referenced from the field once disposal starts.
                        var oldDisposables = _fileSystemWatcherDisposables;
                        _fileSystemWatcherDisposables = null;
                        oldDisposables?.Dispose();

                        // Watchers are resolved by key on every reload; the composite below owns
                        // them, so the next reload disposes them together with their
                        // subscriptions.
                        var updaterFolderWatcher = global::App.AppContext.Container
                            .ResolveKeyed<IFileSystemWatcherService>("UpdaterFolderWatcherService");
                        var componentsUpdaterFolderWatcher = global::App.AppContext.Container
                            .ResolveKeyed<IFileSystemWatcherService>("ComponentsUpdaterFolderWatcherService");
                        var pluginsFolderWatcher = global::App.AppContext.Container
                            .ResolveKeyed<IFileSystemWatcherService>("IikoPluginsFolderWatcherService");
                        var windowsServicesFolderWatcher = global::App.AppContext.Container
                            .ResolveKeyed<IFileSystemWatcherService>("WindowsServicesFolderWatcherService");

                        // Plugin and service folder changes rebuild the component list; updater
                        // folder changes only recompute Installed.
                        _fileSystemWatcherDisposables = new CompositeDisposable
                        {
                            pluginsFolderWatcher,
                            windowsServicesFolderWatcher,
                            updaterFolderWatcher,
                            componentsUpdaterFolderWatcher,
                            pluginsFolderWatcher.Changed.Subscribe(_ => ResetInstallPath()),
                            windowsServicesFolderWatcher.Changed.Subscribe(_ => ResetInstallPath()),
                            updaterFolderWatcher.Changed.Subscribe(_ => UpdateInstalledProperty()),
                            componentsUpdaterFolderWatcher.Changed.Subscribe(_ => UpdateInstalledProperty())
                        };

                        // Plugin components take the current plugins path and are marked inactive
                        // with a reason when that folder was last found missing by
                        // UpdatePathStatuses. Version shows "latest" unless the manifest item pins
                        // a specific version.
                        var plugins = _updateManifestService.GetPluginsToInstall("lantavel")
                            .Select(item => new Component
                            {
                                Name = item.Key,
                                Type = item.GetType().Name,
                                Version = item.SpecificVersion ? item.Version : "latest",
                                InstallPath = PluginsFolderPath,
                                IsInactive = !IsPluginsFolderActive,
                                InactiveReason = IsPluginsFolderActive ? null : Resources.InactiveReason_NoPluginsPath
                            })
                            .ToList();
                        // Windows services use the services path from the path service and are
                        // never marked inactive.
                        var windowsServices = _updateManifestService.GetWindowsServicesToInstall("lantavel")
                            .Select(item => new Component
                            {
                                Name = item.ServiceName,
                                Type = item.GetType().Name,
                                Version = item.SpecificVersion ? item.Version : "latest",
                                InstallPath = _windowsServicePathService.WindowsServicesPath
                            })
                            .ToList();

                        // The new collection is built off the UI thread and swapped in on it;
                        // plugins come before services.
                        var components = new ObservableCollection<Component>(plugins.Concat(windowsServices));
                        View.Dispatcher.Invoke(() => { ComponentItems = components; });

                        _logger.Information(
                            "[SetUp] Components loaded: {PluginsCount} plugins, {ServicesCount} services", plugins.Count,
                            windowsServices.Count);
                    }
                    finally
                    {
                        _suppressWatcherReload = false;
                    }
                }
            });
        }

        /// <summary>
        /// Catches every error, so it never fails LoadData's chain; a failure shows the
        /// check-failed banner with IsVersionOutdated false.
        /// </summary>
        internal IObservable<Unit> CheckConfiguratorVersion()
        {
            return Observable.Start(() =>
            {
                try
                {
                    _updaterService.CreateAllNeedFolders();
                    var latestVersion = _componentClient.GetUpdaterVersion("lantavel");

                    View.Dispatcher.Invoke(() =>
                    {
                        UpdateVersionStatus(latestVersion);
                    });

                    // IsVersionOutdated is read after Invoke has returned, so it logs the value
                    // just set.
                    _logger.Information(
                        "[SetUp] Version check: local={LocalVersion}, remote={RemoteVersion}, outdated={IsOutdated}",
                        "2.6.0.2",
                        latestVersion,
                        IsVersionOutdated);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, ex.Message);
                    View.Dispatcher.Invoke(() =>
                    {
                        ShowOutdatedVersionBanner = true;
                        IsVersionOutdated = false;
                        OutdatedVersionBannerText = Resources.OutdatedVersionBanner_CheckFailed;
                    });
                }
            });
        }

        private void UpdateVersionStatus(string? latestVersion)
        {
            LatestAvailableVersion = latestVersion;

            if (string.IsNullOrWhiteSpace(latestVersion))
            {
                ShowOutdatedVersionBanner = true;
                IsVersionOutdated = false;
                OutdatedVersionBannerText = Resources.OutdatedVersionBanner_VersionUnavailable;
                return;
            }

            IsVersionOutdated = !string.Equals(
                latestVersion.Trim(),
                "2.6.0.2",
                StringComparison.OrdinalIgnoreCase);

            if (IsVersionOutdated)
            {
                ShowOutdatedVersionBanner = true;
                // Formats the banner with the local version first and the remote one second.
                OutdatedVersionBannerText = string.Format(
                    Resources.OutdatedVersionBanner_Outdated,
                    "2.6.0.2",
                    latestVersion);
            }
            else
            {
                ShowOutdatedVersionBanner = false;
                OutdatedVersionBannerText = string.Empty;
            }
        }

        /// <summary>
        /// Loads the current config and overwrites only the two normalized folder paths before
        /// saving, so other settings are kept. Errors are shown in a message box and not rethrown,
        /// so ThrownExceptions does not see them.
        /// </summary>
        internal IObservable<Unit> SaveConfig()
        {
            return Observable.Start(() =>
            {
                try
                {
                    var config = _configurationService.Load();
                    config.IikoPluginsFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath(PluginsFolderPath);
                    config.IikoCashServerFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath(CashServerFolderPath);
                    _configurationService.Save(config);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, ex.Message);
                    View.Dispatcher.Invoke(() =>
                    {
                        _ = System.Windows.MessageBox.Show(View,
                            string.Format(Resources.MessageBox_SaveConfigFailed, ex.Message));
                    });
                }
            });
        }

        /// <summary>
        /// Steps run in order: folders are created, running updater processes are killed and
        /// deleted, paths are saved, the packages zip is downloaded and unzipped into the service
        /// folder, then the updater exe is downloaded, installed and run. Any failure stops the
        /// remaining steps.
        /// </summary>
        internal IObservable<Unit> Install()
        {
            return Observable.Start(() =>
            {
                try
                {
                    _updaterService.CreateAllNeedFolders();
                    _updaterService.KillAndDeleteComponentUpdaterProcess();
                    _updaterService.KillAndDeleteUpdaterProcess();
                    var config = _configurationService.Load();
                    config.IikoPluginsFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath(PluginsFolderPath);
                    config.IikoCashServerFolderPath = UpdaterConfigPathHelper.NormalizeFolderPath(CashServerFolderPath);
                    _configurationService.Save(config);
                    _updaterService.LoadUpdaterPackagesZip(_componentClient);
                    _zipArchiveService.Unzip(_updaterPathService.TempUpdaterPackagesZipPath,
                        _updaterPathService.ServiceFolderPath);
                    _updaterService.LoadUpdaterExe(_componentClient);
                    _updaterService.InstallAndRunUpdater();
                    View.Dispatcher.Invoke(() => { System.Windows.MessageBox.Show(View, Resources.MessageBox_InstallSuccess); });
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, ex.Message);
                    // Starts the delete command without waiting to remove a partial install;
                    // Delete reports its own errors.
                    DeleteCommand.Execute().RunAsync(CancellationToken.None);
                    View.Dispatcher.Invoke(() =>
                    {
                        System.Windows.MessageBox.Show(View,
                            string.Format(Resources.MessageBox_InstallFailed, ex.Message));
                    });
                }
            });
        }

        /// <summary>
        /// Stops both updater processes before deleting plugins and Windows services for the fixed
        /// key; a failure in any step skips the rest and shows a message.
        /// </summary>
        internal IObservable<Unit> Delete()
        {
            return Observable.Start(() =>
            {
                try
                {
                    _updaterService.KillAndDeleteComponentUpdaterProcess();
                    _updaterService.KillAndDeleteUpdaterProcess();
                    _pluginService.DeleteAllPlugins("lantavel");
                    _windowsServiceService.DeleteAllWindowsServices("lantavel");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, ex.Message);
                    View.Dispatcher.Invoke(() =>
                    {
                        System.Windows.MessageBox.Show(View,
                            string.Format(Resources.MessageBox_UninstallFailed, ex.Message));
                    });
                }
            });
        }

        internal IObservable<Unit> Close()
        {
            // Closing must happen on the window's own thread, hence the dispatcher call.
            return Observable.Start(() => { View.Dispatcher.Invoke(() => { View.Close(); }); });
        }

        /// <summary>
        /// A blank path counts as valid and a non-blank one must name an existing directory; e.g.
        /// blank plus an existing folder gives true, while a missing folder gives false.
        /// </summary>
        internal bool CanSaveConfig(string pluginsFolderPath, string cashServerFolderPath) =>
            IsOptionalExistingPath(pluginsFolderPath) && IsOptionalExistingPath(cashServerFolderPath);

        internal bool CanInstall(string pluginsFolderPath, string cashServerFolderPath) =>
            IsOptionalExistingPath(pluginsFolderPath) && IsOptionalExistingPath(cashServerFolderPath);

        private static bool IsOptionalExistingPath(string? path) =>
            string.IsNullOrWhiteSpace(path) || Directory.Exists(path);

        internal bool CanDelete(bool installed) => installed;

        internal bool InstallCheck()
        {
            // метод на проверку фактическое присутствие обновлятора
            // возвращает true если файлы обновлятора (UpdaterWindowsService.exe, UpdaterComponents.exe) установлены
            return File.Exists(_updaterPathService.UpdaterExePath) 
                && File.Exists(_updaterPathService.ComponentsUpdaterExePath);
        }

        /// <summary>
        /// InstallCheck runs inside the dispatcher call, so its file checks happen on the UI
        /// thread.
        /// </summary>
        internal void UpdateInstalledProperty()
        {
            View.Dispatcher.Invoke(() => { Installed = InstallCheck(); });
        }

        /// <summary>
        /// The tuple argument is ignored; this simply delegates to the parameterless overload.
        /// </summary>
        internal void ResetInstallPath((string PluginsFolderPath, string CashServerFolderPath) paths) =>
            ResetInstallPath();

        /// <summary>
        /// Skipped while LoadComponentsData is rebuilding; otherwise starts a reload without
        /// waiting, and its errors reach the command's ThrownExceptions logger.
        /// </summary>
        internal void ResetInstallPath()
        {
            if (_suppressWatcherReload)
                return;
            LoadComponentsDataCommand.Execute().RunAsync(default(CancellationToken));
        }
    }
}
