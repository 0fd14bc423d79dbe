/*
 * Holds the app's server settings and fixed texts as static members of one class. These are the
 * server root, the endpoint addresses built from it, the image roots, the service identifiers and
 * Italian display strings such as the eco messages, the privacy notice and the card terms. BaseURL
 * takes the root from the environment variable when it is set, and otherwise chooses by
 * IsProduction. The endpoint fields join that root to their paths once, during static
 * initialization, and callers fill the {n} placeholders of the templated ones. Only HandlerMyImage
 * reads BaseURL again on each access.
 */
using System;

namespace Zenbedex
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly. Every member is static
    /// and every field is mutable, so any code can reassign a value at run time.
    /// </summary>
    class ConfigurationHelper
    {
        /// <summary>
        /// Keep this declared above the URL fields. Static initializers run in textual order, so if
        /// it came after them, BaseURL would see its default false and every composed URL would get
        /// the non-production host.
        /// </summary>
        public static bool IsProduction = true;
        /// <summary>
        /// This property is computed on each read, so it reflects the environment variable and
        /// IsProduction at the moment of the call. Only HandlerMyImage reads it after type
        /// initialization.
        /// </summary>
        public static string BaseURL {
            get
            {
                // ZENBEDEX_BASE_URL points the app at another server, such as a local one.
                return Environment.GetEnvironmentVariable("ZENBEDEX_BASE_URL") ?? (IsProduction ? "https://api.shop.example/" : "http://192.168.1.11:8082/");
            }
        }
        /// <summary>
        /// Each \r starts a new line, which splits the message into three lines.
        /// </summary>
        public static string EndEco = "Ricordati di\rRispettare la vita,\rl'ambiente e la terra";
        public static string TitleEco = "Scegliere il RIUSO Riduce l’Impatto Ambientale, Diffondilo!";
        /// <summary>
        /// Unlike BaseURL this value ends without a slash and is not built from BaseURL, so a path
        /// appended to it needs its own leading slash.
        /// </summary>
        public static string BaseWebURL = "https://images.shop.example";
        /// <summary>
        /// Each endpoint field is built once, when the class is first used. Changing IsProduction
        /// or the environment variable after that leaves these fields pointing at the first host.
        /// For example, with the variable unset and IsProduction true, this field holds the
        /// production root followed by api/category.
        /// </summary>
        public static string CategoryURL = BaseURL + "api/category";
        public static string ProductsURL = BaseURL + "api/item";
        public static string StoresURL = BaseURL + "api/store";
        public static string SetTaxCodeUrl = BaseURL + "api/AccountHelper/SetTaxCode";
        public static string EditUserURL = BaseURL + "api/Account";
        /// <summary>
        /// Takes three placeholders filled in order: {0} and {1} are path segments, and {2} becomes
        /// the value of type in the query string.
        /// </summary>
        public static string IsValidCardUrl = BaseURL + "api/Point/IsValidCard/{0}/{1}?type={2}";
        public static string AddDeviceURL = BaseURL + "api/AccountHelper/AddDevice";
        public static string RemoveDeviceURL = BaseURL + "api/AccountHelper/RemoveDevice";
        public static string EditPasswordURL = BaseURL + "api/AccountHelper/EditPassword";
        /// <summary>
        /// This one targets a handler path under the root, not the api segment.
        /// </summary>
        public static string EditProfileImage = BaseURL + "Handler/UploadAvatar.ashx";
        public static string SignUpURL = BaseURL + "api/AccountHelper/SignUp";
        /// <summary>
        /// For example, formatting with 12 and 5 gives BaseURL followed by
        /// api/store/12/vote?vote=5.
        /// </summary>
        public static string StoreVoteURL = BaseURL + "api/store/{0}/vote?vote={1}";
        public static string StoreDetailURL = BaseURL + "api/store/detail/{0}";
        public static string StoreDetailInitialURL = BaseURL + "api/store/detailInitial/{0}"; 
        public static string CardURL = BaseURL + "api/point/{0}";
        public static string CardDetailURL = BaseURL + "api/point/{0}/detailed";
        public static string AddCartUrl = BaseURL + "api/order/addcart";
        public static string RemoveCartUrl = BaseURL + "api/order/removefromcart";
        public static string SendOrderUrl = BaseURL + "api/order/sendorder";
        public static string CalcZoneUrl = BaseURL + "api/order/CalcZone";
        public static string CalcGlobalUrl = BaseURL + "api/order/CalcGlobal";
        public static string CalcShipUrl = BaseURL + "api/order/CalcShippment";
        public static string GetChargeObjectUrl = BaseURL + "api/ChargeObject";
        public static string GetPromoEventUrl = BaseURL + "api/PromoEvent";
        public static string ConfigurationURL = BaseURL + "api/configuration";
        /// <summary>
        /// Takes four placeholders, all in the query string: page, offset, national and idStore, in
        /// that order.
        /// </summary>
        public static string NewsURL = BaseURL + "api/news?page={0}&offset={1}&national={2}&idStore={3}";
        public static string NewsDetailsURL = BaseURL + "api/news/{0}";
        public static string PollutionURL = BaseURL + "api/pollution";
        public static string CompetitionUrl = BaseURL + "api/Competition/AskStore/{0}/{1}";
        public static string CompetitionPostUrl = BaseURL + "api/Competition/CompetitionStore";
        /// <summary>
        /// This builds the same address as NewsDetailsURL.
        /// </summary>
        public static string NewsURLSingle = BaseURL + "api/news/{0}";
        public static string LoginUrl = BaseURL + "api/Account/Login";
        public static string FBLoginUrl = BaseURL + "api/AccountHelper/FacebookLogin";
        public static string FBEnableUrl = BaseURL + "api/AccountHelper/facebook";
        public static string LogoutUrl = BaseURL + "api/AccountHelper/Logout";
        public static string TransactionUrl = BaseURL + "api/transaction";
        /// <summary>
        /// Because it is expression-bodied, this property is recomputed on every read, unlike the
        /// fields. It uses the current BaseURL and appends a timestamp down to milliseconds, so
        /// each read gets a different query string that a cache keyed on the URL treats as new. The
        /// {0} username placeholder stays in the result, so callers must format the string after
        /// reading it.
        /// </summary>
        public static string HandlerMyImage => BaseURL + "Handler/GetAvatar.ashx?username={0}&a=" + DateTime.Now.ToString("ddMMyyyyhhmmssfff");
        /// <summary>
        /// Ends with a slash, so a relative name can be appended directly.
        /// </summary>
        public static string imagePath = "https://images.shop.example/images/news/";
        public static string MailTo = "servizioclienti@shop.example";
        /// <summary>
        /// This is a verbatim string, so its line breaks and blank lines are part of the value and
        /// appear exactly as written.
        /// </summary>
        public static string Privacy = @"INFORMATIVA SUL TRATTAMENTO DEI DATI PERSONALI AI SENSI DEGLI ARTT. 13 REG. UE 2016/679 (GDPR) E 13 D.LGS. 196/2003 (CODICE DELLA PRIVACY)



Informazioni sul trattamento e sulla gestione dei dati personali

Il conferimento di un mandato di vendita di beni usati o, in alcuni casi, la manifestazione di interesse per gli oggetti esposti o da esporre, prevede la raccolta dei dati personali dell'interessato. La raccolta avviene presso il zenbedex affiliato, tramite un proprio incaricato, oppure attraverso il conferimento diretto da parte dell’interessato attraverso il sito internet www.shop.example. I dati personali raccolti sono: i dati anagrafici, il codice fiscale, un documento di riconoscimento, il numero di telefono, l’indirizzo e-mail.


Gestione e trattamento

Il Titolare del trattamento dei dati personali è il singolo zenbedex affiliato che ha raccolto i dati. I dati personali sono condivisi dal Titolare con Zenbedex Srl per la gestione dei servizi di assistenza e supporto alla compravendita dei beni, previsti dal contratto di franchising.I dati personali possono essere utilizzati, solo con il consenso dell'interessato, per attività di marketing da parte del zenbedex che ha raccolto i dati personali.


Conservazione

I dati personali raccolti(su supporto fisico ed elettronico) sono conservati e custoditi nella sede di raccolta. Zenbedex Srl conserva la copia elettronica dei dati personali per le finalità sopra descritte e, in particolare, al fine di: A) erogare i servizi di assistenza e supporto alla rete di franchising; B) erogare servizi di assistenza clienti tramite il numero verde; offrire i servizi all’interessato attraverso le Applicazioni per dispositivi mobili che quest’ultimo decida di utilizzare; erogare i servizi di gestione delle vetrine on line.


Diritti dell'interessato

L'interessato può esercitare i propri diritti e prendere visione dell'elenco aggiornato dei trattamenti direttamente presso la sede di raccolta, al numero verde 800.000.000 o all'indirizzo https://www.shop.example/privacy.


Glossario dei termini

Dato personale: qualsiasi informazione riguardante una persona fisica identificata o Identificabile.
Interessato: la persona fisica cui si riferiscono i dati.
Trattamento: qualsiasi operazione o insieme di operazioni, compiute con o senza l'ausilio di processi automatizzati e applicate a dati personali o insiemi di dati personali 
Titolare: la persona fisica o giuridica, l'autorità pubblica, il servizio o altro organismo che, singolarmente o insieme ad altri, determina le finalità e i mezzi del trattamento di dati personali.


INFORMATIVA FIRMA ELETTRONICA SEMPLICE D.LGS. 82/2005 e D.P.C.M.del 22.02.2013

1. La firma elettronica semplice costituisce un'innovativa soluzione informatica che consente ai clienti di firmare elettronicamente il mandato di vendita, la privacy, la lista oggetti ricevuti, la lista oggetti venduti, lista oggetti resi, lista oggetti danneggiati o rotti, lista oggetti mancanti causa furto, l’acconto sul venduto e qualunque altro documento relativo al rapporto contrattuale;

2. la firma elettronica semplice fa parte del più ampio progetto di “Zenbedex digitale” che prevede la riduzione dell'uso di documenti cartacei nella gestione operativa dell’attività del singolo punto vendita, con la progressiva introduzione di documentazione digitale, alla luce della forte sensibilizzazione della rete Zenbedex circa il problema del rispetto dell'ambiente e della limitazione degli sprechi, tematica che rappresenta la filosofia pienamente sposata dalla rete; 

3. la firma elettronica semplice permette di firmare i documenti in formato elettronico mediante l'apposizione da parte del cliente della propria firma su un tablet (tavoletta digitale) collegato alla postazione di lavoro dell'operatore del punto vendita, consentendo di ridurre o eliminare la stampa cartacea dei documenti sopra citati; 

4. per poter sottoscrivere la documentazione per la quale la rete Zenbedex renderà possibile la sottoscrizione con firma elettronica semplice, il cliente deve aver preventivamente accettato il servizio sottoscrivendo l'apposita richiesta di utilizzo ovvero confermare di aver visionato l’informativa presente nei punti vendita e/o sul sito internet all’indirizzo www.shop.example/privacy; 

5. il servizio di firma elettronica semplice consente al cliente di: 
- firmare direttamente sul tablet(tavoletta digitale) con effetto grafico simile alla classica firma autografa su carta; 
- una volta completata la firma: accettare l'operazione premendo con la penna elettronica l'apposito tasto di conferma presente sul tablet(tavoletta digitale); riproporre la firma, premendo con la penna elettronica l'apposito tasto di cancellazione presente sul tablet (tavoletta digitale); annullare definitivamente l'operazione di firma.Al termine, il documento assume caratteristiche tecniche ed informatiche che ne garantiscono l'integrità e non modificabilità; 

6. I dati raccolti attraverso le modalità di cui alla presente informativa saranno conservati in formato pdf su server remoto per la durata di dieci anni complessivi dall’apposizione della firma sul documento.Solo per il primo anno, al fine di migliorare l’operatività, saranno disponibili anche sul computer locale -denominato “principale”- del singolo punto vendita.Il punto vendita avrà accesso ai documenti archiviati mediante una sezione dedicata, accessibile esclusivamente al punto vendita stesso. Con cadenza annuale i documenti in remoto verranno conservati a cura della Zenbedex mediante apposizione della marca temporale; 

7. a semplice richiesta del cliente, dovrà essere fornita liberamente e gratuitamente copia della dichiarazione firmata e delle informazioni di cui alla presente informativa; 

8. in ogni momento, il cliente potrà revocare il consenso prestato all'utilizzo del sistema di firma elettronica semplice.

";
        /// <summary>
        /// Built from BaseURL once at initialization, the same as the endpoint fields above, even
        /// though it is declared after the text constants.
        /// </summary>
        public static string ForgotPasswordUrl = BaseURL + "api/accountHelper/ForgotPassword";
        /// <summary>
        /// These three identifiers are plain literals that do not depend on BaseURL or
        /// IsProduction, so switching servers does not change them.
        /// </summary>
        public static string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
        public static string OneSignalRestApiKey = "YOUR_ONESIGNAL_REST_API_KEY";
        public static string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
        public static string FacebookAppName = "Riù";
        /// <summary>
        /// The \n\n puts a blank line between the card terms and the closing line.
        /// </summary>
        public static string InfoCard = "Questa tessera è di proprietà del gruppo Zenbedex, è strettamente personale e non cedibile a terzi. Essa da diritto ad usufruire delle speciali iniziative e agevolazioni riservate esclusivamente al titolare.\n\nZenbedex s.r.l. Via Esempio 1 Città(Italy)";
        /// <summary>
        /// The links inside this text are literal and do not depend on BaseURL.
        /// </summary>
        public static string Share = "Ciao, ti invito a scaricare l'App Riù. Avrai a disposizione una serie di funzionalità tutte da scoprire. Disponibile sul Play Store http://3di.ng/Z4F e su App Store http://3di.ng/Z4t";
    }
}
