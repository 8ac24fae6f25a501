/*
 * Edits a reader's credential-read audio-visual settings: the LED colour shown when media is
 * accepted, whether an end report beeps, and whether Seos feedback is distinct. The constructor
 * builds three bindable item lists from the given configuration. Each item's change handler writes
 * the user's choice straight back into that configuration, re-encoding visual templates through
 * VisualTemplateEncoderDecoder. The LED choices offered depend on the reader's core board
 * revision, taken from the device context.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;

using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual {
	public class CredentialReadViewModel : ConfigurationViewModelBase {

		/// <summary>
		/// LEDItems, BeepItems and SeosAVItems are filled once by the constructor and bound as the
		/// three setting groups.
		/// </summary>
		public ObservableRangeCollection<ColorSelectionItem> LEDItems { get; } = new ObservableRangeCollection<ColorSelectionItem>();
		public ObservableRangeCollection<BooleanItem> BeepItems { get; } = new ObservableRangeCollection<BooleanItem>();
		public ObservableRangeCollection<BooleanItem> SeosAVItems { get; } = new ObservableRangeCollection<BooleanItem>();
		public DeviceContext deviceContext;

		/// <summary>
		/// Replaces the whole media-accepted template with a single colour event, dropping any
		/// other events it held.
		/// </summary>
		void UpdateColor(VisualMediaAcceptedConfiguration colorConfiguration, LedColor newColor) {
			VisualTemplateEvent colorEvent = new VisualTemplateEvent {
				Option = VisualOptionType.VISUALCOLOR
			};
			colorEvent.LedColor = newColor;
			colorConfiguration.Props.Raw = VisualTemplateEncoderDecoder.Encode(new List<VisualTemplateEvent> { colorEvent });
		}

		/// <summary>
		/// Rebuilds the end-report template as a beep pattern. For two beeps it encodes on, 300 ms,
		/// off, 300 ms, on, 300 ms, off, idle colour: eight events. Zero or fewer beeps encode an
		/// empty list.
		/// </summary>
		void Update(VisualEndReportConfiguration configuration, int numberOfBeeps) {
			List<VisualTemplateEvent> events = new List<VisualTemplateEvent>();
			if (numberOfBeeps > 0) {
				VisualTemplateEvent beepOnEvent = new VisualTemplateEvent { Option = VisualOptionType.BEEPROND, BeeperOn = true };
				VisualTemplateEvent delayEvent = new VisualTemplateEvent { Option = VisualOptionType.LEDMILLISECONDSLEEP, SleepTimeInMs = 300 };
				VisualTemplateEvent beepOffEvent = new VisualTemplateEvent { Option = VisualOptionType.BEEPROND, BeeperOn = false };
				//50% On time
				for (int i = 0; i < numberOfBeeps; i++) {
					events.Add(beepOnEvent);
					events.Add(delayEvent);
					events.Add(beepOffEvent);
                    if (i == numberOfBeeps - 1) {//Last beep needs no delay
                        events.Add(new VisualTemplateEvent { Option = VisualOptionType.VISUALCOLOR, LedColor = LedColor.IDLE });
                    } else {
                        events.Add(delayEvent);
                    }
				}
			}
			configuration.Props.Raw = VisualTemplateEncoderDecoder.Encode(events);
		}

		private void BuildSeosAV(CredentialReadAVConfiguration avConfiguration) {
			BooleanItem item1 = new BooleanItem("Seos Distinct", IsEditable, avConfiguration.IsSeosAVDistinct);
			SeosAVItems.AddRange(new BooleanItem[] { item1 });
			item1.PropertyChanged += (sender, e) => {
				avConfiguration.IsSeosAVDistinct = ((BooleanItem)sender).Selected;
			};
		}

		private void BuildEndReport(VisualEndReportConfiguration endReportConfiguration) {
			var decodeList = VisualTemplateEncoderDecoder.Decode(endReportConfiguration.Props.Raw);
			// Any event with the beeper on counts, so a stored template with several beeps still
			// shows as one checked item; unchecking and rechecking rewrites it as a single beep.
			var beeps = decodeList.FindAll((ev) => { return ev.BeeperOn; }).Count;
			BooleanItem item1 = new BooleanItem("Beep", IsEditable, (beeps > 0));
			BeepItems.AddRange(new BooleanItem[] { item1 });
			item1.PropertyChanged += (sender, e) => {
				Update(endReportConfiguration, ((BooleanItem)sender).Selected ? 1 : 0);
			};
		}

		private void BuildMediaAccepted(VisualMediaAcceptedConfiguration colorConfiguration) {

            VisualTemplateEvent colorEvent = VisualTemplateEncoderDecoder.Decode(colorConfiguration.Props.Raw).Find((ev) => {
                return ev.Option == VisualOptionType.VISUALCOLOR;
            });

            // A template without a colour event is treated as DEFAULT, which preselects the
            // host-controlled choice.
            if (colorEvent == null) {
                colorEvent = new VisualTemplateEvent {
                    Option = VisualOptionType.VISUALCOLOR,
                    LedColor = LedColor.DEFAULT
                };
            }

            ColorSelectionItem redItem = new ColorSelectionItem(LedColor.RED, "Red", colorEvent.LedColor == LedColor.RED);
			ColorSelectionItem greenItem = new ColorSelectionItem(LedColor.GREEN, "Green", colorEvent.LedColor == LedColor.GREEN);
			ColorSelectionItem blueItem = new ColorSelectionItem(LedColor.BLUE, "Blue", colorEvent.LedColor == LedColor.BLUE);
			ColorSelectionItem amberItem = new ColorSelectionItem(LedColor.YELLOW, "Amber", colorEvent.LedColor == LedColor.YELLOW);
			ColorSelectionItem cyanItem = new ColorSelectionItem(LedColor.CYAN, "Cyan", colorEvent.LedColor == LedColor.CYAN);
			ColorSelectionItem magentaItem = new ColorSelectionItem(LedColor.MAGENTA, "Magenta", colorEvent.LedColor == LedColor.MAGENTA);
			ColorSelectionItem whiteItem = new ColorSelectionItem(LedColor.WHITE, "White", colorEvent.LedColor == LedColor.WHITE);
			ColorSelectionItem hostControlledItem = new ColorSelectionItem(LedColor.HOST, "Host Controlled", colorEvent.LedColor == LedColor.HOST || colorEvent.LedColor == LedColor.DEFAULT);
			// Shares LedColor.HOST with the host-controlled item, so on the board that lists it,
			// choosing No Response stores HOST.
			ColorSelectionItem noResponseItem = new ColorSelectionItem(LedColor.HOST, "No Response", colorEvent.LedColor == LedColor.HOST || colorEvent.LedColor == LedColor.DEFAULT);

			// Boards without core-board info get the full colour list; a board revision matching
			// neither listed value leaves LEDItems empty.
			if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo != null) {
				if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.bcfaRENVARENWay5NPA) {
					LEDItems.AddRange(new ColorSelectionItem[] { redItem, greenItem, blueItem, amberItem, cyanItem, magentaItem, whiteItem, hostControlledItem });
				}
				else if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.bcfaRENVARENWay5SBihex) {
					LEDItems.AddRange(new ColorSelectionItem[] { greenItem, noResponseItem});
				}
			}
			else {
				LEDItems.AddRange(new ColorSelectionItem[] { redItem, greenItem, blueItem, amberItem, cyanItem, magentaItem, whiteItem, hostControlledItem });
			}

			// Keeps one colour selected. Selecting an item clears every other item. The
			// configuration is written only on the false branch, which encodes the first
			// still-selected item's colour or falls back to green when none is left.
			foreach (var item in LEDItems) {
				item.PropertyChanged += (sender, args) => {
					var boolArgs = args as BooleanPropertyChangedArgs;
					var thisItem = sender as ColorSelectionItem;

					if (boolArgs.NewValue) {
						foreach (var innerIem in LEDItems) {
							if (innerIem != thisItem) {
								innerIem.Selected = false;
							}
						}
					}
					else {
						bool didUpdate = false;
						foreach (var innerItem in LEDItems) {
							if (innerItem.Selected) {
								UpdateColor(colorConfiguration, innerItem.Color);
								didUpdate = true;
								break;
							}
						}

						if (!didUpdate) {
							// Green appears in every list built above, so the fallback item is
							// always on screen.
							UpdateColor(colorConfiguration, greenItem.Color);
							greenItem.Selected = true;
						}
					}
				};
			}
		}

		public CredentialReadViewModel(bool editable, INavigator navService, CredentialReadAVConfiguration avConfiguration, DeviceContext deviceContext) :
		base(editable, navService) {
			ReaderConfiguration = avConfiguration;
			// The configuration and deviceContext are set before the Build calls, which read them.
			this.deviceContext = deviceContext;
			BuildMediaAccepted(avConfiguration.MediaAcceptedConfiguration);
			BuildEndReport(avConfiguration.EndReportConfiguration);
			BuildSeosAV(avConfiguration);
		}
	}
}
