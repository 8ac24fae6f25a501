/*
 * Builds a horizontal strip of color swatches around a main HSL color and draws or hit-tests them
 * on a GDI+ surface. CalculateCanvasColors must run after the size, count, main color and steps
 * are set and before DrawObject or HitTest, because both loop over the array it creates. The
 * middle swatch keeps the main color, and the others step away from it in the component named by
 * AdjustOption. A hit selects the swatch under the point, clears the rest and raises
 * SwatchSelectionEvent with that swatch's color.
 */
using System;
using System.Drawing;

namespace HDP6600.DriverUI.clr.PrinterControls
{
    internal class SwatchCanvas
    {
        private HSLColor _mainColor = new HSLColor(System.Drawing.Color.DodgerBlue);
        private float _lumStep = 5f;
        private float _hueStep = 5f;
        private float _satStep = 5f;
        private int _numSwatches = 7;

        private SizeF _canvasSize;
        private SizeF _swatchSize;
        private SwatchObject[] _swatchCollection;

        public event EventHandler<SwatchSelectionEventArgs> SwatchSelectionEvent;

        public HSLColor MainColor { get => _mainColor; set => _mainColor = value; }
        /// <summary>
        /// Setting any step also switches AdjustOption to that component, so whichever step was set
        /// last decides what CalculateCanvasColors varies.
        /// </summary>
        public float LumStep { get => _lumStep; set { _lumStep = value; AdjustOption = AdjustOption.Luminosity; } }
        public float HueStep { get => _hueStep; set { _hueStep = value; AdjustOption = AdjustOption.Hue; } }
        public float SatStep { get => _satStep; set { _satStep = value; AdjustOption = AdjustOption.Saturation; } }
        public int NumberSwatches { get => _numSwatches; set { _numSwatches = value; } }
        public SizeF CanvasSize { get => _canvasSize; set { _canvasSize = value; } }
        public AdjustOption AdjustOption { get; set; }

        public SwatchCanvas(float Width, float Height)
        {
            this.AdjustOption = AdjustOption.Luminosity;
            this._canvasSize = new SizeF(Width, Height);
        }

        public void DrawObject(Graphics G, bool bIsPrinting = false)
        {
            // Document units are 1/300 inch, so the bounds, the 60-unit label strip and the font
            // measurements are all read in that unit.
            G.PageUnit = GraphicsUnit.Document;
            foreach (SwatchObject Swatch in this._swatchCollection)
            {
                Swatch.DrawObject(G, bIsPrinting);
            }
        }

        public void HitTest(PointF HitPoint)
        {
            // Every swatch is tested, not just until the first hit, because SwatchObject.HitTest
            // also rewrites each swatch's Selected flag.
            foreach (SwatchObject Swatch in this._swatchCollection)
            {
                if (Swatch.HitTest(HitPoint))
                {
                    OnSwatchSelectionEvent(Swatch);
                }
            }
        }

        private void OnSwatchSelectionEvent(SwatchObject Swatch)
        {
            if (SwatchSelectionEvent != null)
            {
                SwatchSelectionEvent(this, new SwatchSelectionEventArgs(Swatch.SwatchColor));
            }
        }

        public void CalculateCanvasColors()
        {
            // For example, seven swatches on a 2100-unit width are 300 wide each and midIndex is
            // 3. With luminosity step 5, the first swatch gets luminosity minus 0.15 and the last
            // gets plus 0.15. With an even count such as 6, midIndex is 2, so the main color sits
            // left of center.
            _swatchSize.Width = _canvasSize.Width / _numSwatches;
            _swatchSize.Height = _canvasSize.Height;
            this._swatchCollection = new SwatchObject[_numSwatches];
            int midIndex = ((_numSwatches - 1) / 2);
            for (int i = 0; i < _numSwatches; i++)
            {
                SwatchObject swatch = new SwatchObject();
                swatch.SwatchBounds = new RectangleF(_swatchSize.Width * i, 0, _swatchSize.Width, _swatchSize.Height);
                // Each swatch gets its own HSLColor, so adjusting one component leaves _mainColor
                // and the other swatches untouched.
                swatch.SwatchColor = new HSLColor(_mainColor.Hue, _mainColor.Saturation, _mainColor.Luminosity);

                if (midIndex == i)
                {
                    swatch.Selected = true;
                }
                else
                {
                    swatch.Selected = false;

                    switch (AdjustOption)
                    {
                        case AdjustOption.Hue:
                            {
                                // Hue is clamped to 0 through 360 rather than wrapped, so several
                                // swatches at one end can repeat the limit hue.
                                double newVal = (i - midIndex) * _hueStep + swatch.SwatchColor.Hue;
                                if (0 > newVal) { newVal = 0; }
                                else if (360 < newVal) { newVal = 360; }
                                swatch.SwatchColor.Hue = newVal;
                                break;
                            }

                        case AdjustOption.Saturation:
                            {
                                // The saturation and luminosity steps are in percent, hence the
                                // division by 100 before they are added to the 0 to 1 value.
                                double newVal = ((i - midIndex) * _satStep / 100f) + swatch.SwatchColor.Saturation;
                                if (0 > newVal) { newVal = 0; }
                                else if (1.0 < newVal) { newVal = 1.0; }
                                swatch.SwatchColor.Saturation = newVal;
                                break;
                            }

                        case AdjustOption.Luminosity:
                            {
                                double newVal = ((i - midIndex) * _lumStep / 100f) + swatch.SwatchColor.Luminosity;
                                if (0 > newVal) { newVal = 0; }
                                else if (1.0 < newVal) { newVal = 1.0; }
                                swatch.SwatchColor.Luminosity = newVal;
                                break;
                            }
                    }
                }

                // Narrower swatches get smaller fonts: 10 points below 11 swatches, 8 points below
                // 15, and 7 points otherwise.
                if (_numSwatches < 11)
                {
                    swatch.SwatchFont = new Font("Arial", 10f);
                }
                else if (_numSwatches < 15)
                {
                    swatch.SwatchFont = new Font("Arial", 8f);
                }
                else
                {
                    swatch.SwatchFont = new Font("Arial", 7f);
                }

                swatch.SwatchName = ColorAssist.ColorToHex(swatch.SwatchColor);

                this._swatchCollection[i] = swatch;
            }
        }

        public class SwatchSelectionEventArgs : EventArgs
        {
            public HSLColor SelectedColor { get; set; }

            public SwatchSelectionEventArgs(HSLColor Color)
            {
                this.SelectedColor = Color;
            }
        }
    }

    public enum AdjustOption
    {
        Hue,
        Saturation,
        Luminosity
    }

    internal class SwatchObject
    {
        public RectangleF SwatchBounds;
        public HSLColor SwatchColor;
        public string SwatchName;
        public bool Selected;
        public Font SwatchFont = new Font("Arial", 10f);
        private readonly float _fontBuffer = 60.0f;
        private static readonly Byte TOLERANCE = 31;

        public static Color CalcContrastColor(Color crBg)
        {
            // avg measures how far the background is from mid-gray, from 0 for 128,128,128 up to
            // 128 for black.
            int avg = (Math.Abs((crBg.R & 0xFF) - 128) + Math.Abs((crBg.G & 0xFF) - 128) + Math.Abs((crBg.B & 0xFF) - 128)) / 3;

            // Near mid-gray the inverse is almost the same color, so this branch scales the
            // inverse by iA / 765. With integer division that factor is 0 for every input reaching
            // here, so the result is black. For example, 128,128,128 gives inverse 127,127,127, iA
            // 3 and factor 0.
            if (avg <= TOLERANCE)
            {
                Color a = Color.FromArgb(255 - crBg.R, 255 - crBg.G, 255 - crBg.B);
                int iA = Math.Abs(crBg.R - a.R) + Math.Abs(crBg.G - a.G) + Math.Abs(crBg.B - a.B);
                int iavg = (0 + iA) / (255 * 3);

                return Color.FromArgb(((byte)(a.R * iavg)), ((byte)(a.G * iavg)), ((byte)(a.B * iavg)));
            }
            else
            {
                // Otherwise the RGB bits are flipped and alpha is kept, so 0,0,139 becomes
                // 255,255,116.
                return Color.FromArgb(crBg.ToArgb() ^ 0xFFFFFF);
            }
        }

        public void DrawObject(Graphics G, bool bIsPrinting)
        {
            // The implicit HSLColor-to-Color conversion supplies the fill, and the bottom
            // _fontBuffer units of the bounds stay unfilled for the label.
            Brush brush = new SolidBrush(this.SwatchColor);
            G.FillRectangle(brush, this.SwatchBounds.X, this.SwatchBounds.Y, this.SwatchBounds.Width, this.SwatchBounds.Height - _fontBuffer);

            if (this.Selected)
            {
                var crContrast = CalcContrastColor(SwatchColor);
                // The outline is inset 2 units from the top and ends 10 units above the label
                // strip. It is drawn in a contrast color so it shows against the swatch.
                G.DrawRectangle(new Pen(crContrast, 2f), this.SwatchBounds.X, this.SwatchBounds.Y + 2f, this.SwatchBounds.Width - 2f, this.SwatchBounds.Height - _fontBuffer - 10);
            }

            SizeF size = G.MeasureString(this.SwatchName, this.SwatchFont);
            PointF pt = new PointF(this.SwatchBounds.X + (float)((this.SwatchBounds.Width - size.Width) / 2.0), this.SwatchBounds.Height - _fontBuffer + (float)((_fontBuffer - size.Height) / 2.0));

            if (bIsPrinting)
            {
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.DirectionVertical;
                // The text is rotated, so its measured height is used to center it horizontally.
                // It was measured in SwatchFont but is drawn in 7-point Arial.
                pt.X = this.SwatchBounds.X + (float)((this.SwatchBounds.Width - size.Height) / 2.0);
                G.DrawString(SwatchName, new Font("Arial", 7f), new SolidBrush(Color.Black), pt, format);
            }
            else
            {
                G.DrawString(this.SwatchName, this.SwatchFont, new SolidBrush(Color.Black), pt);
            }
        }

        public bool HitTest(PointF HitPoint)
        {
            // The assignment sets Selected to the hit result on every call, so a canvas-wide hit
            // test leaves only the swatch under the point selected.
            return this.Selected = this.SwatchBounds.Contains(HitPoint);
        }
    }
}
