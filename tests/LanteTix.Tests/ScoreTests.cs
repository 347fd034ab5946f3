/*
 * Checks the scoring controls of the control form and their mirror on the main board: points and
 * serve, point corrections, finishing sets, set corrections, time-outs, a new game, the home/away
 * switch, and the keyboard shortcut. AssertServe checks the serve markers on the form and on the
 * board together, and Texts collects control texts for array comparisons. Each test builds its own
 * App and drives it through the form's handlers, reading results from the form's labels and text
 * boxes and from the board's labels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class ScoreTests
    {
        /// <summary>Home serves (1), away serves (2) or nobody (0), here and on the board.</summary>
        private static void AssertServe(App app, int side)
        {
            // The form shows the opposite of the board: for side 1 the expected values are {false,
            // true, true, false}, and for side 0 both form pictures are visible and both board
            // markers hidden.
            Assert.Equal(new[] { side != 1, side != 2, side == 1, side == 2 }, new[] { app.Form.pictureBox5.Visible,
                app.Form.pictureBox6.Visible, app.Board.picHomeServe.Visible, app.Board.picAwayServe.Visible });
        }

        private static string[] Texts(params Control[] controls)
        {
            // The texts come back in argument order, so the expected arrays below list values in
            // the same order as the controls passed.
            return controls.Select(c => c.Text).ToArray();
        }

        [Fact]
        public void PointsGoUpOnTheBoardAndTheScorerServes()
        {
            using (App app = new App())
            {
                // button20 adds one home point, and the home team then serves.
                app.Press("button20_Click", "button20");
                Assert.Equal("1", app.Text("label32"));
                Assert.Equal("1", app.Board.lblHomePoints.Text);
                AssertServe(app, 1);
                app.Press("button19_Click", "button19");
                // button19 and button18 together lift the home score from 1 to 6.
                app.Press("button18_Click", "button18");
                Assert.Equal("6", app.Board.lblHomePoints.Text);
                app.Press("button21_Click", "button21");
                // The away buttons mirror the home ones, and an away point passes the serve to the
                // away team.
                Assert.Equal("1", app.Text("label35"));
                AssertServe(app, 2);
                app.Press("button22_Click", "button22");
                app.Press("button23_Click", "button23");
                Assert.Equal("6", app.Board.lblAwayPoints.Text);
                // Clicking a form's serve picture hands the serve to that side directly.
                app.Press("pictureBox5_Click", "pictureBox5");
                AssertServe(app, 1);
                app.Press("pictureBox6_Click", "pictureBox6");
                AssertServe(app, 2);
            }
        }

        [Fact]
        public void CorrectionTakesAPointOffButNeverBelowZero()
        {
            using (App app = new App())
            {
                app.Press("button20_Click", "button20");
                app.Press("button21_Click", "button21");
                // Two corrections per side against a single point: the second one must leave the
                // score at 0, not -1.
                for (int i = 0; i < 2; i++)
                {
                    app.Press("btnCorrectionHome_Click", "btnCorrectionHome");
                    app.Press("btnCorrectionAway_Click", "btnCorrectionAway");
                }
                Assert.Equal(new[] { "0", "0", "0", "0" }, new[] { app.Text("label32"), app.Text("label35"),
                    app.Board.lblHomePoints.Text, app.Board.lblAwayPoints.Text });
            }
        }

        [Fact]
        public void FinishSetRecordsTheSetGivesItToTheWinnerAndStartsTheNext()
        {
            using (App app = new App())
            {
                MainBoard b = app.Board;
                // Scores and clock are written straight into the form's labels, set up as a 25–20
                // set at 12:34.
                app.SetText("label32", "25");
                app.SetText("label35", "20");
                app.SetText("label1", "12:34");
                // One time-out per side is taken so the test can show that finishing the set
                // clears them.
                app.Press("btnTimeOutPlusHome_Click", "btnTimeOutPlusHome");
                app.Press("btnTimeOutPlusAway_Click", "btnTimeOutPlusAway");
                app.Press("btnFinishSet_Click", "btnFinishSet");
                // textBox56–58 are the form's record of set 1: home, away and time.
                Assert.Equal(new[] { "25", "20", "12:34" }, new[] { app.Text("textBox56"), app.Text("textBox57"), app.Text("textBox58") });
                // Home won 25–20, so the set goes to home: home sets 1, away sets 0.
                Assert.Equal(new[] { "25", "20", "12:34", "1", "0" }, Texts(b.lblSet1Home, b.lblSet1Away, b.lblSet1Time, b.lblHomeSets, b.lblAwaySets));
                Assert.Equal("1", app.Text("textBox1"));
                // After the finish, points, time-outs and clock are back to zero, and the set
                // number is 2 on both the form and the board.
                Assert.Equal(new[] { "0", "0", "0", "0", "00:00", "2" }, new[] { app.Text("label32"), app.Text("label35"),
                    app.Text("txtTimeOutHome"), app.Text("txtTimeOutAway"), app.Text("label1"), app.Text("textBox68") });
                Assert.Equal(new[] { "0", "0", "0", "0", "00:00", "2" }, Texts(b.lblHomePoints, b.lblAwayPoints,
                    b.lblHomeTimeOut, b.lblAwayTimeOut, b.lblClock, b.lblSet));

                // Home points are already 0 after the reset, so 0–25 gives set 2 to away and moves
                // the set number to 3.
                app.SetText("label35", "25");
                app.Press("btnFinishSet_Click", "btnFinishSet");
                Assert.Equal(new[] { "0", "25", "1", "3" }, Texts(b.lblSet2Home, b.lblSet2Away, b.lblAwaySets, b.lblSet));
            }
        }

        [Fact]
        public void FinishSetOnATieGivesNobodyTheSetAndAFifthSetStillFinishes()
        {
            using (App app = new App())
            {
                // Five finished sets at 7–7 with the clock never set.
                for (int set = 1; set <= 5; set++)
                {
                    app.SetText("label32", "7");
                    app.SetText("label35", "7");
                    app.Press("btnFinishSet_Click", "btnFinishSet");
                }
                MainBoard b = app.Board;
                // A tie is still recorded. The assertions cover the set labels 1 to 4 only.
                Assert.All(new[] { b.lblSet1Home, b.lblSet1Away, b.lblSet2Home, b.lblSet2Away, b.lblSet3Home, b.lblSet3Away, b.lblSet4Home, b.lblSet4Away },
                    set => Assert.Equal("7", set.Text));
                Assert.All(new[] { b.lblSet1Time, b.lblSet2Time, b.lblSet3Time, b.lblSet4Time }, set => Assert.Equal("00:00", set.Text));
                // Neither team gains a set, the set number passes 5 to reach 6, and points were
                // reset, so the fifth finish still ran.
                Assert.Equal(new[] { "0", "0", "6", "0" }, Texts(b.lblHomeSets, b.lblAwaySets, b.lblSet, b.lblHomePoints));
            }
        }

        [Fact]
        public void SetCorrectionButtonsShowOnCorrectionAndTheSenderDecidesPlusOrMinus()
        {
            using (App app = new App())
            {
                string[] controls = { "btnSetHomeCorrectPlus", "btnSetHomeCorrectMinus", "lblHomeCorrection",
                    "btnSetAwayCorrectPlus", "btnSetAwayCorrectMinus", "lblAwayCorrection" };
                Assert.All(controls, name => Assert.False(app.Get<Control>(name).Visible));
                // One button shows all six set-correction controls, and a second press hides them
                // again.
                app.Press("btnSetCorrection_Click", "btnSetCorrection");
                Assert.All(controls, name => Assert.True(app.Get<Control>(name).Visible));

                app.Press("btnSetHomeCorrectPlus_Click", "btnSetHomeCorrectPlus");
                app.Press("btnSetHomeCorrectPlus_Click", "btnSetHomeCorrectPlus");
                app.Press("btnSetAwayCorrectPlus_Click", "btnSetAwayCorrectPlus");
                Assert.Equal(new[] { "2", "1" }, Texts(app.Board.lblHomeSets, app.Board.lblAwaySets));
                // The Plus handler is called with the Minus button as sender, and it subtracts:
                // home goes 2 to 1, and away goes 1 to 0 and stays there on the second Minus.
                app.Press("btnSetHomeCorrectPlus_Click", "btnSetHomeCorrectMinus");
                app.Press("btnSetAwayCorrectPlus_Click", "btnSetAwayCorrectMinus");
                app.Press("btnSetAwayCorrectPlus_Click", "btnSetAwayCorrectMinus");
                // textBox1 and textBox55 are the form's home and away set counts and must agree
                // with the board.
                Assert.Equal(new[] { "1", "0", "1", "0" }, new[] { app.Text("textBox1"), app.Text("textBox55"),
                    app.Board.lblHomeSets.Text, app.Board.lblAwaySets.Text });

                app.Press("btnSetCorrection_Click", "btnSetCorrection");
                Assert.All(controls, name => Assert.False(app.Get<Control>(name).Visible));
            }
        }

        [Fact]
        public void TimeOutsGoUpAndDownButNeverBelowZero()
        {
            using (App app = new App())
            {
                app.Press("btnTimeOutPlusHome_Click", "btnTimeOutPlusHome");
                app.Press("btnTimeOutPlusHome_Click", "btnTimeOutPlusHome");
                app.Press("btnTimeOutPlusAway_Click", "btnTimeOutPlusAway");
                Assert.Equal(new[] { "2", "1" }, Texts(app.Board.lblHomeTimeOut, app.Board.lblAwayTimeOut));
                // Away starts at 1, so its second Minus must leave 0.
                app.Press("btnTimeOutMinusHome_Click", "btnTimeOutMinusHome");
                app.Press("btnTimeOutMinusAway_Click", "btnTimeOutMinusAway");
                app.Press("btnTimeOutMinusAway_Click", "btnTimeOutMinusAway");
                Assert.Equal(new[] { "1", "0", "1", "0" }, new[] { app.Text("txtTimeOutHome"), app.Text("txtTimeOutAway"),
                    app.Board.lblHomeTimeOut.Text, app.Board.lblAwayTimeOut.Text });
            }
        }

        [Fact]
        public void NewGameClearsEverything()
        {
            using (App app = new App())
            {
                app.SetText("label32", "20");
                app.SetText("label1", "05:00");
                app.Press("btnFinishSet_Click", "btnFinishSet");
                app.Press("button20_Click", "button20");
                app.Press("button21_Click", "button21");
                app.Press("btnTimeOutPlusHome_Click", "btnTimeOutPlusHome");
                app.Press("btnTimeOutPlusAway_Click", "btnTimeOutPlusAway");
                // Start, pause and a timer4 tick leave the board clock hidden, so the test can
                // show that a new game makes it visible again.
                app.Press("btnStart_Click", "btnStart");
                app.Press("btnPause_Click", "btnPause");
                app.Press("timer4_Tick", "timer4");
                Assert.False(app.Board.lblClock.Visible);
                app.Press("btnNewGame_Click", "btnNewGame");
                MainBoard b = app.Board;
                // The board is back to a first set with 0–0, no sets, no time-outs, a zero clock
                // and an empty set-1 record.
                Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "00:00", "1", "", "", "" }, Texts(b.lblHomePoints, b.lblAwayPoints,
                    b.lblHomeSets, b.lblAwaySets, b.lblHomeTimeOut, b.lblAwayTimeOut, b.lblClock, b.lblSet, b.lblSet1Home, b.lblSet1Away, b.lblSet1Time));
                Assert.Equal(new[] { "0", "0", "", "1" }, new[] { app.Text("label32"), app.Text("textBox1"), app.Text("textBox56"), app.Text("textBox68") });
                Assert.True(b.lblClock.Visible);
                // Both timers started or ticked above must be stopped.
                Assert.False(app.Get<Timer>("timer1").Enabled);
                Assert.False(app.Get<Timer>("timer4").Enabled);
                // After a new game nobody serves.
                AssertServe(app, 0);
                // Finishing a set right after a new game writes to set 1 again, so the set counter
                // restarted at 1.
                app.Press("btnFinishSet_Click", "btnFinishSet");
                Assert.Equal("0", b.lblSet1Home.Text);
            }
        }

        [Fact]
        public void SwitchSwapsEverythingBetweenHomeAndAway()
        {
            using (App app = new App())
            {
                app.Form.txtHome.Text = "Eagles";
                app.Form.txtAway.Text = "Bears";
                app.Form.txtHome.BackColor = Color.Red;
                app.Form.txtAway.BackColor = Color.Blue;
                // button22 gives away 2 points, inferred from the home score of 2 that away's
                // points show after the switch.
                app.Press("button22_Click", "button22");
                // The home point comes last, so home serves before the switch.
                app.Press("button20_Click", "button20");
                // Home gets one set, away one time-out, and set 1 is recorded as 25–23.
                app.Press("btnSetHomeCorrectPlus_Click", "btnSetHomeCorrectPlus");
                app.Press("btnTimeOutPlusAway_Click", "btnTimeOutPlusAway");
                app.SetText("textBox56", "25");
                app.SetText("textBox57", "23");
                Image home = app.Form.pictureBox14.Image, away = app.Form.pictureBox15.Image;
                app.Press("btnSwitch_Click", "btnSwitch");
                MainBoard b = app.Board;
                // Names, points, sets, time-outs and the set-1 record all trade places: 1–2
                // becomes 2–1, and 25–23 becomes 23–25.
                Assert.Equal(new[] { "Bears", "Eagles", "2", "1", "0", "1", "1", "0", "23", "25" }, Texts(b.lblHome, b.lblAway,
                    b.lblHomePoints, b.lblAwayPoints, b.lblHomeSets, b.lblAwaySets, b.lblHomeTimeOut, b.lblAwayTimeOut, b.lblSet1Home, b.lblSet1Away));
                Assert.Equal(new[] { "Bears", "1" }, new[] { app.Form.txtHome.Text, app.Text("textBox55") });
                // Team pictures swap on the form and the board: the former away image now sits on
                // the home side.
                Assert.Equal(new[] { away, away, home }, new[] { app.Form.pictureBox14.Image, b.picHome.Image, b.picAway.Image });
                Assert.Equal(new[] { Color.Blue, Color.Blue, Color.Red }, new[] { app.Form.txtHome.BackColor,
                    app.Get<Panel>("panel14").BackColor, app.Get<Panel>("panel15").BackColor });
                // The serve follows the team: home served before, so after the switch the serve is
                // on side 2.
                AssertServe(app, 2);
            }
        }

        [Fact]
        public void TeamNamesReachTheBoardAndShortcutsWaitWhileABoxIsTypedIn()
        {
            using (App app = new App())
            {
                app.Form.txtHome.Text = "Eagles";
                app.Form.txtAway.Text = "Bears";
                // Setting the team text boxes updates the board labels without any button.
                Assert.Equal(new[] { "Eagles", "Bears" }, Texts(app.Board.lblHome, app.Board.lblAway));
                MethodInfo enter = typeof(Control).GetMethod("OnEnter", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo leave = typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic);
                // Every one of these eight boxes must suspend the shortcuts while it has focus, so
                // a typed 'z' is left unhandled and scores nothing.
                foreach (string box in new[] { "txtHome", "txtAway", "txtFreeText", "txtSet", "txtAddTeam", "textBox33", "textBox29", "textBox38" })
                {
                    enter.Invoke(app.Get<TextBox>(box), new object[] { EventArgs.Empty });
                    KeyPressEventArgs press = new KeyPressEventArgs('z');
                    app.Call("Form3_KeyPress", app.Form, press);
                    Assert.False(press.Handled, box);
                    leave.Invoke(app.Get<TextBox>(box), new object[] { EventArgs.Empty });
                }
                // No point was scored while the boxes had focus.
                Assert.Equal("0", app.Text("label32"));
                // With no box focused, 'z' is the shortcut that adds a home point.
                app.Call("Form3_KeyPress", app.Form, new KeyPressEventArgs('z'));
                Assert.Equal("1", app.Board.lblHomePoints.Text);
            }
        }
    }
}
