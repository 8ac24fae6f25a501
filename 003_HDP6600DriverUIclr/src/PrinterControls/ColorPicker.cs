/*
 * Wraps an inner picker named colorPicker in a WPF user control, keeps the last color it reports
 * in Color, and re-raises changes as its own ColorChanged event only while the mouse is over this
 * control.
 */
using System.Drawing;
using System.Windows;

namespace HDP6600.DriverUI.clr.PrinterControls
{
	using DevExpress.Xpf.Core;
	using DevExpress.Xpf.Editors;
	using System.Windows.Controls;

	public partial class ColorPicker : UserControl
    {
        public ColorEdit Editor { get; set; }

        private Color color;
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public delegate void ColorChangedEventHandler(object sender, Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs e);
        public event ColorChangedEventHandler ColorChanged;

        public ColorPicker()
		{
			InitializeComponent();
			colorPicker.ColorChanged += colorPicker_ColorChanged;
		}

		/// <summary>
		/// Color is updated on every change. The event fires with a fresh args object only when
		/// there is a subscriber and the pointer is over the control, so a change that arrives
		/// without the mouse over it updates Color silently.
		/// </summary>
		private void colorPicker_ColorChanged(object sender, Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs e)
        {
            this.Color = e.Color;

            if (ColorChanged != null)
            {
                if (this.IsMouseOver)
                {
                    Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs args = 
                        new Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs();
                    args.Color = this.Color;
                    ColorChanged(this, args);
                }
            }
        }
	}
}
