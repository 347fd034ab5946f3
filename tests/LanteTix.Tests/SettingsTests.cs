/*
 * Checks the settings tabs: design and sound settings that persist across a restart, free text and
 * its slide, fonts, the board clock mode, pictures, team colours, titles, exporting and importing
 * settings, the factory reset, and tab drawing and navigation. Helpers drive the picture and
 * colour dialogs through the App wrapper, and IsTimeOfDay checks clock text against the wall
 * clock. The restart tests keep the first App open while a second, built with false, reads back
 * what was stored.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class SettingsTests
    {
        private static void Picture(App app, byte which)
        {
            // whichPicture selects the target before the file dialog returns a picture: 1 home, 2
            // away, 3 logo, as the assertions that follow show.
            app.Set("whichPicture", which);
            // The generated PNG is 4 pixels wide, which the assertions use to tell it from the
            // 64-pixel default.
            app.Pick("openFileDialog1", App.NewPng());
        }

        private static void Colour(App app, string handler, string dialog, Color colour, DialogResult answer)
        {
            // The dialog's colour is preset, and the handler is then run with the given answer, so
            // OK should apply the colour and Cancel should not.
            app.Get<ColorDialog>(dialog).Color = colour;
            App.Answer(answer, () => app.Call(handler));
        }

        private static bool IsTimeOfDay(string text)
        {
            // The previous minute is also accepted so a run that crosses a minute boundary between
            // setting and reading the clock still passes.
            return text == DateTime.Now.ToString("HH:mm") || text == DateTime.Now.AddMinutes(-1).ToString("HH:mm");
        }

        [Fact]
        public void TheDesignAndSoundSettingsSurviveARestart()
        {
            using (App first = new App())
            {
                // Only the file name is expected back in textBox71, not the full path.
                first.Pick("openFileDialog2", "/tmp/lantetix-test-horn.wav");
                for (byte which = 1; which <= 3; which++)
                    Picture(first, which);
                Colour(first, "btnColorSelectHome_Click", "colorDialog1", Color.Red, DialogResult.OK);
                Colour(first, "btnColorSelectAway_Click", "colorDialog2", Color.Blue, DialogResult.OK);
                first.Get<RadioButton>("radioButton22").Checked = true;
                first.Form.radioDisable.Checked = true;
                first.SetText("txtFreeText", "Welcome");
                // The Leave handler is pressed explicitly after setting the text, so the free text
                // is stored on leaving the box.
                first.Press("txtFreeText_Leave", "txtFreeText");
                first.Get<CheckBox>("chkSlide").Checked = true;
                first.Form.txtSet.Text = "Game";
                first.Press("btnSaveTitles_Click", "btnSaveTitles");
                using (App second = new App(false))
                {
                    MainBoard b = second.Board;
                    Assert.Equal("lantetix-test-horn.wav", second.Text("textBox71"));
                    Assert.Equal(new[] { 4, 4, 4 }, new[] { b.picHome.Image.Width, b.picAway.Image.Width, b.picLogo.Image.Width });
                    // Colours are compared as ARGB because Color equality also compares the
                    // named/unnamed state, which a stored and reloaded colour need not keep.
                    Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { second.Get<Panel>("panel14").BackColor.ToArgb(),
                        second.Form.txtAway.BackColor.ToArgb() });
                    Assert.True(second.Get<RadioButton>("radioButton22").Checked);
                    // radioButton22 is the fourth font choice, so dataforfont reads 4.
                    Assert.Equal(4, second.Form.dataforfont);
                    Assert.True(second.Form.radioDisable.Checked);
                    Assert.False(b.lblClock.Visible);
                    Assert.Equal(new[] { "Welcome", "Game" }, new[] { b.lblFreeText.Text, b.lblSetTitle.Text });
                    // A saved slide setting is expected to start timer5 again on the next start.
                    Assert.True(second.Get<Timer>("timer5").Enabled);
                }
            }
        }

        [Fact]
        public void FreeTextGoesToTheBoardAndSlideScrollsItRoundUntilItStops()
        {
            using (App app = new App())
            {
                Label text = app.Board.lblFreeText;
                Assert.Equal("Free Text Field", text.Text);
                app.SetText("txtFreeText", "Hello");
                Assert.Equal("Hello", text.Text);
                int start = text.Left;
                app.Get<CheckBox>("chkSlide").Checked = true;
                Assert.True(app.Get<Timer>("timer5").Enabled);
                app.Press("timer5_Tick", "timer5");
                // Each tick moves the text 10 pixels left.
                Assert.Equal(start - 10, text.Left);
                // The text is placed one pixel past fully off the left edge, and the next tick
                // must wrap it to the right edge of the board panel.
                text.Left = -text.Width - 1;
                app.Press("timer5_Tick", "timer5");
                Assert.Equal(app.Board.pnlBoard.Width, text.Left);
                app.Get<CheckBox>("chkSlide").Checked = false;
                Assert.False(app.Get<Timer>("timer5").Enabled);
                // Unticking slide stops the timer and puts the text back where it started.
                Assert.Equal(start, text.Left);
            }
        }

        [Fact]
        public void TheFontChoiceGoesToTheBoardsNumbers()
        {
            using (App app = new App())
            {
                string[] radios = { "radioButton9", "radioButton8", "radioButton23", "radioButton22" }, fonts = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    app.Get<RadioButton>(radios[i]).Checked = true;
                    // The four radios map in order to dataforfont values 1 to 4.
                    Assert.Equal(i + 1, app.Form.dataforfont);
                    fonts[i] = app.Board.lblHomePoints.Font.OriginalFontName;
                    // The point labels and the clock share one font.
                    Assert.Equal(fonts[i], app.Board.lblClock.Font.OriginalFontName);
                }
                // Each choice must give a different font.
                Assert.Equal(4, fonts.Distinct().Count());
            }
        }

        [Fact]
        public void TheBoardsClockShowsTheTimerTheTimeOfDayOrNothing()
        {
            using (App app = new App())
            {
                Label clock = app.Board.lblClock;
                app.SetText("label1", "01:02");
                Assert.Equal("01:02", clock.Text);
                app.Get<RadioButton>("radioShowSystemClock").Checked = true;
                Assert.True(IsTimeOfDay(clock.Text));
                // In system-clock mode a change to the timer label must not reach the board.
                app.SetText("label1", "01:03");
                // The clock is cleared so the check below shows that the timer6 tick refills it
                // with the time of day.
                clock.Text = "";
                app.Press("timer6_Tick", "timer6");
                Assert.True(IsTimeOfDay(clock.Text));
                app.Form.radioDisable.Checked = true;
                Assert.False(clock.Visible);
                app.Get<RadioButton>("radioShowTimer").Checked = true;
                Assert.True(clock.Visible);
                // Going back to timer mode shows the latest timer value, 01:03, not the one from
                // before.
                Assert.Equal("01:03", clock.Text);
            }
        }

        [Fact]
        public void PicturesComeFromFilesAndResetBringsTheDefaultBack()
        {
            using (App app = new App())
            {
                for (byte which = 1; which <= 3; which++)
                    Picture(app, which);
                MainBoard b = app.Board;
                // Each team picture appears on the form twice and on the board, and the logo on
                // the form and the board: eight boxes in all.
                PictureBox[] all = { app.Form.pictureBox14, app.Get<PictureBox>("pictureBox8"), b.picHome,
                    app.Form.pictureBox15, app.Get<PictureBox>("pictureBox10"), b.picAway, app.Form.pictureBox9, b.picLogo };
                Assert.All(all, p => Assert.Equal(4, p.Image.Width));
                app.Press("btnPictureReset_Click", "btnPictureReset");
                // Reset brings back the 64-pixel default images on every box.
                Assert.All(all, p => Assert.Equal(64, p.Image.Width));
            }
        }

        [Fact]
        public void TeamColoursColourTheControlPanelOnlyWhenChosen()
        {
            using (App app = new App())
            {
                Color away = app.Form.txtAway.BackColor;
                Colour(app, "btnColorSelectHome_Click", "colorDialog1", Color.Red, DialogResult.OK);
                // This dialog is cancelled, so away's colours must stay as they were.
                Colour(app, "btnColorSelectAway_Click", "colorDialog2", Color.Green, DialogResult.Cancel);
                // OK colours both the home text box and the home panel.
                Assert.Equal(new[] { Color.Red.ToArgb(), Color.Red.ToArgb() }, new[] { app.Form.txtHome.BackColor.ToArgb(), app.Get<Panel>("panel14").BackColor.ToArgb() });
                Assert.Equal(new[] { away, away }, new[] { app.Form.txtAway.BackColor, app.Get<Panel>("panel15").BackColor });
            }
        }

        [Fact]
        public void SaveTitlesPutsTheSetTitleOnTheBoard()
        {
            using (App app = new App())
            {
                Assert.Equal("Set", app.Board.lblSetTitle.Text);
                app.Form.txtSet.Text = "Game";
                app.Press("btnSaveTitles_Click", "btnSaveTitles");
                Assert.Equal("Game", app.Board.lblSetTitle.Text);
            }
        }

        [Fact]
        public void SettingsAreExportedResetOnlyAfterYesAndImportedBack()
        {
            // The settings file goes to the temp folder and is deleted at the end of the test.
            string file = Path.Combine(Path.GetTempPath(), "lantetix-test-settings.ini");
            using (App app = new App())
            {
                MainBoard b = app.Board;
                app.SetText("txtFreeText", "Hello");
                app.Press("txtFreeText_Leave", "txtFreeText");
                app.Get<CheckBox>("chkHideButtons").Checked = true;
                Point start = b.lblHome.Location, moved = new Point(start.X + 5, start.Y + 5);
                // The home label is moved inside redesign mode and kept by the end button, so the
                // layout goes into the export.
                app.Press("btnRedesignMainBoard_Click", "btnRedesignMainBoard");
                b.lblHome.Location = moved;
                b.btnEndRedesign.PerformClick();
                app.Pick("saveFileDialog3", file);
                // The export is a key=value text file, so the stored free text is found as one
                // line.
                Assert.Contains("txtFreeText=Hello", File.ReadAllLines(file));

                // Answering No shows only the confirmation titled "Reset to Factory Settings" and
                // keeps every setting.
                Assert.Equal(new[] { "Reset to Factory Settings" }, App.Answer(DialogResult.No, () => app.Press("btnResetToFactory_Click", "btnResetToFactory")));
                Assert.Equal("Hello", b.lblFreeText.Text);
                // Yes restores the default text, shows the exit button again and returns the label
                // to its start position.
                App.Answer(DialogResult.Yes, () => app.Press("btnResetToFactory_Click", "btnResetToFactory"));
                Assert.Equal("Free Text Field", b.lblFreeText.Text);
                Assert.True(b.btnExit.Visible);
                Assert.Equal(start, b.lblHome.Location);
                // A fresh start after the reset still shows the default, so the reset also
                // replaced the stored settings.
                using (App restarted = new App(false))
                    Assert.Equal("Free Text Field", restarted.Board.lblFreeText.Text);

                // Importing the exported file restores the text, the hidden buttons and the moved
                // layout in the open app.
                app.Pick("openFileDialog4", file);
                Assert.Equal("Hello", b.lblFreeText.Text);
                Assert.False(b.btnExit.Visible);
                Assert.Equal(moved, b.lblHome.Location);
            }
            File.Delete(file);
        }

        [Fact]
        public void SettingsTabsAreDrawnWithTheSelectedOneHighlighted()
        {
            using (App app = new App())
            {
                // The settings tab is selected first, presumably so that tabControl2 inside it has
                // a size for GetTabRect.
                app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tabSettings");
                TabControl tabs = app.Get<TabControl>("tabControl2");
                tabs.SelectedIndex = 1;
                using (Bitmap bitmap = new Bitmap(tabs.Width, tabs.Height))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    for (int i = 0; i < 2; i++)
                        app.Call("tabControl2_DrawItem", tabs, new DrawItemEventArgs(graphics, tabs.Font, tabs.GetTabRect(i), i, DrawItemState.None));
                    Rectangle other = tabs.GetTabRect(0), selected = tabs.GetTabRect(1);
                    // Pixels just inside each tab's corner: gold for the selected tab, some other
                    // colour for the other.
                    Assert.Equal(Color.Gold.ToArgb(), bitmap.GetPixel(selected.Left + 1, selected.Top + 1).ToArgb());
                    Assert.NotEqual(Color.Gold.ToArgb(), bitmap.GetPixel(other.Left + 1, other.Top + 1).ToArgb());
                    // Somewhere along the middle row of the unselected tab there must be a black
                    // pixel, its caption.
                    Assert.Contains(Enumerable.Range(other.Left, other.Width), x => bitmap.GetPixel(x, other.Top + other.Height / 2).ToArgb() == Color.Black.ToArgb());
                }
            }
        }

        [Fact]
        public void NextGoesRoundTheTabsAndTheTipsButtonOpensItsMessage()
        {
            using (App app = new App())
            {
                TabControl tabs = app.Get<TabControl>("tabControl1");
                for (int i = 1; i <= tabs.TabCount; i++)
                {
                    app.Press("btnNext_Click", "btnNext");
                    // The presses walk 1, 2, and so on, and the last one wraps back to 0, because
                    // i % TabCount is 0 when i equals TabCount.
                    Assert.Equal(i % tabs.TabCount, tabs.SelectedIndex);
                }
                // The tips button raises exactly one message, titled "Some tips about screens".
                Assert.Equal(new[] { "Some tips about screens" }, App.Answer(DialogResult.OK, () => app.Press("button98_Click", "button98")));
            }
        }
    }
}
