/*
 * Runs the operator's control window of a volleyball score display: it creates a separate main
 * board form, and most edits made here (points, sets, set scores, time-outs, names, clock,
 * pictures, colours) reach the board's matching control through a TextChanged handler or a direct
 * setter call. Settings are stored as strings under a current-user registry key: ControlSettings
 * maps each setting name to the control's current value, SaveSetting writes one entry, and
 * LoadSettings pushes saved or first-start values back into the controls, so factorySettings must
 * be captured before the first LoadSettings. Teams with optional logos are kept in a SQLite file
 * beside the program. An HttpListener on a background thread serves a PIN-guarded page whose
 * commands are marshalled to the UI thread and run the same click handlers as the buttons. A
 * license check when the form is first shown decides between registered, trial and the license
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Media;
using System.Management;
using WMPLib;
using System.Threading;
using System.Net.Sockets;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Web;
using Microsoft.Win32;

namespace LanteTix
{
    public partial class Form3 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in MainForm_Shown, replaced only by a successful activation in button43_Click,
        /// and handed to the license dialog by btnLicense_Click.
        /// </summary>
        public Licensing.License lic;
        /// <summary>
        /// Which picture the shared openFileDialog1 is choosing: 1 home, 2 away, 3 logo; each
        /// select button sets it just before opening the dialog, and openFileDialog1_FileOk reads
        /// it.
        /// </summary>
        private byte whichPicture;
        private byte level;    
        /// <summary>
        /// True while a valid license has days left; while false, btnNewGame_Click covers the
        /// controls with the 30-second block.
        /// </summary>
        public bool registration;

        string toplam;
        int deger;
        string aradeger;
        string apptext = "";
        string apptext_extra = "";
        string UpperHead;
        /// <summary>
        /// Number font choice from 1 to 4, set by the four font radio buttons through SetNumberFont
        /// and saved as "Font"; LoadSettings uses it minus 1 as an index into those radio buttons.
        /// </summary>
        public int dataforfont=3;
        int importTeamData = 0;

        /// <summary>
        /// True while a typing box wired to txtHome_Enter has focus; Form3_KeyPress and IsShortcut
        /// then ignore shortcut keys so letters land in the box.
        /// </summary>
        private bool isWritingTitle = false;
        /// <summary>
        /// Blink phase of the paused board clock: flipped on each timer4 tick and set back to true
        /// when the clock starts.
        /// </summary>
        private bool period=true;
        private int loginEntry=4;
        /// <summary>
        /// Number of the set being played, from 1; btnFinishSet_Click writes scores into row
        /// whichSet-1 of SetBoxes only while it is 4 or less, then increments it.
        /// </summary>
        private int whichSet=1;
        /// <summary>
        /// File of the logo picked for the team being added; empty means the team is stored with a
        /// NULL logo.
        /// </summary>
        private string imagePath = "";
        /// <summary>
        /// HttpListener prefix where the + host accepts requests for any host name on that port;
        /// txtWebRemoteUrl in btnWebRemote_Click repeats the port, so both must change together. On
        /// Windows a strong wildcard prefix needs a URL reservation or administrator rights before
        /// Start succeeds.
        /// </summary>
        private const string Prefix="http://+:3070/";
        /// <summary>
        /// Four-digit PIN made fresh each time the web remote starts; the listener thread compares
        /// it and WebRemotePage embeds it in the page's hidden field.
        /// </summary>
        private string webRemoteKey;

        /// <summary>
        /// Which side the team picker panel was opened for, read by btnSelectTeam_Click.
        /// </summary>
        private bool selectedTeamIsHome;

        /// <summary>Where the settings are saved, under HKEY_CURRENT_USER.</summary>
        public const string SettingsKey = @"Software\LanteTix";
        /// <summary>
        /// The display form, created in Form3_Load; the mirroring handlers and SetPicture write
        /// straight into its public controls.
        /// </summary>
        private MainBoard mainBoard;
        /// <summary>
        /// The designer's values, snapshotted in Form3_Load before LoadSettings; Setting falls back
        /// to them when the registry has no entry.
        /// </summary>
        private Dictionary<string, string> factorySettings;
        /// <summary>
        /// Serving side: 0 nobody, 1 home, 2 away; ShowServe turns it into arrow visibility.
        /// </summary>
        private byte serving;
        /// <summary>
        /// True while the board panel is hidden by btnMainBoardOff_Click.
        /// </summary>
        private bool boardOff;
        /// <summary>
        /// Path of the chosen .wav; empty selects the built-in horn resource in btnHorn_Click.
        /// </summary>
        private string hornFile = "";
        /// <summary>
        /// Picture file paths saved as HomePicture, AwayPicture and Logo; empty makes PictureFile
        /// return the default picture.
        /// </summary>
        private string homePicture = "";
        private string awayPicture = "";
        private string logoPicture = "";
        /// <summary>
        /// Non-null exactly while the web remote runs, which btnWebRemote_Click uses to decide
        /// between stopping and starting.
        /// </summary>
        private HttpListener webRemote;

        private System.ComponentModel.IContainer components = null;

        private Button btnNext;
        private TabControl tabControl1;
        private TabPage tabControlPanel;
        private TabPage tabFirstStep;
        private TextBox txtFreeText;
        private Button btnSave;
        /// <summary>
        /// Match clock; each tick adds one second to label1.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Match clock text in mm:ss, the value timer1_Tick parses and btnFinishSet_Click copies as
        /// the set duration.
        /// </summary>
        private Label label1;
        private TabPage tabSettings;
        private Button btnPause;
        private Button btnStart;
        private Button btnReset;
        private System.Windows.Forms.Timer timer2;
        /// <summary>
        /// Home points as text; its TextChanged copies it onto the board.
        /// </summary>
        private Label label32;
        private Button button20;
        private Button button19;
        private Button button18;
        private Button button21;
        private Button button22;
        private Button button23;
        /// <summary>
        /// Away points as text, mirrored the same way.
        /// </summary>
        private Label label35;
        private Button btnCorrectionAway;
        private Button btnCorrectionHome;
        private GroupBox grpTimer;
        private Button btnTimerPause;
        private Button btnTimerStart;
        /// <summary>
        /// Countdown seconds box, paired with textBox33 for minutes in CountdownSeconds.
        /// </summary>
        private TextBox textBox29;
        private Label lblSec;
        /// <summary>
        /// Countdown timer; each tick takes one second off the min and sec boxes.
        /// </summary>
        private System.Windows.Forms.Timer timer3;
        private Button btnPeriodInterval;
        private Button btnTimeOut;
        private GroupBox grpPeriodInterval;
        /// <summary>
        /// Period interval length in minutes.
        /// </summary>
        private NumericUpDown numericUpDown5;
        private GroupBox grpTimeOut;
        /// <summary>
        /// Time-out length in seconds.
        /// </summary>
        private NumericUpDown numericUpDown4;
        private GroupBox grpFont;
        private RadioButton radioButton8;
        private RadioButton radioButton9;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private GroupBox grpShortcuts;
        /// <summary>
        /// Shortcut key for a home point.
        /// </summary>
        private TextBox textBox32;
        /// <summary>
        /// Shortcut key for pausing the clock.
        /// </summary>
        private TextBox textBox31;
        private Label lblShortcutsHome;
        private Label lblPeriodPause;
        /// <summary>
        /// Shortcut key for starting the clock.
        /// </summary>
        private TextBox textBox30;
        private Label lblPeriodStart;
        private Label label65;
        private Label label67;
        private Label label66;
        private Label lblEditNames;
        private Button button12;
        private Panel panel3;
        public PictureBox pictureBox4;
        /// <summary>
        /// Home serve arrow in grey, hidden while home serves.
        /// </summary>
        public PictureBox pictureBox5;
        private Panel panel4;
        /// <summary>
        /// Away serve arrow in grey, hidden while away serves.
        /// </summary>
        public PictureBox pictureBox6;
        public PictureBox pictureBox7;
        private CheckBox chkHideButtons;
        private Button btnHorn;
        private Label lblMin;
        /// <summary>
        /// Countdown minutes box.
        /// </summary>
        private TextBox textBox33;
        private TabPage tabAbout;
        private Label label71;
        private Label label72;
        private Label label73;
        /// <summary>
        /// Shortcut key for an away point.
        /// </summary>
        private TextBox textBox34;
        private Label lblShortcutsAway;
        private ColorDialog colorDialog1;
        private TabPage tabRegister;
        private GroupBox grpClock;
        /// <summary>
        /// Blinks the board clock while the match clock is paused.
        /// </summary>
        private System.Windows.Forms.Timer timer4;
        private CheckBox chkSlide;
        /// <summary>
        /// Slides the board's free text while chkSlide is checked.
        /// </summary>
        private System.Windows.Forms.Timer timer5;
        private Button btnFinishSet;
        /// <summary>
        /// Sets won by away; textBox1 below holds home's.
        /// </summary>
        private TextBox textBox55;
        private TextBox textBox1;
        private GroupBox groupBox29;
        private TextBox textBox58;
        private TextBox textBox57;
        private Label label99;
        private TextBox textBox56;
        private GroupBox groupBox32;
        private TextBox textBox65;
        private TextBox textBox66;
        private Label label102;
        private TextBox textBox67;
        private GroupBox groupBox31;
        private TextBox textBox62;
        private TextBox textBox63;
        private Label label101;
        private TextBox textBox64;
        private GroupBox groupBox30;
        private TextBox textBox59;
        private TextBox textBox60;
        private Label label100;
        private TextBox textBox61;
        private GroupBox grpSet;
        /// <summary>
        /// Number of the current set, mirrored to the board.
        /// </summary>
        private TextBox textBox68;
        private Label lblAppUpdate;
        private GroupBox grpClockView;
        private RadioButton radioShowSystemClock;
        private RadioButton radioShowTimer;
        /// <summary>
        /// Refreshes the board clock with the time of day in system clock view.
        /// </summary>
        private System.Windows.Forms.Timer timer6;
        public RadioButton radioDisable;
        private RichTextBox richTextBox1;
        private GroupBox grpPicture;
        private Panel panel15;
        private Button btnColorSelectAway;
        private Button btnColorSelectHome;
        private Label label144;
        private Label label145;
        private Panel panel14;
        private Label lblTeamColor;
        private Button btnPictureSelectAway;
        private Button btnPictureReset;
        private Button btnPictureSelectHome;
        public PictureBox pictureBox15;
        public PictureBox pictureBox14;
        private Label lblPictureAway;
        private Label lblPictureHome;
        /// <summary>
        /// One dialog shared by the home, away and logo pictures; whichPicture tells them apart.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private PictureBox pictureBox10;
        private PictureBox pictureBox8;
        private ColorDialog colorDialog2;
        private Button btnSwitch;
        private Panel panel18;
        private Label label81;
        private Panel panel19;
        private Panel panel11;
        private Label label104;
        private Button button74;
        private Button button43;
        private TextBox textBox38;
        private Label label105;
        private Panel panel16;
        private Label label76;
        private Panel panel17;
        private Label label83;
        private TextBox textBox36;
        private Label label82;
        private TextBox textBox69;
        private Label label77;
        private Button button13;
        private Label label78;
        private Panel panel13;
        private Label label79;
        private Panel panel12;
        private Label label80;
        private Button btnResetToFactory;
        private PictureBox pictureBox12;
        private PictureBox pictureBox11;
        private RadioButton radioButton23;
        private RadioButton radioButton22;
        private GroupBox grpSound;
        private Button button69;
        private TextBox textBox71;
        private Button button75;
        private Label lblHorn;
        /// <summary>
        /// Picks the horn .wav file.
        /// </summary>
        private OpenFileDialog openFileDialog2;
        public TextBox txtAway;
        public TextBox txtHome;
        private Panel panel23;
        private LinkLabel linkLabel4;
        private Panel panel22;
        private Label label153;
        private Panel panel1;
        private Label label64;
        private Panel panel2;
        private LinkLabel linkLabel1;
        private PictureBox pictureBox50;
        private PictureBox pictureBox1;
        private Panel panel6;
        private Button button98;
        private Button button66;
        private Label label97;
        private TabControl tabControl2;
        private TabPage tabDesign;
        private TabPage tabShortcuts;
        private TabPage tabTime;
        private TabPage tabSound;
        private GroupBox grpCustomize;
        public Button btnRedesignMainBoard;
        private TabPage tabVideo;
        private TabPage tabLanguage;
        private Button btnVideoStop;
        private Button btnPlayMain;
        private Button btnPlayPreview;
        private Label lblPreview;
        private Button btnVideoDelete;
        private Button btnVideoAdd;
        private TextBox textBox2;
        private Label lblVideoWillPlay;
        private ListBox listBox1;
        private Button button2;
        private ComboBox cboxLanguage;
        private Label lblLanguage;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
        private OpenFileDialog openFileDialog3;
        private Button btnScoredisplayLogo;
        public PictureBox pictureBox9;
        private Label lblScoredisplayLogo;
        private TabPage tabGeneral;
        private GroupBox grpImportExportSettings;
        private Button btnExportSettings;
        private Button btnImportSettings;
        private OpenFileDialog openFileDialog4;
        private SaveFileDialog saveFileDialog3;
        private GroupBox grpTitles;
        private Button btnSaveTitles;
        public TextBox txtSet;
        private GroupBox grpImportExportNames;
        private Button btnExportNames;
        private Button btnImportNames;
        private Button btnNewGame;
        private OpenFileDialog openFileDialog5;
        private SaveFileDialog saveFileDialog4;
        private Button btnMainBoardOff;
        /// <summary>
        /// Blinks the board-off button while the board is off.
        /// </summary>
        private System.Windows.Forms.Timer timerOffScreen;
        /// <summary>
        /// Covers the controls during the unregistered New Game wait.
        /// </summary>
        private Panel pnlBlock;
        private Label lblWait30Secs;
        private Label label162;
        /// <summary>
        /// Counts the block down once per tick from the label's value.
        /// </summary>
        private System.Windows.Forms.Timer timerControlBlock;
        private System.Windows.Forms.Timer timerLabelUpdate;
        private TabPage tabRemoteControl;
        private Label label165;
        private Panel pnlWebRemote;
        private Label lblWebRemoteStatus;
        private Button btnWebRemoteOpenLink;
        private TextBox txtWebRemoteUrl;
        private Label lblWebRemoteKey;
        private Button btnWebRemote;
        private TextBox txtWebRemoteSetText;
        private PictureBox pictureBox31;
        private Label label152;
        private PictureBox pictureBox52;
        private Button btnSetCorrection;
        private Label lblHomeCorrection;
        private Button btnSetHomeCorrectMinus;
        private Button btnSetHomeCorrectPlus;
        private Button btnSetAwayCorrectMinus;
        private Button btnSetAwayCorrectPlus;
        private Label lblAwayCorrection;
        private GroupBox grpTeams;
        private GroupBox grpAddTeam;
        private TextBox txtAddTeam;
        private Label lblName;
        private Button btnAddTeam;
        private Label lblLogo;
        private Button btnAddTeamClear;
        private Button btnSetImage;
        private PictureBox pictureBox13;
        private ListBox listBox2;
        private Button btnDeleteTeam;
        private PictureBox pictureBox16;
        private Label lblLogo2;
        private OpenFileDialog openFileDialog6;
        private Button btnSelectTeamAway;
        private Button btnSelectTeamHome;
        private Panel pnlSelectTeam;
        private Label lblSelectTeam;
        private ListBox listBox3;
        private Button btnSelectTeam;
        private Button btnSelectTeamClose;
        private Label lblOptional;
        private Label lblTeams;
        private Button btnTimeOutMinusHome;
        private Button btnTimeOutPlusHome;
        private TextBox txtTimeOutHome;
        private Label lblTimeOutHome;
        private Label lblTimeOutAway;
        private Button btnTimeOutMinusAway;
        private Button btnTimeOutPlusAway;
        private TextBox txtTimeOutAway;

        /// <summary>
        /// Checks the license the first time the form appears: with days left the program counts as
        /// registered, and at 30 or fewer days the title shows the count; otherwise the license
        /// dialog opens, with its second argument false for a valid license and true for an invalid
        /// one. An exception anywhere in the check also opens the dialog with true.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                lic = new Licensing.License();
                if (lic.ValidLicense && lic.RemainingDays() > 0)
                {
                    registration = true;
                    // More than 30 days left keeps the title the constructor set.
                    if (lic.RemainingDays() > 30)
                        return;                   
                    // For example 12 days left gives the title "Volleyball Scoredisplay Trial (12
                    // days left)".
                    AppText = "" + "Volleyball Scoredisplay Trial (" + lic.RemainingDays().ToString() + " days left)";
                }                
                else
                {
                    // Only a count of exactly 0 shows the expiry message; a valid license with a
                    // negative count goes straight to the dialog.
                    if (lic.ValidLicense && lic.RemainingDays() == 0)
                    {
                        MessageBox.Show("" + "Your license expired at " + lic.ExpireDateString(), "License expired");
                    }
                    if (lic.ValidLicense)
                    {                                                
                        new lorsaRixGetLicenseAppSln.LicenseDialog(lic,false, this).ShowDialog();
                        
                    }
                    else
                    {                                                
                        new lorsaRixGetLicenseAppSln.LicenseDialog(lic,true, this).ShowDialog();
                    }
                }                
            }
            catch
            {                        
                new lorsaRixGetLicenseAppSln.LicenseDialog(lic,true, this).ShowDialog();
            }

        }

        /// <summary>
        /// Opens the same license dialog as MainForm_Shown, choosing the second argument by
        /// lic.ValidLicense, so lic must already have been created there.
        /// </summary>
        private void btnLicense_Click(object sender, EventArgs e)
        {
            if (lic.ValidLicense)
            {
                new lorsaRixGetLicenseAppSln.LicenseDialog(lic,false, this).ShowDialog();
            }
            else
            {
                new lorsaRixGetLicenseAppSln.LicenseDialog(lic,true, this).ShowDialog();
            }
        }
               
        /// <summary>
        /// Sets the first part of the window title; both setters rebuild the whole title from both
        /// fields, so they can be set in any order: with an extra part of "Match 2" the title reads
        /// "Volleyball Scoredisplay - Match 2", and with an empty extra it is just the first part.
        /// </summary>
        public string AppText
        {
            set
            {
                apptext = value;
                if (apptext_extra.Length > 0)
                    this.Text = apptext + " - " + apptext_extra;
                else
                    this.Text = apptext;
            }
            get
            {
                return apptext;
            }
        }

        /// <summary>
        /// Second part of the title, appended after " - " only when it is not empty.
        /// </summary>
        public string AppTextExtra
        {
            set
            {
                apptext_extra = value;
                if (apptext_extra.Length > 0)
                    this.Text = apptext + " - " + apptext_extra;
                else
                    this.Text = apptext;
            }
            get
            {
                return apptext_extra;
            }
        }

        public Form3()
        {
            InitializeComponent();
            // The main board does not exist yet at this point; Form3_Load creates it.
            AppText = "Volleyball Scoredisplay";

        }

        /// <summary>
        /// Fills every caption from Properties.Resources, whose lookups follow the thread's
        /// CurrentUICulture, so cboxLanguage_SelectedValueChanged calls it again after switching
        /// the culture. It also writes the resource defaults into txtHome, txtAway and txtFreeText,
        /// and their TextChanged handlers carry those to the board; in Form3_Load, LoadSettings
        /// runs afterwards and puts the saved free text back.
        /// </summary>
        private void GetNames()
        {
            txtHome.Text = Properties.Resources.txtHome;
            txtAway.Text = Properties.Resources.txtAway;
            grpClock.Text = Properties.Resources.grpClock;
            lblEditNames.Text = Properties.Resources.lblEditNames;
            // The " (-1)" suffix shows that these buttons take one point off.
            btnCorrectionHome.Text = Properties.Resources.btnCorrectionHome + " (-1)";
            btnCorrectionAway.Text = Properties.Resources.btnCorrectionAway + " (-1)";

            btnStart.Text = Properties.Resources.btnStart;
            btnPause.Text = Properties.Resources.btnPause;
            btnReset.Text = Properties.Resources.btnReset;
            btnFinishSet.Text = Properties.Resources.btnFinishSet;

            grpSet.Text = Properties.Resources.grpSet;

            grpTimer.Text = Properties.Resources.grpTimer;
            lblMin.Text = Properties.Resources.lblMin;
            lblSec.Text = Properties.Resources.lblSec;
            btnTimerStart.Text = Properties.Resources.btnTimerStart;
            btnTimerPause.Text = Properties.Resources.btnTimerPause;
            btnTimeOut.Text = Properties.Resources.btnTimeOut;
            btnPeriodInterval.Text = Properties.Resources.btnPeriodInterval;

            btnSwitch.Text = Properties.Resources.btnSwitch;
            btnHorn.Text = Properties.Resources.btnHorn;
            chkHideButtons.Text = Properties.Resources.chkHideButtons;
            lblAppUpdate.Text = Properties.Resources.lblAppUpdate;
            btnNext.Text = Properties.Resources.btnNext;

            tabControlPanel.Text = Properties.Resources.tabControlPanel;
            tabSettings.Text = Properties.Resources.tabSettings;
            tabFirstStep.Text = Properties.Resources.tabFirstStep;
            tabAbout.Text = Properties.Resources.tabAbout;
            tabRegister.Text = Properties.Resources.tabRegister;

            btnResetToFactory.Text = Properties.Resources.btnResetToFactory;

            tabDesign.Text = Properties.Resources.tabDesign;
            tabShortcuts.Text = Properties.Resources.tabShortcuts;
            tabTime.Text = Properties.Resources.tabTime;
            tabSound.Text = Properties.Resources.tabSound;

            txtFreeText.Text = Properties.Resources.txtFreeText;
            chkSlide.Text = Properties.Resources.chkSlide;
            grpPicture.Text = Properties.Resources.grpPicture;
            lblPictureHome.Text = Properties.Resources.lblPictureHome;
            lblPictureAway.Text = Properties.Resources.lblPictureAway;
            btnPictureSelectHome.Text = Properties.Resources.btnPictureSelectHome;
            btnPictureSelectAway.Text = Properties.Resources.btnPictureSelectAway;

            btnColorSelectHome.Text = Properties.Resources.btnColorSelectHome;
            btnColorSelectAway.Text = Properties.Resources.btnColorSelectAway;
            lblTeamColor.Text = Properties.Resources.lblTeamColor;
            btnPictureReset.Text = Properties.Resources.btnPictureReset;

            grpFont.Text = Properties.Resources.grpFont;
            grpClockView.Text = Properties.Resources.grpClockView;
            radioShowTimer.Text = Properties.Resources.radioShowTimer;
            radioShowSystemClock.Text = Properties.Resources.radioShowSystemClock;
            radioDisable.Text=Properties.Resources.radioDisable;
            grpCustomize.Text = Properties.Resources.grpCustomize;
            btnRedesignMainBoard.Text = Properties.Resources.btnRedesignMainBoard;
            grpShortcuts.Text = Properties.Resources.grpShortcuts;
            lblPeriodStart.Text = Properties.Resources.lblPeriodStart;
            lblPeriodPause.Text = Properties.Resources.lblPeriodPause;
            lblShortcutsHome.Text = Properties.Resources.lblShortcutsHome;
            lblShortcutsAway.Text = Properties.Resources.lblShortcutsAway;
            btnSave.Text = Properties.Resources.btnSave;

            grpTimeOut.Text = Properties.Resources.grpTimeOut;
            grpPeriodInterval.Text = Properties.Resources.grpPeriodInterval;
            grpSound.Text = Properties.Resources.grpSound;
            lblHorn.Text = Properties.Resources.lblHorn;

            tabVideo.Text = Properties.Resources.tabVideo;
            tabLanguage.Text = Properties.Resources.tabLanguage;
            btnVideoAdd.Text = Properties.Resources.btnVideoAdd;
            btnVideoDelete.Text = Properties.Resources.btnVideoDelete;
            lblVideoWillPlay.Text = Properties.Resources.lblVideoWillPlay;
            lblPreview.Text = Properties.Resources.lblPreview;
            btnPlayPreview.Text = Properties.Resources.btnPlayPreview;
            btnPlayMain.Text = Properties.Resources.btnPlayMain;
            btnVideoStop.Text = Properties.Resources.btnVideoStop;
            lblLanguage.Text = Properties.Resources.lblLanguage;

            lblScoredisplayLogo.Text = Properties.Resources.lblScoredisplayLogo;
            btnScoredisplayLogo.Text = Properties.Resources.btnScoredisplayLogo;

            tabGeneral.Text = Properties.Resources.tabGeneral;
            grpImportExportSettings.Text = Properties.Resources.grpImportExportSettings;
            btnImportSettings.Text = Properties.Resources.btnImportSettings;
            btnExportSettings.Text = Properties.Resources.btnExportSettings;
            grpTitles.Text = Properties.Resources.grpTitles;
            btnSaveTitles.Text = Properties.Resources.btnSaveTitles;
            grpImportExportNames.Text = Properties.Resources.grpImportExportNames;
            btnImportNames.Text = Properties.Resources.btnImportNames;
            btnExportNames.Text = Properties.Resources.btnExportNames;
            btnNewGame.Text = Properties.Resources.btnNewGame;           

            // The set-correction button and both correction labels take their caption from the
            // btnCorrectionHome resource.
            btnSetCorrection.Text = Properties.Resources.btnCorrectionHome;
            lblHomeCorrection.Text = Properties.Resources.btnCorrectionHome;
            lblAwayCorrection.Text = Properties.Resources.btnCorrectionHome;

            // Select buttons and the delete button reuse the captions of other resource keys, as
            // the lines below show.
            lblSelectTeam.Text = Properties.Resources.selectTeam+":";
            btnSelectTeam.Text = Properties.Resources.btnColorSelectHome;

            
            grpTeams.Text = Properties.Resources.teams;
            grpAddTeam.Text = Properties.Resources.addTeam;
            lblName.Text = Properties.Resources.name + ":";
            lblLogo.Text = Properties.Resources.logo + ":";
            lblLogo2.Text = Properties.Resources.logo + ":";
            lblOptional.Text = "(" + Properties.Resources.optional + ")";
            btnSetImage.Text = Properties.Resources.btnColorSelectHome;
            btnAddTeam.Text = Properties.Resources.add;
            btnAddTeamClear.Text = Properties.Resources.clear;
            lblTeams.Text = Properties.Resources.teams + ":";
            btnDeleteTeam.Text = Properties.Resources.btnVideoDelete;
            lblTimeOutHome.Text = Properties.Resources.btnTimeOut;
            lblTimeOutAway.Text = Properties.Resources.btnTimeOut;
        }

        /// <summary>
        /// Disposes the designer's component container before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the main board, fills the captions, applies the saved settings and opens the teams
        /// database. Activation code entry is enabled, and the note with the restart button over it
        /// hidden, only in the admin role.
        /// </summary>
        private void Form3_Load(object sender, EventArgs e)
        {
            // The board must exist before GetNames and LoadSettings, since their text and picture
            // changes are copied onto it.
            mainBoard = new MainBoard(this);
            mainBoard.Show();
            GetNames();
            // Taken before LoadSettings so it holds the designer's values; taken after, it would
            // hold the saved ones and a reset to factory would bring back the current settings.
            factorySettings = ControlSettings();
            LoadSettings();
            // The set-correction controls start hidden; btnSetCorrection_Click shows or hides
            // them.
            btnSetHomeCorrectPlus.Visible = btnSetHomeCorrectMinus.Visible = lblHomeCorrection.Visible = false;
            btnSetAwayCorrectPlus.Visible = btnSetAwayCorrectMinus.Visible = lblAwayCorrection.Visible = false;
            // Typing into these boxes fires no shortcut either, as typing a team name does not.
            foreach (TextBox box in new[] { txtAddTeam, txtFreeText, txtSet, textBox29, textBox33, textBox30, textBox31, textBox32, textBox34, textBox38 })
            {
                box.Enter += new EventHandler(txtHome_Enter);
                box.Leave += new EventHandler(txtHome_Leave);
            }
            // The admin role is checked once at load; button74_Click restarts the program elevated
            // when the user is not in it.
            bool admin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            textBox38.Enabled = button43.Enabled = admin;
            panel11.Visible = !admin;
            // Creates the table on first start; the using closes this connection before FillTeams
            // opens its own.
            using (SQLiteConnection connection = OpenTeams())
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS teams(id INTEGER PRIMARY KEY, name TEXT, logo BLOB)", connection).ExecuteNonQuery();
            FillTeams(listBox2);
        }

        /// <summary>Adds the Register tab if it is not there yet and selects it.</summary>
        public void ShowRegisterTab()
        {
            // Added back only when missing, so the tab is never added twice and a removed one can
            // still be selected.
            if (!tabControl1.TabPages.Contains(tabRegister))
                tabControl1.TabPages.Add(tabRegister);
            tabControl1.SelectedTab = tabRegister;
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // The machine code box is filled each time the Register tab is selected.
            if (e.TabPage == tabRegister)
                textBox36.Text = Licensing.License.GetMachineCode();
        }

        /// <summary>
        /// Steps to the next tab and wraps from the last to the first: with 5 tabs, index 4 gives
        /// (4 + 1) % 5 = 0.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedIndex = (tabControl1.SelectedIndex + 1) % tabControl1.TabCount;
        }

        /// <summary>Draws the left-hand settings tabs' captions level, the selected one highlighted.</summary>
        private void tabControl2_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The DrawItem event fires only in owner-draw mode, so each tab paints its whole
            // background and caption; the selected index picks gold, every other tab the system
            // control colour.
            Rectangle bounds = tabControl2.GetTabRect(e.Index);
            e.Graphics.FillRectangle(e.Index == tabControl2.SelectedIndex ? Brushes.Gold : SystemBrushes.Control, bounds);
            TextRenderer.DrawText(e.Graphics, tabControl2.TabPages[e.Index].Text, e.Font, bounds, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        // Score, serve and sets

        /// <summary>Adds count to the number in box, never going below 0; anything not a number counts as 0.</summary>
        private void AddTo(Control box, int count)
        {
            int value;
            // TryParse leaves value at 0 on failure, so an empty box plus 1 gives "1"; "2" with -3
            // gives -1, which Max clamps to "0".
            int.TryParse(box.Text, out value);
            box.Text = Math.Max(0, value + count).ToString();
        }

        /// <summary>
        /// Home +1 point, and the serve passes to home as if its arrow were clicked; the +2 and +3
        /// buttons below do the same with larger steps.
        /// </summary>
        private void button20_Click(object sender, EventArgs e)
        {
            AddTo(label32, 1);
            pictureBox5_Click(sender, e);
        }

        private void button19_Click(object sender, EventArgs e)
        {
            AddTo(label32, 2);
            pictureBox5_Click(sender, e);
        }

        private void button18_Click(object sender, EventArgs e)
        {
            AddTo(label32, 3);
            pictureBox5_Click(sender, e);
        }

        /// <summary>
        /// Away +1 point and the serve to away; the +2 and +3 buttons follow the same pattern.
        /// </summary>
        private void button21_Click(object sender, EventArgs e)
        {
            AddTo(label35, 1);
            pictureBox6_Click(sender, e);
        }

        private void button22_Click(object sender, EventArgs e)
        {
            AddTo(label35, 2);
            pictureBox6_Click(sender, e);
        }

        private void button23_Click(object sender, EventArgs e)
        {
            AddTo(label35, 3);
            pictureBox6_Click(sender, e);
        }

        /// <summary>
        /// Takes one home point off without changing who serves; the away correction below does the
        /// same.
        /// </summary>
        private void btnCorrectionHome_Click(object sender, EventArgs e)
        {
            AddTo(label32, -1);
        }

        private void btnCorrectionAway_Click(object sender, EventArgs e)
        {
            AddTo(label35, -1);
        }

        /// <summary>Home serves: its grey arrow hides so the yellow one shows.</summary>
        private void pictureBox5_Click(object sender, EventArgs e)
        {
            serving = 1;
            ShowServe();
        }

        private void pictureBox6_Click(object sender, EventArgs e)
        {
            // Away serves: its grey arrow hides so the yellow one shows.
            serving = 2;
            ShowServe();
        }

        /// <summary>Shows the arrow of the serving side (1 home, 2 away, 0 nobody) here and on the board.</summary>
        private void ShowServe()
        {
            // In the control panel the serving side's grey arrow is hidden, while on the board
            // only the serving side's arrow is shown; with 0 both grey arrows show and no board
            // arrow does.
            pictureBox5.Visible = serving != 1;
            pictureBox6.Visible = serving != 2;
            mainBoard.picHomeServe.Visible = serving == 1;
            mainBoard.picAwayServe.Visible = serving == 2;
        }

        /// <summary>
        /// This handler and those below copy one control panel value onto the board label of the
        /// same meaning, so every way of changing a value (buttons, swap, set finish, web remote or
        /// typing) reaches the board.
        /// </summary>
        private void label32_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblHomePoints.Text = label32.Text;
        }

        private void label35_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblAwayPoints.Text = label35.Text;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblHomeSets.Text = textBox1.Text;
        }

        private void textBox55_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblAwaySets.Text = textBox55.Text;
        }

        /// <summary>
        /// Finished set 1, home points; the four finished sets follow as home, away and duration
        /// for each.
        /// </summary>
        private void textBox56_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet1Home.Text = textBox56.Text;
        }

        private void textBox57_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet1Away.Text = textBox57.Text;
        }

        private void textBox58_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet1Time.Text = textBox58.Text;
        }

        private void textBox61_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet2Home.Text = textBox61.Text;
        }

        private void textBox60_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet2Away.Text = textBox60.Text;
        }

        private void textBox59_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet2Time.Text = textBox59.Text;
        }

        private void textBox64_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet3Home.Text = textBox64.Text;
        }

        private void textBox63_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet3Away.Text = textBox63.Text;
        }

        private void textBox62_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet3Time.Text = textBox62.Text;
        }

        private void textBox67_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet4Home.Text = textBox67.Text;
        }

        private void textBox66_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet4Away.Text = textBox66.Text;
        }

        private void textBox65_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblSet4Time.Text = textBox65.Text;
        }

        private void textBox68_TextChanged(object sender, EventArgs e)
        {
            // The current set number shown on the board.
            mainBoard.lblSet.Text = textBox68.Text;
        }

        private void txtTimeOutHome_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblHomeTimeOut.Text = txtTimeOutHome.Text;
        }

        private void txtTimeOutAway_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblAwayTimeOut.Text = txtTimeOutAway.Text;
        }

        private void txtHome_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblHome.Text = txtHome.Text;
        }

        private void txtAway_TextChanged(object sender, EventArgs e)
        {
            mainBoard.lblAway.Text = txtAway.Text;
        }

        /// <summary>The four finished sets' boxes: home, away and duration of each.</summary>
        private TextBox[,] SetBoxes()
        {
            // Row i is set i+1 and the columns are home points, away points and duration; the away
            // and duration box numbers run downwards within each row, and btnFinishSet_Click,
            // btnSwitch_Click and btnNewGame_Click all rely on this order.
            return new TextBox[,] { { textBox56, textBox57, textBox58 }, { textBox61, textBox60, textBox59 },
                { textBox64, textBox63, textBox62 }, { textBox67, textBox66, textBox65 } };
        }

        /// <summary>
        /// Writes both points and the clock into the box of set whichSet, gives the set to the side
        /// with more points (to nobody on a tie) and starts the next set from 0.
        /// </summary>
        private void btnFinishSet_Click(object sender, EventArgs e)
        {
            TextBox[,] sets = SetBoxes();
            // A fifth set (whichSet 5) has no boxes of its own, so its score is not written, while
            // the set count and whichSet still advance.
            if (whichSet <= 4)
            {
                sets[whichSet - 1, 0].Text = label32.Text;
                sets[whichSet - 1, 1].Text = label35.Text;
                sets[whichSet - 1, 2].Text = label1.Text;
            }
            // Points are compared as numbers: 25 against 23 gives the set to home, while 25
            // against 25 gives it to nobody.
            int home = int.Parse(label32.Text), away = int.Parse(label35.Text);
            if (home > away)
                AddTo(textBox1, 1);
            else if (away > home)
                AddTo(textBox55, 1);
            // The chained assignment clears both points and both time-outs, and their TextChanged
            // handlers clear the board as well.
            label32.Text = label35.Text = txtTimeOutHome.Text = txtTimeOutAway.Text = "0";
            label1.Text = "00:00";
            whichSet++;
            // After set 2 is finished, for example, the set box reads 3.
            textBox68.Text = whichSet.ToString();
        }

        private void btnSetCorrection_Click(object sender, EventArgs e)
        {
            // The new state is the opposite of one button's visibility, and all six controls take
            // it, so they always stay in step.
            bool show = !btnSetHomeCorrectPlus.Visible;
            btnSetHomeCorrectPlus.Visible = btnSetHomeCorrectMinus.Visible = lblHomeCorrection.Visible = show;
            btnSetAwayCorrectPlus.Visible = btnSetAwayCorrectMinus.Visible = lblAwayCorrection.Visible = show;
        }

        /// <summary>Wired to both the + and the - button: the sender decides.</summary>
        private void btnSetHomeCorrectPlus_Click(object sender, EventArgs e)
        {
            AddTo(textBox1, sender == btnSetHomeCorrectPlus ? 1 : -1);
        }

        /// <summary>
        /// Away sets, the same way: + adds one and - takes one off.
        /// </summary>
        private void btnSetAwayCorrectPlus_Click(object sender, EventArgs e)
        {
            AddTo(textBox55, sender == btnSetAwayCorrectPlus ? 1 : -1);
        }

        /// <summary>
        /// Time-outs count up and down here; AddTo keeps them at 0 or more.
        /// </summary>
        private void btnTimeOutPlusHome_Click(object sender, EventArgs e)
        {
            AddTo(txtTimeOutHome, 1);
        }

        private void btnTimeOutMinusHome_Click(object sender, EventArgs e)
        {
            AddTo(txtTimeOutHome, -1);
        }

        private void btnTimeOutPlusAway_Click(object sender, EventArgs e)
        {
            AddTo(txtTimeOutAway, 1);
        }

        private void btnTimeOutMinusAway_Click(object sender, EventArgs e)
        {
            AddTo(txtTimeOutAway, -1);
        }

        /// <summary>Everything back to the start; an unregistered copy is blocked for 30 seconds first.</summary>
        private void btnNewGame_Click(object sender, EventArgs e)
        {
            // The block panel counts down from 30 in timerControlBlock_Tick, while the reset below
            // happens at once.
            if (!registration)
            {
                lblWait30Secs.Text = "30";
                pnlBlock.Visible = true;
                pnlBlock.BringToFront();
                timerControlBlock.Start();
            }
            // Both the match clock and its pause blink stop, and the board clock is shown again
            // unless disabled, since timer4 may have left it hidden.
            timer1.Stop();
            timer4.Stop();
            mainBoard.lblClock.Visible = !radioDisable.Checked;
            label32.Text = label35.Text = textBox1.Text = textBox55.Text = txtTimeOutHome.Text = txtTimeOutAway.Text = "0";
            // foreach over the two-dimensional array visits all 12 set boxes.
            foreach (TextBox box in SetBoxes())
                box.Text = "";
            label1.Text = "00:00";
            // Nobody serves at the start of a new game.
            serving = 0;
            ShowServe();
            whichSet = 1;
            textBox68.Text = "1";
        }

        private void timerControlBlock_Tick(object sender, EventArgs e)
        {
            // The label itself holds the count: starting from "30", the 30th tick reaches 0, which
            // hides the panel and stops the timer; button43_Click can also end the block early.
            int seconds = int.Parse(lblWait30Secs.Text) - 1;
            lblWait30Secs.Text = seconds.ToString();
            if (seconds > 0)
                return;
            pnlBlock.Visible = false;
            timerControlBlock.Stop();
        }

        /// <summary>
        /// Exchanges the Text of two controls; each assignment fires that control's TextChanged, so
        /// the mirrored board labels swap too.
        /// </summary>
        private void Swap(Control first, Control second)
        {
            string text = first.Text;
            first.Text = second.Text;
            second.Text = text;
        }

        /// <summary>Home and away swap names, points, sets, set scores, time-outs, pictures, colours and serve.</summary>
        private void btnSwitch_Click(object sender, EventArgs e)
        {
            Swap(txtHome, txtAway);
            Swap(label32, label35);
            Swap(textBox1, textBox55);
            Swap(txtTimeOutHome, txtTimeOutAway);
            TextBox[,] sets = SetBoxes();
            // Only the home and away columns swap; each set's duration stays in place.
            for (int set = 0; set < 4; set++)
                Swap(sets[set, 0], sets[set, 1]);
            // The home image is kept because SetPicture(1, ...) overwrites pictureBox14 before the
            // away side is set.
            Image homeImage = pictureBox14.Image;
            SetPicture(1, pictureBox15.Image);
            SetPicture(2, homeImage);
            // Colours are swapped the same way, through a saved copy of home's colour.
            Color homeColor = txtHome.BackColor;
            panel14.BackColor = txtHome.BackColor = txtAway.BackColor;
            panel15.BackColor = txtAway.BackColor = homeColor;
            // 3 - serving maps 1 to 2 and 2 to 1, while 0 (nobody) stays 0.
            if (serving > 0)
                serving = (byte)(3 - serving);
            ShowServe();
        }

        private void txtHome_Enter(object sender, EventArgs e)
        {
            // Wired to the name boxes and, in Form3_Load, to the other typing boxes; while one of
            // them has focus, shortcut keys are not applied.
            isWritingTitle = true;
        }

        private void txtHome_Leave(object sender, EventArgs e)
        {
            // Leaving any of those boxes turns shortcuts back on.
            isWritingTitle = false;
        }

        // Main board

        /// <summary>Turns the board black with nothing on it, or back on; the button blinks while it is off.</summary>
        private void btnMainBoardOff_Click(object sender, EventArgs e)
        {
            boardOff = !boardOff;
            // Only the board's panel is hidden; the board form itself stays open.
            mainBoard.pnlBoard.Visible = !boardOff;
            btnMainBoardOff.Text = boardOff ? "Main Board ON" : "Main Board OFF";
            // The button is reset to white so the blink always starts from the same colour and
            // ends white when the board comes back on.
            btnMainBoardOff.BackColor = Color.White;
            timerOffScreen.Enabled = boardOff;
        }

        private void timerOffScreen_Tick(object sender, EventArgs e)
        {
            // Alternates the button between white and red on each tick.
            btnMainBoardOff.BackColor = btnMainBoardOff.BackColor == Color.White ? Color.Red : Color.White;
        }

        private void chkHideButtons_CheckedChanged(object sender, EventArgs e)
        {
            // LoadSettings setting Checked also runs this handler, which writes the same value
            // back.
            mainBoard.btnMinimize.Visible = mainBoard.btnExit.Visible = !chkHideButtons.Checked;
            SaveSetting("chkHideButtons");
        }

        /// <summary>
        /// The board's labels and pictures, the sliding free text back in its saved place, can be dragged until its
        /// End Redesign button gives this button back.
        /// </summary>
        private void btnRedesignMainBoard_Click(object sender, EventArgs e)
        {
            // The disabled button is the sign, read in timer5_Tick, that a redesign is running;
            // the board's End Redesign enables it again.
            btnRedesignMainBoard.Enabled = false;
            mainBoard.ApplyLayout();
            mainBoard.StartRedesign();
        }

        // Clock, timer, horn and shortcuts

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Runs the match clock and stops the pause blink; period is set true and the clock is
            // made visible so it does not stay hidden from the last blink phase.
            timer1.Start();
            timer4.Stop();
            period = true;
            mainBoard.lblClock.Visible = !radioDisable.Checked;
        }

        /// <summary>Pauses the clock; the board's clock blinks until it starts again.</summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            // timer4 blinks the board clock until btnStart_Click stops it.
            timer4.Start();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Clears the match clock only; if it is running, it carries on counting from 00:00.
            label1.Text = "00:00";
        }

        /// <summary>One second more on the mm:ss clock.</summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Reads the mm:ss text, adds one second and writes it back: "09:59" gives 599 + 1 =
            // 600, shown as "10:00"; past 99 minutes the minutes simply grow to three digits, so
            // "99:59" becomes "100:00".
            string[] clock = label1.Text.Split(':');
            deger = int.Parse(clock[0]) * 60 + int.Parse(clock[1]) + 1;
            label1.Text = (deger / 60).ToString("00") + ":" + (deger % 60).ToString("00");
        }

        private void label1_TextChanged(object sender, EventArgs e)
        {
            // The board clock follows label1 only in timer view; in system clock view timer6
            // writes the time of day instead.
            if (radioShowTimer.Checked)
                mainBoard.lblClock.Text = label1.Text;
        }

        private void timer4_Tick(object sender, EventArgs e)
        {
            // While paused, the board clock shows on every other tick in timer view; in system
            // clock view it stays visible, and when disabled it stays hidden.
            period = !period;
            mainBoard.lblClock.Visible = !radioDisable.Checked && (period || !radioShowTimer.Checked);
        }

        /// <summary>The seconds left in the countdown's min and sec boxes; empty or not a number counts as 0.</summary>
        private int CountdownSeconds()
        {
            int minutes, seconds;
            int.TryParse(textBox33.Text, out minutes);
            int.TryParse(textBox29.Text, out seconds);
            // For example 1 min and 30 s gives 90.
            return minutes * 60 + seconds;
        }

        private void StartCountdown(int seconds)
        {
            // Writes the seconds back as minutes and two-digit seconds, so 90 shows 1 and 30 and
            // 65 shows 1 and 05, and timer3 runs only while time is left, so 0 stops it.
            textBox33.Text = (seconds / 60).ToString();
            textBox29.Text = (seconds % 60).ToString("00");
            timer3.Enabled = seconds > 0;
        }

        private void btnTimerStart_Click(object sender, EventArgs e)
        {
            // Starts from whatever the boxes hold, so edited values take effect and a paused
            // countdown carries on.
            StartCountdown(CountdownSeconds());
        }

        private void btnTimerPause_Click(object sender, EventArgs e)
        {
            timer3.Stop();
        }

        private void btnTimeOut_Click(object sender, EventArgs e)
        {
            // A time-out counts down numericUpDown4 seconds: 30 shows 0 and 30.
            StartCountdown((int)numericUpDown4.Value);
        }

        private void btnPeriodInterval_Click(object sender, EventArgs e)
        {
            // The interval is set in minutes, hence the * 60: 3 gives 180 seconds, shown as 3 and
            // 00.
            StartCountdown((int)numericUpDown5.Value * 60);
        }

        /// <summary>One second less; at zero the countdown stops and the horn sounds.</summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            // From 0 and 01 this gives 0: the boxes show 0 and 00, timer3 is disabled and the horn
            // plays; if the boxes were emptied while running, seconds is -1, which stops the
            // countdown and sounds the horn as well.
            int seconds = CountdownSeconds() - 1;
            StartCountdown(Math.Max(0, seconds));
            if (seconds <= 0)
                btnHorn_Click(sender, e);
        }

        private void numericUpDown4_ValueChanged(object sender, EventArgs e)
        {
            // Each value change is saved at once; the interval below works the same way.
            SaveSetting("numericUpDown4");
        }

        private void numericUpDown5_ValueChanged(object sender, EventArgs e)
        {
            SaveSetting("numericUpDown5");
        }

        /// <summary>Plays the chosen .wav, else the built-in horn.</summary>
        private void btnHorn_Click(object sender, EventArgs e)
        {
            // A new player is made on each press; SoundPlayer.Play returns at once and plays the
            // sound in the background.
            SoundPlayer player = hornFile == "" ? new SoundPlayer(Properties.Resources.horn) : new SoundPlayer(hornFile);
            player.Play();
        }

        private void button75_Click(object sender, EventArgs e)
        {
            // The choice is applied in openFileDialog2_FileOk, which runs only when the user
            // confirms a file.
            openFileDialog2.ShowDialog();
        }

        private void openFileDialog2_FileOk(object sender, CancelEventArgs e)
        {
            // The full path is kept for playing and saving, while the box shows only the file
            // name.
            hornFile = openFileDialog2.FileName;
            textBox71.Text = Path.GetFileName(hornFile);
            SaveSetting("Horn");
        }

        private void button69_Click(object sender, EventArgs e)
        {
            // The empty path is what btnHorn_Click and LoadSettings take as the built-in horn.
            hornFile = "";
            textBox71.Text = "Default";
            SaveSetting("Horn");
        }

        /// <summary>The shortcut keys (textBox30-34) start or pause the clock or give a point, unless a team name is being typed.</summary>
        private void Form3_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (isWritingTitle)
                return;
            // Upper-cased so a shortcut saved as a capital letter matches with or without Shift or
            // Caps Lock; a space shortcut stays " ".
            string key = char.ToUpper(e.KeyChar).ToString();
            // Checked in this order, so if two boxes hold the same key only the first action runs.
            if (key == textBox30.Text)
                btnStart_Click(sender, e);
            else if (key == textBox31.Text)
                btnPause_Click(sender, e);
            else if (key == textBox32.Text)
                button20_Click(sender, e);
            else if (key == textBox34.Text)
                button21_Click(sender, e);
            else
                return;
            // Only a matched key is consumed; any other key goes on as usual.
            e.Handled = true;
        }

        /// <summary>A shortcut key is marked handled, so a focused button is not pressed by it too.</summary>
        private void Form3_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = IsShortcut(e);
        }

        private void Form3_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = IsShortcut(e);
        }

        private bool IsShortcut(KeyEventArgs e)
        {
            // For letter and digit keys the key code cast to char is the upper-case character
            // (Keys.A is 65, 'A'), matching the upper-casing in Form3_KeyPress.
            string key = e.KeyCode == Keys.Space ? " " : ((char)e.KeyValue).ToString();
            return !isWritingTitle && new[] { textBox30.Text, textBox31.Text, textBox32.Text, textBox34.Text }.Contains(key);
        }

        private void textBox30_TextChanged(object sender, EventArgs e)
        {
            // A space shortcut is invisible in its box, so label65 shows when it is one; the three
            // handlers below do the same for the other shortcuts.
            label65.Visible = textBox30.Text == " ";
        }

        private void textBox31_TextChanged(object sender, EventArgs e)
        {
            label66.Visible = textBox31.Text == " ";
        }

        private void textBox32_TextChanged(object sender, EventArgs e)
        {
            label67.Visible = textBox32.Text == " ";
        }

        private void textBox34_TextChanged(object sender, EventArgs e)
        {
            label73.Visible = textBox34.Text == " ";
        }

        /// <summary>A shortcut box left empty gets its saved key back.</summary>
        private void textBox30_Leave(object sender, EventArgs e)
        {
            // Shared by the shortcut boxes: Setting looks up the box's Name, so each box must be
            // named as its setting key.
            TextBox box = (TextBox)sender;
            if (box.Text == "")
                box.Text = Setting(box.Name);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The four shortcut keys are saved together by this button rather than as they are
            // typed.
            SaveSetting("textBox30");
            SaveSetting("textBox31");
            SaveSetting("textBox32");
            SaveSetting("textBox34");
        }

        // Settings

        /// <summary>The settings as the controls hold them now, by the names they are saved under.</summary>
        private Dictionary<string, string> ControlSettings()
        {
            // Each key here must be applied in LoadSettings, and SaveSetting looks names up here,
            // so a name missing from this dictionary throws KeyNotFoundException. Colours are
            // stored as ARGB integers (opaque red is -65536), the clock view as one of three
            // words, and the video list as paths joined by '|', such as "a.mp4|b.mp4".
            return new Dictionary<string, string>
            {
                { "textBox30", textBox30.Text }, { "textBox31", textBox31.Text }, { "textBox32", textBox32.Text }, { "textBox34", textBox34.Text },
                { "numericUpDown4", numericUpDown4.Value.ToString() }, { "numericUpDown5", numericUpDown5.Value.ToString() },
                { "Horn", hornFile }, { "HomePicture", homePicture }, { "AwayPicture", awayPicture }, { "Logo", logoPicture },
                { "HomeColor", txtHome.BackColor.ToArgb().ToString() }, { "AwayColor", txtAway.BackColor.ToArgb().ToString() },
                { "Font", dataforfont.ToString() },
                { "ClockView", radioShowTimer.Checked ? "Timer" : radioShowSystemClock.Checked ? "SystemClock" : "Disable" },
                { "txtFreeText", txtFreeText.Text }, { "chkSlide", chkSlide.Checked.ToString() }, { "txtSet", txtSet.Text },
                { "chkHideButtons", chkHideButtons.Checked.ToString() }, { "listBox1", string.Join("|", listBox1.Items.Cast<object>()) }
            };
        }

        private void SaveSetting(string name)
        {
            // Builds the whole dictionary on each call and stores the one named entry as a string
            // value; CreateSubKey opens the key, or creates it on the first save.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue(name, ControlSettings()[name]);
        }

        /// <summary>The saved value of a setting, else its value at first start.</summary>
        private string Setting(string name)
        {
            // A missing key (first start or after a reset) or a missing value falls back to
            // factorySettings, and the as cast treats a value of a non-string registry type as
            // missing too.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
                return (key == null ? null : key.GetValue(name) as string) ?? factorySettings[name];
        }

        /// <summary>A saved picture file, or the default picture when there is none.</summary>
        private Image PictureFile(string path)
        {
            // An empty path fails File.Exists and so gives the default picture; Image.FromFile
            // keeps the file open while the image is in use.
            return File.Exists(path) ? Image.FromFile(path) : Properties.Resources.volleyballNew;
        }

        /// <summary>Applies every setting, saved or from first start, to the controls and so to the board.</summary>
        private void LoadSettings()
        {
            textBox30.Text = Setting("textBox30");
            textBox31.Text = Setting("textBox31");
            textBox32.Text = Setting("textBox32");
            textBox34.Text = Setting("textBox34");
            // Numbers round-trip as text: decimal.ToString in ControlSettings and decimal.Parse
            // here both follow the current culture.
            numericUpDown4.Value = decimal.Parse(Setting("numericUpDown4"));
            numericUpDown5.Value = decimal.Parse(Setting("numericUpDown5"));
            hornFile = Setting("Horn");
            textBox71.Text = hornFile == "" ? "Default" : Path.GetFileName(hornFile);
            homePicture = Setting("HomePicture");
            awayPicture = Setting("AwayPicture");
            logoPicture = Setting("Logo");
            // Pictures go through SetPicture so the board shows them as well.
            SetPicture(1, PictureFile(homePicture));
            SetPicture(2, PictureFile(awayPicture));
            SetPicture(3, PictureFile(logoPicture));
            // A saved "-65536", for example, gives opaque red.
            panel14.BackColor = txtHome.BackColor = Color.FromArgb(int.Parse(Setting("HomeColor")));
            panel15.BackColor = txtAway.BackColor = Color.FromArgb(int.Parse(Setting("AwayColor")));
            // Font 1 to 4 picks radioButton9, 8, 23 or 22, the same numbering SetNumberFont uses;
            // checking the radio fires its handler, which applies and saves the font.
            new[] { radioButton9, radioButton8, radioButton23, radioButton22 }[int.Parse(Setting("Font")) - 1].Checked = true;
            (Setting("ClockView") == "Timer" ? radioShowTimer : Setting("ClockView") == "SystemClock" ? radioShowSystemClock : radioDisable).Checked = true;
            txtFreeText.Text = Setting("txtFreeText");
            // Set directly as well, because TextChanged does not fire when the loaded text equals
            // the text already in the box.
            mainBoard.lblFreeText.Text = txtFreeText.Text;
            chkSlide.Checked = bool.Parse(Setting("chkSlide"));
            txtSet.Text = Setting("txtSet");
            // The set title reaches the board only here and in btnSaveTitles_Click.
            mainBoard.lblSetTitle.Text = txtSet.Text;
            chkHideButtons.Checked = bool.Parse(Setting("chkHideButtons"));
            listBox1.Items.Clear();
            // RemoveEmptyEntries turns an empty saved list into no items rather than one empty
            // item.
            listBox1.Items.AddRange(Setting("listBox1").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            // Called last, once every value above is on the board.
            mainBoard.ApplyLayout();
        }

        private void btnExportSettings_Click(object sender, EventArgs e)
        {
            // The file itself is written in saveFileDialog3_FileOk.
            saveFileDialog3.ShowDialog();
        }

        /// <summary>Writes the saved settings as name=value lines.</summary>
        private void saveFileDialog3_FileOk(object sender, CancelEventArgs e)
        {
            // Only values already in the registry are written, so a setting that was never saved
            // is absent from the file.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                File.WriteAllLines(saveFileDialog3.FileName, key.GetValueNames().Select(name => name + "=" + key.GetValue(name)));
        }

        private void btnImportSettings_Click(object sender, EventArgs e)
        {
            openFileDialog4.ShowDialog();
        }

        private void openFileDialog4_FileOk(object sender, CancelEventArgs e)
        {
            // Each name=value line becomes a string registry value, split at the first '=' so
            // values may contain '=' themselves; lines without '=', or starting with it, are
            // skipped.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                foreach (string line in File.ReadAllLines(openFileDialog4.FileName))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        key.SetValue(line.Substring(0, equals), line.Substring(equals + 1));
                }
            // Applies what was imported; names missing from the file keep their earlier saved
            // values.
            LoadSettings();
        }

        private void btnResetToFactory_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Reset all settings to factory settings?", "Reset to Factory Settings", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            // Deleting the whole key makes Setting fall back to factorySettings for every name,
            // and false means no error when the key does not exist; handlers fired by LoadSettings
            // may then write some values back at once.
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            LoadSettings();
        }

        // Design

        private void txtFreeText_TextChanged(object sender, EventArgs e)
        {
            // The board follows every keystroke, while the text is saved only on Leave.
            mainBoard.lblFreeText.Text = txtFreeText.Text;
        }

        private void txtFreeText_Leave(object sender, EventArgs e)
        {
            SaveSetting("txtFreeText");
        }

        private void chkSlide_CheckedChanged(object sender, EventArgs e)
        {
            // timer5 slides the text; when sliding stops, ApplyLayout puts it back in its saved
            // place.
            timer5.Enabled = chkSlide.Checked;
            if (!chkSlide.Checked)
                mainBoard.ApplyLayout();
            SaveSetting("chkSlide");
        }

        /// <summary>Moves the board's free text a step left; once it has left the screen it comes back in from the right.</summary>
        private void timer5_Tick(object sender, EventArgs e)
        {
            if (!btnRedesignMainBoard.Enabled)
                return; // Paused in its saved place while the board is redesigned, so End Redesign saves that place.
            Label freeText = mainBoard.lblFreeText;
            // Once the text's right edge passes 0, it jumps to the board panel's right edge: with
            // a panel 1920 wide, Left goes 1920, 1910, 1900 and so on until Right drops below 0
            // again.
            freeText.Left = freeText.Right < 0 ? mainBoard.pnlBoard.Width : freeText.Left - 10;
        }

        private void SetNumberFont(RadioButton radio, int font)
        {
            // CheckedChanged fires for the radio being unchecked too, so only the newly checked
            // one applies and saves its font.
            if (!radio.Checked)
                return;
            dataforfont = font;
            mainBoard.ApplyFont();
            SaveSetting("Font");
        }

        private void radioButton9_CheckedChanged(object sender, EventArgs e)
        {
            // Each of the four font radios passes its own number from 1 to 4, the numbering
            // LoadSettings uses to check it again.
            SetNumberFont(radioButton9, 1);
        }

        private void radioButton8_CheckedChanged(object sender, EventArgs e)
        {
            SetNumberFont(radioButton8, 2);
        }

        private void radioButton23_CheckedChanged(object sender, EventArgs e)
        {
            SetNumberFont(radioButton23, 3);
        }

        private void radioButton22_CheckedChanged(object sender, EventArgs e)
        {
            SetNumberFont(radioButton22, 4);
        }

        /// <summary>Wired to Show Timer and Show System Clock: the board's clock shows label1 or the time of day.</summary>
        private void radioShowTimer_CheckedChanged(object sender, EventArgs e)
        {
            // The text is set at once instead of waiting for the next label1 change or timer6
            // tick; this also runs for the radio being unchecked, and each run saves the clock
            // view.
            mainBoard.lblClock.Text = radioShowTimer.Checked ? label1.Text : DateTime.Now.ToString("HH:mm");
            SaveSetting("ClockView");
        }

        private void radioDisable_CheckedChanged(object sender, EventArgs e)
        {
            // The disable choice only hides the board clock; the timers keep running.
            mainBoard.lblClock.Visible = !radioDisable.Checked;
            SaveSetting("ClockView");
        }

        private void timer6_Tick(object sender, EventArgs e)
        {
            // HH:mm is the 24-hour time of day, such as 14:05.
            if (radioShowSystemClock.Checked)
                mainBoard.lblClock.Text = DateTime.Now.ToString("HH:mm");
        }

        private void btnPictureSelectHome_Click(object sender, EventArgs e)
        {
            // Set before the dialog opens, because one dialog serves all three pictures.
            whichPicture = 1;
            openFileDialog1.ShowDialog();
        }

        private void btnPictureSelectAway_Click(object sender, EventArgs e)
        {
            whichPicture = 2;
            openFileDialog1.ShowDialog();
        }

        private void btnScoredisplayLogo_Click(object sender, EventArgs e)
        {
            whichPicture = 3;
            openFileDialog1.ShowDialog();
        }

        /// <summary>Puts a picture on home (1), away (2) or the logo (3), in the control panel and on the board.</summary>
        private void SetPicture(byte which, Image image)
        {
            // Any value other than 1 or 2 means the logo.
            if (which == 1)
                pictureBox14.Image = pictureBox8.Image = mainBoard.picHome.Image = image;
            else if (which == 2)
                pictureBox15.Image = pictureBox10.Image = mainBoard.picAway.Image = image;
            else
                pictureBox9.Image = mainBoard.picLogo.Image = image;
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // The path is remembered as well, so it is saved and PictureFile can reload it at the
            // next start.
            SetPicture(whichPicture, Image.FromFile(openFileDialog1.FileName));
            if (whichPicture == 1)
                homePicture = openFileDialog1.FileName;
            else if (whichPicture == 2)
                awayPicture = openFileDialog1.FileName;
            else
                logoPicture = openFileDialog1.FileName;
            SaveSetting(whichPicture == 1 ? "HomePicture" : whichPicture == 2 ? "AwayPicture" : "Logo");
        }

        private void btnPictureReset_Click(object sender, EventArgs e)
        {
            // Empty paths make LoadSettings choose the default picture at the next start.
            homePicture = awayPicture = logoPicture = "";
            for (byte which = 1; which <= 3; which++)
                SetPicture(which, Properties.Resources.volleyballNew);
            SaveSetting("HomePicture");
            SaveSetting("AwayPicture");
            SaveSetting("Logo");
        }

        private void btnColorSelectHome_Click(object sender, EventArgs e)
        {
            // Cancel changes nothing; the colour lives in the name box's back colour, which
            // ControlSettings saves as HomeColor, while panel14 shows it in the picture group.
            if (colorDialog1.ShowDialog() != DialogResult.OK)
                return;
            panel14.BackColor = txtHome.BackColor = colorDialog1.Color;
            SaveSetting("HomeColor");
        }

        private void btnColorSelectAway_Click(object sender, EventArgs e)
        {
            // The away colour, the same way, saved as AwayColor.
            if (colorDialog2.ShowDialog() != DialogResult.OK)
                return;
            panel15.BackColor = txtAway.BackColor = colorDialog2.Color;
            SaveSetting("AwayColor");
        }

        private void btnSaveTitles_Click(object sender, EventArgs e)
        {
            // The set title reaches the board and is saved only when this button is pressed, not
            // as it is typed.
            mainBoard.lblSetTitle.Text = txtSet.Text;
            SaveSetting("txtSet");
        }

        // Teams

        /// <summary>The teams database, teams.db in the program's folder, opened.</summary>
        private SQLiteConnection OpenTeams()
        {
            // Built from the program's base directory, not the working directory, so the file is
            // found however the program is started; callers own the open connection and close it
            // with using.
            SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "teams.db"));
            connection.Open();
            return connection;
        }

        /// <summary>Lists the teams' names in listBox, their ids as values, with none selected.</summary>
        private void FillTeams(ListBox listBox)
        {
            // The table is filled and the connection closed before binding, and the list then
            // works from the in-memory DataTable.
            DataTable teams = new DataTable();
            using (SQLiteConnection connection = OpenTeams())
                new SQLiteDataAdapter("SELECT id, name FROM teams ORDER BY name", connection).Fill(teams);
            listBox.DisplayMember = "name";
            listBox.ValueMember = "id";
            // DisplayMember and ValueMember are set before DataSource, so binding uses them from
            // the start.
            listBox.DataSource = teams;
            // With no selection, SelectedValue is null, which btnDeleteTeam_Click and
            // btnSelectTeam_Click check before acting.
            listBox.SelectedIndex = -1;
        }

        /// <summary>The team's logo, or null when it has none.</summary>
        private Image TeamLogo(object id)
        {
            using (SQLiteConnection connection = OpenTeams())
            {
                SQLiteCommand command = new SQLiteCommand("SELECT logo FROM teams WHERE id = @id", connection);
                command.Parameters.AddWithValue("@id", id);
                // A NULL logo comes back as DBNull, which the as cast turns into null; the result
                // is also null when no team has that id.
                byte[] logo = command.ExecuteScalar() as byte[];
                // The MemoryStream is left open, since GDI+ needs the stream of an image made from
                // it to stay open for the image's lifetime.
                return logo == null ? null : Image.FromStream(new MemoryStream(logo));
            }
        }

        private void btnAddTeam_Click(object sender, EventArgs e)
        {
            // Blank or spaces-only names are refused, and the stored name is trimmed.
            if (txtAddTeam.Text.Trim() == "")
            {
                MessageBox.Show("Please enter a team name.", Properties.Resources.addTeam);
                return;
            }
            MemoryStream logo = new MemoryStream();
            // The previewed picture is re-encoded as PNG, whatever format the chosen file had.
            if (imagePath != "")
                pictureBox13.Image.Save(logo, ImageFormat.Png);
            using (SQLiteConnection connection = OpenTeams())
            {
                SQLiteCommand command = new SQLiteCommand("INSERT INTO teams(name, logo) VALUES(@name, @logo)", connection);
                command.Parameters.AddWithValue("@name", txtAddTeam.Text.Trim());
                // Without a picked file the logo is stored as NULL, which TeamLogo returns as
                // null.
                command.Parameters.AddWithValue("@logo", imagePath == "" ? (object)DBNull.Value : logo.ToArray());
                command.ExecuteNonQuery();
            }
            // The form is cleared and the list reloaded, so the new team appears in name order.
            btnAddTeamClear_Click(sender, e);
            FillTeams(listBox2);
        }

        private void btnAddTeamClear_Click(object sender, EventArgs e)
        {
            txtAddTeam.Text = "";
            // Clearing imagePath means the next team added has no logo unless one is picked again.
            imagePath = "";
            pictureBox13.Image = null;
        }

        private void btnSetImage_Click(object sender, EventArgs e)
        {
            openFileDialog6.ShowDialog();
        }

        private void openFileDialog6_FileOk(object sender, CancelEventArgs e)
        {
            // Only the path and the preview are set here; the picture is stored when the team is
            // added.
            imagePath = openFileDialog6.FileName;
            pictureBox13.Image = Image.FromFile(imagePath);
        }

        private void listBox2_SelectedValueChanged(object sender, EventArgs e)
        {
            // Shows the selected team's stored logo, or nothing when no team is selected or the
            // team has none.
            pictureBox16.Image = listBox2.SelectedValue == null ? null : TeamLogo(listBox2.SelectedValue);
        }

        private void btnDeleteTeam_Click(object sender, EventArgs e)
        {
            // Nothing selected means nothing to delete.
            if (listBox2.SelectedValue == null)
                return;
            using (SQLiteConnection connection = OpenTeams())
            {
                SQLiteCommand command = new SQLiteCommand("DELETE FROM teams WHERE id = @id", connection);
                command.Parameters.AddWithValue("@id", listBox2.SelectedValue);
                command.ExecuteNonQuery();
            }
            FillTeams(listBox2);
        }

        private void OpenTeamPicker(bool home)
        {
            // The list is refilled on each opening so teams added or deleted since then show up,
            // and the panel is raised over the other controls.
            selectedTeamIsHome = home;
            FillTeams(listBox3);
            pnlSelectTeam.Visible = true;
            pnlSelectTeam.BringToFront();
        }

        private void btnSelectTeamHome_Click(object sender, EventArgs e)
        {
            OpenTeamPicker(true);
        }

        private void btnSelectTeamAway_Click(object sender, EventArgs e)
        {
            OpenTeamPicker(false);
        }

        /// <summary>Puts the chosen team's name and logo on the side the picker was opened for.</summary>
        private void btnSelectTeam_Click(object sender, EventArgs e)
        {
            if (listBox3.SelectedValue == null)
                return;
            (selectedTeamIsHome ? txtHome : txtAway).Text = listBox3.GetItemText(listBox3.SelectedItem);
            // A team without a logo gets the default picture, as a missing file does in
            // PictureFile.
            SetPicture(selectedTeamIsHome ? (byte)1 : (byte)2, TeamLogo(listBox3.SelectedValue) ?? Properties.Resources.volleyballNew);
            pnlSelectTeam.Visible = false;
        }

        private void btnSelectTeamClose_Click(object sender, EventArgs e)
        {
            pnlSelectTeam.Visible = false;
        }

        private void btnExportNames_Click(object sender, EventArgs e)
        {
            saveFileDialog4.ShowDialog();
        }

        private void saveFileDialog4_FileOk(object sender, CancelEventArgs e)
        {
            // Two lines, Home=name and Away=name, the format openFileDialog5_FileOk reads.
            File.WriteAllLines(saveFileDialog4.FileName, new[] { "Home=" + txtHome.Text, "Away=" + txtAway.Text });
        }

        private void btnImportNames_Click(object sender, EventArgs e)
        {
            openFileDialog5.ShowDialog();
        }

        private void openFileDialog5_FileOk(object sender, CancelEventArgs e)
        {
            foreach (string line in File.ReadAllLines(openFileDialog5.FileName))
            {
                // Lines are matched by prefix and other lines ignored; Substring(5) skips "Home="
                // or "Away=", both 5 characters, and a later line for the same side wins.
                if (line.StartsWith("Home="))
                    txtHome.Text = line.Substring(5);
                else if (line.StartsWith("Away="))
                    txtAway.Text = line.Substring(5);
            }
        }

        // Video

        private void btnVideoAdd_Click(object sender, EventArgs e)
        {
            openFileDialog3.ShowDialog();
        }

        private void openFileDialog3_FileOk(object sender, CancelEventArgs e)
        {
            // Several files can be added at once; the list is saved as one '|'-joined value.
            listBox1.Items.AddRange(openFileDialog3.FileNames);
            SaveSetting("listBox1");
        }

        private void btnVideoDelete_Click(object sender, EventArgs e)
        {
            // Nothing selected means nothing to delete.
            if (listBox1.SelectedIndex < 0)
                return;
            listBox1.Items.RemoveAt(listBox1.SelectedIndex);
            SaveSetting("listBox1");
        }

        private void listBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            // Convert.ToString gives an empty string for no selection, so the box empties and
            // NoVideoChosen then refuses to play.
            textBox2.Text = Convert.ToString(listBox1.SelectedItem);
        }

        /// <summary>Says so when no video is chosen.</summary>
        private bool NoVideoChosen()
        {
            if (textBox2.Text != "")
                return false;
            MessageBox.Show("Please select a video from the list.", Properties.Resources.tabVideo);
            return true;
        }

        private void btnPlayPreview_Click(object sender, EventArgs e)
        {
            if (NoVideoChosen())
                return;
            // The preview plays muted in this window's own player.
            axWindowsMediaPlayer1.settings.mute = true;
            axWindowsMediaPlayer1.URL = textBox2.Text;
            axWindowsMediaPlayer1.Ctlcontrols.play();
        }

        /// <summary>Shows the board's player over the board and plays the video there with sound.</summary>
        private void btnPlayMain_Click(object sender, EventArgs e)
        {
            if (NoVideoChosen())
                return;
            mainBoard.axWindowsMediaPlayer1.Visible = true;
            // Brought to the front so the video covers the board's labels.
            mainBoard.axWindowsMediaPlayer1.BringToFront();
            mainBoard.axWindowsMediaPlayer1.settings.mute = false;
            mainBoard.axWindowsMediaPlayer1.URL = textBox2.Text;
            mainBoard.axWindowsMediaPlayer1.Ctlcontrols.play();
        }

        private void btnVideoStop_Click(object sender, EventArgs e)
        {
            // Stops both players and hides the board's one, uncovering the scores again.
            axWindowsMediaPlayer1.Ctlcontrols.stop();
            mainBoard.axWindowsMediaPlayer1.Ctlcontrols.stop();
            mainBoard.axWindowsMediaPlayer1.Visible = false;
        }

        // Web remote

        /// <summary>Starts the web remote with a new PIN, or stops it.</summary>
        private void btnWebRemote_Click(object sender, EventArgs e)
        {
            if (webRemote != null)
            {
                // Closing the listener makes the GetContext waiting on the listener thread throw,
                // which ends that thread.
                webRemote.Close();
                webRemote = null;
                pnlWebRemote.Visible = false;
                btnWebRemote.Text = "Start";
                return;
            }
            // Next's upper bound is exclusive, so the PIN runs from 1000 to 9999.
            webRemoteKey = new Random().Next(1000, 10000).ToString();
            lblWebRemoteKey.Text = "PIN: " + webRemoteKey;
            webRemote = new HttpListener();
            webRemote.Prefixes.Add(Prefix);
            webRemote.Start();
            // A background thread does not keep the process alive after the forms close, and
            // passing the listener in gives each start its own instance to watch.
            new Thread(WebRemoteListen) { IsBackground = true }.Start(webRemote);
            // Shows this computer's first IPv4 address with the same port as Prefix.
            txtWebRemoteUrl.Text = "http://" + Dns.GetHostAddresses(Dns.GetHostName()).First(address => address.AddressFamily == AddressFamily.InterNetwork) + ":3070/";
            pnlWebRemote.Visible = true;
            btnWebRemote.Text = "Stop";
        }

        /// <summary>Answers each request with the remote's page, made on the UI thread, until the listener is closed.</summary>
        private void WebRemoteListen(object listener)
        {
            HttpListener webListener = (HttpListener)listener;
            while (webListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Blocks until a request arrives or the listener is closed.
                    context = webListener.GetContext();
                }
                catch (Exception)
                {
                    return; // Stop closed the listener.
                }
                try
                {
                    // Invoke runs WebRemotePage on the UI thread and waits for its page, since it
                    // reads and changes controls.
                    string page = (string)Invoke(new Func<string, string, string>(WebRemotePage), context.Request.QueryString["pin"], context.Request.QueryString["cmd"]);
                    // After a command the browser is sent on to the page without it, so reloading the page runs no command again.
                    if (context.Request.QueryString["cmd"] != null && context.Request.QueryString["pin"] == webRemoteKey)
                        context.Response.Redirect("?pin=" + webRemoteKey);
                    // Redirect sets the status code and Location header, and the page is still
                    // written as the body.
                    byte[] bytes = Encoding.UTF8.GetBytes(page);
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort(); // The client left before its answer, or its command failed: only this request is dropped.
                }
            }
        }

        /// <summary>
        /// Without the right PIN the page asks for it. With it, a command runs the same handler as its
        /// button on the control panel, and the page shows both names and points.
        /// </summary>
        private string WebRemotePage(string pin, string command)
        {
            // A null pin means a first visit, which gets the form without the "Wrong PIN" line.
            if (pin != webRemoteKey)
                return "<html><body><form>" + (pin == null ? "" : "<p>Wrong PIN</p>") + "PIN: <input name=pin> <button>OK</button></form></body></html>";
            // Built for each request; each name is both the cmd value and the button caption, so a
            // command must match exactly, and the query string arrives already decoded (a form's
            // "Home+%2B1" reads as "Home +1").
            Dictionary<string, EventHandler> commands = new Dictionary<string, EventHandler>
            {
                { "Home +1", button20_Click }, { "Home -1", btnCorrectionHome_Click }, { "Away +1", button21_Click }, { "Away -1", btnCorrectionAway_Click },
                { "Clock Start", btnStart_Click }, { "Clock Pause", btnPause_Click }, { "Horn", btnHorn_Click }
            };
            EventHandler handler;
            if (command != null && commands.TryGetValue(command, out handler))
            {
                // The handlers run with this form as sender and empty arguments, which those
                // listed here do not use.
                handler(this, EventArgs.Empty);
                lblWebRemoteStatus.Text = command;
            }
            // Team names are HTML-encoded before going into the page, and the points come from the
            // labels AddTo fills.
            return "<html><head><meta name=viewport content=\"width=device-width\"></head><body><h2>" + HttpUtility.HtmlEncode(txtHome.Text)
                + " " + label32.Text + " : " + label35.Text + " " + HttpUtility.HtmlEncode(txtAway.Text) + "</h2><form><input type=hidden name=pin value="
                + webRemoteKey + ">" + string.Concat(commands.Keys.Select(name => "<button name=cmd value=\"" + name + "\">" + name + "</button> "))
                + "</form></body></html>";
        }

        private void btnWebRemoteOpenLink_Click(object sender, EventArgs e)
        {
            // Opens the address shown in the box with the default browser.
            Process.Start(txtWebRemoteUrl.Text);
        }

        // Licence and registration

        private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the same license dialog as the license button.
            btnLicense_Click(sender, e);
        }

        /// <summary>Restarts the program in the admin role, where the activation code can be entered.</summary>
        private void button74_Click(object sender, EventArgs e)
        {
            // The runas verb with shell execute asks Windows to start a new copy elevated; this
            // copy exits once the start call returns.
            Process.Start(new ProcessStartInfo { FileName = Application.ExecutablePath, Verb = "runas", UseShellExecute = true });
            Application.Exit();
        }

        private void button43_Click(object sender, EventArgs e)
        {
            // A blank code is refused before any license work is done.
            if (textBox38.Text.Trim() == "")
            {
                MessageBox.Show("Please enter the activation code.", Properties.Resources.tabRegister);
                return;
            }
            // A new License is activated and replaces lic only on success, so a failed attempt
            // leaves the old state as it was.
            Licensing.License license = new Licensing.License();
            if (!license.Activate(textBox38.Text))
            {
                MessageBox.Show("Invalid activation code.", Properties.Resources.tabRegister);
                return;
            }
            lic = license;
            // Registered only while the new license has days left.
            registration = license.RemainingDays() > 0;
            // The title loses any trial day count.
            AppText = "Volleyball Scoredisplay";
            // Lifts any running New Game block at once.
            pnlBlock.Visible = false;
            timerControlBlock.Stop();
            MessageBox.Show("Thank you for registering.", Properties.Resources.tabRegister);
        }

        // Links and language

        private void button13_Click_1(object sender, EventArgs e)
        {
            // These buttons open pages under the address shown in linkLabel1, whose text serves as
            // the base.
            Process.Start(linkLabel1.Text + "/register");
        }

        private void button66_Click(object sender, EventArgs e)
        {
            Process.Start(linkLabel1.Text + "/help/extend-display");
        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(linkLabel1.Text);
        }

        private void button12_Click_1(object sender, EventArgs e)
        {
            Process.Start(linkLabel1.Text);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Opens the default mail program addressed to the text in textBox69.
            Process.Start("mailto:" + textBox69.Text);
        }

        private void button98_Click(object sender, EventArgs e)
        {
            // Setup tips for the second screen, with the button's own caption as the title.
            MessageBox.Show("Extend the desktop (not duplicate) so the main board gets a screen of its own.\r\n"
                + "Give the projector or TV its native resolution.\r\n"
                + "Connect the second screen before starting the program: the main board opens on it.", button98.Text);
        }

        private void cboxLanguage_SelectedValueChanged(object sender, EventArgs e)
        {
            // The combo box index picks a culture in this order, so its items must be listed in
            // the same order and the index must be 0 to 5.
            string[] cultures = { "en", "de", "es", "it", "pt", "tr" };
            // Only the UI thread's culture changes, which is the one GetNames' resource lookups
            // use.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultures[cboxLanguage.SelectedIndex]);
            GetNames();
        }

        private void timerLabelUpdate_Tick(object sender, EventArgs e)
        {
            // Runs once: the label hides and the timer stops on its first tick.
            lblAppUpdate.Visible = false;
            timerLabelUpdate.Stop();
        }
    }
}
