/*
 * Settings view whose table binds to the shared Settings.Current object while the view is active,
 * and is unbound again to stop bindings.
 */
namespace Pexeso
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class SettingsControl : ContentView
    {
		public SettingsControl()
		{
   			// Loads the XAML and creates tblSettings, which Initialize and Uninitialize use.
   			InitializeComponent();
        }

        public void Initialize()
        {
            // inicializace a zapnuti DataBindings
            this.tblSettings.BindingContext = Settings.Current;
        }

        /// <summary>
        /// Pair with Initialize; setting the context to null detaches the table from
        /// Settings.Current.
        /// </summary>
        public void Uninitialize()
        {
            // vypnuti DataBindings
            this.tblSettings.BindingContext = null;
        }

        public void AddSet(string setName)
        {
        }

        public void RemoveSet(string setName)
        {
        }
    }
}
