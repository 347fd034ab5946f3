/*
 * Checks the video list and its two players. Paths added through openFileDialog3 persist across
 * App instances, selecting a path fills textBox2, and delete removes only the selected entry. The
 * control panel plays a muted preview, while the main board player plays with sound in front of
 * the scoreboard until stop hides it again.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class VideoTests
    {
        private const string First = "/tmp/lantetix-first.mp4", Second = "/tmp/lantetix-second.mp4";

        private static string[] Videos(App app)
        {
            // Items are cast to string, so this expects the list to hold the paths as plain
            // strings.
            return app.Get<ListBox>("listBox1").Items.Cast<string>().ToArray();
        }

        [Fact]
        public void AddedVideosAreKeptSelectingOneChoosesItAndDeleteRemovesIt()
        {
            using (App first = new App())
            {
                first.Pick("openFileDialog3", First);
                first.Pick("openFileDialog3", Second);
                using (App second = new App(false))
                {
                    // A second App, opened while the first is still open, lists both paths in the
                    // order they were added, so adding a video saves the list.
                    Assert.Equal(new[] { First, Second }, Videos(second));
                    ListBox list = second.Get<ListBox>("listBox1");
                    // With nothing selected, delete leaves both entries in place.
                    second.Press("btnVideoDelete_Click", "btnVideoDelete");
                    Assert.Equal(2, list.Items.Count);
                    list.SelectedIndex = 0;
                    Assert.Equal(First, second.Text("textBox2"));
                    second.Press("btnVideoDelete_Click", "btnVideoDelete");
                    Assert.Equal(new[] { Second }, Videos(second));
                    using (App third = new App(false))
                        Assert.Equal(new[] { Second }, Videos(third));
                }
            }
        }

        [Fact]
        public void PreviewPlaysMutedMainBoardPlaysWithSoundOverTheBoardAndStopHidesIt()
        {
            using (App app = new App())
            {
                app.Pick("openFileDialog3", First);
                app.Get<ListBox>("listBox1").SelectedIndex = 0;
                AxWMPLib.AxWindowsMediaPlayer preview = app.Get<AxWMPLib.AxWindowsMediaPlayer>("axWindowsMediaPlayer1");
                AxWMPLib.AxWindowsMediaPlayer board = app.Board.axWindowsMediaPlayer1;
                app.Press("btnPlayPreview_Click", "btnPlayPreview");
                Assert.Equal(First, preview.URL);
                // The preview is muted, and the board player stays hidden while the preview plays.
                Assert.True(preview.settings.mute);
                Assert.False(board.Visible);

                app.Press("btnPlayMain_Click", "btnPlayMain");
                Assert.True(board.Visible);
                Assert.Equal(First, board.URL);
                Assert.False(board.settings.mute);
                // Child index 0 is the front of the board's z-order, so the video covers the
                // scoreboard while it plays.
                Assert.Equal(0, app.Board.Controls.GetChildIndex(board));

                app.Press("btnVideoStop_Click", "btnVideoStop");
                Assert.False(board.Visible);
                // Stop hides the board player and shows pnlBoard again.
                Assert.True(app.Board.pnlBoard.Visible);
            }
        }

        [Fact]
        public void WithNoVideoChosenThePlayButtonsSaySoAndPlayNothing()
        {
            using (App app = new App())
            {
                app.Pick("openFileDialog3", First);
                // The video is added but never selected: each play button shows one "Video"
                // dialog, neither player gets a URL, and the board player stays hidden.
                foreach (string play in new[] { "btnPlayPreview", "btnPlayMain" })
                    Assert.Equal(new[] { "Video" }, App.Answer(DialogResult.OK, () => app.Press(play + "_Click", play)));
                Assert.Null(app.Get<AxWMPLib.AxWindowsMediaPlayer>("axWindowsMediaPlayer1").URL);
                Assert.Null(app.Board.axWindowsMediaPlayer1.URL);
                Assert.False(app.Board.axWindowsMediaPlayer1.Visible);
            }
        }
    }
}
