/*
 * Passes broadcasts from the card-emulation service on to the shared NFC channel. A data broadcast
 * delivers its command bytes to OnReceive, a link-loss broadcast calls OnLinkLoss, and any other
 * action is ignored.
 */
using System;
using Android.Content;
using Android.Util;
using Plugin.NFC.Abstractions;

namespace Plugin.NFC
{
    public class NFCBroadcastReceiver : BroadcastReceiver
    {
        const string TAG = "NFCBroadcastReceiver";
        readonly INFCChannel m_nfcChannel = null;

        public NFCBroadcastReceiver()
        {
            // Reading Current here builds the client if it does not exist yet, so Init should
            // already have run.
            m_nfcChannel = CrossNFC.Current;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case NFCService.ACTION_DATA_AVAILABLE:
                    byte[] data = intent.GetByteArrayExtra(NFCService.EXTRA_DATA);
                    m_nfcChannel.OnReceive(data);
                    break;
                case NFCService.LINK_LOSS_NOTIFICATION:
                    m_nfcChannel.OnLinkLoss();
                    break;
            }
        }
    }
}
