/*
 * Registers the display texts of the residents tool through T.addTranslation, one call per
 * language tag and message key, all inside the single static method LoadTranslations. The calls
 * run in plain source order with no loop, branch, return value or state of their own; the one
 * field is a string that nothing here reads. Each call passes the tag first, the key second and
 * the text third. The calls are grouped so that all seventeen tags of one key sit together, in the
 * same tag order in every group. Other code refers to these texts only through the key strings, so
 * a key's spelling here must match every lookup.
 */
using USharpShared;

namespace ResidentsWorker
{
    /// <summary>
    /// Registers every user-facing string of the residents tool with the shared T translation
    /// table. Each string is identified by a STR_ key, and each key is registered once per language
    /// tag.
    /// </summary>
    public class ResourceStringLoader
    {
        /// <summary>
        /// Private and never read inside this class. The value is kept exactly as written.
        /// </summary>
        private static string sourceMD5 = "eaf6ffadccdecd012889f9e68f4123d4";

        /// <summary>
        /// Adds seventeen entries per key: en, it, nl, nl-BE, fr, es, de, ru, cs, he, pl, pt, sl,
        /// tr, zh-CN, zh-HK and zh-TW. With 30 keys that makes 510 calls in all. This must run
        /// before any screen looks up a key. Calling it again re-adds the same pairs, and the
        /// outcome of that depends on how T.addTranslation treats repeats. When adding a key, give
        /// it all seventeen tags so that no language is left out for that message.
        /// </summary>
        public static void LoadTranslations()
        {
            // Shown when a site cannot be loaded because talking to the cloud service failed. The
            // three Chinese tags share one text here, so changing one of them leaves the other two
            // unchanged.
            T.addTranslation("en", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Unable to load this site. Communication error with Urmet Cloud.");
            // Argument order matters in every call: the language tag comes first, the key second
            // and the display text third. Swapping the first two would register a text under a tag
            // that is really a key name, and the compiler would not notice because all three
            // arguments are plain strings. The key literal must match the one used at lookup
            // character for character, including case, since nothing checks it when the code is
            // built.
            T.addTranslation("it", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Impossibile caricare questo sito. Errore nella comunicazione con Urmet Cloud.");
            T.addTranslation("nl", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Kan deze site niet laden. Communicatiefout met Urmet Cloud.");
            // nl-BE repeats the nl text word for word. It has its own entry so that the exact
            // nl-BE tag is registered for this key as well.
            T.addTranslation("nl-BE", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Kan deze site niet laden. Communicatiefout met Urmet Cloud.");
            // The French text keeps the cloud service name in its original Latin form, as all
            // seventeen texts of this key do; only the sentence around the name is translated.
            // Like the English, it is two sentences, each ending in a full stop. If the service
            // name ever changes, it has to be edited inside every one of these seventeen literals,
            // because it is not inserted from anywhere else.
            T.addTranslation("fr", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Impossible de charger ce site. Erreur de communication avec Urmet Cloud.");
            T.addTranslation("es", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "No se puede cargar este sitio. Error de comunicación con Urmet Cloud.");
            T.addTranslation("de", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Diese Seite kann nicht geladen werden. Kommunikationsfehler mit Urmet Cloud.");
            // The Cyrillic text is written directly into the literal rather than as escape
            // sequences. The source file must therefore be saved and compiled with an encoding
            // that keeps these characters intact. The same holds for the Hebrew, Chinese and
            // accented Latin texts throughout the method, so a change of file encoding would
            // affect every group at once.
            T.addTranslation("ru", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Не удалось загрузить этот сайт. Ошибка связи с Urmet Cloud.");
            T.addTranslation("cs", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Tento web nelze načíst. Chyba komunikace s Urmet Cloud.");
            // Hebrew is right-to-left. Latin product names embedded in it, like the cloud name
            // here, keep their left-to-right order inside the sentence.
            T.addTranslation("he", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "לא ניתן לטעון את האתר הזה. שגיאה בתקשורת עם Urmet Cloud.");
            // The Polish text follows the English pattern of two sentences, the failure to load
            // and then the communication error with the named service. Its accented letters, such
            // as ż and ł, are stored directly in the literal like the other non-ASCII characters
            // in this method.
            T.addTranslation("pl", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Nie można załadować tej witryny. Błąd komunikacji z Urmet Cloud.");
            T.addTranslation("pt", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Não é possível carregar este site. Erro de comunicação com o Urmet Cloud.");
            T.addTranslation("sl", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Ni mogoče naložiti tega mesta. Napaka v komunikaciji z Urmet Cloud.");
            // The Turkish text puts the service name before the word for error, in line with
            // Turkish word order, where the modifier comes first. The name itself is left
            // unchanged, so it still reads the same as in the other languages.
            T.addTranslation("tr", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "Bu site yüklenemiyor. Urmet Cloud ile iletişim hatası.");
            // The Chinese texts use the full-width stop 。 in place of an ASCII full stop. They put
            // an ordinary space on each side of the Latin service name, so the name stays separate
            // from the ideographs around it.
            T.addTranslation("zh-CN", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "無法載入此站點。與 Urmet Cloud 通訊錯誤。");
            T.addTranslation("zh-HK", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "無法載入此站點。與 Urmet Cloud 通訊錯誤。");
            T.addTranslation("zh-TW", "STR_UNABLE_TO_LOAD_SITE_UC_FAILURE", "無法載入此站點。與 Urmet Cloud 通訊錯誤。");

            // The heading text for the residents management feature.
            T.addTranslation("en", "STR_RESIDENTS", "Manage residents");
            // The heading is a short noun phrase in every language, with no trailing punctuation.
            // A new translation should keep that form so the heading reads alike whichever tag is
            // active. Most languages render it as "management of residents" rather than as a verb
            // phrase like the English "Manage residents".
            T.addTranslation("it", "STR_RESIDENTS", "Gestione residenti");
            T.addTranslation("nl", "STR_RESIDENTS", "Beheer van bewoners");
            // In all thirty keys the nl-BE text is the same as the nl text, word for word. A
            // change to one Dutch entry is therefore usually wanted in the other as well. The two
            // calls are still independent, though, and nothing stops them from drifting apart.
            T.addTranslation("nl-BE", "STR_RESIDENTS", "Beheer van bewoners");
            T.addTranslation("fr", "STR_RESIDENTS", "Gestion des résidents");
            T.addTranslation("es", "STR_RESIDENTS", "Gestión de residentes");
            T.addTranslation("de", "STR_RESIDENTS", "Verwaltung der Bewohner");
            T.addTranslation("ru", "STR_RESIDENTS", "Управление жильцами");
            T.addTranslation("cs", "STR_RESIDENTS", "Správa rezidentů");
            // The Hebrew text is stored in logical order in the literal, and its right-to-left
            // display is left to whatever renders it. An editor may show such lines reversed or
            // with punctuation moved, but the stored character order is what gets passed to
            // T.addTranslation.
            T.addTranslation("he", "STR_RESIDENTS", "ניהול דיירים");
            T.addTranslation("pl", "STR_RESIDENTS", "Zarządzanie mieszkańcami");
            T.addTranslation("pt", "STR_RESIDENTS", "Gestão de residentes");
            T.addTranslation("sl", "STR_RESIDENTS", "Upravljanje stanovalci");
            T.addTranslation("tr", "STR_RESIDENTS", "Sakin yönetimi");
            // zh-CN uses Simplified characters, while zh-HK and zh-TW use Traditional. That is why
            // the texts differ even when the meaning is the same.
            T.addTranslation("zh-CN", "STR_RESIDENTS", "住户管理");
            // Two separate calls are needed for zh-HK and zh-TW even when their texts match. The
            // tag string is part of each call, and this method has no loop or alias that could
            // register one text under both tags with a single call.
            T.addTranslation("zh-HK", "STR_RESIDENTS", "住戶管理");
            T.addTranslation("zh-TW", "STR_RESIDENTS", "住戶管理");

            // Reports that no local network interface has Internet connectivity. This is a check
            // on the PC side, not on the remote system.
            T.addTranslation("en", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "No network interface on this PC is connected to the Internet");
            // Like every text in this method, this one is a fixed literal with no format
            // placeholder such as {0}. Any detail about the interface, such as its name or
            // address, cannot be filled into this string and would have to be shown apart from it.
            T.addTranslation("it", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Nessuna interfaccia di rete su questo PC è connessa a Internet");
            T.addTranslation("nl", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Geen netwerkinterface op deze pc is verbonden met internet");
            T.addTranslation("nl-BE", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Geen netwerkinterface op deze pc is verbonden met internet");
            T.addTranslation("fr", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Aucune interface réseau sur ce PC n'est connectée à Internet");
            T.addTranslation("es", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Ninguna interfaz de red en este PC está conectada a Internet");
            T.addTranslation("de", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Keine Netzwerkschnittstelle auf diesem PC ist mit dem Internet verbunden");
            // The Russian text writes ё in подключён. The other Russian texts here also use ё, for
            // example удалённый and Включён, so the letter is used consistently rather than
            // replaced by е. New Russian texts should keep the same spelling.
            T.addTranslation("ru", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Ни один сетевой интерфейс на этом ПК не подключён к Интернету");
            T.addTranslation("cs", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Žádné síťové rozhraní na tomto PC není připojeno k internetu");
            T.addTranslation("he", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "אין ממשק רשת במחשב זה המחובר לאינטרנט");
            T.addTranslation("pl", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Żaden interfejs sieciowy na tym komputerze nie jest połączony z Internetem");
            T.addTranslation("pt", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Nenhuma interface de rede neste PC está ligada à Internet");
            T.addTranslation("sl", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Noben omrežni vmesnik na tem računalniku ni povezan z internetom");
            T.addTranslation("tr", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "Bu bilgisayarda internete bağlı bir ağ arayüzü yok");
            // From here on, zh-HK and zh-TW sometimes differ in wording, for example 互聯網 versus
            // 網際網路 for "Internet". Keep each regional term when editing.
            T.addTranslation("zh-CN", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "此电脑上没有连接到互联网的网络接口");
            // Besides the word for "Internet", zh-HK and zh-TW also differ in the word for
            // "network": 網絡 in zh-HK and 網路 in zh-TW. This group therefore has two regional word
            // pairs to preserve, not one.
            T.addTranslation("zh-HK", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "此電腦上沒有連接到互聯網的網絡介面");
            T.addTranslation("zh-TW", "STR_ERR_NO_ACTIVE_NETWORK_INTERFACE", "此電腦上沒有連接到網際網路的網路介面");

            // The connection to the system could not be made. The message points the installer at
            // the remote-access setting in the system's configuration.
            T.addTranslation("en", "STR_ERR_CONNECTION_FAILED", "Unable to establish a connection with the system. Is remote access enabled in configuration?");
            // The Italian text calls the remote system l'impianto, where most other languages use
            // their word for "system". The same Italian noun comes back in
            // STR_ERR_CONNECTION_TIMED_OUT, STR_CONNECTION_PROGRESS_CONNECTING and
            // STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF, while later Italian errors say
            // sistema remoto instead.
            T.addTranslation("it", "STR_ERR_CONNECTION_FAILED", "Impossibile stabilire una connessione con l'impianto. L'accesso remoto è abilitato in configurazione?");
            T.addTranslation("nl", "STR_ERR_CONNECTION_FAILED", "Kan geen verbinding met het systeem tot stand brengen. Is externe toegang ingeschakeld in de configuratie?");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_FAILED", "Kan geen verbinding met het systeem tot stand brengen. Is externe toegang ingeschakeld in de configuratie?");
            // The French text puts a space before the question mark, following French typography.
            // The same spacing appears before ":" in the French configuration-mismatch texts and
            // before "!" in the French DLL and import-success texts, so a new French text should
            // follow it too.
            T.addTranslation("fr", "STR_ERR_CONNECTION_FAILED", "Impossible d'établir une connexion avec le système. L'accès distant est-il activé dans la configuration ?");
            // The Spanish question opens with ¿ and closes with ?, as Spanish requires. If the
            // wording is shortened to a statement, both marks go; if a question is added
            // elsewhere, both are needed.
            T.addTranslation("es", "STR_ERR_CONNECTION_FAILED", "No se puede establecer una conexión con el sistema. ¿Está habilitado el acceso remoto en la configuración?");
            T.addTranslation("de", "STR_ERR_CONNECTION_FAILED", "Verbindung mit dem System konnte nicht hergestellt werden. Ist der Fernzugriff in der Konfiguration aktiviert?");
            T.addTranslation("ru", "STR_ERR_CONNECTION_FAILED", "Не удалось установить соединение с системой. Включён ли удалённый доступ в конфигурации?");
            T.addTranslation("cs", "STR_ERR_CONNECTION_FAILED", "Nelze navázat spojení se systémem. Je v konfiguraci povolen vzdálený přístup?");
            T.addTranslation("he", "STR_ERR_CONNECTION_FAILED", "לא ניתן ליצור חיבור למערכת. האם גישה מרחוק מופעלת בתצורה?");
            T.addTranslation("pl", "STR_ERR_CONNECTION_FAILED", "Nie można nawiązać połączenia z systemem. Czy dostęp zdalny jest włączony w konfiguracji?");
            T.addTranslation("pt", "STR_ERR_CONNECTION_FAILED", "Não foi possível estabelecer ligação com o sistema. O acesso remoto está ativado na configuração?");
            T.addTranslation("sl", "STR_ERR_CONNECTION_FAILED", "Povezave s sistemom ni mogoče vzpostaviti. Ali je oddaljeni dostop omogočen v konfiguraciji?");
            T.addTranslation("tr", "STR_ERR_CONNECTION_FAILED", "Sistemle bağlantı kurulamadı. Yapılandırmada uzaktan erişim etkin mi?");
            // The Chinese question uses the full-width ？ and the full-width 。, in place of the
            // ASCII forms. zh-CN has its own Simplified text here (无法, 连接), while zh-HK and zh-TW
            // share one Traditional text.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_FAILED", "无法与系统建立连接。配置中是否已启用远程访问？");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_FAILED", "無法與系統建立連線。設定中是否已啟用遠端存取？");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_FAILED", "無法與系統建立連線。設定中是否已啟用遠端存取？");

            // A time-out on the system side. It asks whether the system itself can reach the
            // Internet, unlike STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL, which
            // blames the PC's link.
            T.addTranslation("en", "STR_ERR_CONNECTION_TIMED_OUT", "Connection to the system timed out. Does the system have internet access?");
            // The Italian text is phrased as an instruction rather than a question. It still
            // belongs to the same key and the same situation.
            T.addTranslation("it", "STR_ERR_CONNECTION_TIMED_OUT", "Timeout nella connessione con l'impianto. Assicurarsi che l'impianto abbia un accesso a Internet funzionante.");
            // Apart from Italian, every language keeps the English two-part shape. First comes a
            // statement that the connection timed out, then a question about whether the system
            // itself has Internet access.
            T.addTranslation("nl", "STR_ERR_CONNECTION_TIMED_OUT", "Time-out bij verbinding met het systeem. Heeft het systeem internettoegang?");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_TIMED_OUT", "Time-out bij verbinding met het systeem. Heeft het systeem internettoegang?");
            T.addTranslation("fr", "STR_ERR_CONNECTION_TIMED_OUT", "Délai de connexion au système dépassé. Le système a-t-il accès à Internet ?");
            T.addTranslation("es", "STR_ERR_CONNECTION_TIMED_OUT", "Se agotó el tiempo de conexión con el sistema. ¿El sistema tiene acceso a Internet?");
            // The German text opens with the noun Zeitüberschreitung, "time overrun", which is the
            // same opening word as in the German text of
            // STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL. The two German time-out
            // messages therefore start alike and differ only in what follows.
            T.addTranslation("de", "STR_ERR_CONNECTION_TIMED_OUT", "Zeitüberschreitung bei der Verbindung mit dem System. Hat das System Internetzugang?");
            T.addTranslation("ru", "STR_ERR_CONNECTION_TIMED_OUT", "Превышено время ожидания соединения с системой. Есть ли у системы доступ к интернету?");
            T.addTranslation("cs", "STR_ERR_CONNECTION_TIMED_OUT", "Časový limit připojení k systému vypršel. Má systém přístup k internetu?");
            T.addTranslation("he", "STR_ERR_CONNECTION_TIMED_OUT", "תם הזמן הקצוב לחיבור למערכת. האם למערכת יש גישה לאינטרנט?");
            T.addTranslation("pl", "STR_ERR_CONNECTION_TIMED_OUT", "Przekroczono limit czasu połączenia z systemem. Czy system ma dostęp do Internetu?");
            T.addTranslation("pt", "STR_ERR_CONNECTION_TIMED_OUT", "Tempo limite da ligação ao sistema excedido. O sistema tem acesso à Internet?");
            T.addTranslation("sl", "STR_ERR_CONNECTION_TIMED_OUT", "Povezava s sistemom je potekla. Ali ima sistem dostop do interneta?");
            T.addTranslation("tr", "STR_ERR_CONNECTION_TIMED_OUT", "Sistem bağlantısı zaman aşımına uğradı. Sistem internet erişimine sahip mi?");
            // For "Internet", zh-CN writes 互联网, zh-HK 互聯網 and zh-TW 網際網路. This is the same
            // three-way split as in STR_ERR_NO_ACTIVE_NETWORK_INTERFACE, and it shows why the two
            // Traditional tags cannot always share one text.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_TIMED_OUT", "与系统的连接超时。系统是否可以访问互联网？");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_TIMED_OUT", "與系統的連線逾時。系統是否可以存取互聯網？");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_TIMED_OUT", "與系統的連線逾時。系統是否可以存取網際網路？");

            // The remote proxy used for the connection is not available.
            T.addTranslation("en", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Remote proxy not available");
            // The proxy message is a single short clause with no final punctuation in any
            // language. Several languages keep the loanword "proxy" as it is, and Polish spells it
            // out as serwer proxy.
            T.addTranslation("it", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Proxy remoto non disponibile");
            T.addTranslation("nl", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Externe proxy niet beschikbaar");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Externe proxy niet beschikbaar");
            T.addTranslation("fr", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Proxy distant non disponible");
            T.addTranslation("es", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Proxy remoto no disponible");
            T.addTranslation("de", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Remote-Proxy nicht verfügbar");
            T.addTranslation("ru", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Удалённый прокси недоступен");
            T.addTranslation("cs", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Vzdálený proxy není k dispozici");
            // The Hebrew text writes Proxy in Latin letters at the start of a right-to-left
            // sentence. The Latin word keeps its left-to-right order while the sentence around it
            // runs right to left.
            T.addTranslation("he", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Proxy מרוחק אינו זמין");
            T.addTranslation("pl", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Zdalny serwer proxy niedostępny");
            T.addTranslation("pt", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Proxy remoto não disponível");
            T.addTranslation("sl", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Oddaljeni proxy ni na voljo");
            T.addTranslation("tr", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "Uzak proxy kullanılamıyor");
            // All three Chinese texts use 代理 for "proxy". Only the word for "remote" differs: 远程
            // in the Simplified text and 遠端 in the two Traditional ones.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "远程代理不可用");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "遠端代理不可用");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_PROXY_NOT_AVAILABLE", "遠端代理不可用");

            // An authentication failure caused by the installer password. The admin-password case
            // has its own key just below, so the two must not be merged.
            T.addTranslation("en", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Configuration mismatch: wrong installer password");
            // The installer and administrator texts share one shape in every language: a
            // "configuration mismatch" prefix, a colon, then the wrong password. Only the role
            // word changes between them. STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF uses
            // the same prefix, so rewording the prefix in one of these three keys usually calls
            // for the same change in the other two.
            T.addTranslation("it", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Errore di configurazione: password installatore errata");
            T.addTranslation("nl", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Configuratie komt niet overeen: verkeerd installateurswachtwoord");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Configuratie komt niet overeen: verkeerd installateurswachtwoord");
            T.addTranslation("fr", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Incompatibilité de configuration : mot de passe installateur incorrect");
            T.addTranslation("es", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Incompatibilidad de configuración: contraseña de instalador incorrecta");
            T.addTranslation("de", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Konfigurationskonflikt: falsches Installateurpasswort");
            T.addTranslation("ru", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Несоответствие конфигурации: неверный пароль установщика");
            T.addTranslation("cs", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Neshoda konfigurace: nesprávné heslo instalátora");
            T.addTranslation("he", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "אי-התאמה בתצורה: סיסמת מתקין שגויה");
            T.addTranslation("pl", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Niezgodność konfiguracji: nieprawidłowe hasło instalatora");
            T.addTranslation("pt", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Incompatibilidade de configuração: palavra-passe do instalador incorreta");
            T.addTranslation("sl", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Neskladje konfiguracije: napačno geslo monterja");
            T.addTranslation("tr", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "Yapılandırma uyuşmazlığı: yanlış kurulumcu parolası");
            // The Chinese texts separate the prefix from the detail with the full-width colon ：
            // instead of the ASCII colon used by the other texts. They also need no space after
            // it.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "配置不匹配：安装人员密码错误");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "設定不匹配：安裝人員密碼錯誤");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD", "設定不匹配：安裝人員密碼錯誤");

            // An authentication failure caused by the administrator password.
            T.addTranslation("en", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Configuration mismatch: wrong administrator password");
            // The Italian texts begin with Errore di configurazione, "configuration error", rather
            // than a word for "mismatch". All three Italian configuration-mismatch texts use this
            // same prefix.
            T.addTranslation("it", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Errore di configurazione: password amministratore errata");
            T.addTranslation("nl", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Configuratie komt niet overeen: verkeerd beheerderswachtwoord");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Configuratie komt niet overeen: verkeerd beheerderswachtwoord");
            T.addTranslation("fr", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Incompatibilité de configuration : mot de passe administrateur incorrect");
            T.addTranslation("es", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Incompatibilidad de configuración: contraseña de administrador incorrecta");
            T.addTranslation("de", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Konfigurationskonflikt: falsches Administratorpasswort");
            T.addTranslation("ru", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Несоответствие конфигурации: неверный пароль администратора");
            T.addTranslation("cs", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Neshoda konfigurace: nesprávné heslo administrátora");
            T.addTranslation("he", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "אי-התאמה בתצורה: סיסמת מנהל שגויה");
            T.addTranslation("pl", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Niezgodność konfiguracji: nieprawidłowe hasło administratora");
            T.addTranslation("pt", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Incompatibilidade de configuração: palavra-passe de administrador incorreta");
            // Slovenian uses two different role words in the two password keys: monter for the
            // installer and skrbnik for the administrator. That is the only part of the text that
            // tells the two Slovenian messages apart.
            T.addTranslation("sl", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Neskladje konfiguracije: napačno geslo skrbnika");
            T.addTranslation("tr", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "Yapılandırma uyuşmazlığı: yanlış yönetici parolası");
            // The Simplified text has 配置 for "configuration" where the Traditional texts have 設定.
            // The same split runs through the installer key, the import key and the two import
            // progress keys. The distribution, applying and configuration-file keys further down
            // use 配置 in the Traditional texts as well.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "配置不匹配：管理员密码错误");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "設定不匹配：管理員密碼錯誤");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD", "設定不匹配：管理員密碼錯誤");

            // The connection succeeded, but keys and configuration could not be imported. It is
            // the failure counterpart of STR_CONNECTION_PROGRESS_IMPORTING.
            T.addTranslation("en", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Configuration mismatch: unable to import keys and configuration from the system");
            // This key shares the mismatch prefix of the two password errors. Only the part after
            // the colon says that the keys and configuration could not be imported from the
            // system.
            T.addTranslation("it", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Errore di configurazione: impossibile importare chiavi e configurazione dall'impianto");
            T.addTranslation("nl", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Configuratie komt niet overeen: kan sleutels en configuratie niet importeren van het systeem");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Configuratie komt niet overeen: kan sleutels en configuratie niet importeren van het systeem");
            T.addTranslation("fr", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Incompatibilité de configuration : impossible d'importer les clés et la configuration depuis le système");
            T.addTranslation("es", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Incompatibilidad de configuración: no se pueden importar las claves y la configuración desde el sistema");
            T.addTranslation("de", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Konfigurationskonflikt: Schlüssel und Konfiguration konnten nicht aus dem System importiert werden");
            T.addTranslation("ru", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Несоответствие конфигурации: невозможно импортировать ключи и конфигурацию из системы");
            T.addTranslation("cs", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Neshoda konfigurace: nelze importovat klíče a konfiguraci ze systému");
            T.addTranslation("he", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "אי-התאמה בתצורה: לא ניתן לייבא מפתחות ותצורה מהמערכת");
            T.addTranslation("pl", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Niezgodność konfiguracji: nie można zaimportować kluczy i konfiguracji z systemu");
            T.addTranslation("pt", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Incompatibilidade de configuração: não foi possível importar chaves e configuração do sistema");
            T.addTranslation("sl", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Neskladje konfiguracije: ključev in konfiguracije ni mogoče uvoziti iz sistema");
            T.addTranslation("tr", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "Yapılandırma uyuşmazlığı: anahtarlar ve yapılandırma sistemden içe aktarılamıyor");
            // For "keys", 密钥 is the Simplified form and 金鑰 the Traditional one; for "import", the
            // pair is 导入 and 匯入. The Traditional words come back in
            // STR_CONNECTION_PROGRESS_IMPORTING and STR_CONNECTION_PROGRESS_IMPORTED, so the
            // import error and the import progress use the same terms.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "配置不匹配：无法从系统导入密钥和配置");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "設定不匹配：無法從系統匯入金鑰和設定");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF", "設定不匹配：無法從系統匯入金鑰和設定");

            // This text ends in the single ellipsis character "…". The three Chinese entries use
            // three full stops instead.
            T.addTranslation("en", "STR_PLEASE_WAIT", "Please wait…");
            // The Latin, Cyrillic and Hebrew entries of this key all end in the one-character
            // ellipsis, which makes them shorter than the three-dot form. For example, "Please
            // wait…" is 11 characters plus 1, which is 12, while "Please wait..." would be 11 plus
            // 3, which is 14. Code that measures or trims these texts sees that difference.
            T.addTranslation("it", "STR_PLEASE_WAIT", "Attendere…");
            T.addTranslation("nl", "STR_PLEASE_WAIT", "Even geduld alstublieft…");
            T.addTranslation("nl-BE", "STR_PLEASE_WAIT", "Even geduld alstublieft…");
            T.addTranslation("fr", "STR_PLEASE_WAIT", "Veuillez patienter…");
            T.addTranslation("es", "STR_PLEASE_WAIT", "Por favor espera…");
            T.addTranslation("de", "STR_PLEASE_WAIT", "Bitte warten…");
            T.addTranslation("ru", "STR_PLEASE_WAIT", "Пожалуйста, подождите…");
            T.addTranslation("cs", "STR_PLEASE_WAIT", "Prosím čekejte…");
            T.addTranslation("he", "STR_PLEASE_WAIT", "אנא המתן…");
            T.addTranslation("pl", "STR_PLEASE_WAIT", "Proszę czekać…");
            T.addTranslation("pt", "STR_PLEASE_WAIT", "Por favor, aguarde…");
            T.addTranslation("sl", "STR_PLEASE_WAIT", "Prosimo počakajte…");
            T.addTranslation("tr", "STR_PLEASE_WAIT", "Lütfen bekleyin…");
            // The Chinese texts end in three ASCII full stops here, which is the form that the
            // progress keys just below use in every language.
            T.addTranslation("zh-CN", "STR_PLEASE_WAIT", "请稍候...");
            T.addTranslation("zh-HK", "STR_PLEASE_WAIT", "請稍候...");
            T.addTranslation("zh-TW", "STR_PLEASE_WAIT", "請稍候...");

            // The progress keys run in this order: PREPARING, CONNECTING, IMPORTING, IMPORTED.
            // Keep their wording consistent as one sequence.
            T.addTranslation("en", "STR_CONNECTION_PROGRESS_PREPARING", "Preparing remote connection...");
            // The first three progress texts end in three ASCII full stops in every language, and
            // the fourth ends in an exclamation mark. STR_PLEASE_WAIT and
            // STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM use the single ellipsis character
            // instead. Any code that compares or strips trailing dots has to allow for both forms.
            T.addTranslation("it", "STR_CONNECTION_PROGRESS_PREPARING", "Preparazione alla connessione remota...");
            T.addTranslation("nl", "STR_CONNECTION_PROGRESS_PREPARING", "Voorbereiden van externe verbinding...");
            T.addTranslation("nl-BE", "STR_CONNECTION_PROGRESS_PREPARING", "Voorbereiden van externe verbinding...");
            T.addTranslation("fr", "STR_CONNECTION_PROGRESS_PREPARING", "Préparation de la connexion distante...");
            T.addTranslation("es", "STR_CONNECTION_PROGRESS_PREPARING", "Preparando conexión remota...");
            T.addTranslation("de", "STR_CONNECTION_PROGRESS_PREPARING", "Vorbereitung der Remoteverbindung...");
            T.addTranslation("ru", "STR_CONNECTION_PROGRESS_PREPARING", "Подготовка удалённого соединения...");
            T.addTranslation("cs", "STR_CONNECTION_PROGRESS_PREPARING", "Příprava vzdáleného připojení...");
            T.addTranslation("he", "STR_CONNECTION_PROGRESS_PREPARING", "מכין חיבור מרחוק...");
            T.addTranslation("pl", "STR_CONNECTION_PROGRESS_PREPARING", "Przygotowywanie połączenia zdalnego...");
            T.addTranslation("pt", "STR_CONNECTION_PROGRESS_PREPARING", "Preparando conexão remota...");
            T.addTranslation("sl", "STR_CONNECTION_PROGRESS_PREPARING", "Priprava oddaljene povezave...");
            T.addTranslation("tr", "STR_CONNECTION_PROGRESS_PREPARING", "Uzak bağlantı hazırlanıyor...");
            // 正在 marks an ongoing action and appears in the Chinese PREPARING, CONNECTING and
            // IMPORTING texts. IMPORTING also contains 已连接 for the connection that has already
            // been made, and IMPORTED uses 已 for a step that is done.
            T.addTranslation("zh-CN", "STR_CONNECTION_PROGRESS_PREPARING", "正在准备远程连接...");
            T.addTranslation("zh-HK", "STR_CONNECTION_PROGRESS_PREPARING", "正在準備遠端連線...");
            T.addTranslation("zh-TW", "STR_CONNECTION_PROGRESS_PREPARING", "正在準備遠端連線...");

            // The second progress step, shown while the remote system is being reached.
            T.addTranslation("en", "STR_CONNECTION_PROGRESS_CONNECTING", "Connecting remote system...");
            // This step has no success text of its own. The next step, IMPORTING, opens by saying
            // that the connection is up, so the fact of being connected is reported there.
            T.addTranslation("it", "STR_CONNECTION_PROGRESS_CONNECTING", "Connessione in remoto all'impianto...");
            T.addTranslation("nl", "STR_CONNECTION_PROGRESS_CONNECTING", "Verbinden met extern systeem...");
            T.addTranslation("nl-BE", "STR_CONNECTION_PROGRESS_CONNECTING", "Verbinden met extern systeem...");
            T.addTranslation("fr", "STR_CONNECTION_PROGRESS_CONNECTING", "Connexion au système distant...");
            T.addTranslation("es", "STR_CONNECTION_PROGRESS_CONNECTING", "Conectando con el sistema remoto...");
            // The German text uses the passive wird hergestellt, "is being established", where the
            // English uses an -ing form. It is also noticeably longer than the English one.
            T.addTranslation("de", "STR_CONNECTION_PROGRESS_CONNECTING", "Verbindung mit entferntem System wird hergestellt...");
            T.addTranslation("ru", "STR_CONNECTION_PROGRESS_CONNECTING", "Подключение к удалённой системе...");
            T.addTranslation("cs", "STR_CONNECTION_PROGRESS_CONNECTING", "Připojování ke vzdálenému systému...");
            T.addTranslation("he", "STR_CONNECTION_PROGRESS_CONNECTING", "מתחבר למערכת מרחוק...");
            T.addTranslation("pl", "STR_CONNECTION_PROGRESS_CONNECTING", "Łączenie z systemem zdalnym...");
            T.addTranslation("pt", "STR_CONNECTION_PROGRESS_CONNECTING", "Conectando ao sistema remoto...");
            T.addTranslation("sl", "STR_CONNECTION_PROGRESS_CONNECTING", "Povezovanje z oddaljenim sistemom...");
            T.addTranslation("tr", "STR_CONNECTION_PROGRESS_CONNECTING", "Uzak sisteme bağlanılıyor...");
            T.addTranslation("zh-CN", "STR_CONNECTION_PROGRESS_CONNECTING", "正在连接远程系统...");
            // The Traditional texts use 連接 for "connecting" here, while the connection-failure and
            // time-out texts above use 連線. Both words already occur in the Traditional entries.
            T.addTranslation("zh-HK", "STR_CONNECTION_PROGRESS_CONNECTING", "正在連接遠端系統...");
            T.addTranslation("zh-TW", "STR_CONNECTION_PROGRESS_CONNECTING", "正在連接遠端系統...");

            // The third progress step. The connection is up and the import is running.
            T.addTranslation("en", "STR_CONNECTION_PROGRESS_IMPORTING", "Connected, importing remote keys and configuration...");
            // The text has two parts separated by a comma. The first says the connection is made,
            // and the second says the import is running. Every language keeps this order.
            T.addTranslation("it", "STR_CONNECTION_PROGRESS_IMPORTING", "Connesso, importazione di chiavi e configurazione remota...");
            T.addTranslation("nl", "STR_CONNECTION_PROGRESS_IMPORTING", "Verbonden, externe sleutels en configuratie importeren...");
            T.addTranslation("nl-BE", "STR_CONNECTION_PROGRESS_IMPORTING", "Verbonden, externe sleutels en configuratie importeren...");
            T.addTranslation("fr", "STR_CONNECTION_PROGRESS_IMPORTING", "Connecté, importation des clés et de la configuration distante...");
            T.addTranslation("es", "STR_CONNECTION_PROGRESS_IMPORTING", "Conectado, importando claves y configuración remotas...");
            T.addTranslation("de", "STR_CONNECTION_PROGRESS_IMPORTING", "Verbunden, Import der Remote-Schlüssel und -Konfiguration...");
            T.addTranslation("ru", "STR_CONNECTION_PROGRESS_IMPORTING", "Подключено, импорт удалённых ключей и конфигурации...");
            T.addTranslation("cs", "STR_CONNECTION_PROGRESS_IMPORTING", "Připojeno, import vzdálených klíčů a konfigurace...");
            T.addTranslation("he", "STR_CONNECTION_PROGRESS_IMPORTING", "מחובר, מייבא מפתחות והגדרות מרחוק...");
            T.addTranslation("pl", "STR_CONNECTION_PROGRESS_IMPORTING", "Połączono, importowanie zdalnych kluczy i konfiguracji...");
            T.addTranslation("pt", "STR_CONNECTION_PROGRESS_IMPORTING", "Conectado, importando chaves e configuração remotas...");
            T.addTranslation("sl", "STR_CONNECTION_PROGRESS_IMPORTING", "Povezano, uvažanje oddaljenih ključev in konfiguracije...");
            T.addTranslation("tr", "STR_CONNECTION_PROGRESS_IMPORTING", "Bağlandı, uzak anahtarlar ve yapılandırma içe aktarılıyor...");
            // The Chinese texts separate the two parts with the full-width comma ，. The Chinese
            // texts of STR_ERR_COMPONENT_NOT_FOUND use the same comma between their clauses.
            T.addTranslation("zh-CN", "STR_CONNECTION_PROGRESS_IMPORTING", "已连接，正在导入远程密钥和配置...");
            T.addTranslation("zh-HK", "STR_CONNECTION_PROGRESS_IMPORTING", "已連接，正在匯入遠端金鑰和設定...");
            T.addTranslation("zh-TW", "STR_CONNECTION_PROGRESS_IMPORTING", "已連接，正在匯入遠端金鑰和設定...");

            // The final progress step, shown when the import succeeds.
            T.addTranslation("en", "STR_CONNECTION_PROGRESS_IMPORTED", "Remote configuration imported successfully!");
            // Every text of this final step ends in an exclamation mark, and it is the only
            // progress step that does. In French the mark has a space before it, the Spanish
            // sentence also opens with ¡, and the Chinese texts use the full-width ！.
            T.addTranslation("it", "STR_CONNECTION_PROGRESS_IMPORTED", "Configurazione remota importata con successo!");
            T.addTranslation("nl", "STR_CONNECTION_PROGRESS_IMPORTED", "Externe configuratie succesvol geïmporteerd!");
            T.addTranslation("nl-BE", "STR_CONNECTION_PROGRESS_IMPORTED", "Externe configuratie succesvol geïmporteerd!");
            T.addTranslation("fr", "STR_CONNECTION_PROGRESS_IMPORTED", "Configuration distante importée avec succès !");
            T.addTranslation("es", "STR_CONNECTION_PROGRESS_IMPORTED", "¡Configuración remota importada con éxito!");
            T.addTranslation("de", "STR_CONNECTION_PROGRESS_IMPORTED", "Remote-Konfiguration erfolgreich importiert!");
            T.addTranslation("ru", "STR_CONNECTION_PROGRESS_IMPORTED", "Удалённая конфигурация успешно импортирована!");
            T.addTranslation("cs", "STR_CONNECTION_PROGRESS_IMPORTED", "Vzdálená konfigurace byla úspěšně importována!");
            T.addTranslation("he", "STR_CONNECTION_PROGRESS_IMPORTED", "הגדרות מרחוק יובאו בהצלחה!");
            T.addTranslation("pl", "STR_CONNECTION_PROGRESS_IMPORTED", "Zdalna konfiguracja została pomyślnie zaimportowana!");
            T.addTranslation("pt", "STR_CONNECTION_PROGRESS_IMPORTED", "Configuração remota importada com sucesso!");
            T.addTranslation("sl", "STR_CONNECTION_PROGRESS_IMPORTED", "Oddaljena konfiguracija uspešno uvožena!");
            T.addTranslation("tr", "STR_CONNECTION_PROGRESS_IMPORTED", "Uzak yapılandırma başarıyla içe aktarıldı!");
            T.addTranslation("zh-CN", "STR_CONNECTION_PROGRESS_IMPORTED", "远程配置已成功导入！");
            T.addTranslation("zh-HK", "STR_CONNECTION_PROGRESS_IMPORTED", "遠端設定已成功匯入！");
            T.addTranslation("zh-TW", "STR_CONNECTION_PROGRESS_IMPORTED", "遠端設定已成功匯入！");

            // Applying the configuration to the system failed. STR_DISTIBUTION_COMPLETE is the
            // success counterpart.
            T.addTranslation("en", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Configuration distribution failed");
            // The failure text is a short statement with no final full stop in any language. Its
            // success counterpart, STR_DISTIBUTION_COMPLETE, has no full stop either, so the pair
            // look alike as status lines.
            T.addTranslation("it", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Distribuzione della configurazione non riuscita");
            T.addTranslation("nl", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Configuratieverspreiding mislukt");
            T.addTranslation("nl-BE", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Configuratieverspreiding mislukt");
            T.addTranslation("fr", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Échec de la distribution de la configuration");
            T.addTranslation("es", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "La distribución de la configuración ha fallado");
            T.addTranslation("de", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Verteilung der Konfiguration fehlgeschlagen");
            T.addTranslation("ru", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Распределение конфигурации не удалось");
            T.addTranslation("cs", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Rozdělení konfigurace se nezdařilo");
            T.addTranslation("he", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "הפצת ההגדרות נכשלה");
            T.addTranslation("pl", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Dystrybucja konfiguracji nie powiodła się");
            T.addTranslation("pt", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Falha na distribuição da configuração");
            T.addTranslation("sl", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Razdelitev konfiguracije ni uspela");
            T.addTranslation("tr", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "Yapılandırma dağıtımı başarısız oldu");
            // Here the Traditional texts use 配置 just as the Simplified one does, and they differ
            // only in 分發 against 分发. The configuration-file, applying and success keys below make
            // the same choice.
            T.addTranslation("zh-CN", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "配置分发失败");
            T.addTranslation("zh-HK", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "配置分發失敗");
            T.addTranslation("zh-TW", "STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED", "配置分發失敗");

            // This shares its text in every language with STR_ERR_UNABLE_TO_DECODE_CONFIGURATION,
            // so the user sees the same message for both keys. Edit both if the wording should
            // stay aligned.
            T.addTranslation("en", "STR_ERR_CONFIGURATOR_FAILURE", "Unable to open configuration file");
            // Whatever the key name says, every text of this key reports that the configuration
            // file cannot be opened. The key name and the wording are separate strings, and the
            // key is what other code uses.
            T.addTranslation("it", "STR_ERR_CONFIGURATOR_FAILURE", "Impossibile aprire il file di configurazione");
            T.addTranslation("nl", "STR_ERR_CONFIGURATOR_FAILURE", "Kan configuratiebestand niet openen");
            T.addTranslation("nl-BE", "STR_ERR_CONFIGURATOR_FAILURE", "Kan configuratiebestand niet openen");
            // The French text writes the apostrophe in d’ouvrir as the typographic character ’.
            // Other French texts in this method, such as d'établir and d'importer, use the ASCII
            // apostrophe, so a search for the ASCII form will not find this entry.
            T.addTranslation("fr", "STR_ERR_CONFIGURATOR_FAILURE", "Impossible d’ouvrir le fichier de configuration");
            T.addTranslation("es", "STR_ERR_CONFIGURATOR_FAILURE", "No se puede abrir el archivo de configuración");
            T.addTranslation("de", "STR_ERR_CONFIGURATOR_FAILURE", "Konfigurationsdatei kann nicht geöffnet werden");
            T.addTranslation("ru", "STR_ERR_CONFIGURATOR_FAILURE", "Не удалось открыть файл конфигурации");
            T.addTranslation("cs", "STR_ERR_CONFIGURATOR_FAILURE", "Konfigurační soubor nelze otevřít");
            T.addTranslation("he", "STR_ERR_CONFIGURATOR_FAILURE", "לא ניתן לפתוח את קובץ ההגדרות");
            T.addTranslation("pl", "STR_ERR_CONFIGURATOR_FAILURE", "Nie można otworzyć pliku konfiguracyjnego");
            T.addTranslation("pt", "STR_ERR_CONFIGURATOR_FAILURE", "Não foi possível abrir o ficheiro de configuração");
            T.addTranslation("sl", "STR_ERR_CONFIGURATOR_FAILURE", "Ni mogoče odpreti konfiguracijske datoteke");
            T.addTranslation("tr", "STR_ERR_CONFIGURATOR_FAILURE", "Yapılandırma dosyası açılamıyor");
            T.addTranslation("zh-CN", "STR_ERR_CONFIGURATOR_FAILURE", "无法打开配置文件");
            T.addTranslation("zh-HK", "STR_ERR_CONFIGURATOR_FAILURE", "無法打開配置文件");
            T.addTranslation("zh-TW", "STR_ERR_CONFIGURATOR_FAILURE", "無法打開配置文件");

            // Progress text shown while the configuration is being applied to the remote system.
            T.addTranslation("en", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Applying configuration to remote system…");
            // The Italian text says the configuration is being applied without naming the remote
            // system, so it is shorter than the English. It ends in the ellipsis character, like
            // STR_PLEASE_WAIT, rather than three dots.
            T.addTranslation("it", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Applicazione della configurazione in corso…");
            T.addTranslation("nl", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Configuratie toepassen op extern systeem…");
            T.addTranslation("nl-BE", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Configuratie toepassen op extern systeem…");
            T.addTranslation("fr", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Application de la configuration au système distant…");
            T.addTranslation("es", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Aplicando la configuración al sistema remoto…");
            T.addTranslation("de", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Konfiguration wird auf das entfernte System angewendet…");
            T.addTranslation("ru", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Применение конфигурации к удалённой системе…");
            T.addTranslation("cs", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Aplikuji konfiguraci na vzdálený systém…");
            T.addTranslation("he", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "החלת ההגדרות על המערכת המרוחקת…");
            T.addTranslation("pl", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Zastosowywanie konfiguracji do systemu zdalnego…");
            T.addTranslation("pt", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Aplicando a configuração ao sistema remoto…");
            T.addTranslation("sl", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Uporaba konfiguracije na oddaljeni sistem…");
            T.addTranslation("tr", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "Uzak sisteme yapılandırma uygulanıyor…");
            // The Chinese texts end in the ellipsis character here, while their STR_PLEASE_WAIT
            // texts use three dots. "Remote" is 远程 in the Simplified text and 遠程 in the
            // Traditional ones, not the 遠端 of the connection progress keys.
            T.addTranslation("zh-CN", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "正在将配置应用到远程系统…");
            T.addTranslation("zh-HK", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "正在將配置應用到遠程系統…");
            T.addTranslation("zh-TW", "STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM", "正在將配置應用到遠程系統…");

            // The key name is used as written. Callers must look it up with this exact spelling.
            T.addTranslation("en", "STR_DISTIBUTION_COMPLETE", "Configuration successfully applied");
            // Every text speaks of the configuration being applied, even though the key name
            // speaks of distribution. The wording therefore matches
            // STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM, the progress text shown before it.
            T.addTranslation("it", "STR_DISTIBUTION_COMPLETE", "Configurazione applicata con successo");
            T.addTranslation("nl", "STR_DISTIBUTION_COMPLETE", "Configuraite succesvol toegepast");
            T.addTranslation("nl-BE", "STR_DISTIBUTION_COMPLETE", "Configuraite succesvol toegepast");
            T.addTranslation("fr", "STR_DISTIBUTION_COMPLETE", "Configuration appliquée avec succès");
            T.addTranslation("es", "STR_DISTIBUTION_COMPLETE", "Configuración aplicada correctamente");
            T.addTranslation("de", "STR_DISTIBUTION_COMPLETE", "Konfiguration erfolgreich angewendet");
            T.addTranslation("ru", "STR_DISTIBUTION_COMPLETE", "Конфигурация успешно применена");
            T.addTranslation("cs", "STR_DISTIBUTION_COMPLETE", "Konfigurace byla úspěšně použita");
            T.addTranslation("he", "STR_DISTIBUTION_COMPLETE", "ההגדרות הוחלו בהצלחה");
            T.addTranslation("pl", "STR_DISTIBUTION_COMPLETE", "Konfiguracja została pomyślnie zastosowana");
            T.addTranslation("pt", "STR_DISTIBUTION_COMPLETE", "Configuração aplicada com sucesso");
            T.addTranslation("sl", "STR_DISTIBUTION_COMPLETE", "Konfiguracija uspešno uporabljena");
            T.addTranslation("tr", "STR_DISTIBUTION_COMPLETE", "Yapılandırma başarıyla uygulandı");
            T.addTranslation("zh-CN", "STR_DISTIBUTION_COMPLETE", "配置已成功应用");
            T.addTranslation("zh-HK", "STR_DISTIBUTION_COMPLETE", "配置已成功應用");
            T.addTranslation("zh-TW", "STR_DISTIBUTION_COMPLETE", "配置已成功應用");

            // The same text as STR_ERR_CONFIGURATOR_FAILURE, under a separate key.
            T.addTranslation("en", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Unable to open configuration file");
            // Although the key speaks of decoding, the wording says the file cannot be opened. A
            // user cannot tell from the text alone which of the two keys produced the message;
            // only the key itself tells them apart.
            T.addTranslation("it", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Impossibile aprire il file di configurazione");
            T.addTranslation("nl", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Kan configuratiebestand niet openen");
            T.addTranslation("nl-BE", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Kan configuratiebestand niet openen");
            // As in STR_ERR_CONFIGURATOR_FAILURE, d’ouvrir uses the typographic apostrophe here.
            // That keeps the two French texts identical character for character.
            T.addTranslation("fr", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Impossible d’ouvrir le fichier de configuration");
            T.addTranslation("es", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "No se puede abrir el archivo de configuración");
            T.addTranslation("de", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Konfigurationsdatei kann nicht geöffnet werden");
            T.addTranslation("ru", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Не удалось открыть файл конфигурации");
            T.addTranslation("cs", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Konfigurační soubor nelze otevřít");
            T.addTranslation("he", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "לא ניתן לפתוח את קובץ ההגדרות");
            T.addTranslation("pl", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Nie można otworzyć pliku konfiguracyjnego");
            T.addTranslation("pt", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Não foi possível abrir o ficheiro de configuração");
            T.addTranslation("sl", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Ni mogoče odpreti konfiguracijske datoteke");
            T.addTranslation("tr", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "Yapılandırma dosyası açılamıyor");
            T.addTranslation("zh-CN", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "无法打开配置文件");
            T.addTranslation("zh-HK", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "無法打開配置文件");
            T.addTranslation("zh-TW", "STR_ERR_UNABLE_TO_DECODE_CONFIGURATION", "無法打開配置文件");

            // A generic one-word caption for error dialogs.
            T.addTranslation("en", "STR_ERROR", "Error");
            // STR_ERROR has no ERR_ infix in its name and carries no detail, only a single word.
            // In every language that word has no punctuation, so it reads as a caption rather than
            // a sentence.
            T.addTranslation("it", "STR_ERROR", "Errore");
            T.addTranslation("nl", "STR_ERROR", "Fout");
            T.addTranslation("nl-BE", "STR_ERROR", "Fout");
            T.addTranslation("fr", "STR_ERROR", "Erreur");
            T.addTranslation("es", "STR_ERROR", "Error");
            T.addTranslation("de", "STR_ERROR", "Fehler");
            T.addTranslation("ru", "STR_ERROR", "Ошибка");
            T.addTranslation("cs", "STR_ERROR", "Chyba");
            T.addTranslation("he", "STR_ERROR", "טעות");
            T.addTranslation("pl", "STR_ERROR", "Błąd");
            T.addTranslation("pt", "STR_ERROR", "Erro");
            T.addTranslation("sl", "STR_ERROR", "Napaka");
            T.addTranslation("tr", "STR_ERROR", "Hata");
            // 错误 and 錯誤 are the Simplified and Traditional forms of the same word. That is why
            // zh-CN has its own entry while zh-HK and zh-TW share one text.
            T.addTranslation("zh-CN", "STR_ERROR", "错误");
            T.addTranslation("zh-HK", "STR_ERROR", "錯誤");
            T.addTranslation("zh-TW", "STR_ERROR", "錯誤");

            // Reports that copying the named DLL failed. The name is kept untranslated in every
            // language.
            T.addTranslation("en", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Unable to copy UPTK DLL!");
            // Every text keeps the DLL's name in Latin capitals, including the Russian, Hebrew and
            // Chinese ones. Italian and German change the word order around it, to "DLL di …" and
            // "…-DLL", so searching for the English phrase will not find every entry.
            T.addTranslation("it", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Impossibile copiare la DLL di UPTK!");
            T.addTranslation("nl", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Kan UPTK DLL niet kopiëren!");
            T.addTranslation("nl-BE", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Kan UPTK DLL niet kopiëren!");
            T.addTranslation("fr", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Impossible de copier la DLL UPTK !");
            // The Spanish text ends in a full stop, while most other languages end this message in
            // an exclamation mark. An exclamation in Spanish would also need an opening ¡.
            T.addTranslation("es", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "No se puede copiar la DLL UPTK.");
            T.addTranslation("de", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "UPTK-DLL kann nicht kopiert werden!");
            T.addTranslation("ru", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Не удалось скопировать DLL UPTK!");
            T.addTranslation("cs", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Nelze zkopírovat UPTK DLL!");
            // The Hebrew text joins the prefix ה to the Latin word DLL with a hyphen. It then
            // places the Latin name after של, so two Latin runs sit inside the right-to-left
            // sentence.
            T.addTranslation("he", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "לא ניתן להעתיק את ה-DLL של UPTK!");
            T.addTranslation("pl", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Nie można skopiować pliku DLL UPTK!");
            T.addTranslation("pt", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Não é possível copiar a DLL UPTK!");
            T.addTranslation("sl", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "Ni mogoče kopirati DLL UPTK!");
            T.addTranslation("tr", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "UPTK DLL kopyalanamıyor!");
            // The Chinese texts put a space before the Latin name but none after DLL. They end
            // directly in the full-width ！.
            T.addTranslation("zh-CN", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "无法复制 UPTK DLL！");
            T.addTranslation("zh-HK", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "無法複製 UPTK DLL！");
            T.addTranslation("zh-TW", "STR_ERR_UNABLE_TO_COPY_UPTK_DLL", "無法複製 UPTK DLL！");

            // Reports that the configurator archive could not be extracted. The configurator's
            // name is kept untranslated.
            T.addTranslation("en", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Unable to unzip QuanoRenCom configurator");
            // The configurator's name stays in Latin letters in every language. Only the word for
            // "configurator" is translated, for example configuratore in Italian and Konfigurator
            // in German.
            T.addTranslation("it", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Impossibile decomprimere il configuratore QuanoRenCom");
            T.addTranslation("nl", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Kan QuanoRenCom-configurator niet uitpakken");
            T.addTranslation("nl-BE", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Kan QuanoRenCom-configurator niet uitpakken");
            T.addTranslation("fr", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Impossible de décompresser le configurateur QuanoRenCom");
            T.addTranslation("es", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "No se puede descomprimir el configurador de QuanoRenCom");
            T.addTranslation("de", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "QuanoRenCom-Konfigurator kann nicht entpackt werden");
            T.addTranslation("ru", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Не удалось распаковать конфигуратор QuanoRenCom");
            T.addTranslation("cs", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Nelze rozbalit konfigurátor QuanoRenCom");
            T.addTranslation("he", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "לא ניתן לחלץ את הקונפיגורטור של QuanoRenCom");
            T.addTranslation("pl", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Nie można rozpakować konfiguratora QuanoRenCom");
            T.addTranslation("pt", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Não é possível descompactar o configurador QuanoRenCom");
            T.addTranslation("sl", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "Ni mogoče razširiti konfiguratorja QuanoRenCom");
            T.addTranslation("tr", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "QuanoRenCom yapılandırıcısı açılamıyor");
            // The Simplified and Traditional texts use different words here: 解压 and 配置器 against
            // 解壓縮 and 設定工具. They are not simple character conversions of each other, so converting
            // one script into the other would not give the existing text.
            T.addTranslation("zh-CN", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "无法解压 QuanoRenCom 配置器");
            T.addTranslation("zh-HK", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "無法解壓縮 QuanoRenCom 設定工具");
            T.addTranslation("zh-TW", "STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR", "無法解壓縮 QuanoRenCom 設定工具");

            // The longest message in this class. It says the components needed for the remote
            // connection are not available and suggests checking the Internet connection or
            // contacting technical support.
            T.addTranslation("en", "STR_ERR_COMPONENT_NOT_FOUND", "The components needed to connect to remote system are not available. You can't connect to the system right now, check your internet connection or contact Urmet technical support");
            // The text has two sentences. The first says the components are missing, and the
            // second says a connection is not possible now and gives two remedies. No text of this
            // key ends in a full stop.
            T.addTranslation("it", "STR_ERR_COMPONENT_NOT_FOUND", "I componenti necessari per connettersi al sistema remoto non sono disponibili. Non è possibile connettersi al sistema in questo momento, controlla la connessione Internet o contatta il supporto tecnico Urmet");
            T.addTranslation("nl", "STR_ERR_COMPONENT_NOT_FOUND", "De componenten die nodig zijn om verbinding te maken met het externe systeem zijn niet beschikbaar. U kunt nu geen verbinding maken met het systeem, controleer uw internetverbinding of neem contact op met de Urmet technische ondersteuning");
            T.addTranslation("nl-BE", "STR_ERR_COMPONENT_NOT_FOUND", "De componenten die nodig zijn om verbinding te maken met het externe systeem zijn niet beschikbaar. U kunt nu geen verbinding maken met het systeem, controleer uw internetverbinding of neem contact op met de Urmet technische ondersteuning");
            T.addTranslation("fr", "STR_ERR_COMPONENT_NOT_FOUND", "Les composants nécessaires pour se connecter au système distant ne sont pas disponibles. Vous ne pouvez pas vous connecter au système pour le moment, vérifiez votre connexion Internet ou contactez le support technique Urmet");
            T.addTranslation("es", "STR_ERR_COMPONENT_NOT_FOUND", "Los componentes necesarios para conectarse al sistema remoto no están disponibles. No puede conectarse al sistema en este momento, verifique su conexión a Internet o contacte con el soporte técnico de Urmet");
            T.addTranslation("de", "STR_ERR_COMPONENT_NOT_FOUND", "Die für die Verbindung mit dem entfernten System erforderlichen Komponenten sind nicht verfügbar. Sie können derzeit keine Verbindung mit dem System herstellen, überprüfen Sie Ihre Internetverbindung oder wenden Sie sich an den Urmet-Technischen Support");
            T.addTranslation("ru", "STR_ERR_COMPONENT_NOT_FOUND", "Необходимые компоненты для подключения к удалённой системе недоступны. Вы не можете подключиться к системе прямо сейчас, проверьте подключение к Интернету или обратитесь в техническую поддержку Urmet");
            T.addTranslation("cs", "STR_ERR_COMPONENT_NOT_FOUND", "Komponenty potřebné k připojení k vzdálenému systému nejsou dostupné. Nyní se nemůžete připojit k systému, zkontrolujte připojení k internetu nebo kontaktujte technickou podporu Urmet");
            T.addTranslation("he", "STR_ERR_COMPONENT_NOT_FOUND", "הרכיבים הדרושים להתחברות למערכת מרוחקת אינם זמינים. לא ניתן להתחבר למערכת כעת, בדוק את חיבור האינטרנט או פנה לתמיכה הטכנית של Urmet");
            T.addTranslation("pl", "STR_ERR_COMPONENT_NOT_FOUND", "Komponenty potrzebne do połączenia z systemem zdalnym nie są dostępne. Nie możesz teraz połączyć się z systemem, sprawdź swoje połączenie internetowe lub skontaktuj się z pomocą techniczną Urmet");
            T.addTranslation("pt", "STR_ERR_COMPONENT_NOT_FOUND", "Os componentes necessários para conectar ao sistema remoto não estão disponíveis. Não é possível conectar-se ao sistema agora, verifique sua conexão com a Internet ou entre em contato com o suporte técnico da Urmet");
            T.addTranslation("sl", "STR_ERR_COMPONENT_NOT_FOUND", "Komponente, potrebne za povezavo z oddaljenim sistemom, niso na voljo. Trenutno se ne morete povezati s sistemom, preverite internetno povezavo ali kontaktirajte tehnično podporo Urmet");
            T.addTranslation("tr", "STR_ERR_COMPONENT_NOT_FOUND", "Uzak sisteme bağlanmak için gereken bileşenler mevcut değil. Şu anda sisteme bağlanamazsınız, internet bağlantınızı kontrol edin veya Urmet teknik desteğine başvurun");
            // The zh-CN text puts a space on each side of the Latin name near the end. It joins
            // its clauses with the full-width ，.
            T.addTranslation("zh-CN", "STR_ERR_COMPONENT_NOT_FOUND", "连接远程系统所需的组件不可用。您现在无法连接到系统，请检查您的互联网连接或联系 Urmet 技术支持");
            // zh-HK and zh-TW share one text here, and both use 網絡 for "network". "Remote" is 遠程
            // rather than the 遠端 used by the connection errors above.
            T.addTranslation("zh-HK", "STR_ERR_COMPONENT_NOT_FOUND", "連接遠程系統所需的組件不可用。您現在無法連接到系統，請檢查您的網絡連接或聯繫 Urmet 技術支持");
            T.addTranslation("zh-TW", "STR_ERR_COMPONENT_NOT_FOUND", "連接遠程系統所需的組件不可用。您現在無法連接到系統，請檢查您的網絡連接或聯繫 Urmet 技術支持");


            // Progress text shown while the required components are being checked.
            T.addTranslation("en", "STR_CHECKING_COMPONENTS", "Checking components");
            // The checking text has no trailing dots or ellipsis in any language, unlike the other
            // progress texts. It is a plain phrase in every tag.
            T.addTranslation("it", "STR_CHECKING_COMPONENTS", "Controllo dei componenti in corso");
            T.addTranslation("nl", "STR_CHECKING_COMPONENTS", "Componenten controleren");
            T.addTranslation("nl-BE", "STR_CHECKING_COMPONENTS", "Componenten controleren");
            T.addTranslation("fr", "STR_CHECKING_COMPONENTS", "Vérification des composants");
            T.addTranslation("es", "STR_CHECKING_COMPONENTS", "Comprobando componentes");
            T.addTranslation("de", "STR_CHECKING_COMPONENTS", "Komponenten werden überprüft");
            T.addTranslation("ru", "STR_CHECKING_COMPONENTS", "Проверка компонентов");
            T.addTranslation("cs", "STR_CHECKING_COMPONENTS", "Kontrola komponentů");
            T.addTranslation("he", "STR_CHECKING_COMPONENTS", "בודק רכיבים");
            T.addTranslation("pl", "STR_CHECKING_COMPONENTS", "Sprawdzanie komponentów");
            T.addTranslation("pt", "STR_CHECKING_COMPONENTS", "Verificação de componentes");
            T.addTranslation("sl", "STR_CHECKING_COMPONENTS", "Preverjanje komponent");
            T.addTranslation("tr", "STR_CHECKING_COMPONENTS", "Bileşenler kontrol ediliyor");
            // 正在 marks the ongoing check in all three Chinese texts, just as in the connection
            // progress keys. 检查 and 檢查 are the Simplified and Traditional forms of "check".
            T.addTranslation("zh-CN", "STR_CHECKING_COMPONENTS", "正在检查组件");
            T.addTranslation("zh-HK", "STR_CHECKING_COMPONENTS", "正在檢查組件");
            T.addTranslation("zh-TW", "STR_CHECKING_COMPONENTS", "正在檢查組件");

            // Progress text shown while syncing with the cloud service. Several languages put a
            // space before the trailing "...".
            T.addTranslation("en", "STR_CLOUD_SYNC_IN_PROGRESS", "Urmet Cloud sync in progress...");
            // English, Italian and the three Chinese texts attach the dots directly to the last
            // word, and the other twelve put a space first. That gives en, it, zh-CN, zh-HK and
            // zh-TW, five without the space, plus nl, nl-BE, fr, es, de, ru, cs, he, pl, pt, sl
            // and tr, twelve with it, for seventeen in all.
            T.addTranslation("it", "STR_CLOUD_SYNC_IN_PROGRESS", "Sincronizzazione con Urmet Cloud in corso...");
            T.addTranslation("nl", "STR_CLOUD_SYNC_IN_PROGRESS", "Synchronisatie met Urmet Cloud bezig ...");
            T.addTranslation("nl-BE", "STR_CLOUD_SYNC_IN_PROGRESS", "Synchronisatie met Urmet Cloud bezig ...");
            T.addTranslation("fr", "STR_CLOUD_SYNC_IN_PROGRESS", "Synchronisation avec Urmet Cloud en cours ...");
            T.addTranslation("es", "STR_CLOUD_SYNC_IN_PROGRESS", "Sincronización con Urmet Cloud en curso ...");
            T.addTranslation("de", "STR_CLOUD_SYNC_IN_PROGRESS", "Synchronisation mit der Urmet Cloud läuft ...");
            // The Russian, Czech, Slovenian and Turkish texts render "cloud" in their own language
            // and keep only the first word of the service name unchanged. The other texts keep the
            // service name whole.
            T.addTranslation("ru", "STR_CLOUD_SYNC_IN_PROGRESS", "Выполняется синхронизация с облаком Urmet ...");
            T.addTranslation("cs", "STR_CLOUD_SYNC_IN_PROGRESS", "Probíhá synchronizace s cloudem Urmet ...");
            T.addTranslation("he", "STR_CLOUD_SYNC_IN_PROGRESS", "סנכרון עם Urmet Cloud בעיצומו ...");
            T.addTranslation("pl", "STR_CLOUD_SYNC_IN_PROGRESS", "Synchronizacja z Urmet Cloud w toku ...");
            T.addTranslation("pt", "STR_CLOUD_SYNC_IN_PROGRESS", "Sincronização com Urmet Cloud in progress ...");
            T.addTranslation("sl", "STR_CLOUD_SYNC_IN_PROGRESS", "Sinhronizacija z oblakom Urmet v teku ...");
            T.addTranslation("tr", "STR_CLOUD_SYNC_IN_PROGRESS", "Urmet bulutu ile senkronizasyon devam ediyor ...");
            // The Chinese texts here write the Latin service name with no spaces around it. This
            // differs from the Chinese texts of STR_ERR_UNABLE_TO_LOAD_SITE_UC_FAILURE and
            // STR_ERR_COMPONENT_NOT_FOUND, which do put spaces around Latin names.
            T.addTranslation("zh-CN", "STR_CLOUD_SYNC_IN_PROGRESS", "正在与Urmet Cloud同步...");
            T.addTranslation("zh-HK", "STR_CLOUD_SYNC_IN_PROGRESS", "正在與Urmet Cloud同步...");
            T.addTranslation("zh-TW", "STR_CLOUD_SYNC_IN_PROGRESS", "正在與Urmet Cloud同步...");

            // Editing the address book and tag names failed. The Italian entry describes the same
            // operation in its own terms.
            T.addTranslation("en", "STR_EDITING_RESIDENTS_FAILED", "Address book and tag names editing failed.");
            T.addTranslation("it", "STR_EDITING_RESIDENTS_FAILED", "Modifica cartellini e residenti non riuscita.");
            // Apart from Italian, every text names two things in the same order, the address book
            // first and the tag names second, and ends in a full stop. The Chinese texts end in
            // the full-width 。.
            T.addTranslation("nl", "STR_EDITING_RESIDENTS_FAILED", "Bewerken van adresboek en tagnamen is mislukt.");
            T.addTranslation("nl-BE", "STR_EDITING_RESIDENTS_FAILED", "Bewerken van adresboek en tagnamen is mislukt.");
            T.addTranslation("fr", "STR_EDITING_RESIDENTS_FAILED", "Échec de la modification du carnet d'adresses et des noms de tags.");
            T.addTranslation("es", "STR_EDITING_RESIDENTS_FAILED", "La edición de la agenda y nombres de etiquetas ha fallado.");
            T.addTranslation("de", "STR_EDITING_RESIDENTS_FAILED", "Bearbeiten des Adressbuchs und der Tag-Namen fehlgeschlagen.");
            T.addTranslation("ru", "STR_EDITING_RESIDENTS_FAILED", "Не удалось изменить адресную книгу и имена тегов.");
            T.addTranslation("cs", "STR_EDITING_RESIDENTS_FAILED", "Upravit adresář a názvy štítků se nepodařilo.");
            T.addTranslation("he", "STR_EDITING_RESIDENTS_FAILED", "עריכת ספר הכתובות ושמות התגיות נכשלה.");
            T.addTranslation("pl", "STR_EDITING_RESIDENTS_FAILED", "Edytowanie książki adresowej i nazw tagów nie powiodło się.");
            T.addTranslation("pt", "STR_EDITING_RESIDENTS_FAILED", "A edição do livro de endereços e dos nomes de tags falhou.");
            T.addTranslation("sl", "STR_EDITING_RESIDENTS_FAILED", "Urejanje imenika in imen oznak ni uspelo.");
            T.addTranslation("tr", "STR_EDITING_RESIDENTS_FAILED", "Adres defteri ve etiket adları düzenleme başarısız oldu.");
            T.addTranslation("zh-CN", "STR_EDITING_RESIDENTS_FAILED", "编辑通讯簿和标签名称失败。");
            T.addTranslation("zh-HK", "STR_EDITING_RESIDENTS_FAILED", "編輯通訊簿和標籤名稱失敗。");
            // Here zh-HK and zh-TW differ in the word for "address book": 通訊簿 in zh-HK and 通訊錄 in
            // zh-TW. zh-CN uses 通讯簿, the Simplified form of the zh-HK word.
            T.addTranslation("zh-TW", "STR_EDITING_RESIDENTS_FAILED", "編輯通訊錄和標籤名稱失敗。");

            // The PC cannot reach the Internet at all.
            T.addTranslation("en", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet unreachable. Please check your internet connection.");
            // Each text has two sentences: first that the Internet cannot be reached, then a
            // request to check the connection. Unlike STR_ERR_NO_ACTIVE_NETWORK_INTERFACE, which
            // speaks of the PC's network interfaces, this text says nothing about interfaces.
            T.addTranslation("it", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet non raggiungibile. Controlla la connessione Internet.");
            T.addTranslation("nl", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet niet bereikbaar. Controleer uw internetverbinding.");
            T.addTranslation("nl-BE", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet niet bereikbaar. Controleer uw internetverbinding.");
            T.addTranslation("fr", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet injoignable. Veuillez vérifier votre connexion Internet.");
            T.addTranslation("es", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet no accesible. Por favor, verifique su conexión a Internet.");
            T.addTranslation("de", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet nicht erreichbar. Bitte überprüfen Sie Ihre Internetverbindung.");
            T.addTranslation("ru", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Интернет недоступен. Пожалуйста, проверьте подключение к Интернету.");
            T.addTranslation("cs", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet není dostupný. Zkontrolujte prosím své připojení k internetu.");
            T.addTranslation("he", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "האינטרנט אינו זמין. אנא בדוק את חיבור האינטרנט שלך.");
            T.addTranslation("pl", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Brak dostępu do Internetu. Sprawdź swoje połączenie internetowe.");
            T.addTranslation("pt", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet inacessível. Verifique a sua ligação à Internet.");
            T.addTranslation("sl", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "Internet ni dosegljiv. Preverite svojo internetno povezavo.");
            T.addTranslation("tr", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "İnternete ulaşılamıyor. Lütfen internet bağlantınızı kontrol edin.");
            // zh-CN keeps 互联网 for "Internet" but writes 网络连接 for "network connection" in the
            // second sentence. zh-HK uses 互聯網 and 網絡, and zh-TW uses 網際網路 and 網路, which are the
            // same regional pairs as in the network-interface key.
            T.addTranslation("zh-CN", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "无法访问互联网。请检查您的网络连接。");
            T.addTranslation("zh-HK", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "無法存取互聯網。請檢查您的網絡連線。");
            T.addTranslation("zh-TW", "STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET", "無法存取網際網路。請檢查您的網路連線。");

            // The remote system cannot be reached. The message suggests checking either the local
            // connection or the firewall rules.
            T.addTranslation("en", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Unable to connect to remote system. Please check your internet connection or firewall rules.");
            // The first sentence, "unable to connect to remote system", is the same as the opening
            // of STR_ERR_CONNECTION_SYSTEM_OFFLINE in all seventeen languages. Only the second
            // sentence tells the two messages apart, since this one points at the local connection
            // and firewall.
            T.addTranslation("it", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Impossibile connettersi al sistema remoto. Controlla la connessione Internet o le regole del firewall.");
            T.addTranslation("nl", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Kan geen verbinding maken met het externe systeem. Controleer uw internetverbinding of firewallregels.");
            T.addTranslation("nl-BE", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Kan geen verbinding maken met het externe systeem. Controleer uw internetverbinding of firewallregels.");
            T.addTranslation("fr", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Impossible de se connecter au système distant. Veuillez vérifier votre connexion Internet ou les règles du pare-feu.");
            T.addTranslation("es", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "No se puede conectar al sistema remoto. Verifique su conexión a Internet o las reglas del firewall.");
            T.addTranslation("de", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Verbindung zum entfernten System nicht möglich. Bitte überprüfen Sie Ihre Internetverbindung oder die Firewall-Regeln.");
            T.addTranslation("ru", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Не удалось подключиться к удалённой системе. Проверьте подключение к Интернету или правила брандмауэра.");
            T.addTranslation("cs", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Nelze se připojit ke vzdálenému systému. Zkontrolujte své připojení k internetu nebo pravidla firewallu.");
            T.addTranslation("he", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "לא ניתן להתחבר למערכת המרוחקת. בדוק את חיבור האינטרנט או את כללי חומת האש.");
            T.addTranslation("pl", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Nie można połączyć się ze zdalnym systemem. Sprawdź połączenie internetowe lub reguły zapory.");
            T.addTranslation("pt", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Não foi possível ligar ao sistema remoto. Verifique a sua ligação à Internet ou as regras da firewall.");
            T.addTranslation("sl", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Ni se mogoče povezati z oddaljenim sistemom. Preverite svojo internetno povezavo ali pravila požarnega zidu.");
            T.addTranslation("tr", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Uzak sisteme bağlanılamıyor. Lütfen internet bağlantınızı veya güvenlik duvarı kurallarını kontrol edin.");
            // The Simplified text here speaks of 网络连接, "network connection", rather than the
            // Internet itself. The Traditional texts again split into 網絡 for zh-HK and 網路 for
            // zh-TW.
            T.addTranslation("zh-CN", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "无法连接到远程系统。请检查您的网络连接或防火墙规则。");
            T.addTranslation("zh-HK", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "無法連線至遠端系統。請檢查您的網絡連線或防火牆規則。");
            T.addTranslation("zh-TW", "STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "無法連線至遠端系統。請檢查您的網路連線或防火牆規則。");

            // A remote connection time-out. Despite the key name, the text only mentions a slow or
            // unstable link, not the firewall.
            T.addTranslation("en", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Remote connection timed out. Your internet connection may be too slow or unstable.");
            // The second sentence is hedged in every language, with words such as potrebbe,
            // mogelijk, peut, möglicherweise, может and 可能. It states a possible cause rather than
            // a certain one.
            T.addTranslation("it", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Connessione remota scaduta. La connessione Internet potrebbe essere troppo lenta o instabile.");
            T.addTranslation("nl", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Time-out van de externe verbinding. Uw internetverbinding is mogelijk te traag of onstabiel.");
            T.addTranslation("nl-BE", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Time-out van de externe verbinding. Uw internetverbinding is mogelijk te traag of onstabiel.");
            T.addTranslation("fr", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Délai de connexion distante dépassé. Votre connexion Internet peut être trop lente ou instable.");
            T.addTranslation("es", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Se agotó el tiempo de la conexión remota. Su conexión a Internet puede ser demasiado lenta o inestable.");
            T.addTranslation("de", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Zeitüberschreitung bei der Remote-Verbindung. Ihre Internetverbindung ist möglicherweise zu langsam oder instabil.");
            T.addTranslation("ru", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Превышено время ожидания удалённого подключения. Ваше интернет-соединение может быть слишком медленным или нестабильным.");
            T.addTranslation("cs", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Vypršel časový limit vzdáleného připojení. Vaše internetové připojení může být příliš pomalé nebo nestabilní.");
            T.addTranslation("he", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "פג הזמן לחיבור מרוחק. ייתכן שחיבור האינטרנט שלך איטי מדי או לא יציב.");
            T.addTranslation("pl", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Przekroczono limit czasu połączenia zdalnego. Twoje połączenie internetowe może być zbyt wolne lub niestabilne.");
            T.addTranslation("pt", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Tempo limite da ligação remota excedido. A sua ligação à Internet pode ser demasiado lenta ou instável.");
            // The Slovenian text says the connection has run out with the verb potekla, the same
            // verb as in its STR_ERR_CONNECTION_TIMED_OUT text. The two Slovenian time-out
            // messages differ only in whether they name the remote system and what they suggest
            // next.
            T.addTranslation("sl", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Povezava z oddaljenim sistemom je potekla. Vaša internetna povezava je morda prepočasna ali nestabilna.");
            T.addTranslation("tr", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "Uzak bağlantı zaman aşımına uğradı. İnternet bağlantınız çok yavaş veya kararsız olabilir.");
            // 超时 in the Simplified text and 逾时 in the Traditional ones both mean "timed out", just
            // as they do in STR_ERR_CONNECTION_TIMED_OUT.
            T.addTranslation("zh-CN", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "远程连接超时。您的网络连接可能过慢或不稳定。");
            T.addTranslation("zh-HK", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "遠端連線逾時。您的網絡連線可能過慢或不穩定。");
            T.addTranslation("zh-TW", "STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL", "遠端連線逾時。您的網路連線可能過慢或不穩定。");

            // The remote system appears to be offline. The message asks the installer to check the
            // remote system's own Internet access.
            T.addTranslation("en", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Unable to connect to remote system. Please check that the remote system has a working internet access.");
            // This key and STR_ERR_CONNECTION_TIMED_OUT are the two whose texts point at the
            // remote system's own Internet access. They differ in form: the time-out key asks a
            // question, while this one tells the installer to verify the access.
            T.addTranslation("it", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Impossibile connettersi al sistema remoto. Verifica che il sistema remoto abbia una connessione Internet funzionante.");
            T.addTranslation("nl", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Kan geen verbinding maken met het externe systeem. Controleer of het externe systeem een werkende internetverbinding heeft.");
            T.addTranslation("nl-BE", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Kan geen verbinding maken met het externe systeem. Controleer of het externe systeem een werkende internetverbinding heeft.");
            T.addTranslation("fr", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Impossible de se connecter au système distant. Vérifiez que le système distant dispose d'un accès Internet fonctionnel.");
            T.addTranslation("es", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "No se puede conectar al sistema remoto. Verifique que el sistema remoto tenga acceso a Internet funcional.");
            T.addTranslation("de", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Verbindung zum entfernten System nicht möglich. Bitte überprüfen Sie, ob das entfernte System über eine funktionierende Internetverbindung verfügt.");
            T.addTranslation("ru", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Не удалось подключиться к удалённой системе. Убедитесь, что удалённая система имеет рабочее подключение к Интернету.");
            T.addTranslation("cs", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Nelze se připojit ke vzdálenému systému. Zkontrolujte, zda má vzdálený systém funkční přístup k internetu.");
            T.addTranslation("he", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "לא ניתן להתחבר למערכת המרוחקת. ודא שלמערכת המרוחקת יש גישה לאינטרנט פועלת.");
            T.addTranslation("pl", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Nie można połączyć się ze zdalnym systemem. Sprawdź, czy zdalny system ma działający dostęp do Internetu.");
            T.addTranslation("pt", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Não foi possível ligar ao sistema remoto. Verifique se o sistema remoto tem acesso à Internet funcional.");
            T.addTranslation("sl", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Ni se mogoče povezati z oddaljenim sistemom. Preverite, ali ima oddaljeni sistem delujoč dostop do interneta.");
            T.addTranslation("tr", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "Uzak sisteme bağlanılamıyor. Uzak sistemin çalışan bir internet erişimi olduğundan emin olun.");
            // These three Chinese calls are the last in the method, and it returns right after
            // them. zh-CN writes 互联网访问, zh-HK 互聯網存取 and zh-TW 網際網路存取, the same Internet split as
            // in the other keys.
            T.addTranslation("zh-CN", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "无法连接到远程系统。请检查远程系统是否具有可用的互联网访问。");
            T.addTranslation("zh-HK", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "無法連線至遠端系統。請檢查遠端系統是否具有可用的互聯網存取。");
            T.addTranslation("zh-TW", "STR_ERR_CONNECTION_SYSTEM_OFFLINE", "無法連線至遠端系統。請檢查遠端系統是否具有可用的網際網路存取。");
        }
    }
}
