using System;

namespace PirnterUtility.Tool
{
    /// <summary>
    /// Converts lengths between printer dots and mm, cm and inch at the printer's DPI. Dots are
    /// whole numbers; as text, mm has one decimal, cm two and inch three, as the GN columns show
    /// them.
    /// </summary>
    class UnitChange
    {
        /// <summary>
        /// Read from the printer information block (SetPIColumnData); 0 until then.
        /// </summary>
        public static int PrinterDPI = 0;

        public static int MillimtoPixel(double mm)
        {
            return (int)Math.Round(mm * PrinterDPI / 25.4);
        }

        public static int CmtoPixel(double cm)
        {
            return (int)Math.Round(cm * PrinterDPI / 2.54);
        }

        public static int InchtoPixel(double inch)
        {
            return (int)Math.Round(inch * PrinterDPI);
        }

        public static double PixeltoMillim(int pixel)
        {
            return pixel * 25.4 / PrinterDPI;
        }

        public static double PixeltoCm(int pixel)
        {
            return pixel * 2.54 / PrinterDPI;
        }

        public static double PixeltoInch(int pixel)
        {
            return (double)pixel / PrinterDPI;
        }

        /// <summary>
        /// value in unit ("dot", "mm", "cm" or "inch") as dots. While the DPI is not known the
        /// value is left as it is, as ChkDPIandChangeUnitToPixel does.
        /// </summary>
        public static string OtherstoPixel(double value, string unit)
        {
            if (PrinterDPI == 0)
                return value.ToString();
            switch (unit)
            {
                case "mm":
                    return MillimtoPixel(value).ToString();
                case "cm":
                    return CmtoPixel(value).ToString();
                case "inch":
                    return InchtoPixel(value).ToString();
                default:
                    return ((int)value).ToString();
            }
        }

        public static string OtherstoMin(double value, string unit)
        {
            if (PrinterDPI == 0)
                return value.ToString();
            switch (unit)
            {
                case "dot":
                    return PixeltoMillim((int)value).ToString("0.0");
                case "cm":
                    return (value * 10).ToString("0.0");
                case "inch":
                    return (value * 25.4).ToString("0.0");
                default:
                    return value.ToString("0.0");
            }
        }

        public static string OtherstoCm(double value, string unit)
        {
            if (PrinterDPI == 0)
                return value.ToString();
            switch (unit)
            {
                case "dot":
                    return PixeltoCm((int)value).ToString("0.00");
                case "mm":
                    return (value / 10).ToString("0.00");
                case "inch":
                    return (value * 2.54).ToString("0.00");
                default:
                    return value.ToString("0.00");
            }
        }

        public static string OtherstoInch(double value, string unit)
        {
            if (PrinterDPI == 0)
                return value.ToString();
            switch (unit)
            {
                case "dot":
                    return PixeltoInch((int)value).ToString("0.000");
                case "mm":
                    return (value / 25.4).ToString("0.000");
                case "cm":
                    return (value / 2.54).ToString("0.000");
                default:
                    return value.ToString("0.000");
            }
        }
    }
}
