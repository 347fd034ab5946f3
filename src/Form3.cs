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

namespace LanteTix
{
    public partial class Form3 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in MainForm_Shown, so btnLicense_Click depends on the form having been shown
        /// before it reads this field.
        /// </summary>
        public Licensing.License lic;
        private byte whichPicture;
        private byte level;    
        public bool registration;

        string toplam;
        int deger;
        string aradeger;
        string apptext = "";
        string apptext_extra = "";
        string UpperHead;
        public int dataforfont=3;
        int importTeamData = 0;

        private bool isWritingTitle = false;
        private bool period=true;
        private int loginEntry=4;
        private int whichSet=1;
        private string imagePath = "";
        /// <summary>
        /// HttpListener prefix syntax. The "+" wildcard takes requests for any host name on port
        /// 3070. Registering a wildcard prefix on Windows normally needs administrator rights or a
        /// URL reservation for that prefix.
        /// </summary>
        private const string Prefix="http://+:3070/";
        private string webRemoteKey;

        private bool selectedTeamIsHome;

        private System.ComponentModel.IContainer components = null;

        private Button btnNext;
        private TabControl tabControl1;
        private TabPage tabControlPanel;
        private TabPage tabFirstStep;
        private TextBox txtFreeText;
        private Button btnSave;
        private System.Windows.Forms.Timer timer1;
        private Label label1;
        private TabPage tabSettings;
        private Button btnPause;
        private Button btnStart;
        private Button btnReset;
        private System.Windows.Forms.Timer timer2;
        private Label label32;
        private Button button20;
        private Button button19;
        private Button button18;
        private Button button21;
        private Button button22;
        private Button button23;
        private Label label35;
        private Button btnCorrectionAway;
        private Button btnCorrectionHome;
        private GroupBox grpTimer;
        private Button btnTimerPause;
        private Button btnTimerStart;
        private TextBox textBox29;
        private Label lblSec;
        private System.Windows.Forms.Timer timer3;
        private Button btnPeriodInterval;
        private Button btnTimeOut;
        private GroupBox grpPeriodInterval;
        private NumericUpDown numericUpDown5;
        private GroupBox grpTimeOut;
        private NumericUpDown numericUpDown4;
        private GroupBox grpFont;
        private RadioButton radioButton8;
        private RadioButton radioButton9;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private GroupBox grpShortcuts;
        private TextBox textBox32;
        private TextBox textBox31;
        private Label lblShortcutsHome;
        private Label lblPeriodPause;
        private TextBox textBox30;
        private Label lblPeriodStart;
        private Label label65;
        private Label label67;
        private Label label66;
        private Label lblEditNames;
        private Button button12;
        private Panel panel3;
        public PictureBox pictureBox4;
        public PictureBox pictureBox5;
        private Panel panel4;
        public PictureBox pictureBox6;
        public PictureBox pictureBox7;
        private CheckBox chkHideButtons;
        private Button btnHorn;
        private Label lblMin;
        private TextBox textBox33;
        private TabPage tabAbout;
        private Label label71;
        private Label label72;
        private Label label73;
        private TextBox textBox34;
        private Label lblShortcutsAway;
        private ColorDialog colorDialog1;
        private TabPage tabRegister;
        private GroupBox grpClock;
        private System.Windows.Forms.Timer timer4;
        private CheckBox chkSlide;
        private System.Windows.Forms.Timer timer5;
        private Button btnFinishSet;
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
        private TextBox textBox68;
        private Label lblAppUpdate;
        private GroupBox grpClockView;
        private RadioButton radioShowSystemClock;
        private RadioButton radioShowTimer;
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
        private System.Windows.Forms.Timer timerOffScreen;
        private Panel pnlBlock;
        private Label lblWait30Secs;
        private Label label162;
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
        /// Checks the licence once the form is visible, so any dialog opens over the shown console.
        /// The title is changed only in the last 30 days of a valid licence.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                // The License object is built here rather than in the constructor. Anything it
                // throws is caught below and opens the dialog in its first mode.
                lic = new Licensing.License();
                if (lic.ValidLicense && lic.RemainingDays() > 0)
                {
                    // More than 30 days left means the plain title from the constructor stays and
                    // no dialog opens.
                    if (lic.RemainingDays() > 30)
                        return;                   
                    // With 12 days left the title reads "Volleyball Scoredisplay Trial (12 days
                    // left)". It goes through AppText, so any AppTextExtra suffix stays appended.
                    AppText = "" + "Volleyball Scoredisplay Trial (" + lic.RemainingDays().ToString() + " days left)";
                }                
                else
                {
                    // The expiry message appears only when exactly zero days remain. A valid
                    // licence with a negative count goes straight to the dialog below.
                    if (lic.ValidLicense && lic.RemainingDays() == 0)
                    {
                        MessageBox.Show("" + "Your license expired at " + lic.ExpireDateString(), "License expired");
                    }
                    // The boolean passed to LicenseDialog is false for a valid but expired licence
                    // and true when the licence is not valid. btnLicense_Click uses the same rule.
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
                // Any failure during the check gets the same dialog as an invalid licence.
                new lorsaRixGetLicenseAppSln.LicenseDialog(lic,true, this).ShowDialog();
            }

        }

        /// <summary>
        /// Opens the licence dialog on demand, choosing its mode from lic.ValidLicense the same way
        /// MainForm_Shown does.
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
        /// The window title is always rebuilt from both parts, so AppText and AppTextExtra can be
        /// set in either order.
        /// </summary>
        public string AppText
        {
            set
            {
                apptext = value;
                // Setting AppText and AppTextExtra to null throws here, because Length is read on
                // the stored value.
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
        /// Suffix for the window title. A non-empty value adds " - " and the suffix, and an empty
        /// string removes it. With AppText "Volleyball Scoredisplay" and suffix "Set 2", the title
        /// is "Volleyball Scoredisplay - Set 2".
        /// </summary>
        public string AppTextExtra
        {
            set
            {
                apptext_extra = value;
                // Same composition as in AppText. Change both setters together or the title will
                // differ depending on which one ran last.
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

        /// <summary>
        /// InitializeComponent must run first, since the AppText setter writes this.Text on the
        /// form it builds.
        /// </summary>
        public Form3()
        {
            InitializeComponent();
            // The base title. MainForm_Shown may replace it with the trial text.
            AppText = "" + "Volleyball Scoredisplay";

        }

        /// <summary>
        /// Fills every visible caption from the string resources. The strings are read at call
        /// time, so calling this again after the UI culture changes relabels the form in the new
        /// language.
        /// </summary>
        private void GetNames()
        {
            // Team names and the free text are reset to their resource defaults too, so calling
            // this overwrites anything already typed in those boxes.
            txtHome.Text = Properties.Resources.txtHome;
            txtAway.Text = Properties.Resources.txtAway;
            grpClock.Text = Properties.Resources.grpClock;
            lblEditNames.Text = Properties.Resources.lblEditNames;
            // Both correction buttons take one point off, and the " (-1)" suffix is added in code,
            // not stored in the resource. Every language gets the same suffix.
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

            // These captions reuse the btnCorrectionHome resource, so editing that entry changes
            // the correction button and both correction labels as well.
            btnSetCorrection.Text = Properties.Resources.btnCorrectionHome;
            lblHomeCorrection.Text = Properties.Resources.btnCorrectionHome;
            lblAwayCorrection.Text = Properties.Resources.btnCorrectionHome;

            // The colon is added here and not stored in the resource. The same applies to the
            // other "label:" captions below.
            lblSelectTeam.Text = Properties.Resources.selectTeam+":";
            // Reuses the btnColorSelectHome text. Renaming that resource also renames the team
            // picker's confirm button.
            btnSelectTeam.Text = Properties.Resources.btnColorSelectHome;

            
            grpTeams.Text = Properties.Resources.teams;
            grpAddTeam.Text = Properties.Resources.addTeam;
            lblName.Text = Properties.Resources.name + ":";
            lblLogo.Text = Properties.Resources.logo + ":";
            lblLogo2.Text = Properties.Resources.logo + ":";
            lblOptional.Text = "(" + Properties.Resources.optional + ")";
            // Same shared btnColorSelectHome text as the team picker button above.
            btnSetImage.Text = Properties.Resources.btnColorSelectHome;
            btnAddTeam.Text = Properties.Resources.add;
            btnAddTeamClear.Text = Properties.Resources.clear;
            lblTeams.Text = Properties.Resources.teams + ":";
            // Shares its caption with the video delete button through the btnVideoDelete resource.
            btnDeleteTeam.Text = Properties.Resources.btnVideoDelete;
            // Both timeout labels reuse the btnTimeOut caption, so they always match the timeout
            // button's text.
            lblTimeOutHome.Text = Properties.Resources.btnTimeOut;
            lblTimeOutAway.Text = Properties.Resources.btnTimeOut;
        }
    }
}
