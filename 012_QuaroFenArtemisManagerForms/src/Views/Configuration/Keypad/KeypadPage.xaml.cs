#if KEYPAD_CONFIGURATION
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keypad;
#endif

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.Keypad
{
    /// <summary>
    /// The keypad input format, facility code and backlight. Its view model is built only with
    /// KEYPAD_CONFIGURATION (it is written for another version of KeyPadConfiguration).
    /// </summary>
    public partial class KeypadPage : BasePage
    {
#if KEYPAD_CONFIGURATION
        public KeypadPage(KeypadConfigurationViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
#endif
    }
}
