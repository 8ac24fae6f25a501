/*
 * Holds a color as hue, saturation and luminosity and converts it to and from
 * System.Drawing.Color. The conversions run through the static RgbToHls and HlsToRgb routines,
 * which the RGB constructors, SetRGB, the implicit operators and ToRGBString all use. RgbToHls
 * produces hue in degrees from 0 to 360 and saturation and luminosity from 0 to 1. The double
 * constructor and the property setters store values without clamping.
 */
using System;
using System.Drawing;

namespace HDP6600.DriverUI.clr.PrinterControls
{
    public class HSLColor
    {
        /// <summary>
        /// With all three defaults at 1.0, a new instance converts to white, because luminosity 1
        /// makes both p1 and p2 equal 1.
        /// </summary>
        private double hue = 1.0;
        private double saturation = 1.0;
        private double luminosity = 1.0;

        public double Hue
        {
            get { return this.hue; }
            set { this.hue = value; }
        }
        public double Saturation
        {
            get { return this.saturation; }
            set { this.saturation = value; }
        }
        public double Luminosity
        {
            get { return this.luminosity; }
            set { this.luminosity = value; }
        }

        public override string ToString()
        {
            return string.Format("H: {0:#0.##} S: {1:#0.##} L: {2:#0.##}", Hue, Saturation, Luminosity);
        }

        public string ToRGBString()
        {
            Color color = (Color)this;
            return string.Format("R: {0:#0.##} G: {1:#0.##} B: {2:#0.##}", color.R, color.G, color.B);
        }

        public static implicit operator Color(HSLColor hslColor)
        {
            int r, g, b;
            // HlsToRgb takes its arguments in h, l, s order, so luminosity is passed before
            // saturation here.
            HSLColor.HlsToRgb(hslColor.hue, hslColor.luminosity, hslColor.saturation, out r, out g, out b);
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        public static implicit operator HSLColor(Color color)
        {
            HSLColor hslColor = new HSLColor();
            double h, l, s;
            HSLColor.RgbToHls(color.R, color.G, color.B, out h, out l, out s);
            hslColor.hue = h;
            hslColor.saturation = s;
            hslColor.luminosity = l;
            return hslColor;
        }

        public HSLColor() { }
        public HSLColor(System.Drawing.Color color) { this.SetRGB((int)color.R, (int)color.G, (int)color.B); }
        public HSLColor(int red, int green, int blue)
        {
            this.SetRGB(red, green, blue);
        }

        public HSLColor(double hue, double saturation, double luminosity)
        {
            this.Hue = hue;
            this.Saturation = saturation;
            this.Luminosity = luminosity;
        }

        public void SetRGB(int red, int green, int blue)
        {
            double h, l, s;
            HSLColor.RgbToHls(red, green, blue, out h, out l, out s);
            this.hue = h;
            this.saturation = s;
            this.luminosity = l;
        }

        public static void RgbToHls(int r, int g, int b,
            out double h, out double l, out double s)
        {
            // Convert RGB to a 0.0 to 1.0 range.
            double double_r = r / 255.0;
            double double_g = g / 255.0;
            double double_b = b / 255.0;

            // Get the maximum and minimum RGB components.
            double max = double_r;
            if (max < double_g) max = double_g;
            if (max < double_b) max = double_b;

            double min = double_r;
            if (min > double_g) min = double_g;
            if (min > double_b) min = double_b;

            double diff = max - min;
            l = (max + min) / 2;
            // When max equals min the input is a gray with no chroma, so saturation and hue are
            // set to 0.
            if (Math.Abs(diff) < 0.00001)
            {
                s = 0;
                h = 0;  // H is really undefined.
            }
            else
            {
                if (l <= 0.5f)
                    s = diff / (max + min);
                else
                    s = diff / (2 - max - min);

                // Each distance says how far a channel sits below the maximum, scaled by diff, and
                // the branch for the largest channel adds the sextant offset 0, 2 or 4. For
                // example, pure red 255,0,0 gives l 0.5, s 1 and h = 1 - 1 = 0.
                double r_dist = (max - double_r) / diff;
                double g_dist = (max - double_g) / diff;
                double b_dist = (max - double_b) / diff;

                if (double_r == max)
                    h = b_dist - g_dist;
                else if (double_g == max)
                    h = 2 + r_dist - b_dist;
                else
                    h = 4 + g_dist - r_dist;

                h = h * 60;
                if (h < 0)
                    h = h + 360;
            }
        }

        public static void HlsToRgb(double h, double l, double s,
            out int r, out int g, out int b)
        {
            // p2 and p1 are the upper and lower channel levels, and QqhToRgb ramps each channel
            // between them at hue offsets of +120, 0 and -120 degrees. For example, h 0, l 0.5, s
            // 1 gives p2 1 and p1 0, so red is 1 and green and blue are 0.
            double p2;
            if (l <= 0.5) p2 = l * (1 + s);
            else p2 = l + s - l * s;

            double p1 = 2 * l - p2;
            double double_r, double_g, double_b;
            if (s == 0)
            {
                double_r = l;
                double_g = l;
                double_b = l;
            }
            else
            {
                double_r = QqhToRgb(p1, p2, h + 120);
                double_g = QqhToRgb(p1, p2, h);
                double_b = QqhToRgb(p1, p2, h - 120);
            }

            // Convert RGB to the 0 to 255 range.
            r = (int)(double_r * 255.0);
            g = (int)(double_g * 255.0);
            b = (int)(double_b * 255.0);
        }

        private static double QqhToRgb(double q1, double q2, double hue)
        {
            // Only one wrap is applied, which covers the +120 and -120 offsets as long as the
            // incoming hue lies within 0 to 360.
            if (hue > 360) hue -= 360;
            else if (hue < 0) hue += 360;

            // The result is piecewise: it rises from q1 to q2 over 0 to 60 degrees, stays at q2 up
            // to 180, falls back to q1 by 240, and is q1 for the rest.
            if (hue < 60) return q1 + (q2 - q1) * hue / 60;
            if (hue < 180) return q2;
            if (hue < 240) return q1 + (q2 - q1) * (240 - hue) / 60;

            return q1;
        }
    }
}
