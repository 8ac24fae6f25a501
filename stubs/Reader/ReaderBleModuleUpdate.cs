// Part of the stand-in for a card reader (a device): the firmware update of its BLE module (a
// Nordic chip). When the phone selects the BLE special mode, the module takes over the link: it
// announces that mode (extension E3 02) on each following link, answers the phone's FW update
// extension (E2) with "bootloader ready" (E3 01), takes the DFU image records (the first is the
// image header: its length, the chip, the new version (2 bytes), the data length (4 bytes) and the
// block size at bytes 12-13; then the data blocks), acknowledging each with E3 01, and on the end of
// image (E4 01) checks that all data came, answers end of transaction (E1 01, or E1 08 on a DFU
// error), restarts (with the new version when an image came) and leaves the special mode.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen;
using Plugin.BLE.Abstractions;

namespace Reader
{
    public partial class SimulatedReader
    {
        private const ulong OperationEnterBleSpecialMode = 0x10;
        private const byte ExtensionEndOfTransaction = 0xE1;
        private const byte ExtensionFirmwareUpdate = 0xE2;
        private const byte ExtensionEndOfImage = 0xE4;
        private const byte DfuError = 0x08;

        private bool m_bleSpecialMode;
        private bool m_dfuOpen;
        private byte[] m_dfuHeader;
        private readonly List<byte> m_dfuData = new List<byte>();

        /// <summary>True while the BLE module runs its special (update) mode.</summary>
        public bool InBleSpecialMode => m_bleSpecialMode;

        private bool OnBleSpecialModeOperation(ulong operation)
        {
            if (operation != OperationEnterBleSpecialMode || m_nodes.BleModuleVersion() == null)
                return false;
            m_bleSpecialMode = true;
            m_dfuOpen = false;
            return true;
        }

        /// <summary>On a new link in the special mode, the module announces it (E3 02).</summary>
        private bool AnnounceBleSpecialMode(List<byte[]> output)
        {
            if (!m_bleSpecialMode)
                return false;
            SendExtension(new byte[] { BleModuleReady, 0x02 }, output);
            return true;
        }

        /// <summary>An extension message for the module in its special mode; false when not in it.</summary>
        private bool OnBleSpecialModeExtension(byte[] message, List<byte[]> output)
        {
            if (!m_bleSpecialMode || message.Length < 1)
                return false;
            if (message[0] == ExtensionFirmwareUpdate)
            {
                m_dfuOpen = true;
                m_dfuHeader = null;
                m_dfuData.Clear();
                SendExtension(new byte[] { BleModuleReady, 0x01 }, output);
            }
            else if (message[0] == ExtensionEndOfImage && m_dfuOpen)
            {
                // Without an image there is nothing to activate: the module keeps its firmware.
                var complete = m_dfuHeader == null || m_dfuData.Count == (int)Util.GetUInt32(m_dfuHeader, 4);
                SendExtension(new byte[] { ExtensionEndOfTransaction, complete ? (byte)0x01 : DfuError }, output);
                m_dfuOpen = false;
                if (complete)
                {
                    if (m_dfuHeader != null)
                    {
                        var module = m_settings.Modules.First(m => string.Equals(m.Node, "SecurityAndCommunication", StringComparison.OrdinalIgnoreCase));
                        module.Version = Util.ByteArrayToHexString(m_dfuHeader, 2, 2) + module.Version.Substring(4);
                    }
                    m_bleSpecialMode = false;
                    Restart();
                }
            }
            return true;
        }

        /// <summary>A DFU image record written to the module: acknowledged with E3 01.</summary>
        private bool OnDfuRecord(byte[] record, List<byte[]> output)
        {
            if (!m_dfuOpen)
                return false;
            if (m_dfuHeader == null)
            {
                if (record.Length < 14 || record[0] != record.Length)
                {
                    SendExtension(new byte[] { ExtensionEndOfTransaction, DfuError }, output);
                    return false;
                }
                m_dfuHeader = record;
            }
            else
            {
                m_dfuData.AddRange(record);
            }
            SendExtension(new byte[] { BleModuleReady, 0x01 }, output);
            return false;
        }

        private static void SendExtension(byte[] message, List<byte[]> output)
        {
            var fragments = new ProtocolV1FragmentList();
            fragments.ComputeProtocolV1FragmentList(message, true);
            output.AddRange(fragments.Fragments.Select(f => f.Encoded));
        }
    }
}
