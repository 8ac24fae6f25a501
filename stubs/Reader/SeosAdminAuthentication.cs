// Part of the stand-in for a card reader (a device): the Seos admin authentication that opens a
// configuration session. When the phone takes the reader's SELECT of the mobile Seos admin
// application (9000 instead of 6A82), the reader selects on it the ADFs of its Seos admin key sets
// (configuration item 030107020E00: sets of seven length-prefixed fields, the first being the ADF
// OID): SELECT ADF = 80 A5 04 00 Lc (06 L OID)... A phone whose answer names one of those ADFs
// holds one of the reader's admin keys: the reader reads its admin application's data (GET DATA,
// 00 CA 00 00 00), which authenticates the phone. Either way the reader then selects the operation
// selector, where a phone that did not authenticate ends the session.
using System.Collections.Generic;
using System.Linq;

namespace Reader
{
    public partial class SimulatedReader
    {
        private const string SeosAdminConfigurationOid = "030107020E00";
        private static readonly byte[] SelectAdfHeader = { 0x80, 0xA5, 0x04, 0x00 };
        private static readonly byte[] GetDataCommand = { 0x00, 0xCA, 0x00, 0x00, 0x00 };

        private enum SeosAdminStep
        {
            None,
            SelectAdf,
            GetData
        }

        private SeosAdminStep m_seosAdminStep;

        /// <summary>
        /// Takes the phone's answer to the admin application's SELECT or to the authentication's
        /// last command; true when the reader sent the next authentication command, false when it
        /// goes on to the operation selector.
        /// </summary>
        private bool OnSeosAdminAuthentication(byte[] data, ushort sw, List<byte[]> output)
        {
            var step = m_seosAdminStep;
            m_seosAdminStep = SeosAdminStep.None;
            if (sw != 0x9000)
                return false;
            switch (step)
            {
                case SeosAdminStep.None:
                    var adfs = AdminKeySetAdfs().Select(oid => Tlv(0x06, oid)).ToList();
                    if (adfs.Count == 0)
                        return false;
                    var selection = adfs.SelectMany(tlv => tlv).ToArray();
                    Send(SelectAdfHeader.Concat(new[] { (byte)selection.Length }).Concat(selection).ToArray(), output);
                    m_seosAdminStep = SeosAdminStep.SelectAdf;
                    return true;

                case SeosAdminStep.SelectAdf:
                    if (!NamesAdminKeySet(data))
                        return false;
                    Send(GetDataCommand, output);
                    m_seosAdminStep = SeosAdminStep.GetData;
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>The ADF OIDs of the reader's Seos admin key sets.</summary>
        private List<byte[]> AdminKeySetAdfs()
        {
            var adfs = new List<byte[]>();
            var value = m_store.Get(SeosAdminConfigurationOid) ?? new byte[0];
            int i = 0;
            while (i < value.Length)
            {
                for (int field = 0; field < 7; field++)
                {
                    if (i >= value.Length || value[i] > value.Length - i - 1)
                        return adfs;
                    if (field == 0 && value[i] > 0)
                        adfs.Add(value.Skip(i + 1).Take(value[i]).ToArray());
                    i += value[i] + 1;
                }
            }
            return adfs;
        }

        /// <summary>True when the answer to SELECT ADF holds (06 L OID) for one of the reader's admin key sets.</summary>
        private bool NamesAdminKeySet(byte[] answer)
        {
            var adfs = AdminKeySetAdfs();
            for (int i = 0; i + 1 < answer.Length; i++)
            {
                if (answer[i] != 0x06 || i + 2 + answer[i + 1] > answer.Length)
                    continue;
                var oid = answer.Skip(i + 2).Take(answer[i + 1]).ToArray();
                if (adfs.Any(adf => adf.SequenceEqual(oid)))
                    return true;
            }
            return false;
        }

        private static byte[] Tlv(byte tag, byte[] value)
        {
            return new[] { tag, (byte)value.Length }.Concat(value).ToArray();
        }
    }
}
