namespace PewPew.Resources {
    /// <summary>
    ///   En sterkt typet ressurs-klasse, for å sjekke igjennom lokaliserte strenger osv.
    /// </summary>
    // Denne klassen ble automatisk generert av StronglyTypedResourceBuilder
    // -klassen via et verktøy som ResGen eller Visual Studio.
    // Når du legger til eller fjerner medlemmer,  må du kjøre dette verktøyet på nytt.
    // For å legge til eller fjerne et medlem, må du endre .ResX-filen og kjøre ResGen
    // på nytt med alternativet /str, eller bygge prosjektet i Visual Studio på nytt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Main {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Main() {
        }
        
        /// <summary>
        ///   Returnerer det bufrede ResourceManager-forekomsten som brukes av denne klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PewPew.Resources.Main", typeof(Main).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overstyrer CurrentUICulture-egenskapen for gjeldende tråd for alle
        ///   ressurs-tilordninger ved å bruke denne sterkt typede ressurs-klassen.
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
        
        internal static string Font_Default_Location {
            get {
                return ResourceManager.GetString("Font_Default_Location", resourceCulture);
            }
        }
        
        internal static string Font_Default_Name {
            get {
                return ResourceManager.GetString("Font_Default_Name", resourceCulture);
            }
        }
        
        internal static string Font_Large_Location {
            get {
                return ResourceManager.GetString("Font_Large_Location", resourceCulture);
            }
        }
        
        internal static string Font_Large_Name {
            get {
                return ResourceManager.GetString("Font_Large_Name", resourceCulture);
            }
        }
        
        internal static string Font_Medium_Location {
            get {
                return ResourceManager.GetString("Font_Medium_Location", resourceCulture);
            }
        }
        
        internal static string Font_Medium_Name {
            get {
                return ResourceManager.GetString("Font_Medium_Name", resourceCulture);
            }
        }
        
        internal static string Font_Small_Location {
            get {
                return ResourceManager.GetString("Font_Small_Location", resourceCulture);
            }
        }
        
        internal static string Font_Small_Name {
            get {
                return ResourceManager.GetString("Font_Small_Name", resourceCulture);
            }
        }
    }
}
