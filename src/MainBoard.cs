using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LanteTix
{
    /// <summary>
    /// The main board: the borderless black window the audience sees on the extended display.
    /// Form3's handlers write to its public controls; it reads Form3's public members when it is
    /// created. Its labels and pictures lie on pnlBoard, so turning the board off hides them all
    /// while the black window stays.
    /// </summary>
    public class MainBoard : Form
    {
        /// <summary>The number fonts that Form3.dataforfont 1-4 choose (samples _1, _2, digit24, arial24).</summary>
        private static readonly string[] NumberFonts = { "Microsoft Sans Serif", "Times New Roman", "Courier New", "Arial" };

        private Form3 form;
        private int left;
        private bool redesign;
        private Point dragStart;
        private Label[] numberLabels;
        private Dictionary<Control, Point> defaultLocations = new Dictionary<Control, Point>();

        public Panel pnlBoard;
        public Label lblHome, lblAway, lblHomePoints, lblAwayPoints, lblHomeSets, lblAwaySets;
        public Label lblHomeTimeOut, lblAwayTimeOut, lblSetTitle, lblSet, lblClock, lblFreeText;
        public Label lblSet1Home, lblSet1Away, lblSet1Time, lblSet2Home, lblSet2Away, lblSet2Time;
        public Label lblSet3Home, lblSet3Away, lblSet3Time, lblSet4Home, lblSet4Away, lblSet4Time;
        public PictureBox picHome, picAway, picHomeServe, picAwayServe, picLogo;
        public Button btnMinimize, btnExit, btnEndRedesign;
        public AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

        public MainBoard(Form3 form)
        {
            this.form = form;
            Screen screen = Screen.AllScreens.FirstOrDefault(s => !s.Primary) ?? Screen.PrimaryScreen;
            BackColor = Color.Black;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Bounds = screen.Bounds;
            Text = "Main Board";
            // The layout is 1024 pixels wide, centred on the screen.
            left = Math.Max(0, (screen.Bounds.Width - 1024) / 2);

            pnlBoard = new Panel();
            pnlBoard.Dock = DockStyle.Fill;
            lblHome = NewLabel("lblHome", 10, 10, 400, 50, 28, Color.White, form.txtHome.Text);
            lblAway = NewLabel("lblAway", 614, 10, 400, 50, 28, Color.White, form.txtAway.Text);
            picLogo = NewPicture("picLogo", 452, 5, 120, 90, form.pictureBox9.Image);
            picHome = NewPicture("picHome", 20, 70, 120, 100, form.pictureBox14.Image);
            picAway = NewPicture("picAway", 884, 70, 120, 100, form.pictureBox15.Image);
            lblHomePoints = NewLabel("lblHomePoints", 150, 65, 260, 180, 100, Color.Yellow, "0");
            lblAwayPoints = NewLabel("lblAwayPoints", 614, 65, 260, 180, 100, Color.Yellow, "0");
            // The serve arrows are the control panel's yellow ones; only the server's shows.
            picHomeServe = NewPicture("picHomeServe", 410, 140, 40, 40, form.pictureBox4.Image);
            picAwayServe = NewPicture("picAwayServe", 574, 140, 40, 40, form.pictureBox7.Image);
            picHomeServe.Visible = picAwayServe.Visible = false;
            lblSetTitle = NewLabel("lblSetTitle", 452, 100, 120, 30, 16, Color.White, form.txtSet.Text);
            lblSet = NewLabel("lblSet", 452, 130, 120, 70, 40, Color.Yellow, "1");
            lblClock = NewLabel("lblClock", 362, 210, 300, 90, 54, Color.White, "00:00");
            lblClock.Visible = !form.radioDisable.Checked;
            lblHomeSets = NewLabel("lblHomeSets", 20, 190, 120, 100, 60, Color.Orange, "0");
            lblAwaySets = NewLabel("lblAwaySets", 884, 190, 120, 100, 60, Color.Orange, "0");
            lblHomeTimeOut = NewLabel("lblHomeTimeOut", 20, 300, 120, 50, 26, Color.LightGray, "0");
            lblAwayTimeOut = NewLabel("lblAwayTimeOut", 884, 300, 120, 50, 26, Color.LightGray, "0");
            lblSet1Home = NewLabel("lblSet1Home", 172, 330, 80, 55, 30, Color.Yellow, "");
            lblSet1Away = NewLabel("lblSet1Away", 257, 330, 80, 55, 30, Color.Yellow, "");
            lblSet1Time = NewLabel("lblSet1Time", 172, 385, 165, 25, 12, Color.LightGray, "");
            lblSet2Home = NewLabel("lblSet2Home", 347, 330, 80, 55, 30, Color.Yellow, "");
            lblSet2Away = NewLabel("lblSet2Away", 432, 330, 80, 55, 30, Color.Yellow, "");
            lblSet2Time = NewLabel("lblSet2Time", 347, 385, 165, 25, 12, Color.LightGray, "");
            lblSet3Home = NewLabel("lblSet3Home", 522, 330, 80, 55, 30, Color.Yellow, "");
            lblSet3Away = NewLabel("lblSet3Away", 607, 330, 80, 55, 30, Color.Yellow, "");
            lblSet3Time = NewLabel("lblSet3Time", 522, 385, 165, 25, 12, Color.LightGray, "");
            lblSet4Home = NewLabel("lblSet4Home", 697, 330, 80, 55, 30, Color.Yellow, "");
            lblSet4Away = NewLabel("lblSet4Away", 782, 330, 80, 55, 30, Color.Yellow, "");
            lblSet4Time = NewLabel("lblSet4Time", 697, 385, 165, 25, 12, Color.LightGray, "");
            lblFreeText = NewLabel("lblFreeText", 0, 430, 1024, 60, 30, Color.White, "");
            numberLabels = new[] { lblHomePoints, lblAwayPoints, lblHomeSets, lblAwaySets, lblHomeTimeOut, lblAwayTimeOut, lblSet, lblClock,
                lblSet1Home, lblSet1Away, lblSet2Home, lblSet2Away, lblSet3Home, lblSet3Away, lblSet4Home, lblSet4Away };
            btnMinimize = NewButton("btnMinimize", screen.Bounds.Width - left - 90, 5, 40, "_");
            btnMinimize.Click += new EventHandler(btnMinimize_Click);
            btnExit = NewButton("btnExit", screen.Bounds.Width - left - 45, 5, 40, "X");
            btnExit.Click += new EventHandler(btnExit_Click);
            btnEndRedesign = NewButton("btnEndRedesign", 412, 520, 200, "End Redesign");
            btnEndRedesign.Height = 40;
            btnEndRedesign.Visible = false;
            btnEndRedesign.Click += new EventHandler(btnEndRedesign_Click);

            axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)axWindowsMediaPlayer1).BeginInit();
            axWindowsMediaPlayer1.Dock = DockStyle.Fill;
            axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            axWindowsMediaPlayer1.Visible = false;
            ((System.ComponentModel.ISupportInitialize)axWindowsMediaPlayer1).EndInit();
            Controls.Add(axWindowsMediaPlayer1);
            Controls.Add(pnlBoard);
            ApplyFont();
            ApplyLayout();
        }

        /// <summary>Gives the board's numbers the font that Form3.dataforfont chooses.</summary>
        public void ApplyFont()
        {
            foreach (Label label in numberLabels)
                label.Font = new Font(NumberFonts[form.dataforfont - 1], label.Font.Size, FontStyle.Bold);
        }

        /// <summary>Puts each label and picture where the last redesign left it, else where it was made.</summary>
        public void ApplyLayout()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Form3.SettingsKey))
                foreach (KeyValuePair<Control, Point> item in defaultLocations)
                {
                    string saved = key == null ? null : key.GetValue("Board." + item.Key.Name) as string;
                    string[] xy = (saved ?? "").Split(',');
                    item.Key.Location = saved == null ? item.Value : new Point(int.Parse(xy[0]), int.Parse(xy[1]));
                }
        }

        /// <summary>Lets the labels and pictures be dragged until the board's End Redesign button is pressed.</summary>
        public void StartRedesign()
        {
            redesign = true;
            btnEndRedesign.Visible = true;
            btnEndRedesign.BringToFront();
        }

        private Label NewLabel(string name, int x, int y, int width, int height, float size, Color color, string text)
        {
            Label label = new Label();
            label.Font = new Font("Microsoft Sans Serif", size, FontStyle.Bold);
            label.ForeColor = color;
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.UseMnemonic = false;
            AddItem(label, name, x, y, width, height);
            return label;
        }

        private PictureBox NewPicture(string name, int x, int y, int width, int height, Image image)
        {
            PictureBox picture = new PictureBox();
            picture.Image = image;
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            AddItem(picture, name, x, y, width, height);
            return picture;
        }

        private void AddItem(Control item, string name, int x, int y, int width, int height)
        {
            item.Name = name;
            item.Bounds = new Rectangle(left + x, y, width, height);
            item.MouseDown += new MouseEventHandler(Item_MouseDown);
            item.MouseMove += new MouseEventHandler(Item_MouseMove);
            defaultLocations.Add(item, item.Location);
            pnlBoard.Controls.Add(item);
        }

        private Button NewButton(string name, int x, int y, int width, string text)
        {
            Button button = new Button();
            button.BackColor = Color.DimGray;
            button.ForeColor = Color.White;
            button.Name = name;
            button.Bounds = new Rectangle(left + x, y, width, 30);
            button.Text = text;
            pnlBoard.Controls.Add(button);
            return button;
        }

        private void Item_MouseDown(object sender, MouseEventArgs e)
        {
            dragStart = e.Location;
        }

        private void Item_MouseMove(object sender, MouseEventArgs e)
        {
            if (!redesign || e.Button != MouseButtons.Left)
                return;
            Control item = (Control)sender;
            item.Location = new Point(item.Left + e.X - dragStart.X, item.Top + e.Y - dragStart.Y);
        }

        /// <summary>Ends redesign mode, saves each label's and picture's location and gives the control panel its button back.</summary>
        private void btnEndRedesign_Click(object sender, EventArgs e)
        {
            redesign = false;
            btnEndRedesign.Visible = false;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Form3.SettingsKey))
                foreach (Control item in defaultLocations.Keys)
                    key.SetValue("Board." + item.Name, item.Left + "," + item.Top);
            form.btnRedesignMainBoard.Enabled = true;
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
