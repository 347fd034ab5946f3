using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class ClockTests
    {
        private const string SoundFile = "/tmp/lantetix-sound.raw";

        /// <summary>
        /// Runs action and returns the first byte it played into the file that stubs/asound.conf names,
        /// waiting until it is there and first(byte) holds; -1 when nothing was played.
        /// </summary>
        private static int Played(Action action, Func<int, bool> first)
        {
            File.Delete(SoundFile);
            action();
            int played = -1;
            App.PumpUntil(() =>
            {
                byte[] sound = File.Exists(SoundFile) ? File.ReadAllBytes(SoundFile) : new byte[0];
                played = sound.Length > 0 ? sound[0] : -1;
                return played >= 0 && first(played);
            });
            return played;
        }

        /// <summary>A 2-second .wav, 8-bit mono at 8 kHz, every sample 0x42.</summary>
        private static void WriteWav(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray());
                w.Write(36 + 16000);
                w.Write("WAVEfmt ".ToCharArray());
                foreach (int value in new[] { 16, 1 << 16 | 1, 8000, 8000, 8 << 16 | 1 })
                    w.Write(value);
                w.Write("data".ToCharArray());
                w.Write(16000);
                w.Write(Enumerable.Repeat((byte)0x42, 16000).ToArray());
            }
        }

        private static string[] Countdown(App app)
        {
            return new[] { app.Text("textBox33"), app.Text("textBox29") };
        }

        [Fact]
        public void TheClockCountsUpPausesBlinkingOnTheBoardAndResets()
        {
            using (App app = new App())
            {
                Timer timer1 = app.Get<Timer>("timer1"), timer4 = app.Get<Timer>("timer4");
                app.Press("btnStart_Click", "btnStart");
                Assert.True(timer1.Enabled);
                app.SetText("label1", "00:58");
                app.Press("timer1_Tick", "timer1");
                Assert.Equal("00:59", app.Board.lblClock.Text);
                app.Press("timer1_Tick", "timer1");
                Assert.Equal(new[] { "01:00", "01:00" }, new[] { app.Text("label1"), app.Board.lblClock.Text });

                app.Press("btnPause_Click", "btnPause");
                Assert.False(timer1.Enabled);
                Assert.True(timer4.Enabled);
                app.Press("timer4_Tick", "timer4");
                bool shown = app.Board.lblClock.Visible;
                app.Press("timer4_Tick", "timer4");
                Assert.NotEqual(shown, app.Board.lblClock.Visible);

                app.Press("btnStart_Click", "btnStart");
                Assert.False(timer4.Enabled);
                Assert.True(app.Board.lblClock.Visible);
                app.Press("btnReset_Click", "btnReset");
                Assert.Equal("00:00", app.Board.lblClock.Text);
            }
        }

        [Fact]
        public void TheCountdownStartsFromItsBoxesTimeOutOrPeriodPausesAndSoundsTheHornAtZero()
        {
            using (App app = new App())
            {
                Timer timer3 = app.Get<Timer>("timer3");
                app.SetText("textBox33", "1");
                app.SetText("textBox29", "1");
                app.Press("btnTimerStart_Click", "btnTimerStart");
                Assert.True(timer3.Enabled);
                app.Press("timer3_Tick", "timer3");
                Assert.Equal(new[] { "1", "00" }, Countdown(app));
                app.Press("timer3_Tick", "timer3");
                Assert.Equal(new[] { "0", "59" }, Countdown(app));
                app.Press("btnTimerPause_Click", "btnTimerPause");
                Assert.False(timer3.Enabled);

                app.Get<NumericUpDown>("numericUpDown4").Value = 30;
                app.Press("btnTimeOut_Click", "btnTimeOut");
                Assert.Equal(new[] { "0", "30" }, Countdown(app));
                Assert.True(timer3.Enabled);
                app.Get<NumericUpDown>("numericUpDown5").Value = 15;
                app.Press("btnPeriodInterval_Click", "btnPeriodInterval");
                Assert.Equal(new[] { "15", "00" }, Countdown(app));

                app.SetText("textBox33", "0");
                app.SetText("textBox29", "1");
                Assert.NotEqual(-1, Played(() => app.Press("timer3_Tick", "timer3"), b => true));
                Assert.Equal(new[] { "0", "00" }, Countdown(app));
                Assert.False(timer3.Enabled);
            }
        }

        [Fact]
        public void EmptyOrNonNumericCountdownBoxesCountAsZeroAndDoNotStart()
        {
            using (App app = new App())
                foreach (string text in new[] { "", "abc" })
                {
                    app.SetText("textBox33", text);
                    app.SetText("textBox29", text);
                    app.Press("btnTimerStart_Click", "btnTimerStart");
                    Assert.Equal(new[] { "0", "00" }, Countdown(app));
                    Assert.False(app.Get<Timer>("timer3").Enabled);
                }
        }

        [Fact]
        public void TheHornPlaysTheBuiltInSoundOrTheChosenFile()
        {
            using (App app = new App())
            {
                Assert.Equal("Default", app.Text("textBox71"));
                int builtIn = Played(() => app.Press("btnHorn_Click", "btnHorn"), b => b != 0x42);
                Assert.NotEqual(-1, builtIn);
                Assert.NotEqual(0x42, builtIn);

                string wav = Path.Combine(Path.GetTempPath(), "lantetix-test-horn.wav");
                WriteWav(wav);
                app.Pick("openFileDialog2", wav);
                Assert.Equal("lantetix-test-horn.wav", app.Text("textBox71"));
                Assert.Equal(0x42, Played(() => app.Press("btnHorn_Click", "btnHorn"), b => b == 0x42));

                app.Press("button69_Click", "button69");
                Assert.Equal("Default", app.Text("textBox71"));
                Assert.Equal(builtIn, Played(() => app.Press("btnHorn_Click", "btnHorn"), b => b != 0x42));
                File.Delete(wav);
            }
        }

        [Fact]
        public void ShortcutKeysStartAndPauseTheClockAndScoreInAnyCase()
        {
            using (App app = new App())
            {
                Timer timer1 = app.Get<Timer>("timer1");
                foreach (char key in "sSpPzZxXq")
                {
                    KeyPressEventArgs press = new KeyPressEventArgs(key);
                    app.Call("Form3_KeyPress", app.Form, press);
                    Assert.Equal(key != 'q', press.Handled);
                    if (char.ToUpper(key) == 'S' || char.ToUpper(key) == 'P')
                        Assert.Equal(char.ToUpper(key) == 'S', timer1.Enabled);
                }
                Assert.Equal(new[] { "2", "2" }, new[] { app.Board.lblHomePoints.Text, app.Board.lblAwayPoints.Text });
                foreach (Keys key in new[] { Keys.S, Keys.P, Keys.Z, Keys.X, Keys.Q, Keys.Space })
                    foreach (string handler in new[] { "Form3_KeyDown", "Form3_KeyUp" })
                    {
                        KeyEventArgs args = new KeyEventArgs(key);
                        app.Call(handler, app.Form, args);
                        Assert.Equal(key != Keys.Q && key != Keys.Space, args.Handled);
                    }
            }
        }

        [Fact]
        public void SpaceCanBeAShortcutAndShowsAsSpace()
        {
            using (App app = new App())
            {
                app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tabSettings");
                app.Get<TabControl>("tabControl2").SelectedTab = app.Get<TabPage>("tabShortcuts");
                Label space = app.Get<Label>("label65");
                Assert.False(space.Visible);
                app.SetText("textBox30", " ");
                Assert.True(space.Visible);
                KeyEventArgs down = new KeyEventArgs(Keys.Space);
                app.Call("Form3_KeyDown", app.Form, down);
                Assert.True(down.Handled);
                app.Call("Form3_KeyPress", app.Form, new KeyPressEventArgs(' '));
                Assert.True(app.Get<Timer>("timer1").Enabled);
                app.SetText("textBox30", "S");
                Assert.False(space.Visible);
            }
        }

        [Fact]
        public void SavedKeysTimeOutAndPeriodSurviveARestartAndAnEmptiedKeyBoxGetsItsKeyBack()
        {
            using (App first = new App())
            {
                string[] boxes = { "textBox30", "textBox31", "textBox32", "textBox34" };
                for (int i = 0; i < 4; i++)
                    first.SetText(boxes[i], "ABCD"[i].ToString());
                first.Press("btnSave_Click", "btnSave");
                first.Get<NumericUpDown>("numericUpDown4").Value = 45;
                first.Get<NumericUpDown>("numericUpDown5").Value = 12;
                using (App second = new App(false))
                {
                    Assert.Equal(new[] { "A", "B", "C", "D" }, boxes.Select(second.Text));
                    Assert.Equal(new[] { 45m, 12m }, new[] { second.Get<NumericUpDown>("numericUpDown4").Value, second.Get<NumericUpDown>("numericUpDown5").Value });
                    second.SetText("textBox31", "");
                    second.Press("textBox30_Leave", "textBox31");
                    Assert.Equal("B", second.Text("textBox31"));
                    second.Call("Form3_KeyPress", second.Form, new KeyPressEventArgs('c'));
                    Assert.Equal("1", second.Board.lblHomePoints.Text);
                }
            }
        }
    }
}
