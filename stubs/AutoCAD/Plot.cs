// Plain stand-in for the AutoCAD .NET API plotting (Autodesk.AutoCAD.PlottingServices, the plot
// settings of Autodesk.AutoCAD.DatabaseServices) and the host's status-bar progress meter
// (Autodesk.AutoCAD.Internal): only the members the project's code calls. The plot engine renders
// nothing: it writes a small valid PDF, one page per plotted page on its media, titled with the
// document name, layout and media.
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotType { Window }

    public struct Extents2d
    {
        internal readonly double MinX, MinY, MaxX, MaxY;

        public Extents2d(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }
    }

    public class PlotSettings
    {
        internal string media;
        // the media's width and height in millimetres
        internal double width, height;
        internal Extents2d? window;
        internal PlotType? plotType;

        /// <summary>
        /// The modelType argument is ignored; the settings start with no media, window or plot
        /// type.
        /// </summary>
        public PlotSettings(bool modelType) { }
    }

    public class PlotSettingsValidator
    {
        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();

        /// <summary>
        /// the media must name its size, as "..._(841.00_x_594.00_MM)"
        /// </summary>
        public void SetPlotConfigurationName(PlotSettings plotSet, string plotDeviceName, string mediaName)
        {
            // Here the paper size comes only from the media name, and the device is only checked
            // for being non-empty, where AutoCAD looks the device's configuration and media list
            // up.
            Match size = Regex.Match(mediaName ?? "", @"\((\d+(?:\.\d+)?)_x_(\d+(?:\.\d+)?)_MM\)$");
            if (string.IsNullOrEmpty(plotDeviceName) || !size.Success) throw new Runtime.Exception("eInvalidInput");
            plotSet.media = mediaName;
            plotSet.width = double.Parse(size.Groups[1].Value, CultureInfo.InvariantCulture);
            plotSet.height = double.Parse(size.Groups[2].Value, CultureInfo.InvariantCulture);
        }

        public void SetPlotWindowArea(PlotSettings plotSet, Extents2d plotWindowArea)
        {
            if (plotWindowArea.MaxX <= plotWindowArea.MinX || plotWindowArea.MaxY <= plotWindowArea.MinY) throw new Runtime.Exception("eInvalidInput");
            plotSet.window = plotWindowArea;
        }

        /// <summary>
        /// a window plot needs its window first
        /// </summary>
        public void SetPlotType(PlotSettings plotSet, PlotType plotType)
        {
            if (plotSet.window == null) throw new Runtime.Exception("eInvalidInput");
            plotSet.plotType = plotType;
        }

        /// <summary>
        /// a plot style table (.ctb or .stb), or none
        /// </summary>
        public void SetCurrentStyleSheet(PlotSettings plotSet, string styleSheetName)
        {
            // The name is checked but kept nowhere, so the style sheet has no effect on the plot,
            // unlike AutoCAD, which makes it the current plot style table.
            if (!string.IsNullOrEmpty(styleSheetName) && !Regex.IsMatch(styleSheetName, @"\.(ctb|stb)$", RegexOptions.IgnoreCase)) throw new Runtime.Exception("eInvalidInput");
        }
    }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotInfo
    {
        public ObjectId Layout { get; set; }
        public PlotSettings OverrideSettings { get; set; }
    }

    public class PlotPageInfo { }

    public static class PlotFactory
    {
        public static PlotEngine CreatePublishEngine()
        {
            return new PlotEngine();
        }
    }

    public class PlotEngine : IDisposable
    {
        private string documentName, fileName;
        private PlotInfo page;
        private readonly List<PlotInfo> pages = new List<PlotInfo>();

        internal PlotEngine() { }

        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            // Only plotting to a file works here; the copies and parameters arguments are ignored.
            if (!plotToFile || string.IsNullOrEmpty(fileName)) throw new Runtime.Exception("eInvalidInput");
            this.documentName = documentName;
            this.fileName = fileName;
            pages.Clear();
        }

        /// <summary>
        /// the page plots its layout by its settings, which must give the media and the plot type
        /// </summary>
        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters)
        {
            PlotSettings ps = plotInfo.OverrideSettings;
            if (fileName == null || !plotInfo.Layout.IsValid || ps == null || ps.media == null || ps.plotType == null) throw new Runtime.Exception("eInvalidInput");
            page = plotInfo;
        }

        public void EndPage(object parameters)
        {
            pages.Add(page);
        }

        public void EndDocument(object parameters)
        {
            string title = documentName + string.Concat(pages.Select(p => " " + ((Layout)p.Layout.GetObject(OpenMode.ForRead)).LayoutName + " " + p.OverrideSettings.media));
            List<string> objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (i + 4) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Title <FEFF" + string.Concat(Encoding.BigEndianUnicode.GetBytes(title).Select(b => b.ToString("X2"))) + "> >>"
            };
            // 1 mm = 72 / 25.4 pt
            objects.AddRange(pages.Select(p => string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:F2} {1:F2}] >>",
                p.OverrideSettings.width * 72 / 25.4, p.OverrideSettings.height * 72 / 25.4)));
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R /Info 3 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(fileName, pdf.ToString(), Encoding.ASCII);
            fileName = null;
        }

        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    /// <summary>
    /// The status-bar progress meter: shown with its label and range until restored.
    /// </summary>
    public static class Utils
    {
        private static string label;
        private static int min, max;

        public static int SetApplicationStatusBarProgressMeter(string label, int minPos, int maxPos)
        {
            if (maxPos < minPos) throw new Runtime.Exception("eInvalidInput");
            Utils.label = label;
            min = minPos;
            max = maxPos;
            return 0;
        }

        public static int SetApplicationStatusBarProgressMeter(int currentPos)
        {
            if (label == null || currentPos < min || currentPos > max) throw new Runtime.Exception("eInvalidInput");
            return 0;
        }

        public static void RestoreApplicationStatusBar()
        {
            label = null;
        }
    }
}
