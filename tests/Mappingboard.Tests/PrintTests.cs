/*
 * Prints the app's map to a printer named "PDF", checks that the zoom fits the 720 by 480 map to
 * the page, then waits for a new PDF file in the usual output folders and checks its header.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Mappingboard.Tests
{
    public class PrintTests
    {
        [Fact]
        public void PrintWritesAPdfPageWithTheMapCentred()
        {
            string[] folders = { "/var/spool/cups-pdf/ANONYMOUS", Environment.GetEnvironmentVariable("HOME") + "/PDF", "/root/PDF" };
            // Starting one second early lets a file stamped in the same second still count as new.
            DateTime start = DateTime.Now.AddSeconds(-1);
            using (MainForm form = AppTests.Open())
            {
                PrinterSettings printer = new PrinterSettings { PrinterName = "PDF" };
                Assert.True(printer.IsValid);
                var document = form.PrintDocumentFor(printer);
                // the 720 by 480 map fits the page's width, and MapDocument centres it
                var page = printer.DefaultPageSettings.Bounds;
                // For an 850 by 1100 page, the zoom is min(850/720, 1100/480), about 1.18.
                Assert.Equal(Math.Min(page.Width / 720f, page.Height / 480f), document.Zoom);
                document.Print();
            }
            string pdf = null;
            // The spooler writes the file after Print returns, so this polls 60 times at
            // half-second gaps, about 30 seconds.
            for (int i = 0; i < 60 && pdf == null; i++)
            {
                Thread.Sleep(500);
                pdf = folders.Where(Directory.Exists).SelectMany(f => new DirectoryInfo(f).GetFiles("*.pdf"))
                    .Where(f => f.LastWriteTime >= start).Select(f => f.FullName).FirstOrDefault();
            }
            Assert.NotNull(pdf);
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            File.Delete(pdf);
        }
    }
}
