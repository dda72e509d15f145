namespace SetUp.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SetUp.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление компонентов iiko.
        /// </summary>
        internal static string Window_Title {
            get {
                return ResourceManager.GetString("Window_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка....
        /// </summary>
        internal static string Loading_Text {
            get {
                return ResourceManager.GetString("Loading_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка компонентов.
        /// </summary>
        internal static string Header_InstallComponents {
            get {
                return ResourceManager.GetString("Header_InstallComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке плагинов iiko:.
        /// </summary>
        internal static string Label_IikoPluginsFolderPath {
            get {
                return ResourceManager.GetString("Label_IikoPluginsFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке iikoCashServer:.
        /// </summary>
        internal static string Label_IikoCashServerFolderPath {
            get {
                return ResourceManager.GetString("Label_IikoCashServerFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID устройства:.
        /// </summary>
        internal static string Label_DeviceId {
            get {
                return ResourceManager.GetString("Label_DeviceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Список компонентов:.
        /// </summary>
        internal static string Label_InstallationComponents {
            get {
                return ResourceManager.GetString("Label_InstallationComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для активации установки компоненты плагинов требуется указать путь к папке плагинов iiko..
        /// </summary>
        internal static string PluginComponentsHint {
            get {
                return ResourceManager.GetString("PluginComponentsHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        internal static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить настройки.
        /// </summary>
        internal static string Button_SaveConfig {
            get {
                return ResourceManager.GetString("Button_SaveConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Деинсталляция.
        /// </summary>
        internal static string Button_Uninstall {
            get {
                return ResourceManager.GetString("Button_Uninstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка.
        /// </summary>
        internal static string Button_Install {
            get {
                return ResourceManager.GetString("Button_Install", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия установщика устарела. Загрузите последний установщик.
        /// </summary>
        internal static string ReleaseVersionOutdated {
            get {
                return ResourceManager.GetString("ReleaseVersionOutdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новая версия установщика доступна. Текущая версия устарела. Рекомендуется загрузить последний установщик.
        /// </summary>
        internal static string ReleaseVersionOutdatedTooltip {
            get {
                return ResourceManager.GetString("ReleaseVersionOutdatedTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите путь к папке плагинов вручную или через «Узнать путь».
        /// </summary>
        internal static string PluginsFolderHint_NotSet {
            get {
                return ResourceManager.GetString("PluginsFolderHint_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка не найдена: укажите верный путь к плагинам iiko.
        /// </summary>
        internal static string PluginsFolderHint_NotFound {
            get {
                return ResourceManager.GetString("PluginsFolderHint_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке сервера кафе не указан — задайте его в параметрах программы..
        /// </summary>
        internal static string CashServerFolderHint_NotSet {
            get {
                return ResourceManager.GetString("CashServerFolderHint_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка сервера кафе не найдена — укажите верный путь к iiko.
        /// </summary>
        internal static string CashServerFolderHint_NotFound {
            get {
                return ResourceManager.GetString("CashServerFolderHint_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин и iikoCashServer.exe не найдены — установка недоступна..
        /// </summary>
        internal static string IikoPathsBanner_BothInactive {
            get {
                return ResourceManager.GetString("IikoPathsBanner_BothInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к плагину не задан или неверен — установка компонентов отключена..
        /// </summary>
        internal static string IikoPathsBanner_PluginsInactive {
            get {
                return ResourceManager.GetString("IikoPathsBanner_PluginsInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к сервису не задан или неверен — установка компонентов отключена..
        /// </summary>
        internal static string IikoPathsBanner_CashServerInactive {
            get {
                return ResourceManager.GetString("IikoPathsBanner_CashServerInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка недоступна: плагин и iikoCashServer.exe не найдены по указанным путям — исправьте пути выше..
        /// </summary>
        internal static string InstallBlockedHint {
            get {
                return ResourceManager.GetString("InstallBlockedHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин не найден.
        /// </summary>
        internal static string InactiveReason_NoPluginsPath {
            get {
                return ResourceManager.GetString("InactiveReason_NoPluginsPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось проверить актуальность версии установщика. Проверьте подключение и нажмите «Проверить снова» в настройках обновлений..
        /// </summary>
        internal static string OutdatedVersionBanner_CheckFailed {
            get {
                return ResourceManager.GetString("OutdatedVersionBanner_CheckFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версию установщика определить не удалось. На терминале используются файлы SetUp более новой сборки — рекомендуется загрузить актуальный установщик.
        /// </summary>
        internal static string OutdatedVersionBanner_VersionUnavailable {
            get {
                return ResourceManager.GetString("OutdatedVersionBanner_VersionUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новая версия установщика доступна. Текущая версия устарела. Рекомендуется загрузить последний установщик.
        /// </summary>
        internal static string OutdatedVersionBanner_Outdated {
            get {
                return ResourceManager.GetString("OutdatedVersionBanner_Outdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось сохранить конфигурацию..
        /// </summary>
        internal static string MessageBox_SaveConfigFailed {
            get {
                return ResourceManager.GetString("MessageBox_SaveConfigFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка завершена, {0}.
        /// </summary>
        internal static string MessageBox_InstallSuccess {
            get {
                return ResourceManager.GetString("MessageBox_InstallSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось установить приложение. {0}.
        /// </summary>
        internal static string MessageBox_InstallFailed {
            get {
                return ResourceManager.GetString("MessageBox_InstallFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось деинсталлировать приложение..
        /// </summary>
        internal static string MessageBox_UninstallFailed {
            get {
                return ResourceManager.GetString("MessageBox_UninstallFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя компонента.
        /// </summary>
        internal static string ComponentName_Placeholder {
            get {
                return ResourceManager.GetString("ComponentName_Placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Компонент не будет установлен.
        /// </summary>
        internal static string Status_WillNotBeInstalled {
            get {
                return ResourceManager.GetString("Status_WillNotBeInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Компонент не будет установлен: {0}.
        /// </summary>
        internal static string Status_WillNotBeInstalledWithReason {
            get {
                return ResourceManager.GetString("Status_WillNotBeInstalledWithReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не установлен на терминале.
        /// </summary>
        internal static string Status_NotInstalledOnTerminal {
            get {
                return ResourceManager.GetString("Status_NotInstalledOnTerminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Компонент в папке «{0}» не найден — отметьте его для установки.
        /// </summary>
        internal static string Tooltip_ComponentMissing {
            get {
                return ResourceManager.GetString("Tooltip_ComponentMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Будет установлен при установке.
        /// </summary>
        internal static string Tooltip_WillInstallOnInstall {
            get {
                return ResourceManager.GetString("Tooltip_WillInstallOnInstall", resourceCulture);
            }
        }
    }
}
