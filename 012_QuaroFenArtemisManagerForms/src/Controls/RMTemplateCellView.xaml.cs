/*
 * Marks which configuration categories apply to a templated cell by toggling thirteen tag views.
 * All tags are hidden at construction. Each later change of the bindable ConfigurationCategory
 * recomputes every tag, so a flag dropped from the value hides its tag again.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
	public partial class RMTemplateCellView : ContentView
	{
		public RMTemplateCellView ()
		{
            // The tag fields come from the XAML, so they exist only after InitializeComponent has
            // run.
            InitializeComponent();
            // Hidden up front since nothing recomputes the tags until ConfigurationCategory is
            // first assigned.
            AudioVisualTag.IsVisible = false;
            OtherTag.IsVisible = false;
            BLETag.IsVisible = false;
            CredentialTag.IsVisible = false;
            ControllerTag.IsVisible = false;
            CSNTag.IsVisible = false;
            EMTag.IsVisible = false;
            MetalTuningTag.IsVisible = false;
            IntelligentPowerTag.IsVisible = false;
            VelocityCheckTag.IsVisible = false;
            KeypadTag.IsVisible = false;
            KeyTag.IsVisible = false;
            ChuidTag.IsVisible = false;
        }

        /// <summary>
        /// The None default and OneWay binding mean the view only reads the category from its
        /// binding source.
        /// </summary>
        public static readonly BindableProperty ConfigurationCategoryProperty = BindableProperty.Create("ConfigurationCategory", typeof(ConfigurationCategoryType), typeof(RMTemplateCellView), ConfigurationCategoryType.None,
BindingMode.OneWay);
        public ConfigurationCategoryType ConfigurationCategory
        {
            get { return (ConfigurationCategoryType)GetValue(ConfigurationCategoryProperty); }
            set { SetValue(ConfigurationCategoryProperty, value); }
        }

        protected override void OnPropertyChanged (string propertyName = null)
        {
            // The base call runs first so the usual change notification happens before the tags
            // are updated.
            base.OnPropertyChanged (propertyName);

            // A tag is shown when every bit of its flag is present in ConfigurationCategory; for
            // example, a value holding Chuid and Keypad makes at least ChuidTag and KeypadTag
            // visible. Some tags follow differently named flags: CSNTag follows
            // SerialNumbersAndCapabilities, and EMTag follows Em4100.
            if (propertyName == ConfigurationCategoryProperty.PropertyName) 
            {
                AudioVisualTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.AudioVisual);
                BLETag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.BluetoothLowEnergy);
                CredentialTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Credential);
                OtherTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Other);
                ControllerTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.PortConfiguration);
                CSNTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.SerialNumbersAndCapabilities);
                EMTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Em4100);
                MetalTuningTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.MetalTuning);
                IntelligentPowerTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.IntelligentPower);
                VelocityCheckTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.VelocityCheck);
                KeypadTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Keypad);
                KeyTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Key);
                ChuidTag.IsVisible = ConfigurationCategory.HasFlag (ConfigurationCategoryType.Chuid);
            }
        }
	}
}
