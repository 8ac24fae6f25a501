/*
 * Hosts a ribbon form that builds a palette of color tiles, shows variations of one main color and
 * prints them. A color can come from the embedded picker, the eyedropper, a tile click, a swatch
 * chosen on the drawing panel, or typed hex, RGB or HSB values. Each of these paths ends in
 * SetColor or UpdateSelectedSwatchControls, which set the main color on the shared SwatchCanvas,
 * refresh the editors and repaint the panel. The sliders and the adjust radio set how many
 * variations the canvas computes, and which of hue, saturation or luminosity it varies and by what
 * step. Printing builds a fresh SwatchCanvas for each page from the on-screen settings and walks
 * the tiles with currentSwatchIndex, after copying the properties passed to InitializeView into
 * the job's DEVMODE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using HDP6600.DriverUI.clr.Properties;
using HDP6600.DriverUI.dvm;
using Color = System.Drawing.Color;
using System.Runtime.InteropServices;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Windows;
using DevExpress.XtraBars.Ribbon;

namespace HDP6600.DriverUI.clr.PrinterControls
{
    /// <summary>
    /// The form implements IPrinterControl so a host can pass in printer properties through
    /// InitializeView; the rest of its behavior is driven by its own control events.
    /// </summary>
    public class ColorAssist : RibbonForm, IPrinterControl
    {
        /// <summary>
        /// Starting swatch count for the slider and the canvas; InitColorControls uses it in place
        /// of the designer's slider value of 6.
        /// </summary>
        private readonly int _defaultSwatchCount = 7;
        /// <summary>
        /// Starting sensitivity; it replaces the designer's slider value of 8 and must lie within
        /// that slider's range of 2 to 14.
        /// </summary>
        private readonly int _defaultSwatchSensitivity = 5;
        /// <summary>
        /// Stored in rad_adustOption.EditValue, whose handlers cast it to char and switch on 'h',
        /// 's' and 'l'; a value of another type would fail that cast.
        /// </summary>
        private readonly char _defaultAdjustOption = 'l';
        /// <summary>
        /// Mirrors the canvas's AdjustOption; the printed color line names it, and
        /// rad_adustOption_SelectedIndexChanged sets both together.
        /// </summary>
        private AdjustOption adjustOption = AdjustOption.Luminosity;
        private PrinterProperties _printerProps;
        /// <summary>
        /// Last main color chosen; UpdateSelectedSwatchControls replaces it on every call.
        /// </summary>
        private HSLColor _hslColor = new HSLColor(System.Drawing.Color.DodgerBlue);
        private ColorPicker colorPicker;
        /// <summary>
        /// Guard that makes RemoveSelectedSwatches return at once if it is entered again before it
        /// finishes.
        /// </summary>
        private bool currentlyRemovingSwatch = false;
        /// <summary>
        /// Print-job cursor: in mode 1 it indexes checkedSwatchIndices, in mode 2 it indexes the
        /// tiles directly; it is reset to 0 before each job and advanced once per printed page.
        /// </summary>
        private int currentSwatchIndex = 0;
        /// <summary>
        /// Tile indices captured on the first page of a selected-swatches job, so later pages print
        /// the tiles that were checked when printing began.
        /// </summary>
        private List<int> checkedSwatchIndices;
        /// <summary>
        /// 42 color codes that btn_ResetPalette_ItemClick turns into one tile each; the first and
        /// last entries are the same code, so the reset palette holds that color twice.
        /// </summary>
        readonly string[] _arDefaultColors = { "#FF0000", "#FF2600", "#FF4C00", "#FF7200", "#FF9800", "#FFBE00", "#FFE400", "#FFff00", "#D9ff00", "#B3ff00", "#8Dff00", "#67ff00", "#41ff00", "#1Bff00", "#00ff00", "#00ff26", "#00ff4C", "#00ff72", "#00ff98", "#00ffBE", "#00ffE4", "#00ffff", "#00E4ff", "#00BEff", "#0098ff", "#0072ff", "#004Cff", "#0026ff", "#0000ff", "#1B00ff", "#4100ff", "#6700ff", "#8D00ff", "#B300ff", "#D900ff", "#FF00ff", "#FF00E4", "#FF00BE", "#FF0098", "#FF0072", "#FF004C", "#FF0000" };
        private const string swatchPrintFontName = "Arial";
        /// <summary>
        /// On-screen canvas drawn in pnl_swatch and sized in document units; each print page copies
        /// its MainColor and AdjustOption.
        /// </summary>
        private SwatchCanvas _canvas;

        /// <summary>
        /// Maps each validated editor to the message dxErrorProvider1 shows beside it; the change
        /// handlers index it by sender, so every editor they are wired to needs an entry.
        /// </summary>
        private Dictionary<TextEdit, string> _textEditErrors;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup6;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        internal DevExpress.XtraBars.BarButtonItem btn_colorAssist;
        private DevExpress.XtraBars.BarStaticItem spacer;
        internal DevExpress.XtraBars.BarButtonItem btn_ResetPalette;
        internal DevExpress.XtraBars.BarButtonItem btn_removeSwatch;
        internal DevExpress.XtraBars.BarButtonItem btn_addColorToSwatch;
        internal DevExpress.XtraBars.BarButtonItem btn_printSwatch;
        internal DevExpress.XtraBars.BarEditItem rad_swatchPrint;
        internal DevExpress.XtraBars.BarButtonItem btn_generateGradient;
        public DevExpress.XtraBars.BarButtonItem btn_savePalette;
        public DevExpress.XtraBars.BarEditItem bar_saturation;
        internal DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage_colorAssist;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup8;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup5;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup_swatchesToPrint;
        private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar repo_saturaitonTrackBar;
        private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar repo_luminosityTrackBar;
        private DevExpress.XtraEditors.GroupControl grp_rightControls;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private EyedropColorPicker eyedropColorPicker1;
        private DevExpress.XtraEditors.RadioGroup rad_adustOption;
        private DevExpress.XtraEditors.PanelControl pnl_color;
        private System.Windows.Forms.Label lblLumStep;
        private DevExpress.XtraEditors.TextEdit txt_brightness;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
        private DevExpress.XtraEditors.GroupControl grp_colorTiles;
        private DevExpress.XtraEditors.TileControl tile_swatches;
        private DevExpress.XtraEditors.TileGroup tileGroup2;
        private DevExpress.XtraEditors.TrackBarControl track_sensitivity;
        private System.Windows.Forms.Label lbl_luminosity;
        private DevExpress.XtraEditors.LabelControl lbl_sensitivityValue;
        private System.Windows.Forms.Label lbl_hex;
        private System.Windows.Forms.Label lblNumSwatches;
        private DevExpress.XtraEditors.TextEdit txt_b;
        private DevExpress.XtraEditors.LabelControl lbl_swatchCount;
        private DevExpress.XtraEditors.TextEdit txt_hex;
        private DevExpress.XtraEditors.TrackBarControl track_swatchCount;
        private DevExpress.XtraEditors.TextEdit txt_saturation;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.TextEdit txt_r;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.TextEdit txt_g;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.TextEdit txt_hue;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ColorPicker colorPicker1;
        private DevExpress.XtraEditors.PanelControl pnl_swatch;
        private System.Windows.Forms.ColorDialog colorDialog;
        public DevExpress.XtraBars.BarEditItem bar_luminosity;

        /// <summary>
        /// These three calls let btn_printSwatch_ItemClick write into the DEVMODE memory block
        /// returned by GetHdevmode and release that block afterwards.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GlobalLock")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "GlobalUnlock")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
        private static extern bool GlobalFree(IntPtr hMem);

        #region Constructor and Resource loading
        /// <summary>
        /// Removing the resolver before adding it keeps one subscription even when several
        /// instances are created, and the resolver is in place before InitializeComponent creates
        /// the controls.
        /// </summary>
        public ColorAssist()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= EmbeddedAssemblyLoader.FindAssembly;
            AppDomain.CurrentDomain.AssemblyResolve += EmbeddedAssemblyLoader.FindAssembly;
            InitializeComponent();

            InitColorControls();
        }

        /// <summary>
        /// Wires the editors and builds the canvas. The order matters: setting slider values raises
        /// their EditValueChanged handlers, and the palette reset calls SetColor, and both of these
        /// use _canvas and colorPicker.
        /// </summary>
        private void InitColorControls()
        {

            // Matches the tile area to the group's background unless that background is
            // transparent; ColorAssist_Paint repeats this on every paint.
            if (groupControl2.BackColor != Color.Transparent)
                tile_swatches.BackColor = groupControl2.BackColor;

            if (groupControl2.ContentImage != null)
            {
                tile_swatches.BackgroundImage = groupControl2.ContentImage;
                tile_swatches.BackgroundImageLayout = ImageLayout.Tile;
            }

            // The picker lives inside the WPF ElementHost; its ColorChanged event carries picker
            // changes into the rest of the form.
            if (elementHost1.Child is ColorPicker)
            {
                colorPicker = (ColorPicker)elementHost1.Child;
                colorPicker.ColorChanged += new ColorPicker.ColorChangedEventHandler(colorPicker_ColorChanged);
            }

            // Must run before the change handlers are wired, because they look up their messages
            // in _textEditErrors.
            initializeErrorMessages();

            txt_r.EditValueChanged += new EventHandler(RGBTextChanged);
            txt_g.EditValueChanged += new EventHandler(RGBTextChanged);
            txt_b.EditValueChanged += new EventHandler(RGBTextChanged);
            txt_hue.EditValueChanged += new EventHandler(HSBTextChanged);
            txt_saturation.EditValueChanged += new EventHandler(HSBTextChanged);
            txt_brightness.EditValueChanged += new EventHandler(HSBTextChanged);
            txt_hex.EditValueChanged += new EventHandler(txt_hex_EditValueChanged);

            // The canvas has to exist before the slider values are set below, because those
            // assignments raise handlers that use _canvas.
            SizeF canvasSize = GetPanelSizeInDocUnits();
            _canvas = new SwatchCanvas(canvasSize.Width, canvasSize.Height);
            _canvas.SwatchSelectionEvent += _canvas_SwatchSelectionEvent;
            // Assigning Value raises track_swatchCount_EditValueChanged, which also updates the
            // label and the canvas; the next line sets the count again directly.
            track_swatchCount.Value = _defaultSwatchCount;
            _canvas.NumberSwatches = _defaultSwatchCount;
            track_sensitivity.Value = _defaultSwatchSensitivity;
            // Loads the default palette, checks the first tile and makes its color the main color.
            btn_ResetPalette_ItemClick(null, null);
            // The char 'l' selects luminosity; the call at the end of this method then gives the
            // canvas the matching step from track_sensitivity.
            rad_adustOption.EditValue = _defaultAdjustOption;
            adjustOption = AdjustOption.Luminosity;
            _canvas.AdjustOption = adjustOption;
            _canvas.CalculateCanvasColors();
            DrawSwatchArea();
            rad_adustOption_SelectedIndexChanged(null, null);
        }
        #endregion

        #region IPrinterControl Members

        /// <summary>
        /// Stores the properties that printing reads later: the printer name, the model name for
        /// the header and the values copied into the DEVMODE. It must run before
        /// btn_printSwatch_ItemClick, and it returns true.
        /// </summary>
        public bool InitializeView(HDP6600.DriverUI.dvm.PrinterProperties printerProps)
        {
            _printerProps = printerProps;

            return true;
        }

        public void OnClose(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// The hex, hue, saturation and brightness editors each get their own resource message; the
        /// three RGB editors share one.
        /// </summary>
        private void initializeErrorMessages()
        {
            _textEditErrors = new Dictionary<TextEdit, string>()
            {
                {txt_hex, HDP6600.DriverUI.clr.Properties.Resources.NotValidHexColor},
                {txt_r, HDP6600.DriverUI.clr.Properties.Resources.NotValidRGBEntry},
                {txt_g, HDP6600.DriverUI.clr.Properties.Resources.NotValidRGBEntry},
                {txt_b, HDP6600.DriverUI.clr.Properties.Resources.NotValidRGBEntry},
                {txt_hue, HDP6600.DriverUI.clr.Properties.Resources.NotValidHueEntry},
                {txt_saturation, HDP6600.DriverUI.clr.Properties.Resources.NotValidSaturationEntry},
                {txt_brightness, HDP6600.DriverUI.clr.Properties.Resources.NotValidLuminosityEntry}
            };
        }

        #region Ribbon-Related Events

        private void btn_addColorToSwatch_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Adds the picker's current color as a new tile, which then becomes the only checked
            // tile.
            CreateSwatchTile(colorPicker.Color);
        }

        private void btn_removeSwatch_ItemClick(object sender, ItemClickEventArgs e)
        {
            RemoveSelectedSwatches();
        }

        /// <summary>
        /// Rebuilds the tile group from _arDefaultColors. CreateSwatchTile leaves only the newest
        /// tile checked, so after the loop the last tile is checked; the loop below clears every
        /// check, and then the first tile is checked and its color applied.
        /// </summary>
        private void btn_ResetPalette_ItemClick(object sender, ItemClickEventArgs e)
        {
            tileGroup2.Items.Clear();

            foreach (string c in this._arDefaultColors)
            {
                CreateSwatchTile(ColorTranslator.FromHtml(c));
            }

            foreach (TileItem item in tileGroup2.Items)
            {
                item.Checked = false;
            }
            if (tileGroup2.Items.Count > 0)
            {
                tileGroup2.Items[0].Checked = true;
            }
            else
            {
                // With no tiles there is no color to apply.
                return;
            }
            SetColor(tileGroup2.Items[0].Appearance.BackColor);
        }
        #endregion

        /// <summary>
        /// Replaces the tiles with 48 hues at the saturation and luminosity from the ribbon
        /// sliders, each slider value scaled from 0–100 to 0–1.
        /// </summary>
        private void btn_generateGradient_ItemClick(object sender, ItemClickEventArgs e)
        {
            tileGroup2.Items.Clear();
            double luminosity = Convert.ToDouble(bar_luminosity.EditValue) / 100;
            double saturation = Convert.ToDouble(bar_saturation.EditValue) / 100;
            double numSwatches = 48;
            // 240 / 48 = 5, so the loop makes hues 0, 5, 10 … 235, one tile each; with the default
            // sliders of 100 and 50, every tile is HSLColor(h, 1.0, 0.5).
            var colorStepUnits = 240 / numSwatches;
            for (double i = 0; i < 240; i += colorStepUnits)
            {
                this.CreateSwatchTile(new HSLColor(i, saturation, luminosity));
            }
        }

        /// <summary>
        /// Prints one page per swatch in the mode chosen in rad_swatchPrint (0 current, 1 selected,
        /// 2 all); the button stays disabled until Print returns.
        /// </summary>
        private void btn_printSwatch_ItemClick(object sender, ItemClickEventArgs e)
        {
            btn_printSwatch.Enabled = false;
            // Mode 1 with no checked tile would print no swatch, so the user is told and no job
            // starts.
            if (Convert.ToInt32(rad_swatchPrint.EditValue) == 1)
            {
                //If user doesn't have any swatches selected, throw up a message box and stop
                bool bFoundChecked = false;
                foreach (TileItem item in tileGroup2.Items)
                {
                     if (item.Checked)
                        bFoundChecked = true;
                }
                if (!bFoundChecked)
                {
                    XtraMessageBox.Show(HDP6600.DriverUI.clr.Properties.Resources.SelectSwatchesToPrint);
                    btn_printSwatch.Enabled = true;
                    return;
                }
            }
            // Page state is reset for each job; printDoc_PrintPage fills checkedSwatchIndices on
            // its first page and advances currentSwatchIndex.
            if (checkedSwatchIndices == null)
            {
                checkedSwatchIndices = new List<int>();
            }
            checkedSwatchIndices.Clear();
            currentSwatchIndex = 0;
            try
            {
                // StandardPrintController prints without the progress dialog that a PrintDocument
                // shows by default.
                StandardPrintController printController = new StandardPrintController();
                PrintDocument swatchDoc = new PrintDocument();
                swatchDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);

                PrintDialog dlgPrintDialog = new PrintDialog();
                swatchDoc.PrinterSettings.PrinterName = _printerProps.PrinterName;
                swatchDoc.PrintController = printController;
                swatchDoc.DocumentName = "TestPrint";
                dlgPrintDialog.Document = swatchDoc;

                // GetHdevmode returns a global-memory copy of the DEVMODE. The copy is locked to
                // get a pointer, filled from _printerProps, unlocked, handed back with
                // SetHdevmode, and then freed because the copy belongs to the caller.
                IntPtr hDevmode = swatchDoc.PrinterSettings.GetHdevmode(swatchDoc.PrinterSettings.DefaultPageSettings);

                //lock the handle and get a pointer
                IntPtr ptrMain = GlobalLock(hDevmode);

                //Copy over our new settings
                PrinterDevmode.PropertiesToDevmode(ptrMain, _printerProps);

                //unlock the handle once we're done and apply the new settings
                GlobalUnlock(ptrMain);
                // SetHdevmode copies the edited DEVMODE into the printer settings, which is why
                // the memory block can be freed on the next line.
                swatchDoc.PrinterSettings.SetHdevmode(hDevmode);
                GlobalFree(hDevmode);

                //If, after the above settings are applied to the printer, it's still valid, then let's print
                if (swatchDoc.PrinterSettings.IsValid)
                {
                    // Pages print in landscape; printDoc_PrintPage scales PageBounds to get its
                    // drawing area, so a landscape letter page gives 3300 by 2550 document units.
                    swatchDoc.DefaultPageSettings.Landscape = true;
                    swatchDoc.Print();
                }
            }
            catch (Exception)
            {
            }
            // Runs whether printing succeeded or threw, because the catch above lets execution
            // continue here.
            btn_printSwatch.Enabled = true;
        }

        private void btn_savePalette_ItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (TileItem item in tileGroup2.Items)
            {
                tileGroup2.Items.IndexOf(item);
            }
        }

        /// <summary>
        /// Converts pnl_swatch's pixel size to document units of 1/300 inch at the form's actual
        /// DPI; a 400-pixel-wide panel at 96 DPI gives 400 × 300 / 96 = 1250 units.
        /// </summary>
        private SizeF GetPanelSizeInDocUnits()
        {
            using (Graphics g = this.CreateGraphics())
            {
                return new SizeF
                {
                    Width = (float)pnl_swatch.Width * 300 / (float)g.DpiX,
                    Height = (float)pnl_swatch.Height * 300 / (float)g.DpiY
                };

            }
        }

        #region Printing
        //this function is what actually prints the swatches
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            //page bounds are in hundredths of an inch, document units are 1/300 inch
            float fPageWidth = e.PageBounds.Width * 3f;
            float fPageHeight = e.PageBounds.Height * 3f;
            // Vertical offset applied before the canvas is drawn, which leaves room for the header
            // and date lines; 125 units is about 0.42 inch.
            float fHeaderHeight = 125f;

            // The canvas takes the full page width and half the page height, for example 3300 by
            // 1275 units on a landscape letter page.
            SwatchCanvas canvas = new SwatchCanvas(fPageWidth, fPageHeight / 2f);
            string strColor = string.Empty;

            // Copies the on-screen adjust choice and sensitivity into this page's canvas; this
            // switch has no default branch, so an unmatched value leaves AdjustOption and the
            // steps untouched here.
            switch ((char)rad_adustOption.EditValue)
                {
                    case 'h':
                        canvas.AdjustOption = AdjustOption.Hue;
                        canvas.HueStep = track_sensitivity.Value;
                        break;
                    case 's':
                        canvas.AdjustOption = AdjustOption.Saturation;
                        canvas.SatStep = track_sensitivity.Value;
                        break;
                    case 'l':
                        canvas.AdjustOption = AdjustOption.Luminosity;
                        canvas.LumStep = track_sensitivity.Value;
                        break;
                }
                canvas.NumberSwatches = Convert.ToInt32(track_swatchCount.EditValue);
                switch (Convert.ToInt32(rad_swatchPrint.EditValue))
                {
                    // One page only, using the on-screen canvas color and the hex editor's text as
                    // its label.
                    case 0: // current swatch
                        e.HasMorePages = false;
                        canvas.MainColor = _canvas.MainColor;
                        strColor = txt_hex.Text;
                        canvas.AdjustOption = _canvas.AdjustOption;
                        canvas.CalculateCanvasColors();
                        break;
                    case 1: // selected swatches
                        //If print list is empty, then get swatches that are currently selected
                        if (checkedSwatchIndices.Count == 0)
                        {
                            // Indices are collected in collection order, so pages follow the tile
                            // order of the palette.
                            foreach (TileItem item in tileGroup2.Items)
                            {
                                if (item.Checked)
                                {
                                    checkedSwatchIndices.Add(tileGroup2.Items.IndexOf(item));
                                }
                            }
                        }

                        if (currentSwatchIndex <= checkedSwatchIndices.Count && checkedSwatchIndices.Count > 0)
                        {
                            // The tile's normal back color becomes the page's main color, and its
                            // Tag, the hex string set in CreateSwatchTile, labels the page.
                            canvas.MainColor = (HSLColor)tileGroup2.Items[checkedSwatchIndices[currentSwatchIndex]].AppearanceItem.Normal.BackColor;
                            strColor = tileGroup2.Items[checkedSwatchIndices[currentSwatchIndex]].Tag.ToString();
                            canvas.AdjustOption = _canvas.AdjustOption;
                            canvas.CalculateCanvasColors();
                        }
                        break;
                    case 2: // all swatches
                        // currentSwatchIndex indexes the tiles directly here, one page per tile.
                        canvas.MainColor = (HSLColor)tileGroup2.Items[currentSwatchIndex].AppearanceItem.Normal.BackColor;
                        strColor = tileGroup2.Items[currentSwatchIndex].Tag.ToString();
                        canvas.AdjustOption = _canvas.AdjustOption;
                        canvas.CalculateCanvasColors();
                        break;
                }


                Graphics graph = e.Graphics;


                //WE WILL PRINT EVERYTHING IN DOC UNITS
                graph.PageUnit = GraphicsUnit.Document;

                // The header resource is a format string filled with the model name and the
                // current year; the color line gets the hex label, the sensitivity and the name of
                // adjustOption.
                string strPrintName = HDP6600.DriverUI.clr.Properties.Resources.ColorAssistPrintHeader;
                string strModelName = _printerProps.ModelName;
                int nYear = DateTime.Now.Year;
                string strHeader = string.Format(strPrintName, strModelName, nYear.ToString());
                // The "f" format gives the long date with a short time in the current culture.
                string strDateTime = DateTime.Now.ToString("f");
                string strPrinterName = e.PageSettings.PrinterSettings.PrinterName;
                string strColorLine = string.Format(HDP6600.DriverUI.clr.Properties.Resources.ColorAssistPrintColorLine, strColor, track_sensitivity.EditValue, Enum.GetName(typeof(AdjustOption), adjustOption));
                // The font size of 8 is in points, so the text keeps its printed size even though
                // the page unit is Document.
                System.Drawing.Font headingFont = new System.Drawing.Font(swatchPrintFontName, 8);
                System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.Black);
                // PageUnit was set first, so these sizes come back in document units and the
                // centering math below uses the same units as fPageWidth.
                SizeF headerSize = graph.MeasureString(strHeader, headingFont);
                SizeF dateSize = graph.MeasureString(strDateTime, headingFont);
                SizeF printerSize = graph.MeasureString(strPrinterName, headingFont);
                SizeF colorLineSize = graph.MeasureString(strColorLine, headingFont);

                //header and date centered at the top, printer and color line centered at the bottom
                graph.DrawString(strHeader, headingFont, brush, new PointF((fPageWidth - headerSize.Width) / 2, 0.8f * headerSize.Height));
                // The top lines sit 0.8 and 1.8 line heights down the page; the bottom lines sit
                // three and two line heights above the bottom edge, both measured with the color
                // line's height.
                graph.DrawString(strDateTime, headingFont, brush, new PointF((fPageWidth - dateSize.Width) / 2, 1.8f * dateSize.Height));
                graph.DrawString(strPrinterName, headingFont, brush, new PointF((fPageWidth - printerSize.Width) / 2, fPageHeight - 3 * colorLineSize.Height));
                graph.DrawString(strColorLine, headingFont, brush, new PointF((fPageWidth - colorLineSize.Width) / 2, fPageHeight - 2 * colorLineSize.Height));

                //draw swatches just below header
                graph.TranslateTransform(0, fHeaderHeight);
                // Print passes true here, while panelSwatch_Paint passes false for the screen.
                canvas.DrawObject(graph, true);
                
                //After page gets printed, check to see if there's another page for printing or not
                if (Convert.ToInt32(rad_swatchPrint.EditValue) == 1)
                {
                    // With 3 checked tiles, pages print at indices 0, 1 and 2; after index 2
                    // (Count - 1), HasMorePages is false and the job ends.
                    if (currentSwatchIndex < checkedSwatchIndices.Count - 1)
                    {
                        e.HasMorePages = true;
                        currentSwatchIndex++;
                    }
                    else
                    {
                        e.HasMorePages = false;
                    }
                }
                else if (Convert.ToInt32(rad_swatchPrint.EditValue) == 2)
                {
                    // Stops after the last tile, so a reset palette of 42 tiles prints 42 pages.
                    if (tileGroup2.Items.Count - 1 == currentSwatchIndex)
                    {
                        e.HasMorePages = false;
                    }
                    else
                    {
                        currentSwatchIndex++;
                        e.HasMorePages = true;
                    }
                }
            
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Handles the canvas's selection event by making the chosen swatch the main color and
        /// passing it on to the editors and the picker.
        /// </summary>
        private void _canvas_SwatchSelectionEvent(object sender, SwatchCanvas.SwatchSelectionEventArgs e)
        {
            UpdateSelectedSwatchControls(e.SelectedColor);
            UpdateColorSelectionControls(e.SelectedColor);
            colorPicker.colorPicker.SetColor(e.SelectedColor);
        }

        /// <summary>
        /// Formats R, G and B as two uppercase hex digits each and drops alpha; Color.FromArgb(255,
        /// 38, 0) gives "#FF2600".
        /// </summary>
        public static string ColorToHex(Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>
        /// Forces full opacity before passing the color on, so a color with alpha 0 still fills the
        /// preview; the picker, canvas, editors and preview panel all receive the same value.
        /// </summary>
        private void SetColor(Color color)
        {
            Color fullcolor = Color.FromArgb(255, color);
            colorPicker.colorPicker.SetColor(fullcolor);
            UpdateSelectedSwatchControls((HSLColor)fullcolor);
            UpdateColorSelectionControls((HSLColor)fullcolor);
            pnl_color.BackColor = fullcolor;
        }

        private void colorPicker_ColorChanging(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only PickerColorChangedEventArgs carries a color, so other argument types are ignored;
        /// pnl_color is updated inside UpdateSelectedSwatchControls.
        /// </summary>
        private void colorPicker_ColorChanged(object sender, EventArgs e)
        {

            Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs eventArgs = e as Kaxaml.Plugins.ColorPicker.PickerColorChangedEventArgs;

            if (eventArgs != null)
            {
                UpdateSelectedSwatchControls((HSLColor)eventArgs.Color);
                UpdateColorSelectionControls((HSLColor)eventArgs.Color);
            }
        }

        /// <summary>
        /// Rewrites every editor from one color. The editors are disabled while their text changes,
        /// and a disabled control cannot hold focus, so the ContainsFocus checks in the change
        /// handlers do not turn these writes back into a color.
        /// </summary>
        private void UpdateColorSelectionControls(HSLColor colorHSL)
        {
            txt_hex.Enabled = false;
            txt_r.Enabled = false;
            txt_g.Enabled = false;
            txt_b.Enabled = false;
            txt_hue.Enabled = false;
            txt_saturation.Enabled = false;
            txt_brightness.Enabled = false;

            Color colorRGB = (Color)colorHSL;
            txt_hex.Text = ColorToHex(colorRGB);
            txt_r.Text = colorRGB.R.ToString("##0");
            txt_g.Text = colorRGB.G.ToString("##0");
            txt_b.Text = colorRGB.B.ToString("##0");
            txt_hue.Text = colorHSL.Hue.ToString("##0");
            // Saturation and luminosity are fractions shown as whole percents and truncated, so
            // 0.456 becomes 45.
            int sat = (int)(colorHSL.Saturation * 100);
            int lum = (int)(colorHSL.Luminosity * 100);
            txt_saturation.Text = sat.ToString("##0");
            txt_brightness.Text = lum.ToString("##0");

            txt_hex.Enabled = true;
            txt_r.Enabled = true;
            txt_g.Enabled = true;
            txt_b.Enabled = true;
            txt_hue.Enabled = true;
            txt_saturation.Enabled = true;
            txt_brightness.Enabled = true;
        }

        /// <summary>
        /// Makes color the canvas's main color, recomputes the variations and queues a repaint; the
        /// hex editor is written here as well, so callers that also call
        /// UpdateColorSelectionControls write it twice with the same value.
        /// </summary>
        private void UpdateSelectedSwatchControls(HSLColor color)
        {
            _hslColor = color;
            txt_hex.Text = ColorToHex(color);
            _canvas.MainColor = _hslColor;
            pnl_color.BackColor = _canvas.MainColor;
            _canvas.CalculateCanvasColors();
            DrawSwatchArea();
        }

        /// <summary>
        /// Invalidate only queues a repaint; panelSwatch_Paint does the drawing.
        /// </summary>
        private void DrawSwatchArea()
        {
            this.pnl_swatch.Invalidate();
        }

        private void panelSwatch_Paint(object sender, PaintEventArgs e)
        {
            _canvas.DrawObject(e.Graphics, false);
        }

        /// <summary>
        /// Converts the mouse position from pixels to document units at a fixed 96 DPI; a click at
        /// x = 96 becomes 300, which is one inch.
        /// </summary>
        private void panelSwatch_MouseUp(object sender, MouseEventArgs e)
        {
            PointF clickPoint = new PointF(e.X * 300.0f / 96.0f, e.Y * 300.0f / 96.0f);
            _canvas.HitTest(clickPoint);

            DrawSwatchArea();
        }

        /// <summary>
        /// Resize can fire while InitializeComponent lays out the form, before InitColorControls
        /// creates _canvas, hence the null check.
        /// </summary>
        private void panelSwatch_Resize(object sender, EventArgs e)
        {
            if (_canvas != null)
            {
                _canvas.CanvasSize = GetPanelSizeInDocUnits();
                _canvas.CalculateCanvasColors();

                DrawSwatchArea();
            }
        }

        #endregion

        #region Possibly Change when Sat/Lum Bars Call Screen-Invalidation

        /// <summary>
        /// Maps the radio's char value to an AdjustOption on both the field and the canvas, and
        /// gives the canvas the current sensitivity as the step for that option; any other value
        /// falls back to luminosity.
        /// </summary>
        private void rad_adustOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((char)rad_adustOption.EditValue)
            {
                case 'h':
                    _canvas.AdjustOption = adjustOption = AdjustOption.Hue;
                    _canvas.HueStep = track_sensitivity.Value;
                    break;

                case 's':
                    _canvas.AdjustOption = adjustOption = AdjustOption.Saturation;
                    _canvas.SatStep = track_sensitivity.Value;
                    break;

                case 'l':
                default:
                    _canvas.AdjustOption = adjustOption = AdjustOption.Luminosity;
                    _canvas.LumStep = track_sensitivity.Value;
                    break;
            }
            _canvas.CalculateCanvasColors();
            DrawSwatchArea();
        }
        #endregion

        #region IPrinterControl Members

        public void UpdateControl(CancellationToken cancelToken)
        {
        }

        public void LoadSavedSwatches()
        {
        }
        #endregion

        #region Color hex code/RGB/HSB conversions

        /// <summary>
        /// Acts only on user typing, because text written by code while the editor lacks focus is
        /// skipped. Only '#' followed by exactly six hex digits is applied, as in "#1B00ff";
        /// "FF0000" or "#FFF" shows the hex error instead.
        /// </summary>
        private void txt_hex_EditValueChanged(object sender, EventArgs e)
        {
            if (txt_hex.ContainsFocus)
            {
                dxErrorProvider1.ClearErrors();
                Regex r = new Regex(@"^#([A-Fa-f0-9]{6})$");
                if (r.IsMatch(txt_hex.Text))
                    SetColor(ColorTranslator.FromHtml(txt_hex.Text));
                else
                    dxErrorProvider1.SetError(txt_hex, _textEditErrors[txt_hex]);
            }
        }

        /// <summary>
        /// Accepts 0 to 255 with up to three digits and allows leading zeros, so "007" and "255"
        /// pass while "256" or an empty box fails.
        /// </summary>
        private void RGBTextChanged(object sender, EventArgs e)
        {
            if (!(sender is TextEdit))
                return;
            if (!((TextEdit)sender).ContainsFocus)
                return;

            // Clearing first means only the editor being edited can show an error; errors shown on
            // other editors disappear.
            dxErrorProvider1.ClearErrors();
            Regex r = new Regex(@"^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$");
            if (!r.IsMatch(((TextEdit)sender).Text))
            {
                dxErrorProvider1.SetError((TextEdit)sender, _textEditErrors[(TextEdit)sender]);
                return;
            }

            if (((TextEdit)sender).ContainsFocus)
            {
                try
                {
                    // The other two RGB editors are read as they stand; if their text cannot be
                    // converted, the exception is swallowed and no color changes.
                    HSLColor colorHSL = new HSLColor(GetColorFromRGBTextEditors());

                    colorPicker.colorPicker.SetColor(colorHSL);
                    UpdateSelectedSwatchControls(colorHSL);
                    pnl_color.BackColor = colorHSL;
                    // The hex editor is already written by UpdateSelectedSwatchControls, so only
                    // the HSB editors are set here.
                    txt_hue.Text = colorHSL.Hue.ToString("##0");
                    int sat = (int)(colorHSL.Saturation * 100);
                    int lum = (int)(colorHSL.Luminosity * 100);
                    txt_saturation.Text = sat.ToString("##0");
                    txt_brightness.Text = lum.ToString("##0");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Unlike RGBTextChanged, this validates even when the editor lacks focus, so text written
        /// by code is also checked; only a focused editor turns its value into a color.
        /// </summary>
        private void HSBTextChanged(object sender, EventArgs e)
        {
            if (!(sender is TextEdit))
                return;

            dxErrorProvider1.ClearErrors();
            // Hue accepts 0 to 360 ("360" passes, "361" fails); saturation and brightness accept 0
            // to 100 without leading zeros, so "05" fails.
            Regex r = (sender == txt_hue) ? new Regex(@"^([01]?[0-9]?[0-9]|2[0-9][0-9]|3[0-5][0-9]|360)$")
                                          : new Regex(@"^([1-9]\d?|0|100)$");

            if (!r.IsMatch(((TextEdit)sender).Text))
            {
                dxErrorProvider1.SetError((TextEdit)sender, _textEditErrors[(TextEdit)sender]);
                return;
            }

            if (((TextEdit)sender).ContainsFocus)
            {
                try
                {
                    Color colorRGB = Color.FromArgb(255, GetColorFromHSBTextEditors());

                    colorPicker.colorPicker.SetColor(colorRGB);
                    UpdateSelectedSwatchControls(colorRGB);
                    pnl_color.BackColor = colorRGB;
                    // UpdateColorSelectionControls is not called on this path, so the hex and RGB
                    // editors are written directly.
                    txt_hex.Text = ColorToHex(colorRGB);
                    txt_r.Text = colorRGB.R.ToString("##0");
                    txt_g.Text = colorRGB.G.ToString("##0");
                    txt_b.Text = colorRGB.B.ToString("##0");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws on empty or non-numeric text, and FromArgb throws on values
        /// outside 0–255; RGBTextChanged catches both.
        /// </summary>
        private Color GetColorFromRGBTextEditors()
        {
            return Color.FromArgb(Convert.ToInt32(txt_r.Text), Convert.ToInt32(txt_g.Text), Convert.ToInt32(txt_b.Text));
        }

        /// <summary>
        /// Hue is used as typed, while saturation and brightness are scaled from percent, so 200,
        /// 50 and 40 become Hue 200, Saturation 0.5 and Luminosity 0.4.
        /// </summary>
        private Color GetColorFromHSBTextEditors()
        {
            HSLColor colorHSL = new HSLColor();

            colorHSL.Hue = Convert.ToDouble(txt_hue.Text);
            colorHSL.Saturation = Convert.ToDouble(txt_saturation.Text) / 100;
            colorHSL.Luminosity = Convert.ToDouble(txt_brightness.Text) / 100;

            return (Color)colorHSL;
        }

        /// <summary>
        /// Selects everything after the first character, so entering "#FF2600" leaves "FF2600"
        /// selected for overtyping; text of one character or less is left alone.
        /// </summary>
        private void txt_hex_Enter(object sender, EventArgs e)
        {
            if (txt_hex.Text.Length > 1)
                txt_hex.Select(1, txt_hex.Text.Length - 1);
        }

        #endregion

        /// <summary>
        /// Acts only while the form is visible; the minus keys and Delete both remove the checked
        /// tiles, and Ctrl+A checks every tile.
        /// </summary>
        private void ColorAssist_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.Visible)
            {
                if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Insert)
                {
                    btn_addSwatch_Click(null, null);
                }

                if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus)
                {
                    RemoveSelectedSwatches();
                }

                if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
                {
                    foreach (TileItem item in tileGroup2.Items)
                    {
                        item.Checked = true;
                    }
                }

                if (e.KeyCode == Keys.Delete)
                {
                    RemoveSelectedSwatches();
                }
            }
        }

        private void btn_addSwatch_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds one tile for the color and leaves it as the only checked tile. The tile shows its
        /// hex code without '#' in contrast-colored text, and its Tag keeps the full hex string
        /// that printing uses as the page label.
        /// </summary>
        private void CreateSwatchTile(Color color)
        {
            btn_removeSwatch.Enabled = true;

            TileItem item = new TileItem();
            item.AppearanceItem.Normal.BackColor = Color.FromArgb(255, color);
            item.AppearanceItem.Selected.BackColor = Color.FromArgb(255, color);
            item.AppearanceItem.Hovered.BackColor = Color.FromArgb(255, color);
            // Text color chosen against the tile color so the code stays readable.
            Color calcColor = SwatchObject.CalcContrastColor(color);
            item.AppearanceItem.Hovered.BackColor2 = Color.FromArgb(255, color);

            TileItemElement upTextElement = new TileItemElement();
            upTextElement.TextAlignment = TileItemContentAlignment.TopLeft;
            upTextElement.Appearance.Normal.ForeColor = calcColor;
            upTextElement.Appearance.Selected.ForeColor = calcColor;

            TileItemElement lowTextElement = new TileItemElement();
            lowTextElement.Text = ColorToHex(color).TrimStart(new char[] { '#' });
            lowTextElement.TextAlignment = TileItemContentAlignment.BottomLeft;
            lowTextElement.Appearance.Normal.ForeColor = calcColor;

            item.Elements.Add(upTextElement);
            item.Elements.Add(lowTextElement);
            item.Tag = ColorToHex(color);

            // Click rules: Shift checks a range, Ctrl toggles one tile, and a plain click unchecks
            // the others, toggles this tile and makes its color the main color; Shift and Ctrl
            // clicks leave the main color unchanged.
            item.ItemClick += (o, args) =>
            {
                Keys modifierKeys = ModifierKeys;
                if (modifierKeys == Keys.Control || modifierKeys == Keys.Shift)
                {
                    //If shift, fill down to this tile, and unselect all else
                    if (modifierKeys == Keys.Shift)
                    {
                        // Shift range example: with tile 2 checked, Shift-clicking tile 5 checks
                        // 3, 4 and 5, while Shift-clicking tile 0 runs the second loop downward
                        // from 2 to 0; checks that are already set elsewhere stay set.
                        int firstSelectedIndex = -1;
                        for (int i = 0; i < tileGroup2.Items.Count; i++)
                        {
                            if (tileGroup2.Items[i].Checked)
                            {
                                firstSelectedIndex = tileGroup2.Items.IndexOf(tileGroup2.Items[i]);
                                break;
                            }
                        }
                        if (firstSelectedIndex != -1 && firstSelectedIndex < tileGroup2.Items.IndexOf(args.Item))
                        {
                            for (int index = firstSelectedIndex + 1; index <= tileGroup2.Items.IndexOf(args.Item); index++)
                            {
                                tileGroup2.Items[index].Checked = true;
                            }
                        }
                        else
                        {
                            // With no checked tile, firstSelectedIndex is -1, which is below any
                            // tile index, so this loop does not run and nothing is checked.
                            for (int index = firstSelectedIndex; index >= tileGroup2.Items.IndexOf(args.Item); index--)
                            {
                                if (index < 0)
                                    break;
                                else
                                    tileGroup2.Items[index].Checked = true;
                            }
                        }
                    }
                    //If control key
                    else
                    {
                        args.Item.Checked = !args.Item.Checked;
                    }
                    //We're using the extend functionality, so don't actually set color
                    
                }
                else
                {
                    foreach (TileItem tile in this.tileGroup2.Items)
                    {
                        //Only act on non-selected tiles
                        if (tile != args.Item)
                        {
                            //Only need to uncheck 
                                tile.Checked = false;
                        }                        
                    }
                    // The color is applied whether this toggle checks or unchecks the tile.
                    args.Item.Checked = !args.Item.Checked;
                    SetColor(args.Item.Appearance.BackColor);
                }
            };

            item.AppearanceItem.Normal.BorderColor = Color.Black;

            tileGroup2.Items.Add(item);
            //Check the newly added item in the tilegroup
            tileGroup2.Items[tileGroup2.Items.IndexOf(item)].Checked = true;

            // Tells the tile control its items changed so the new tile is laid out.
            this.tile_swatches.OnPropertiesChanged();

            foreach (TileItem tile in tileGroup2.Items)
            {
                if (tile != item)
                {
                    tile.Checked = false;
                }
            }
        }

        /// <summary>
        /// Removes every checked tile. The indices are sorted and reversed so the highest goes
        /// first: with tiles 1 and 4 checked, removing 4 before 1 keeps index 1 valid.
        /// </summary>
        private void RemoveSelectedSwatches()
        {
            if (currentlyRemovingSwatch) return;

            currentlyRemovingSwatch = true;

            if (tileGroup2.Items.Count == 0)
            {
                btn_removeSwatch.Enabled = false;
                currentlyRemovingSwatch = false;
                return;
            }

            btn_removeSwatch.Enabled = true;

            // Layout is suspended so the control does not lay out again after each removal.
            tile_swatches.SuspendLayout();
            TileItemCollection collection = tileGroup2.Items;
            List<int> itemsForRemoval = collection
                .Cast<TileItem>()
                .Where(item => item.Checked)
                .Select(item => collection.IndexOf(item)).ToList();

            itemsForRemoval.Sort();
            itemsForRemoval.Reverse();

            foreach (int index in itemsForRemoval)
            {
                    tileGroup2.Items.RemoveAt(index);
            }

            if (tileGroup2.Items.Count > 0)
            {
                // The first remaining tile is checked, but the main color is not changed.
                tileGroup2.Items[0].Checked = true;
            }
            else if (tileGroup2.Items.Count == 0)
                btn_removeSwatch.Enabled = false;

            tile_swatches.ResumeLayout();
            currentlyRemovingSwatch = false;
        }

        private void ColorAssist_Paint(object sender, PaintEventArgs e)
        {
            if (groupControl2.BackColor != Color.Transparent)
                tile_swatches.BackColor = groupControl2.BackColor;
        }

        /// <summary>
        /// The label, the canvas count and the repaint follow the slider, whose range is 3 to 15.
        /// </summary>
        private void track_swatchCount_EditValueChanged(object sender, EventArgs e)
        {
            lbl_swatchCount.Text = Convert.ToInt32(track_swatchCount.Value).ToString();
            _canvas.NumberSwatches = Convert.ToInt32(track_swatchCount.Value);
            _canvas.CalculateCanvasColors();
            DrawSwatchArea();
        }

        /// <summary>
        /// The new value becomes the step for whichever component the canvas varies now; the other
        /// two steps keep their last values.
        /// </summary>
        private void track_sensitivity_EditValueChanged(object sender, EventArgs e)
        {
            lbl_sensitivityValue.Text = track_sensitivity.Value.ToString();
            switch (_canvas.AdjustOption)
            {
                case AdjustOption.Hue:
                    _canvas.HueStep = track_sensitivity.Value;
                    break;
                case AdjustOption.Saturation:
                    _canvas.SatStep = track_sensitivity.Value;
                    break;
                case AdjustOption.Luminosity:
                    _canvas.LumStep = track_sensitivity.Value;
                    break;
            }
            _canvas.CalculateCanvasColors();
            DrawSwatchArea();
        }

        /// <summary>
        /// The eyedropper's pick is applied like any other color choice, at full opacity.
        /// </summary>
        private void eyedropColorPicker1_SelectedColorChanged(object sender, EventArgs e)
        {
            SetColor(eyedropColorPicker1.SelectedColor);
        }

        /// <summary>
        /// Handles the arrow and page keys itself: it moves by SmallChange or LargeChange, clamps
        /// to the range and suppresses the key so the control does not act on it too. For example,
        /// track_swatchCount at 14 with SmallChange 2 gets Up → 16, clamped to 15;
        /// track_sensitivity at 12 with LargeChange 4 gets PageUp → 16, clamped to 14.
        /// </summary>
        private void fixPageUpDownDevExpressBug(object sender, KeyEventArgs e)
        {
            TrackBarControl txt = sender as TrackBarControl;
            int currentValue = txt.Value;
            int newValue;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    newValue = currentValue + txt.Properties.SmallChange;
                    if (newValue > txt.Properties.Maximum)
                        newValue = txt.Properties.Maximum;
                    txt.Value = newValue;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Down:
                    newValue = currentValue - txt.Properties.SmallChange;
                    if (newValue < txt.Properties.Minimum)
                        newValue = txt.Properties.Minimum;
                    txt.Value = newValue;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.PageUp:
                    newValue = currentValue + txt.Properties.LargeChange;
                    if (newValue > txt.Properties.Maximum)
                        newValue = txt.Properties.Maximum;
                    txt.Value = newValue;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.PageDown:
                    newValue = currentValue - txt.Properties.LargeChange;
                    if (newValue < txt.Properties.Minimum)
                        newValue = txt.Properties.Minimum;
                    txt.Value = newValue;
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        private void track_sensitivity_KeyDown(object sender, KeyEventArgs e)
        {
            fixPageUpDownDevExpressBug(sender, e);
        }

        private void track_swatchCount_KeyDown(object sender, KeyEventArgs e)
        {
            fixPageUpDownDevExpressBug(sender, e);
        }

        private void repo_saturaitonTrackBar_KeyDown(object sender, KeyEventArgs e)
        {
            fixPageUpDownDevExpressBug(sender, e);
        }

        private void repo_luminosityTrackBar_KeyDown(object sender, KeyEventArgs e)
        {
            fixPageUpDownDevExpressBug(sender, e);
        }

        private void bar_saturation_EditValueChanged(object sender, EventArgs e)
        {

        }

        private void repo_saturaitonTrackBar_EditValueChanged(object sender, EventArgs e)
        {

        }


        #region Dispose
        /// <summary>
        /// Disposes the component container, which owns dxErrorProvider1, before the base form's
        /// own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Creates the controls, applies their localized resources and subscribes the ribbon,
        /// panel, slider and key handlers; InitColorControls wires the editor change handlers
        /// instead. The handlers rely on values set here: rad_swatchPrint starts at 0, the gradient
        /// sliders start at 100 and 50, track_swatchCount ranges from 3 to 15 and track_sensitivity
        /// from 2 to 14.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorAssist));
            this.ribbonPageGroup6 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btn_colorAssist = new DevExpress.XtraBars.BarButtonItem();
            this.spacer = new DevExpress.XtraBars.BarStaticItem();
            this.btn_ResetPalette = new DevExpress.XtraBars.BarButtonItem();
            this.btn_removeSwatch = new DevExpress.XtraBars.BarButtonItem();
            this.btn_addColorToSwatch = new DevExpress.XtraBars.BarButtonItem();
            this.btn_printSwatch = new DevExpress.XtraBars.BarButtonItem();
            this.rad_swatchPrint = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemRadioGroup_swatchesToPrint = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.btn_generateGradient = new DevExpress.XtraBars.BarButtonItem();
            this.btn_savePalette = new DevExpress.XtraBars.BarButtonItem();
            this.bar_saturation = new DevExpress.XtraBars.BarEditItem();
            this.repo_saturaitonTrackBar = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
            this.bar_luminosity = new DevExpress.XtraBars.BarEditItem();
            this.repo_luminosityTrackBar = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
            this.ribbonPage_colorAssist = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup8 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup5 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.grp_rightControls = new DevExpress.XtraEditors.GroupControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.eyedropColorPicker1 = new EyedropColorPicker();
            this.rad_adustOption = new DevExpress.XtraEditors.RadioGroup();
            this.pnl_color = new DevExpress.XtraEditors.PanelControl();
            this.lblLumStep = new System.Windows.Forms.Label();
            this.txt_brightness = new DevExpress.XtraEditors.TextEdit();
            this.track_sensitivity = new DevExpress.XtraEditors.TrackBarControl();
            this.lbl_luminosity = new System.Windows.Forms.Label();
            this.lbl_sensitivityValue = new DevExpress.XtraEditors.LabelControl();
            this.lbl_hex = new System.Windows.Forms.Label();
            this.lblNumSwatches = new System.Windows.Forms.Label();
            this.txt_b = new DevExpress.XtraEditors.TextEdit();
            this.lbl_swatchCount = new DevExpress.XtraEditors.LabelControl();
            this.txt_hex = new DevExpress.XtraEditors.TextEdit();
            this.track_swatchCount = new DevExpress.XtraEditors.TrackBarControl();
            this.txt_saturation = new DevExpress.XtraEditors.TextEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_r = new DevExpress.XtraEditors.TextEdit();
            this.label6 = new System.Windows.Forms.Label();
            this.txt_g = new DevExpress.XtraEditors.TextEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_hue = new DevExpress.XtraEditors.TextEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.colorPicker1 = new ColorPicker();
            this.pnl_swatch = new DevExpress.XtraEditors.PanelControl();
            this.grp_colorTiles = new DevExpress.XtraEditors.GroupControl();
            this.tile_swatches = new DevExpress.XtraEditors.TileControl();
            this.tileGroup2 = new DevExpress.XtraEditors.TileGroup();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup_swatchesToPrint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repo_saturaitonTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repo_luminosityTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grp_rightControls)).BeginInit();
            this.grp_rightControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rad_adustOption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnl_color)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_brightness.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_sensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_sensitivity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_b.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_hex.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_swatchCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_swatchCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_saturation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_r.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_g.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_hue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnl_swatch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grp_colorTiles)).BeginInit();
            this.grp_colorTiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbonPageGroup6
            // 
            this.ribbonPageGroup6.Name = "ribbonPageGroup6";
            // 
            // ribbon
            // 
            this.ribbon.AllowMinimizeRibbon = false;
            this.ribbon.AutoSizeItems = true;
            this.ribbon.ExpandCollapseItem.CategoryGuid = new System.Guid("6c682b13-8a61-4db1-a82b-aadf92c8b811");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem,
            this.btn_colorAssist,
            this.spacer,
            this.btn_ResetPalette,
            this.btn_removeSwatch,
            this.btn_addColorToSwatch,
            this.btn_printSwatch,
            this.rad_swatchPrint,
            this.btn_generateGradient,
            this.btn_savePalette,
            this.bar_saturation,
            this.bar_luminosity});
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.MaxItemId = 132;
            this.ribbon.Name = "ribbon";
            this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage_colorAssist});
            this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repo_saturaitonTrackBar,
            this.repo_luminosityTrackBar,
            this.repositoryItemRadioGroup_swatchesToPrint});
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
            this.ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.ShowOnMultiplePages;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            this.ribbon.TransparentEditorsMode = DevExpress.Utils.DefaultBoolean.True;
            // 
            // btn_colorAssist
            // 
            this.btn_colorAssist.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.btn_colorAssist, "btn_colorAssist");
            this.btn_colorAssist.CategoryGuid = new System.Guid("6c682b13-8a61-4db1-a82b-aadf92c8b811");
            this.btn_colorAssist.Id = 35;
            this.btn_colorAssist.ItemAppearance.Hovered.Font = ((System.Drawing.Font)(resources.GetObject("btn_colorAssist.ItemAppearance.Hovered.Font")));
            this.btn_colorAssist.ItemAppearance.Hovered.Options.UseFont = true;
            this.btn_colorAssist.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_colorAssist.ItemAppearance.Normal.Font")));
            this.btn_colorAssist.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_colorAssist.ItemClickFireMode = DevExpress.XtraBars.BarItemEventFireMode.Immediate;
            this.btn_colorAssist.MergeOrder = 4;
            this.btn_colorAssist.Name = "btn_colorAssist";
            // 
            // spacer
            // 
            this.spacer.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
            this.spacer.Id = 101;
            this.spacer.Name = "spacer";
            this.spacer.Width = 120;
            // 
            // btn_ResetPalette
            // 
            resources.ApplyResources(this.btn_ResetPalette, "btn_ResetPalette");
            this.btn_ResetPalette.Id = 108;
            this.btn_ResetPalette.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_ResetPalette.ItemAppearance.Normal.Font")));
            this.btn_ResetPalette.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_ResetPalette.Name = "btn_ResetPalette";
            this.btn_ResetPalette.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_ResetPalette_ItemClick);
            // 
            // btn_removeSwatch
            // 
            resources.ApplyResources(this.btn_removeSwatch, "btn_removeSwatch");
            this.btn_removeSwatch.Id = 111;
            this.btn_removeSwatch.ImageOptions.LargeImage = global::HDP6600.DriverUI.clr.Properties.Resources.Close_32x32;
            this.btn_removeSwatch.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_removeSwatch.ItemAppearance.Normal.Font")));
            this.btn_removeSwatch.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_removeSwatch.Name = "btn_removeSwatch";
            this.btn_removeSwatch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_removeSwatch_ItemClick);
            // 
            // btn_addColorToSwatch
            // 
            resources.ApplyResources(this.btn_addColorToSwatch, "btn_addColorToSwatch");
            this.btn_addColorToSwatch.Id = 112;
            this.btn_addColorToSwatch.ImageOptions.LargeImage = global::HDP6600.DriverUI.clr.Properties.Resources.Add_32x32;
            this.btn_addColorToSwatch.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_addColorToSwatch.ItemAppearance.Normal.Font")));
            this.btn_addColorToSwatch.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_addColorToSwatch.Name = "btn_addColorToSwatch";
            this.btn_addColorToSwatch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_addColorToSwatch_ItemClick);
            // 
            // btn_printSwatch
            // 
            resources.ApplyResources(this.btn_printSwatch, "btn_printSwatch");
            this.btn_printSwatch.Id = 113;
            this.btn_printSwatch.ImageOptions.LargeImage = global::HDP6600.DriverUI.clr.Properties.Resources.Print;
            this.btn_printSwatch.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_printSwatch.ItemAppearance.Normal.Font")));
            this.btn_printSwatch.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_printSwatch.Name = "btn_printSwatch";
            this.btn_printSwatch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_printSwatch_ItemClick);
            // 
            // rad_swatchPrint
            // 
            this.rad_swatchPrint.Edit = this.repositoryItemRadioGroup_swatchesToPrint;
            this.rad_swatchPrint.EditHeight = 70;
            this.rad_swatchPrint.EditValue = ((short)(0));
            resources.ApplyResources(this.rad_swatchPrint, "rad_swatchPrint");
            this.rad_swatchPrint.Id = 114;
            this.rad_swatchPrint.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("rad_swatchPrint.ItemAppearance.Normal.Font")));
            this.rad_swatchPrint.ItemAppearance.Normal.Options.UseFont = true;
            this.rad_swatchPrint.Name = "rad_swatchPrint";
            // 
            // repositoryItemRadioGroup_swatchesToPrint
            // 
            this.repositoryItemRadioGroup_swatchesToPrint.AllowFocused = false;
            this.repositoryItemRadioGroup_swatchesToPrint.Appearance.Options.UseTextOptions = true;
            this.repositoryItemRadioGroup_swatchesToPrint.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.repositoryItemRadioGroup_swatchesToPrint.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("repositoryItemRadioGroup_swatchesToPrint.Items"), resources.GetString("repositoryItemRadioGroup_swatchesToPrint.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("repositoryItemRadioGroup_swatchesToPrint.Items2"), resources.GetString("repositoryItemRadioGroup_swatchesToPrint.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("repositoryItemRadioGroup_swatchesToPrint.Items4"), resources.GetString("repositoryItemRadioGroup_swatchesToPrint.Items5"))});
            this.repositoryItemRadioGroup_swatchesToPrint.Name = "repositoryItemRadioGroup_swatchesToPrint";
            // 
            // btn_generateGradient
            // 
            resources.ApplyResources(this.btn_generateGradient, "btn_generateGradient");
            this.btn_generateGradient.Id = 115;
            this.btn_generateGradient.ImageOptions.LargeImage = global::HDP6600.DriverUI.clr.Properties.Resources.Palette_32x32;
            this.btn_generateGradient.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_generateGradient.ItemAppearance.Normal.Font")));
            this.btn_generateGradient.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_generateGradient.Name = "btn_generateGradient";
            this.btn_generateGradient.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_generateGradient_ItemClick);
            // 
            // btn_savePalette
            // 
            resources.ApplyResources(this.btn_savePalette, "btn_savePalette");
            this.btn_savePalette.Id = 120;
            this.btn_savePalette.ImageOptions.Image = global::HDP6600.DriverUI.clr.Properties.Resources.Save_32x32;
            this.btn_savePalette.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btn_savePalette.ItemAppearance.Normal.Font")));
            this.btn_savePalette.ItemAppearance.Normal.Options.UseFont = true;
            this.btn_savePalette.Name = "btn_savePalette";
            this.btn_savePalette.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btn_savePalette.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_savePalette_ItemClick);
            // 
            // bar_saturation
            // 
            resources.ApplyResources(this.bar_saturation, "bar_saturation");
            this.bar_saturation.Edit = this.repo_saturaitonTrackBar;
            this.bar_saturation.EditHeight = 30;
            this.bar_saturation.EditValue = "100";
            this.bar_saturation.Id = 121;
            this.bar_saturation.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("bar_saturation.ItemAppearance.Normal.Font")));
            this.bar_saturation.ItemAppearance.Normal.Options.UseFont = true;
            this.bar_saturation.Name = "bar_saturation";
            this.bar_saturation.EditValueChanged += new System.EventHandler(this.bar_saturation_EditValueChanged);
            // 
            // repo_saturaitonTrackBar
            // 
            this.repo_saturaitonTrackBar.LookAndFeel.SkinName = "Office 2019 Colorful";
            this.repo_saturaitonTrackBar.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repo_saturaitonTrackBar.Maximum = 100;
            this.repo_saturaitonTrackBar.Name = "repo_saturaitonTrackBar";
            this.repo_saturaitonTrackBar.ShowValueToolTip = true;
            this.repo_saturaitonTrackBar.TickFrequency = 10;
            this.repo_saturaitonTrackBar.EditValueChanged += new System.EventHandler(this.repo_saturaitonTrackBar_EditValueChanged);
            this.repo_saturaitonTrackBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repo_saturaitonTrackBar_KeyDown);
            // 
            // bar_luminosity
            // 
            resources.ApplyResources(this.bar_luminosity, "bar_luminosity");
            this.bar_luminosity.Edit = this.repo_luminosityTrackBar;
            this.bar_luminosity.EditHeight = 30;
            this.bar_luminosity.EditValue = "50";
            this.bar_luminosity.Id = 122;
            this.bar_luminosity.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("bar_luminosity.ItemAppearance.Normal.Font")));
            this.bar_luminosity.ItemAppearance.Normal.Options.UseFont = true;
            this.bar_luminosity.Name = "bar_luminosity";
            // 
            // repo_luminosityTrackBar
            // 
            this.repo_luminosityTrackBar.Maximum = 100;
            this.repo_luminosityTrackBar.Name = "repo_luminosityTrackBar";
            this.repo_luminosityTrackBar.ShowValueToolTip = true;
            this.repo_luminosityTrackBar.TickFrequency = 10;
            this.repo_luminosityTrackBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repo_luminosityTrackBar_KeyDown);
            // 
            // ribbonPage_colorAssist
            // 
            this.ribbonPage_colorAssist.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1,
            this.ribbonPageGroup8,
            this.ribbonPageGroup5,
            this.ribbonPageGroup2});
            this.ribbonPage_colorAssist.Name = "ribbonPage_colorAssist";
            resources.ApplyResources(this.ribbonPage_colorAssist, "ribbonPage_colorAssist");
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.ItemLinks.Add(this.btn_savePalette);
            this.ribbonPageGroup1.ItemLinks.Add(this.btn_ResetPalette);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.ShowCaptionButton = false;
            resources.ApplyResources(this.ribbonPageGroup1, "ribbonPageGroup1");
            // 
            // ribbonPageGroup8
            // 
            this.ribbonPageGroup8.AllowTextClipping = false;
            this.ribbonPageGroup8.ItemLinks.Add(this.bar_saturation);
            this.ribbonPageGroup8.ItemLinks.Add(this.bar_luminosity);
            this.ribbonPageGroup8.ItemLinks.Add(this.btn_generateGradient);
            this.ribbonPageGroup8.Name = "ribbonPageGroup8";
            this.ribbonPageGroup8.ShowCaptionButton = false;
            resources.ApplyResources(this.ribbonPageGroup8, "ribbonPageGroup8");
            // 
            // ribbonPageGroup5
            // 
            this.ribbonPageGroup5.ItemLinks.Add(this.btn_addColorToSwatch);
            this.ribbonPageGroup5.ItemLinks.Add(this.btn_removeSwatch);
            this.ribbonPageGroup5.Name = "ribbonPageGroup5";
            this.ribbonPageGroup5.ShowCaptionButton = false;
            resources.ApplyResources(this.ribbonPageGroup5, "ribbonPageGroup5");
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.rad_swatchPrint, false, "", "", false, false);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_printSwatch);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.ShowCaptionButton = false;
            resources.ApplyResources(this.ribbonPageGroup2, "ribbonPageGroup2");
            // 
            // grp_rightControls
            // 
            this.grp_rightControls.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.grp_rightControls.Controls.Add(this.groupControl2);
            this.grp_rightControls.Controls.Add(this.pnl_swatch);
            resources.ApplyResources(this.grp_rightControls, "grp_rightControls");
            this.grp_rightControls.Name = "grp_rightControls";
            this.grp_rightControls.ShowCaption = false;
            // 
            // groupControl2
            // 
            this.groupControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupControl2.Controls.Add(this.eyedropColorPicker1);
            this.groupControl2.Controls.Add(this.rad_adustOption);
            this.groupControl2.Controls.Add(this.pnl_color);
            this.groupControl2.Controls.Add(this.lblLumStep);
            this.groupControl2.Controls.Add(this.txt_brightness);
            this.groupControl2.Controls.Add(this.track_sensitivity);
            this.groupControl2.Controls.Add(this.lbl_luminosity);
            this.groupControl2.Controls.Add(this.lbl_sensitivityValue);
            this.groupControl2.Controls.Add(this.lbl_hex);
            this.groupControl2.Controls.Add(this.lblNumSwatches);
            this.groupControl2.Controls.Add(this.txt_b);
            this.groupControl2.Controls.Add(this.lbl_swatchCount);
            this.groupControl2.Controls.Add(this.txt_hex);
            this.groupControl2.Controls.Add(this.track_swatchCount);
            this.groupControl2.Controls.Add(this.txt_saturation);
            this.groupControl2.Controls.Add(this.label3);
            this.groupControl2.Controls.Add(this.txt_r);
            this.groupControl2.Controls.Add(this.label6);
            this.groupControl2.Controls.Add(this.txt_g);
            this.groupControl2.Controls.Add(this.label4);
            this.groupControl2.Controls.Add(this.txt_hue);
            this.groupControl2.Controls.Add(this.label2);
            this.groupControl2.Controls.Add(this.label5);
            this.groupControl2.Controls.Add(this.elementHost1);
            resources.ApplyResources(this.groupControl2, "groupControl2");
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.ShowCaption = false;
            // 
            // eyedropColorPicker1
            // 
            resources.ApplyResources(this.eyedropColorPicker1, "eyedropColorPicker1");
            this.eyedropColorPicker1.Name = "eyedropColorPicker1";
            this.eyedropColorPicker1.SelectedColor = System.Drawing.Color.Empty;
            this.eyedropColorPicker1.Zoom = 4;
            this.eyedropColorPicker1.SelectedColorChanged += new System.EventHandler(this.eyedropColorPicker1_SelectedColorChanged);
            // 
            // rad_adustOption
            // 
            resources.ApplyResources(this.rad_adustOption, "rad_adustOption");
            this.rad_adustOption.Name = "rad_adustOption";
            this.rad_adustOption.Properties.AllowFocused = false;
            this.rad_adustOption.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rad_adustOption.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("rad_adustOption.Properties.Appearance.Font")));
            this.rad_adustOption.Properties.Appearance.Options.UseBackColor = true;
            this.rad_adustOption.Properties.Appearance.Options.UseFont = true;
            this.rad_adustOption.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rad_adustOption.Properties.Columns = 3;
            this.rad_adustOption.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.rad_adustOption.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rad_adustOption.Properties.Items"), resources.GetString("rad_adustOption.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rad_adustOption.Properties.Items2"), resources.GetString("rad_adustOption.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rad_adustOption.Properties.Items4"), resources.GetString("rad_adustOption.Properties.Items5"))});
            this.rad_adustOption.SelectedIndexChanged += new System.EventHandler(this.rad_adustOption_SelectedIndexChanged);
            // 
            // pnl_color
            // 
            this.pnl_color.Appearance.Options.UseBackColor = true;
            this.pnl_color.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.pnl_color, "pnl_color");
            this.pnl_color.LookAndFeel.SkinName = "Office 2010 Blue";
            this.pnl_color.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.pnl_color.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pnl_color.Name = "pnl_color";
            // 
            // lblLumStep
            // 
            resources.ApplyResources(this.lblLumStep, "lblLumStep");
            this.lblLumStep.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lblLumStep.Name = "lblLumStep";
            // 
            // txt_brightness
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_brightness, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_brightness, "txt_brightness");
            this.txt_brightness.Name = "txt_brightness";
            this.txt_brightness.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_brightness.Properties.Appearance.Font")));
            this.txt_brightness.Properties.Appearance.Options.UseFont = true;
            // 
            // track_sensitivity
            // 
            resources.ApplyResources(this.track_sensitivity, "track_sensitivity");
            this.track_sensitivity.Name = "track_sensitivity";
            this.track_sensitivity.Properties.AllowFocused = false;
            this.track_sensitivity.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("track_sensitivity.Properties.Appearance.Font")));
            this.track_sensitivity.Properties.Appearance.Options.UseFont = true;
            this.track_sensitivity.Properties.AutoSize = false;
            this.track_sensitivity.Properties.HighlightSelectedRange = false;
            this.track_sensitivity.Properties.LargeChange = 4;
            this.track_sensitivity.Properties.Maximum = 14;
            this.track_sensitivity.Properties.Minimum = 2;
            this.track_sensitivity.Properties.ShowValueToolTip = true;
            this.track_sensitivity.Properties.TickFrequency = 2;
            this.track_sensitivity.Value = 8;
            this.track_sensitivity.EditValueChanged += new System.EventHandler(this.track_sensitivity_EditValueChanged);
            this.track_sensitivity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.track_sensitivity_KeyDown);
            // 
            // lbl_luminosity
            // 
            resources.ApplyResources(this.lbl_luminosity, "lbl_luminosity");
            this.lbl_luminosity.BackColor = System.Drawing.Color.Transparent;
            this.lbl_luminosity.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lbl_luminosity.Name = "lbl_luminosity";
            // 
            // lbl_sensitivityValue
            // 
            this.lbl_sensitivityValue.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lbl_sensitivityValue.Appearance.Font")));
            this.lbl_sensitivityValue.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lbl_sensitivityValue.Appearance.Options.UseFont = true;
            this.lbl_sensitivityValue.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lbl_sensitivityValue, "lbl_sensitivityValue");
            this.lbl_sensitivityValue.Name = "lbl_sensitivityValue";
            // 
            // lbl_hex
            // 
            resources.ApplyResources(this.lbl_hex, "lbl_hex");
            this.lbl_hex.BackColor = System.Drawing.Color.Transparent;
            this.lbl_hex.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lbl_hex.Name = "lbl_hex";
            // 
            // lblNumSwatches
            // 
            resources.ApplyResources(this.lblNumSwatches, "lblNumSwatches");
            this.lblNumSwatches.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lblNumSwatches.Name = "lblNumSwatches";
            // 
            // txt_b
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_b, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_b, "txt_b");
            this.txt_b.Name = "txt_b";
            this.txt_b.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_b.Properties.Appearance.Font")));
            this.txt_b.Properties.Appearance.Options.UseFont = true;
            this.txt_b.Properties.MaxLength = 3;
            // 
            // lbl_swatchCount
            // 
            this.lbl_swatchCount.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lbl_swatchCount.Appearance.Font")));
            this.lbl_swatchCount.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lbl_swatchCount.Appearance.Options.UseFont = true;
            this.lbl_swatchCount.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lbl_swatchCount, "lbl_swatchCount");
            this.lbl_swatchCount.Name = "lbl_swatchCount";
            // 
            // txt_hex
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_hex, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_hex, "txt_hex");
            this.txt_hex.Name = "txt_hex";
            this.txt_hex.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_hex.Properties.Appearance.Font")));
            this.txt_hex.Properties.Appearance.Options.UseFont = true;
            this.txt_hex.Enter += new System.EventHandler(this.txt_hex_Enter);
            // 
            // track_swatchCount
            // 
            resources.ApplyResources(this.track_swatchCount, "track_swatchCount");
            this.track_swatchCount.Name = "track_swatchCount";
            this.track_swatchCount.Properties.AllowFocused = false;
            this.track_swatchCount.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("track_swatchCount.Properties.Appearance.Font")));
            this.track_swatchCount.Properties.Appearance.Options.UseFont = true;
            this.track_swatchCount.Properties.AutoSize = false;
            this.track_swatchCount.Properties.HighlightSelectedRange = false;
            this.track_swatchCount.Properties.LargeChange = 2;
            this.track_swatchCount.Properties.Maximum = 15;
            this.track_swatchCount.Properties.Minimum = 3;
            this.track_swatchCount.Properties.SmallChange = 2;
            this.track_swatchCount.Properties.SmallChangeUseMode = DevExpress.XtraEditors.Repository.SmallChangeUseMode.ArrowKeysAndMouse;
            this.track_swatchCount.Properties.TickFrequency = 2;
            this.track_swatchCount.Value = 6;
            this.track_swatchCount.EditValueChanged += new System.EventHandler(this.track_swatchCount_EditValueChanged);
            this.track_swatchCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.track_swatchCount_KeyDown);
            // 
            // txt_saturation
            // 
            this.txt_saturation.EnterMoveNextControl = true;
            this.dxErrorProvider1.SetIconAlignment(this.txt_saturation, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_saturation, "txt_saturation");
            this.txt_saturation.Name = "txt_saturation";
            this.txt_saturation.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_saturation.Properties.Appearance.Font")));
            this.txt_saturation.Properties.Appearance.Options.UseFont = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.label3.Name = "label3";
            // 
            // txt_r
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_r, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_r, "txt_r");
            this.txt_r.Name = "txt_r";
            this.txt_r.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_r.Properties.Appearance.Font")));
            this.txt_r.Properties.Appearance.Options.UseFont = true;
            this.txt_r.Properties.MaxLength = 3;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.label6.Name = "label6";
            // 
            // txt_g
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_g, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_g, "txt_g");
            this.txt_g.Name = "txt_g";
            this.txt_g.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_g.Properties.Appearance.Font")));
            this.txt_g.Properties.Appearance.Options.UseFont = true;
            this.txt_g.Properties.MaxLength = 3;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.label4.Name = "label4";
            // 
            // txt_hue
            // 
            this.dxErrorProvider1.SetIconAlignment(this.txt_hue, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            resources.ApplyResources(this.txt_hue, "txt_hue");
            this.txt_hue.Name = "txt_hue";
            this.txt_hue.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txt_hue.Properties.Appearance.Font")));
            this.txt_hue.Properties.Appearance.Options.UseFont = true;
            this.txt_hue.Properties.MaxLength = 3;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.label5.Name = "label5";
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.elementHost1.BackColorTransparent = true;
            this.elementHost1.ForeColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.colorPicker1;
            // 
            // pnl_swatch
            // 
            this.pnl_swatch.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("pnl_swatch.Appearance.Font")));
            this.pnl_swatch.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.pnl_swatch, "pnl_swatch");
            this.pnl_swatch.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnl_swatch.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.pnl_swatch.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pnl_swatch.Name = "pnl_swatch";
            this.pnl_swatch.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSwatch_Paint);
            this.pnl_swatch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelSwatch_MouseUp);
            this.pnl_swatch.Resize += new System.EventHandler(this.panelSwatch_Resize);
            // 
            // grp_colorTiles
            // 
            this.grp_colorTiles.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.grp_colorTiles.Controls.Add(this.tile_swatches);
            resources.ApplyResources(this.grp_colorTiles, "grp_colorTiles");
            this.grp_colorTiles.Name = "grp_colorTiles";
            this.grp_colorTiles.ShowCaption = false;
            // 
            // tile_swatches
            // 
            this.tile_swatches.AllowItemHover = true;
            this.tile_swatches.AllowSelectedItem = true;
            this.tile_swatches.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
            this.tile_swatches.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.tile_swatches, "tile_swatches");
            this.tile_swatches.Groups.Add(this.tileGroup2);
            this.tile_swatches.HorizontalContentAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.tile_swatches.IndentBetweenGroups = 0;
            this.tile_swatches.IndentBetweenItems = 3;
            this.tile_swatches.ItemCheckMode = DevExpress.XtraEditors.TileItemCheckMode.Multiple;
            this.tile_swatches.ItemPadding = new System.Windows.Forms.Padding(0);
            this.tile_swatches.ItemSize = 50;
            this.tile_swatches.ItemTextShowMode = DevExpress.XtraEditors.TileItemContentShowMode.Always;
            this.tile_swatches.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.tile_swatches.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tile_swatches.MaxId = 37;
            this.tile_swatches.Name = "tile_swatches";
            this.tile_swatches.RowCount = 8;
            this.tile_swatches.ScrollButtonFadeAnimationTime = 1;
            this.tile_swatches.ScrollMode = DevExpress.XtraEditors.TileControlScrollMode.ScrollBar;
            this.tile_swatches.SelectionColor = System.Drawing.SystemColors.ActiveBorder;
            this.tile_swatches.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Top;
            // 
            // tileGroup2
            // 
            this.tileGroup2.Name = "tileGroup2";
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // ColorAssist
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.grp_rightControls);
            this.Controls.Add(this.grp_colorTiles);
            this.Controls.Add(this.ribbon);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorAssist";
            this.Ribbon = this.ribbon;
            this.RibbonVisibility = DevExpress.XtraBars.Ribbon.RibbonVisibility.Visible;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorAssist_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorAssist_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup_swatchesToPrint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repo_saturaitonTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repo_luminosityTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grp_rightControls)).EndInit();
            this.grp_rightControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rad_adustOption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnl_color)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_brightness.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_sensitivity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_sensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_b.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_hex.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_swatchCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_swatchCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_saturation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_r.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_g.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_hue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnl_swatch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grp_colorTiles)).EndInit();
            this.grp_colorTiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
