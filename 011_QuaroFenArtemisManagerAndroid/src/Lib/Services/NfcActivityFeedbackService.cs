/*
 * Gives short NFC feedback on the device: a vibration pulse and a sound, each allowed or barred by
 * switches in SettingsService. Init must run first, because it creates the player and vibrator
 * that StartFeedback uses and seeds both switches from the startup defaults.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Plugin.NFC.Abstractions;
using QuaroFen.ArtemisManager.Portable.Services;
using R = QuaroFen.ArtemisManager.Android.Resource;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.NfcActivityFeedbackService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    public class NfcActivityFeedbackService : INFCActivityFeedback
    {
        private Vibrator m_vibrator = null;
        private MediaPlayer m_player = null;

        public void Init(Context context, bool defaultStartupNfcAudioFeedbackEnabledState, bool defaultStartupNfcVibrationFeedbackEnabledState)
        {
            m_player = MediaPlayer.Create(context, R.Raw.feedback_nfc_signal);
            m_vibrator = Vibrator.FromContext(context);
            SettingsService.EnableNFCAudioFeedbackInternal = defaultStartupNfcAudioFeedbackEnabledState;

            // On a device without a vibrator the vibration switch is forced off whatever default
            // was passed in.
            if (m_vibrator.HasVibrator)
            {
                SettingsService.EnableNFCVibrationFeedbackInternal = defaultStartupNfcVibrationFeedbackEnabledState;
            }
            else
            {
                SettingsService.EnableNFCVibrationFeedbackInternal = false;
            }
        }

        public void StartFeedback()
        {
            // Vibration is given only from API 26; older devices get sound alone.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                if (SettingsService.EnableNFCVibrationFeedbackInternal)
                {
                    // Waveform of 0 ms delay then 100 ms vibration; -1 means it plays once without
                    // repeating.
                    m_vibrator.Vibrate(VibrationEffect.CreateWaveform(new long[]{0, 100}, -1));
                }
            }

            if (SettingsService.EnableNFCAudioFeedbackInternal)
            {
                // A sound already playing is left to finish rather than restarted.
                if (!m_player.IsPlaying)
                {
                    m_player.Start();
                }
            }
        }

        public void StopFeedback()
        {
        }
    }
}
