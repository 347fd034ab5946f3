/*
 * Drives the team features through the form as a user would: typing a name, picking a logo through
 * a file dialog, and pressing add, delete, clear and the picker buttons. It then checks the
 * General tab, the control panel and the main board. Teams live in teams.db beside the test
 * assembly, so one test can open a second App and read back what the first one saved. The picker
 * tests add teams first, then open pnlSelectTeam for one side and expect the chosen team's name
 * and logo to be copied to that side only. The INI test round-trips the two side names through a
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    /// <summary>Each test starts and ends without teams.db.</summary>
    public class TeamTests : IDisposable
    {
        private static readonly string Database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "teams.db");

        public TeamTests()
        {
            // File.Delete does nothing when the file is absent, so the constructor and Dispose
            // work on a first run and after a test that never saved.
            File.Delete(Database);
        }

        public void Dispose()
        {
            File.Delete(Database);
        }

        private static string[] Names(ListBox list)
        {
            // GetItemText compares the text the list box shows for each item, whatever object the
            // item holds.
            return list.Items.Cast<object>().Select(list.GetItemText).ToArray();
        }

        /// <summary>Adds a team through the General tab, with a logo when logo is true.</summary>
        private static void AddTeam(App app, string name, bool logo)
        {
            app.SetText("txtAddTeam", name);
            // The logo is picked before add is pressed, so it sits in the pictureBox13 preview
            // when btnAddTeam runs; later it is read back from pictureBox16 as the saved logo.
            if (logo)
            {
                app.Pick("openFileDialog6", App.NewPng());
                Assert.NotNull(app.Get<PictureBox>("pictureBox13").Image);
            }
            app.Press("btnAddTeam_Click", "btnAddTeam");
        }

        [Fact]
        public void TeamsAreAddedWithTheirLogosListedDeletedAndKeptInTheDatabase()
        {
            using (App first = new App())
            {
                AddTeam(first, "Eagles", true);
                // A successful add empties both the name box and the logo preview, so the next
                // team does not inherit Eagles' logo.
                Assert.Equal("", first.Text("txtAddTeam"));
                Assert.Null(first.Get<PictureBox>("pictureBox13").Image);
                AddTeam(first, "Bears", false);
                AddTeam(first, "Ants", false);
                ListBox teams = first.Get<ListBox>("listBox2");
                // Teams were added as Eagles, Bears, Ants but are listed alphabetically, so index
                // 2 is Eagles and index 1 is Bears.
                Assert.Equal(new[] { "Ants", "Bears", "Eagles" }, Names(teams));
                teams.SelectedIndex = 2;
                // Width 4 matches the image from App.NewPng, which shows Eagles' own logo was
                // stored. Bears, added without a logo, shows no image.
                Assert.Equal(4, first.Get<PictureBox>("pictureBox16").Image.Width);
                teams.SelectedIndex = 1;
                Assert.Null(first.Get<PictureBox>("pictureBox16").Image);
                // Delete removes the selected team, Bears at index 1, and keeps the sorted order
                // of the rest.
                first.Press("btnDeleteTeam_Click", "btnDeleteTeam");
                Assert.Equal(new[] { "Ants", "Eagles" }, Names(teams));
            }
            // A new App reads the teams.db left by the first, so both the deletion and Eagles'
            // logo must have been saved, not just shown.
            using (App second = new App())
            {
                ListBox teams = second.Get<ListBox>("listBox2");
                Assert.Equal(new[] { "Ants", "Eagles" }, Names(teams));
                teams.SelectedIndex = 1;
                Assert.Equal(4, second.Get<PictureBox>("pictureBox16").Image.Width);
            }
        }

        [Fact]
        public void AnEmptyNameIsRefusedAndClearForgetsTheNameAndLogo()
        {
            using (App app = new App())
            {
                app.SetText("txtAddTeam", "  ");
                // Two spaces count as an empty name: the add is refused with one "Add Team"
                // dialog, answered OK, and nothing is listed.
                Assert.Equal(new[] { "Add Team" }, App.Answer(DialogResult.OK, () => app.Press("btnAddTeam_Click", "btnAddTeam")));
                Assert.Empty(app.Get<ListBox>("listBox2").Items);

                app.SetText("txtAddTeam", "Eagles");
                app.Pick("openFileDialog6", App.NewPng());
                // Clear is pressed while a name and logo are pending. Adding Bears without a logo
                // afterwards and finding no image for it shows the cleared logo did not carry over
                // to the next add.
                app.Press("btnAddTeamClear_Click", "btnAddTeamClear");
                Assert.Equal("", app.Text("txtAddTeam"));
                Assert.Null(app.Get<PictureBox>("pictureBox13").Image);
                AddTeam(app, "Bears", false);
                app.Get<ListBox>("listBox2").SelectedIndex = 0;
                Assert.Null(app.Get<PictureBox>("pictureBox16").Image);
            }
        }

        [Fact]
        public void ThePickerPutsTheChosenTeamOnItsSide()
        {
            using (App app = new App())
            {
                AddTeam(app, "Eagles", true);
                AddTeam(app, "Bears", false);
                Panel picker = app.Get<Panel>("pnlSelectTeam");
                ListBox list = app.Get<ListBox>("listBox3");
                // The picker for the away side opens with listBox3 sorted like the team list, so
                // index 1 is Eagles.
                app.Press("btnSelectTeamAway_Click", "btnSelectTeamAway");
                Assert.True(picker.Visible);
                Assert.Equal(new[] { "Bears", "Eagles" }, Names(list));
                list.SelectedIndex = 1;
                app.Press("btnSelectTeam_Click", "btnSelectTeam");
                Assert.False(picker.Visible);
                // The pick fills the away name box and the board label. The board's away picture
                // is the very Image instance the form holds, and home is left as "Home".
                Assert.Equal("Eagles", app.Form.txtAway.Text);
                Assert.Equal("Eagles", app.Board.lblAway.Text);
                Assert.Equal(4, app.Form.pictureBox15.Image.Width);
                Assert.Same(app.Form.pictureBox15.Image, app.Board.picAway.Image);
                Assert.Equal("Home", app.Form.txtHome.Text);

                // Picking Bears for home afterwards leaves away as Eagles, so each side is set
                // independently.
                app.Press("btnSelectTeamHome_Click", "btnSelectTeamHome");
                list.SelectedIndex = 0;
                app.Press("btnSelectTeam_Click", "btnSelectTeam");
                Assert.Equal("Bears", app.Board.lblHome.Text);
                Assert.Equal("Eagles", app.Board.lblAway.Text);
            }
        }

        [Fact]
        public void SelectWithNothingChosenChangesNothingAndXClosesThePicker()
        {
            using (App app = new App())
            {
                AddTeam(app, "Eagles", true);
                // The home logo is kept here so the test can show below that an empty selection
                // leaves the board's picture as that same instance.
                System.Drawing.Image picture = app.Form.pictureBox14.Image;
                app.Press("btnSelectTeamHome_Click", "btnSelectTeamHome");
                Assert.Equal(-1, app.Get<ListBox>("listBox3").SelectedIndex);
                // With SelectedIndex at -1, select changes nothing and leaves the picker open;
                // only the close button hides it.
                app.Press("btnSelectTeam_Click", "btnSelectTeam");
                Assert.Equal("Home", app.Board.lblHome.Text);
                Assert.Same(picture, app.Board.picHome.Image);
                Assert.True(app.Get<Panel>("pnlSelectTeam").Visible);
                app.Press("btnSelectTeamClose_Click", "btnSelectTeamClose");
                Assert.False(app.Get<Panel>("pnlSelectTeam").Visible);
            }
        }

        [Fact]
        public void TeamNamesAreExportedToAnIniFileAndImportedBack()
        {
            string ini = Path.Combine(Path.GetTempPath(), "lantetix-test-teams.ini");
            using (App app = new App())
            {
                app.Form.txtHome.Text = "Eagles";
                app.Form.txtAway.Text = "Bears";
                // Choosing a path in the save dialog writes the names as a Home= line followed by
                // an Away= line.
                app.Pick("saveFileDialog4", ini);
                Assert.Equal(new[] { "Home=Eagles", "Away=Bears" }, File.ReadAllLines(ini));

                // Both names are blanked so the import must restore them; the board labels show
                // that the import also updates the main board.
                app.Form.txtHome.Text = app.Form.txtAway.Text = "";
                app.Pick("openFileDialog5", ini);
                Assert.Equal("Eagles", app.Form.txtHome.Text);
                Assert.Equal("Eagles", app.Board.lblHome.Text);
                Assert.Equal("Bears", app.Board.lblAway.Text);
            }
            File.Delete(ini);
        }
    }
}
