// Stand-in for the Windows Media Player ActiveX control (AxWMPLib/WMPLib interop): plays nothing,
// only draws the name of the file it is playing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
    public interface IWMPControls { void play(); void stop(); }

    public interface IWMPSettings { bool mute { get; set; } }
}

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private string url;
        private bool playing;

        public AxWindowsMediaPlayer()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            Ctlcontrols = new PlayerControls(this);
            settings = new PlayerSettings(this);
        }

        public AxHost.State OcxState { get; set; }

        public string URL
        {
            get { return url; }
            set { url = value; Invalidate(); }
        }

        public WMPLib.IWMPControls Ctlcontrols { get; }

        public WMPLib.IWMPSettings settings { get; }

        public void BeginInit() { }

        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!playing || string.IsNullOrEmpty(url))
                return;
            string text = Path.GetFileName(url) + (settings.mute ? " (muted)" : "");
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        private class PlayerControls : WMPLib.IWMPControls
        {
            private readonly AxWindowsMediaPlayer player;
            public PlayerControls(AxWindowsMediaPlayer player) { this.player = player; }
            public void play() { player.playing = true; player.Invalidate(); }
            public void stop() { player.playing = false; player.Invalidate(); }
        }

        private class PlayerSettings : WMPLib.IWMPSettings
        {
            private readonly AxWindowsMediaPlayer player;
            private bool muted;
            public PlayerSettings(AxWindowsMediaPlayer player) { this.player = player; }
            public bool mute { get { return muted; } set { muted = value; player.Invalidate(); } }
        }
    }
}
