/*
 * Opens the app once and checks its startup state: the control-panel captions, a visible main
 * board showing the default home name and a zeroed clock, and one "License" dialog shown on start.
 */
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartBuildsTheControlPanelFromTheResourcesAndShowsTheMainBoard()
        {
            using (App app = new App())
            {
                Assert.Equal("Control Panel", app.Text("tabControlPanel"));
                Assert.Equal("Correction (-1)", app.Text("btnCorrectionHome"));
                Assert.Equal("Teams:", app.Text("lblTeams"));
                Assert.True(app.Board.Visible);
                Assert.Equal("Home", app.Board.lblHome.Text);
                Assert.Equal("00:00", app.Board.lblClock.Text);
                Assert.Equal(new[] { "License" }, app.Dialogs);
            }
        }
    }
}
