/*
 * Checks the licence flow of a copy that has no activation code stored in the machine-wide
 * registry. StoredCode reads that registry value, and Texts flattens a dialog's controls into one
 * string for text assertions. The tests cover the startup licence dialog and its machine code, the
 * jump to the Register tab, refused activation codes, and the thirty-second countdown that blocks
 * a new game on an unregistered copy.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace LanteTix.Tests
{
    public class LicenceTests
    {
        private static object StoredCode()
        {
            // The null-conditional returns null when the key itself is missing, so "no key" and
            // "no value" both count as no stored code.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\LanteTix"))
                return key?.GetValue("ActivationCode");
        }

        private static string Texts(Form dialog)
        {
            // Control texts are joined with "|" so that Contains and Matches can search every
            // label and button of the dialog at once.
            return string.Join("|", dialog.Controls.Cast<Control>().Select(c => c.Text));
        }

        [Fact]
        public void WithoutAStoredCodeTheCopyIsUnregisteredAndTheDialogSaysNoValidLicence()
        {
            using (App app = new App())
            {
                Assert.Null(StoredCode());
                Assert.False(app.Get<Licensing.License>("lic").ValidLicense);
                Assert.False(app.Get<bool>("registration"));
                // An unregistered start is expected to have raised exactly one dialog, titled
                // "License".
                Assert.Equal(new[] { "License" }, app.Dialogs);
                string texts = null;
                Assert.Equal(new[] { "License" }, App.Answer(DialogResult.Cancel,
                    () => app.Press("linkLabel4_LinkClicked", "linkLabel4"), dialog => texts = Texts(dialog)));
                Assert.Contains("This copy has no valid licence.", texts);
                // The machine code is two groups of four upper-case hex digits joined by a dash.
                Assert.Matches("Machine code: [0-9A-F]{4}-[0-9A-F]{4}", texts);
            }
        }

        [Fact]
        public void TheDialogsRegisterButtonShowsTheRegisterTabWithTheMachineCode()
        {
            using (App app = new App())
            {
                string texts = null;
                App.Answer(DialogResult.Cancel, () => app.Press("linkLabel4_LinkClicked", "linkLabel4"), dialog =>
                {
                    texts = Texts(dialog);
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Register").PerformClick();
                });
                TabControl tabs = app.Get<TabControl>("tabControl1");
                Assert.Same(app.Get<TabPage>("tabRegister"), tabs.SelectedTab);
                Assert.Matches("^[0-9A-F]{4}-[0-9A-F]{4}$", app.Text("textBox36"));
                // The tab's box must hold exactly the code the dialog showed, so both places
                // derive the same machine code.
                Assert.Contains("Machine code: " + app.Text("textBox36"), texts);
            }
        }

        [Fact]
        public void AnEmptyOrAWrongActivationCodeIsRefusedWithAMessageAndNothingIsStored()
        {
            using (App app = new App())
            {
                // Three refused inputs: whitespace only, free text, and one in a digits-dash-hex
                // shape. Each must raise one "Register" message and leave the registry and the
                // registration flag untouched.
                foreach (string code in new[] { " ", "nonsense", "20991231-0123456789AB" })
                {
                    app.SetText("textBox38", code);
                    Assert.Equal(new[] { "Register" }, App.Answer(DialogResult.OK, () => app.Press("button43_Click", "button43")));
                    Assert.Null(StoredCode());
                    Assert.False(app.Get<bool>("registration"));
                }
            }
        }

        [Fact]
        public void NewGameOnAnUnregisteredCopyBlocksForThirtySeconds()
        {
            using (App app = new App())
            {
                app.Press("btnNewGame_Click", "btnNewGame");
                Panel block = app.Get<Panel>("pnlBlock");
                Timer timer = app.Get<Timer>("timerControlBlock");
                Assert.True(block.Visible);
                Assert.True(timer.Enabled);
                Assert.Equal("30", app.Text("lblWait30Secs"));
                // Ticks 1 to 29 count the label down from 29 to 1 while the panel stays up.
                for (int left = 29; left >= 1; left--)
                {
                    app.Press("timerControlBlock_Tick", "timerControlBlock");
                    Assert.Equal(left.ToString(), app.Text("lblWait30Secs"));
                }
                Assert.True(block.Visible);
                // The thirtieth tick reaches 0, hides the block panel and stops the timer.
                app.Press("timerControlBlock_Tick", "timerControlBlock");
                Assert.Equal("0", app.Text("lblWait30Secs"));
                Assert.False(block.Visible);
                Assert.False(timer.Enabled);
            }
        }
    }
}
