/*
 * Decodes a hardware work-order code into a SignoHardwareSkew. A Vento code is one found in the
 * known version list or starting with V20; it gets variant 20 and the Vento type. A code of two
 * digits, an optional K and three to five capital letters is split into a variant prefix and
 * letter codes. The lookup table maps each letter code to an enum member name. Any other code
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Helpers;

public class HardwareIdentificationParser : IHardwareIdentificationParser
{
    private Regex WIEGAND_MODELS = new Regex(@"^[0-9]{2}[K]{0,1}[A-Z]{3,5}$");
    /// <summary>
    /// This is used as an index into the HWVersions list, not as a text length.
    /// </summary>
    private readonly int tokenLength = 2;
    /// <summary>
    /// Letters map to enum member names so the parsed values can go back through Enum.Parse. A
    /// letter missing here makes the indexer throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, string> lookup = new Dictionary<string, string>()
        {
            { "X", SignoType.SignoSdkTest.ToString() },
            { "H", SignoType.SignoReader.ToString() },
            { "V", SignoType.VentoReader.ToString() },
            { "N", TerminalType.Contact.ToString() },
            { "T", TerminalType.Contactless.ToString() },
            { "W", PanelColor.White.ToString() },
            { "S", PanelColor.Silver.ToString() },
            { "K", PanelColor.Black.ToString() },
            { "M", PanelColor.Metal.ToString() }
        };

    public SignoHardwareSkew ParseWorkOrder(string WorkOrderString)
    {
        SignoHardwareSkew item = new SignoHardwareSkew();

        if (Constants.VentoHWModelVersion.HWVersions.Contains(WorkOrderString) || WorkOrderString.StartsWith("V20"))
        {
            item.variant = "20";
            item.signoType = SignoType.VentoReader;

            // Only the third entry of the Vento version list sets a contactless terminal and a
            // black front panel. Other Vento codes leave those fields at their defaults.
            if (WorkOrderString.CompareTo(Constants.VentoHWModelVersion.HWVersions[tokenLength]) == 0)
            {
                item.terminalType = (TerminalType)Enum.Parse(typeof(TerminalType), TerminalType.Contactless.ToString());
                item.frontPanelColor = (PanelColor)Enum.Parse(typeof(PanelColor), PanelColor.Black.ToString());
            }
        }
        else if (WIEGAND_MODELS.IsMatch(WorkOrderString))
        {

            List<string> properties = new List<string>();

            Regex reg = new Regex("^[0-9]{2}[K]{0,1}");
            var match = reg.Match(WorkOrderString);

            if (match.Success == false)
            {
                return item;
            };

            // The prefix length is 2, or 3 when the optional K matched, and that prefix becomes
            // the variant. For example, "12KHTKW" gives variant "12K" and leaves "HTKW" for the
            // letter codes.
            var length = 2;
            if (match.Value.Length > 2)
            {
                length++;
            }

            // now that we know how long the first string is we can strip it out our string
            var outputString = WorkOrderString.Substring(WorkOrderString.IndexOf(match.Value) + length);

            item.variant = WorkOrderString.Substring(WorkOrderString.IndexOf(match.Value), length);

            for (int i = 0; i < outputString.Length; i++)
            {
                properties.Add(lookup[outputString[i].ToString()]);
            }

            // Three letters are read as terminal, front colour and back colour. For example,
            // "12NWS" gives Contact, White and Silver, which makes it a SignoLegacyReader. Four or
            // five letters start with the reader type, and a fifth letter is mapped but not used.
            // A letter from the wrong group makes Enum.Parse throw.
            if (properties.Count <= 3)
            {
                item.terminalType = (TerminalType)Enum.Parse(typeof(TerminalType), properties[0]);
                item.frontPanelColor = (PanelColor)Enum.Parse(typeof(PanelColor), properties[1]);
                item.backPanelColor = (PanelColor)Enum.Parse(typeof(PanelColor), properties[2]);

                if (item.frontPanelColor == PanelColor.White && item.backPanelColor == PanelColor.Silver)
                {
                    item.signoType = SignoType.SignoLegacyReader;
                }
                else
                {
                    item.signoType = SignoType.Unknown;
                }
            }
            else
            {
                item.signoType = (SignoType)Enum.Parse(typeof(SignoType), properties[0]);
                item.terminalType = (TerminalType)Enum.Parse(typeof(TerminalType), properties[1]);
                item.frontPanelColor = (PanelColor)Enum.Parse(typeof(PanelColor), properties[2]);
                item.backPanelColor = (PanelColor)Enum.Parse(typeof(PanelColor), properties[3]);
            }
        }
        else
        {
            throw new Exception();
        }

        return item;
    }
}
