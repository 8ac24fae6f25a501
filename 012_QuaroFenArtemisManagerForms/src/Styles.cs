/*
 * Builds the app's shared view styles and publishes them for lookup by key. PrepareGlobalStyles
 * creates seven Style objects, two targeting Button and five targeting Label, each filled from
 * values on the StaticResource helper class. All seven are then added to
 * Application.Current.Resources under string keys. The small action button style and the operation
 * progress label style are also kept in static fields so code can apply them without a resource
 * lookup. The getters return null until PrepareGlobalStyles has run, and the method must run
 * exactly once, after the Application exists.
 */
using QuaroFen.ArtemisManager.Forms.Views.Helpers;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms
{
    public static class Styles
    {
        /// <summary>
        /// Null until PrepareGlobalStyles assigns it; nothing else in the class writes it.
        /// </summary>
        private static Style smallActionButtonStyle;

        /// <summary>
        /// Returns the same instance registered under the SmallActionButtonStyle key, so the code
        /// path and the key path share one Style object.
        /// </summary>
        public static Style SmallActionButtonStyle => smallActionButtonStyle;

        /// <summary>
        /// Null until PrepareGlobalStyles assigns it; nothing else in the class writes it.
        /// </summary>
        private static Style operationProgressInfoItemLabelStyle;

        /// <summary>
        /// Same object as the one registered under the OperationProgressInfoItemLabelStyle key.
        /// </summary>
        public static Style OperationProgressInfoItemLabelStyle => operationProgressInfoItemLabelStyle;

        #region Public methods

        /// <summary>
        /// Needs Application.Current to be set, because the final block dereferences it. A second
        /// call would add keys that are already present, and ResourceDictionary.Add rejects
        /// duplicate keys, so this belongs in one-time startup. Each style is fully built before
        /// the Add calls, so every registered style already carries all of its setters.
        /// </summary>
        public static void PrepareGlobalStyles()
        {
            // Full-size button style, reachable only through the ActionButtonStyle key. Because it
            // is added under a string key it is an explicit style: it applies only to a Button
            // that asks for that key, not to every Button.
            Style actionButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = StaticResource.ActionButtonBackgroundColor
                    },
                    new Setter
                    {
                        Property = Button.FontAttributesProperty,
                        Value = StaticResource.ActionButtonFontAttributes
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = StaticResource.ActionButtonFontFamily
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = StaticResource.ActionButtonFontSize
                    },
                    new Setter
                    {
                        Property = Button.TextColorProperty,
                        Value = StaticResource.ActionButtonTitleColor
                    },
                    new Setter
                    {
                        Property = Button.HeightRequestProperty,
                        Value = StaticResource.ActionButtonHeightRequest
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Assigned to the static field as well as registered, so SmallActionButtonStyle can be
            // set on a Button from code.
            smallActionButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        // Identical to the full-size style except for font size and height
                        // request, which read the SmallActionButton values. A change to any shared
                        // value must be made in both blocks.
                        Property = Button.BackgroundColorProperty,
                        Value = StaticResource.ActionButtonBackgroundColor
                    },
                    new Setter
                    {
                        Property = Button.FontAttributesProperty,
                        Value = StaticResource.ActionButtonFontAttributes
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = StaticResource.ActionButtonFontFamily
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = StaticResource.SmallActionButtonFontSize
                    },
                    new Setter
                    {
                        Property = Button.TextColorProperty,
                        Value = StaticResource.ActionButtonTitleColor
                    },
                    new Setter
                    {
                        Property = Button.HeightRequestProperty,
                        Value = StaticResource.SmallActionButtonHeightRequest
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Label style for info items, reachable only by key. It and the operation progress
            // style below set the same five properties and differ only in which StaticResource
            // values they read.
            Style infoItemLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = StaticResource.InfoItemFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = StaticResource.InfoItemFontFamily
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = StaticResource.InfoItemFontAttributes
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = StaticResource.InfoItemColor
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Kept in its field like the small button style, and registered under its own key at
            // the end.
            operationProgressInfoItemLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = StaticResource.OperationProgressInfoItemFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = StaticResource.OperationProgressInfoItemFontFamily
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = StaticResource.OperationProgressInfoItemFontAttributes
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = StaticResource.OperationProgressInfoItemColor
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Group header labels follow the same five-property shape with GroupHeaderTitle
            // values. No HeightRequest is set, so the label's height comes from its content and
            // layout.
            Style listGroupHeaderLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = StaticResource.GroupHeaderTitleFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = StaticResource.GroupHeaderTitleFontFamily
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = StaticResource.GroupHeaderTitleFontAttributes
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = StaticResource.GroupHeaderTitleColor
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Grouped item labels add two setters the header style lacks: VerticalTextAlignment
            // and a fixed HeightRequest.
            Style listGroupItemLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // VerticalOptions centers the label within its parent's slot, while
                        // VerticalTextAlignment centers the text inside the label's own bounds.
                        // With a HeightRequest taller than one line of text, only the latter keeps
                        // the text in the vertical middle.
                        Property = Label.FontSizeProperty,
                        Value = StaticResource.GroupedItemTitleFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = StaticResource.GroupedItemTitleFontFamily
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = StaticResource.GroupedItemTitleFontAttributes
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = StaticResource.GroupedItemTitleColor
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.HeightRequestProperty,
                        Value = StaticResource.GroupedItemHeightRequest
                    }
                }
            };

            // Side menu labels center their text the same way as grouped items but set no
            // HeightRequest, so their height is not fixed.
            Style listSideMenuItemLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = StaticResource.SideMenuItemTitleFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = StaticResource.SideMenuItemTitleFontFamily
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = StaticResource.SideMenuItemTitleFontAttributes
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = StaticResource.SideMenuItemTitleColor
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    }
                }
            };

            // These key strings are the names pages must use to look the styles up, so renaming
            // one means changing every reference to it. A TargetType mismatch is rejected by
            // Xamarin.Forms when the style is applied, so the Button keys fit only Buttons and the
            // Label keys only Labels.
            Application.Current.Resources.Add("ActionButtonStyle", actionButtonStyle);
            // Adds the instance held in the static field, not a copy.
            Application.Current.Resources.Add("SmallActionButtonStyle", smallActionButtonStyle);
            Application.Current.Resources.Add("InfoItemLabelStyle", infoItemLabelStyle);
            Application.Current.Resources.Add("GroupHeaderLabelStyle", listGroupHeaderLabelStyle);
            Application.Current.Resources.Add("GroupItemLabelStyle", listGroupItemLabelStyle);
            Application.Current.Resources.Add("SideMenuItemLabelStyle", listSideMenuItemLabelStyle);
            // Adds the same instance the OperationProgressInfoItemLabelStyle getter returns.
            Application.Current.Resources.Add("OperationProgressInfoItemLabelStyle", operationProgressInfoItemLabelStyle);
        }

        #endregion
    }
}
