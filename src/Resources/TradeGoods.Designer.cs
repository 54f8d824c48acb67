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
    internal class TradeGoods {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TradeGoods() {
        }
        
        /// <summary>
        ///   Returnerer det bufrede ResourceManager-forekomsten som brukes av denne klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PewPew.Resources.TradeGoods", typeof(TradeGoods).Assembly);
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
        
        internal static string Alcohol {
            get {
                return ResourceManager.GetString("Alcohol", resourceCulture);
            }
        }
        
        internal static string Alloys {
            get {
                return ResourceManager.GetString("Alloys", resourceCulture);
            }
        }
        
        internal static string AnimalFeed {
            get {
                return ResourceManager.GetString("AnimalFeed", resourceCulture);
            }
        }
        
        internal static string BiologicalWeapons {
            get {
                return ResourceManager.GetString("BiologicalWeapons", resourceCulture);
            }
        }
        
        internal static string CannedFoods {
            get {
                return ResourceManager.GetString("CannedFoods", resourceCulture);
            }
        }
        
        internal static string Chemicals {
            get {
                return ResourceManager.GetString("Chemicals", resourceCulture);
            }
        }
        
        internal static string Electronics {
            get {
                return ResourceManager.GetString("Electronics", resourceCulture);
            }
        }
        
        internal static string Fabrics {
            get {
                return ResourceManager.GetString("Fabrics", resourceCulture);
            }
        }
        
        internal static string Fertilizers {
            get {
                return ResourceManager.GetString("Fertilizers", resourceCulture);
            }
        }
        
        internal static string FossileFuels {
            get {
                return ResourceManager.GetString("FossileFuels", resourceCulture);
            }
        }
        
        internal static string FreshMeat {
            get {
                return ResourceManager.GetString("FreshMeat", resourceCulture);
            }
        }
        
        internal static string FrozenMeat {
            get {
                return ResourceManager.GetString("FrozenMeat", resourceCulture);
            }
        }
        
        internal static string Fruits {
            get {
                return ResourceManager.GetString("Fruits", resourceCulture);
            }
        }
        
        internal static string Furniture {
            get {
                return ResourceManager.GetString("Furniture", resourceCulture);
            }
        }
        
        internal static string Grains {
            get {
                return ResourceManager.GetString("Grains", resourceCulture);
            }
        }
        
        internal static string HandWeapons {
            get {
                return ResourceManager.GetString("HandWeapons", resourceCulture);
            }
        }
        
        internal static string HeavyWeapons {
            get {
                return ResourceManager.GetString("HeavyWeapons", resourceCulture);
            }
        }
        
        internal static string Knives {
            get {
                return ResourceManager.GetString("Knives", resourceCulture);
            }
        }
        
        internal static string Livestock {
            get {
                return ResourceManager.GetString("Livestock", resourceCulture);
            }
        }
        
        internal static string Medicine {
            get {
                return ResourceManager.GetString("Medicine", resourceCulture);
            }
        }
        
        internal static string Minerals {
            get {
                return ResourceManager.GetString("Minerals", resourceCulture);
            }
        }
        
        internal static string Narcotics {
            get {
                return ResourceManager.GetString("Narcotics", resourceCulture);
            }
        }
        
        internal static string Paper {
            get {
                return ResourceManager.GetString("Paper", resourceCulture);
            }
        }
        
        internal static string Plastics {
            get {
                return ResourceManager.GetString("Plastics", resourceCulture);
            }
        }
        
        internal static string PreciousMetals {
            get {
                return ResourceManager.GetString("PreciousMetals", resourceCulture);
            }
        }
        
        internal static string Robotics {
            get {
                return ResourceManager.GetString("Robotics", resourceCulture);
            }
        }
        
        internal static string Rubber {
            get {
                return ResourceManager.GetString("Rubber", resourceCulture);
            }
        }
        
        internal static string Slaves {
            get {
                return ResourceManager.GetString("Slaves", resourceCulture);
            }
        }
        
        internal static string Spices {
            get {
                return ResourceManager.GetString("Spices", resourceCulture);
            }
        }
        
        internal static string Vegetables {
            get {
                return ResourceManager.GetString("Vegetables", resourceCulture);
            }
        }
        
        internal static string Wood {
            get {
                return ResourceManager.GetString("Wood", resourceCulture);
            }
        }
    }
}
