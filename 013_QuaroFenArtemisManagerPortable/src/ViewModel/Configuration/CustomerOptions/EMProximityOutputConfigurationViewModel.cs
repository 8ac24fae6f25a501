/*
 * Builds a parity toggle and eight output-format toggles from an EMProximityOutputConfiguration,
 * and keeps the configuration's IsParityEnabled and two-character Format code in step with them.
 * The format toggles behave as a radio group. Checking one unchecks the rest and stores that
 * item's code, while unchecking one stores the code of whichever item is still checked. If
 * unchecking leaves none checked, a fixed item is checked again, so the group does not stay empty.
 * The title-to-code pairs live in FormatCodeFor and are repeated inline in the uncheck branch.
 */
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Properties;
using QuaroFen.ArtemisManager.Portable.ResX;


namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions
{
	public class EMProximityOutputConfigurationViewModel : ConfigurationViewModelBase
	{
		#region Private Field Variables

		private readonly ObservableRangeCollection<BooleanItem> _parityItems = new ObservableRangeCollection<BooleanItem>();
		private readonly ObservableRangeCollection<BooleanItem> _outputFormatOptions = new ObservableRangeCollection<BooleanItem>();

		#endregion

		#region Public properties

		public ObservableRangeCollection<BooleanItem> ParityItems => _parityItems;

		public ObservableRangeCollection<BooleanItem> OutputFormatOptions => _outputFormatOptions;

		#endregion

		public EMProximityOutputConfigurationViewModel(bool isEditable, INavigator navService, EMProximityOutputConfiguration emProximityOutputConfiguration) : base(isEditable, navService)
		{
			ReaderConfiguration = emProximityOutputConfiguration;

			var parityItem = new BooleanItem(Properties.Settings.Parity, this.IsEditable, emProximityOutputConfiguration.Props.IsParityEnabled);
			this.ParityItems.AddRange(new[] { parityItem }, NotifyCollectionChangedAction.Add);

			parityItem.PropertyChanged += (sender, e) =>
			{
				emProximityOutputConfiguration.Props.IsParityEnabled = ((BooleanItem)sender).Selected;
			};

			// This keeps the stored parity in step with the toggle that was built from it.
			emProximityOutputConfiguration.Props.IsParityEnabled = parityItem.Selected;
			// Each format item starts checked only when the stored Format equals its code; for
			// example, Format "03" checks only the 26-bit item, and a code matching none of the
			// eight leaves all of them unchecked.
			var item1 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_ABA10DIGBCD, this.IsEditable, emProximityOutputConfiguration.Props.Format == "04");
			var item2 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_26_BIT, this.IsEditable, emProximityOutputConfiguration.Props.Format == "03");
			var item3 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_32_BIT, this.IsEditable, emProximityOutputConfiguration.Props.Format == "02");
			var item4 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT, this.IsEditable, emProximityOutputConfiguration.Props.Format == "06");
			var item5 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT_MLF, this.IsEditable, emProximityOutputConfiguration.Props.Format == "08");
			var item6 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_40_BIT_RAW, this.IsEditable, emProximityOutputConfiguration.Props.Format == "00");
			var item7 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT, this.IsEditable, emProximityOutputConfiguration.Props.Format == "05");
			var item8 = new BooleanItem(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT_MLF, this.IsEditable, emProximityOutputConfiguration.Props.Format == "07");
			// Items are added in this order, so index positions in OutputFormatOptions run from
			// item1 to item8.
			this.OutputFormatOptions.AddRange(new[] { item1, item2, item3, item4, item5, item6, item7, item8 }, NotifyCollectionChangedAction.Add);

			foreach (var outputFormatOption in this.OutputFormatOptions)
			{
				outputFormatOption.PropertyChanged += (sender, e) =>
				{
					var parentItem = sender as BooleanItem;

					// The handler casts e to BooleanPropertyChangedArgs and branches on NewValue,
					// where true means this item has just been checked.
					if (((BooleanPropertyChangedArgs)e).NewValue)
					{
						// Unchecking the other items here raises their own handlers, which take
						// the else branch and rewrite Format from the first item still checked.
						foreach (var item in this.OutputFormatOptions)
							if (item != parentItem)
								item.Selected = false;

						// If the title matches none of the eight, FormatCodeFor returns null and
						// the existing Format is kept.
						emProximityOutputConfiguration.Props.Format = FormatCodeFor(parentItem) ?? emProximityOutputConfiguration.Props.Format;
					}
					else
					{
						// On uncheck, the first item still checked in list order decides Format,
						// using the same title-to-code pairs as FormatCodeFor.
						var hasSelection = false;

						foreach (var item in this.OutputFormatOptions)
						{
							if (!item.Selected)
								continue;

							if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_ABA10DIGBCD))
								emProximityOutputConfiguration.Props.Format = "04";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_26_BIT))
								emProximityOutputConfiguration.Props.Format = "03";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_32_BIT))
								emProximityOutputConfiguration.Props.Format = "02";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT))
								emProximityOutputConfiguration.Props.Format = "06";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT_MLF))
								emProximityOutputConfiguration.Props.Format = "08";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_40_BIT_RAW))
								emProximityOutputConfiguration.Props.Format = "00";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT))
								emProximityOutputConfiguration.Props.Format = "05";
							else if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT_MLF))
								emProximityOutputConfiguration.Props.Format = "07";

							hasSelection = true;
							break;
						}

						// With nothing checked, the item at index 1 (the 26-bit item, code "03")
						// is checked again, which re-enters the checked branch and sets Format to
						// "03".
						if (!hasSelection)
						{
							//Due to selection restriction
							this.OutputFormatOptions[1].Selected = true;
						}
					}
				};
			}
		}

		/// <summary>
		/// Maps a format item's title to its two-character Format code, or returns null when the
		/// title is none of the eight known titles.
		/// </summary>
		private static string FormatCodeFor(BooleanItem item)
		{
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_ABA10DIGBCD)) return "04";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_26_BIT)) return "03";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_32_BIT)) return "02";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT)) return "06";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_34_BIT_MLF)) return "08";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_40_BIT_RAW)) return "00";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT)) return "05";
			if (item.Title.Equals(Constants.EM_PROXIMITY_OUTPUT_TITLE.EM4102_42_BIT_MLF)) return "07";
			return null;
		}
	}
}
