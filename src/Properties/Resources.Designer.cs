namespace minermoleGUIcs.Properties {
    /// <summary>
    ///   Stingri tipizēta resursu klase lokalizētu virkņu meklēšanai utt.
    /// </summary>
    // Šī klase ģenerēta automātiski, izmantojot “StronglyTypedResourceBuilder”
    // klasi ar tādu rīku kā ResGen vai Visual Studio. Lai pievienotu vai noņemtu elementu, 
    // rediģējiet .ResX failu un pēc tam palaidiet ResGen ar opciju /str vēlreiz vai pārbūvējiet projektu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Atgriež šai klasei kešatmiņā glabāto ResourceManager.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("minermoleGUIcs.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Ignorē pašreizējā pavediena CurrentUICulture rekvizītu visām resursu uzmeklēšanām, izmantojot šo stingri tipizēto resursu klasi.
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
    }
}
