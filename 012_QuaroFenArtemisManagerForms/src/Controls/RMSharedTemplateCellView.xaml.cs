/*
 * Shows one tag per configuration category in a templated cell. The constructor hides all thirteen
 * tags. Whenever the bindable ConfigurationCategory changes, OnPropertyChanged sets each tag's
 * visibility from whether its flag is present in the new value.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    public partial class RMSharedTemplateCellView : ContentView
    {
        public RMSharedTemplateCellView()
        {
            // InitializeComponent loads the XAML and assigns the tag fields, so it has to run
            // before any of the visibility assignments below.
            InitializeComponent();
            // Tags start hidden because OnPropertyChanged recomputes them only once
            // ConfigurationCategory is set, so a view left at the None default shows none.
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
        /// None is the default, and OneWay means values flow from the bound source into this view
        /// only.
        /// </summary>
        public static readonly BindableProperty ConfigurationCategoryProperty = BindableProperty.Create("ConfigurationCategory", typeof(ConfigurationCategoryType), typeof(RMSharedTemplateCellView), ConfigurationCategoryType.None,
BindingMode.OneWay);
        public ConfigurationCategoryType ConfigurationCategory
        {
            get { return (ConfigurationCategoryType)GetValue(ConfigurationCategoryProperty); }
            set { SetValue(ConfigurationCategoryProperty, value); }
        }

        protected override void OnPropertyChanged (string propertyName = null)
        {
            base.OnPropertyChanged (propertyName);

            // Only this property recomputes the tags. HasFlag is true when every bit of the given
            // flag is set, so a value combining Keypad and Key shows at least KeypadTag and
            // KeyTag. Tags follow their flag, not their name: ControllerTag follows
            // PortConfiguration.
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
