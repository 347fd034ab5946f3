/*
 * Checks the main board window that mirrors the control form: switching it to a black screen,
 * hiding its window buttons across a restart, and redesign mode, in which its controls can be
 * dragged and the new layout is kept for the next start. Drag imitates a left-button mouse drag on
 * any control. The restart tests open a second App, built with false, while the first is still
 * open and expect it to show what the first one stored.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class MainBoardTests
    {
        /// <summary>Drags control with the left mouse button by (dx, dy), as the mouse does.</summary>
        private static void Drag(Control control, int dx, int dy)
        {
            // OnMouseDown and OnMouseMove are protected, so they are reached by reflection. No
            // mouse-up is sent, and the drag ends after the single move.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic);
            // The press is at (5, 5) and the move at (5 + dx, 5 + dy). Outside redesign the
            // control must not move at all, and inside it the control moves by exactly (dx, dy).
            down.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            move.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 5 + dx, 5 + dy, 0) });
        }

        [Fact]
        public void MainBoardOffTurnsTheBoardBlackAndTheButtonBlinksUntilItIsOnAgain()
        {
            using (App app = new App())
            {
                Button off = app.Get<Button>("btnMainBoardOff");
                Timer blink = app.Get<Timer>("timerOffScreen");
                app.Press("btnMainBoardOff_Click", "btnMainBoardOff");
                // "Off" keeps the board window shown but blanks it to black by hiding its panel
                // and point labels.
                Assert.True(app.Board.Visible);
                Assert.Equal(Color.Black, app.Board.BackColor);
                Assert.False(app.Board.pnlBoard.Visible);
                Assert.False(app.Board.lblHomePoints.Visible);
                Assert.Equal("Main Board ON", off.Text);
                Assert.True(blink.Enabled);
                Color before = off.BackColor;
                // The first tick changes the button's colour and the second restores it, so each
                // tick alternates between the two colours.
                app.Press("timerOffScreen_Tick", "timerOffScreen");
                Assert.NotEqual(before, off.BackColor);
                app.Press("timerOffScreen_Tick", "timerOffScreen");
                Assert.Equal(before, off.BackColor);

                // A second press undoes everything, and the button text flips back.
                app.Press("btnMainBoardOff_Click", "btnMainBoardOff");
                Assert.True(app.Board.pnlBoard.Visible);
                Assert.True(app.Board.lblHomePoints.Visible);
                Assert.Equal("Main Board OFF", off.Text);
                Assert.False(blink.Enabled);
            }
        }

        [Fact]
        public void HideButtonsHidesTheBoardsMinimizeAndExitAcrossARestart()
        {
            using (App first = new App())
            {
                Assert.True(first.Board.btnMinimize.Visible && first.Board.btnExit.Visible);
                first.Get<CheckBox>("chkHideButtons").Checked = true;
                Assert.False(first.Board.btnMinimize.Visible || first.Board.btnExit.Visible);
                // The second App is expected to read back the checked box and apply it to the
                // board's buttons at startup.
                using (App second = new App(false))
                {
                    Assert.True(second.Get<CheckBox>("chkHideButtons").Checked);
                    Assert.False(second.Board.btnMinimize.Visible || second.Board.btnExit.Visible);
                    second.Get<CheckBox>("chkHideButtons").Checked = false;
                    Assert.True(second.Board.btnMinimize.Visible && second.Board.btnExit.Visible);
                }
            }
        }

        [Fact]
        public void RedesignLetsTheBoardBeDraggedAndItsEndButtonKeepsTheLayoutForTheNextStart()
        {
            using (App first = new App())
            {
                Label home = first.Board.lblHome, freeText = first.Board.lblFreeText;
                Point start = home.Location, text = freeText.Location;
                Drag(home, 30, 20);
                // Outside redesign mode dragging does nothing.
                Assert.Equal(start, home.Location);

                Button redesign = first.Form.btnRedesignMainBoard;
                // The sliding free text waits in its saved place while the board is redesigned.
                first.Get<CheckBox>("chkSlide").Checked = true;
                // This tick moves the free text away from its saved place, so the later assertion
                // proves that redesign put it back.
                first.Press("timer5_Tick", "timer5");
                first.Press("btnRedesignMainBoard_Click", "btnRedesignMainBoard");
                first.Press("timer5_Tick", "timer5");
                Assert.Equal(text, freeText.Location);
                Assert.False(redesign.Enabled);
                Assert.True(first.Board.btnEndRedesign.Visible);
                Drag(home, 30, 20);
                // The logo is dragged too, and its new place is checked only after the restart.
                Drag(first.Board.picLogo, -10, 40);
                // A drag of (30, 20) from start gives start + (30, 20), for example (100, 50)
                // becomes (130, 70).
                Point moved = new Point(start.X + 30, start.Y + 20);
                Assert.Equal(moved, home.Location);
                first.Board.btnEndRedesign.PerformClick();
                Assert.True(redesign.Enabled);
                Assert.False(first.Board.btnEndRedesign.Visible);
                // After the end button, dragging is off again.
                Drag(home, 30, 20);
                Assert.Equal(moved, home.Location);
                first.Get<CheckBox>("chkSlide").Checked = false;
                // Unticking slide also returns the free text to its saved place.
                Assert.Equal(text, freeText.Location);

                using (App second = new App(false))
                {
                    // The second start must show the layout kept by the end-redesign button.
                    Assert.Equal(moved, second.Board.lblHome.Location);
                    Assert.Equal(first.Board.picLogo.Location, second.Board.picLogo.Location);
                }
            }
        }
    }
}
