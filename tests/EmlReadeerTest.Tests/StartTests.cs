/*
 * Starts the program in three ways and checks what the user sees first. The splash and the main
 * window are built on the shared UI thread through Ui.Run. The single-instance check launches two
 * real processes and counts their windows in the X window tree that xwininfo prints. Windows,
 * Count and WaitForWindow share that polling, and a last test round-trips a journal key through
 * its string form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SysFrame.Tools;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashFadesAndClosesItself()
        {
            Ui.Run(() =>
            {
                // ShowDialog blocks until the splash closes itself, so the stopwatch started just
                // before it measures the whole fade.
                var splash = new Splash();
                var watch = Stopwatch.StartNew();
                splash.ShowDialog();
                // After the modal loop returns, the splash must be either disposed or hidden; a
                // splash that stayed up would never have let ShowDialog return.
                Assert.True(splash.IsDisposed || !splash.Visible);
                Assert.InRange(watch.Elapsed.TotalSeconds, 3, 20);
            });
        }

        [Fact]
        public void MainWindowOpensInTheFreeEditionWithWelcomeImageAndUpgradeBanner()
        {
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm();
                form.Show();
                // Pumps the messages that Show queued, so the controls are inspected in the state
                // the user would first see.
                Application.DoEvents();
                // The blank placeholders differ in size: the free edition's welcome image is EML_Viewer.
                Assert.Equal(EMLViewerPro.Properties.Resources.EML_Viewer.Size, form.StepImagePath.Size);
                Assert.NotEqual(EMLViewerPro.Properties.Resources.eml_viewer_pro.Size, form.StepImagePath.Size);
                Assert.True(form.m_picWelcome.Visible);
                Assert.True(form.m_btnUpgradeToPro.Visible);
                // Images are compared by size, like the placeholders above, so the upgrade button
                // must carry the image whose size matches the upgrade resource.
                Assert.Equal(EMLViewerPro.Properties.Resources.upgrade_eml_to_pro.Size, form.m_btnUpgradeToPro.Image.Size);
                form.Close();
            });
        }

        /// <summary>
        /// Both starts go through the launcher that the README names: the Mono binary that the
        /// build puts beside the program as EmlReadeerTest, so that both processes carry that name.
        /// </summary>
        [Fact]
        public void SecondInstanceShowsTheAlreadyRunningAlertInsteadOfAWindow()
        {
            // The program's own output folder, bin/<configuration>/net48 at the top of the checkout.
            string testOutput = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // TrimEnd matters here: with a trailing slash, GetDirectoryName would return the net48
            // folder itself. For .../tests/EmlReadeerTest.Tests/bin/Debug/net48 this yields
            // "Debug".
            string configuration = Path.GetFileName(Path.GetDirectoryName(testOutput));
            // Five ".." steps climb from net48 through Debug, bin, EmlReadeerTest.Tests and tests
            // to the checkout root, giving root/bin/Debug/net48.
            string dir = Path.GetFullPath(Path.Combine(testOutput, "../../../../../bin", configuration, "net48"));
            string host = Path.Combine(dir, "EmlReadeerTest");
            string exe = Path.Combine(dir, "EmlReadeerTest.exe");
            // The exe path is quoted so that a folder with spaces still reaches the host as one
            // argument.
            Process first = Process.Start(new ProcessStartInfo(host, "\"" + exe + "\"") { UseShellExecute = false });
            Process second = null;
            // The snapshot counts splash and main-window titles already on screen, so windows left
            // over from elsewhere do not skew the final count.
            string before = Windows();
            int windowsBefore = Count(before, "\"Splash\"") + Count(before, "\"PrinoVex MSG Viewer Pro\"");
            try
            {
                // The second start must happen while the first instance is up, so it waits for the
                // first splash to appear.
                WaitForWindow("\"Splash\"");
                second = Process.Start(new ProcessStartInfo(host, "\"" + exe + "\"") { UseShellExecute = false });
                // The second instance is expected to show the already-running alert instead of a
                // window of its own.
                WaitForWindow("\"PrinoVex EML Viewer\"");
                // The second process is still alive because its alert stays open.
                Assert.False(second.HasExited);
                string windows = Windows();
                // Exactly one splash or main window is new since the snapshot, and it belongs to
                // the first instance, so the second added none.
                Assert.Equal(windowsBefore + 1, Count(windows, "\"Splash\"") + Count(windows, "\"PrinoVex MSG Viewer Pro\""));
            }
            finally
            {
                // Both processes are killed even when an assertion failed; the second only if it
                // started and is still running.
                first.Kill();
                if (second != null && !second.HasExited) second.Kill();
            }
        }

        [Fact]
        public void JournalUniqueIdRoundTripsAndAWrongShapeGivesNull()
        {
            var id = new JournalID("R1", "MB", "Inbox", "J42");
            string key = id.GetUniqueID();
            // The key joins the four given parts with underscores and puts the folder type 3
            // between the folder name and the journal ID.
            Assert.Equal("R1_MB_Inbox_3_J42", key);
            JournalID back = JournalID.GetJournalIDObject(key);
            Assert.Equal(key, back.GetUniqueID());
            Assert.Equal(3, back.m_objFolderID.m_FolderType);
            // A key with too few parts, and one with no underscore at all, both parse to null
            // instead of throwing.
            Assert.Null(JournalID.GetJournalIDObject("R1_MB_J42"));
            Assert.Null(JournalID.GetJournalIDObject("no-separator"));
        }

        /// <summary>
        /// Returns the full window tree as text; xwininfo prints each window's name in double
        /// quotes, which is why callers search for quoted names.
        /// </summary>
        private static string Windows()
        {
            var info = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                return p.StandardOutput.ReadToEnd();
            }
        }

        private static int Count(string text, string name)
        {
            // Split on the name gives one more piece than there are matches:
            // "x\"Splash\"y\"Splash\"" splits into "x", "y" and "", so the count is 3 - 1 = 2.
            return text.Split(new[] { name }, StringSplitOptions.None).Length - 1;
        }

        private static void WaitForWindow(string name)
        {
            // Polls every 200 ms and fails the test with the window's name after 60 seconds.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!Windows().Contains(name))
            {
                Assert.True(DateTime.Now < end, "no window " + name);
                Thread.Sleep(200);
            }
        }
    }
}
