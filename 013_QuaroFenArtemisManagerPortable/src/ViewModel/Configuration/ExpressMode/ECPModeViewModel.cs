/*
 * Shows the reader's ECP format setting as two mutually exclusive options, ASCII and binary, and
 * writes the chosen one back to the configuration as a format code. Each option is built from the
 * current code, and every option gets the same change handler. When an option is switched on, the
 * handler clears the others. When an option is switched off, the handler stores the code of
 * whichever option is still selected, or falls back to binary if none is.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.ExpressMode
{
    public class ECPModeViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// Order matters: index 0 is ASCII and index 1 is binary, and the fallback at the end of
        /// the handler selects by index.
        /// </summary>
        readonly ObservableRangeCollection<BooleanItem> _formatOptions = null;
        public ObservableRangeCollection<BooleanItem> FormatOptions => _formatOptions;

        public ECPModeViewModel(bool isEditable, INavigator navService, 
                                ECPModeConfiguration eCPModeConfiguration)
			: base(isEditable, navService)
        {
            _formatOptions = new ObservableRangeCollection<BooleanItem>();

            ReaderConfiguration = eCPModeConfiguration;

            // With Format "00", ASCII starts checked and binary unchecked; any code other than
            // "00" or "01" leaves both unchecked.
            var asciiFormatOption = new BooleanItem(Constants.ECP_MODE_TITLE.ASCII,
                                            IsEditable, eCPModeConfiguration.Props.Format == "00");
            var binFormatOption = new BooleanItem(Constants.ECP_MODE_TITLE.BINARY,
                                            IsEditable, eCPModeConfiguration.Props.Format == "01");

            FormatOptions.AddRange(new BooleanItem[] { asciiFormatOption, binFormatOption }, NotifyCollectionChangedAction.Add);

            foreach (BooleanItem item in FormatOptions)
            {
                item.PropertyChanged += (s, e) =>
                {
                    var changed = s as BooleanItem;
                    // The handler assumes every event from these items carries
                    // BooleanPropertyChangedArgs, so the cast throws on any other args type.
                    if (((BooleanPropertyChangedArgs)e).NewValue)
                    {
                        // Only the selection state changes here; if clearing another option raises
                        // its handler with false, that path records the new format.
                        using (var items = FormatOptions.GetEnumerator()) {
                            while (items.MoveNext())
                            {
                                var i = items.Current;
                                if (!ReferenceEquals(i, changed))
                                {
                                    i.Selected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        var found = false;
                        using (var items = FormatOptions.GetEnumerator())
						{
                            while (items.MoveNext())
                            {
                                var i = items.Current;
                                // The first selected option found decides the code, so ASCII wins
                                // if both are somehow selected.
                                if (i.Selected)
                                {
                                    if (i.Title.Equals(Constants.ECP_MODE_TITLE.ASCII))
                                    {
                                        eCPModeConfiguration.Props.Format = "00";
                                    }
                                    else if (i.Title.Equals(Constants.ECP_MODE_TITLE.BINARY))
                                    {
                                        eCPModeConfiguration.Props.Format = "01";
                                    }
                                    found = true;
                                    break;
                                }
                            }
                        }
                        // Unselecting the last selected option re-selects binary, so a format
                        // stays chosen.
                        if (!found)
                        {
                            FormatOptions[1].Selected = true;
                            eCPModeConfiguration.Props.Format = "01";
                        }
                    }
                };
            }
        }
	}
}
