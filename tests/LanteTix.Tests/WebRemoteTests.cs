/*
 * Tests the web remote by starting it from the Settings tab, then requesting its page over HTTP on
 * localhost port 3070, with and without the four-digit PIN. Each request runs on a worker task
 * while the test thread keeps pumping messages, because the UI thread is the one that replies.
 * WithRemote wraps every test: it checks the started state, passes in the PIN, stops the remote
 * even when the test fails, and then proves the port is free. The final URL of the last Get is
 * kept in address, so a test can repeat it the way a browser reload would.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace LanteTix.Tests
{
    public class WebRemoteTests
    {
        /// <summary>Where the last Get ended up, as a browser's address bar shows it.</summary>
        private static Uri address;

        /// <summary>Asks the web remote on localhost for its page, pumping the UI thread that answers it.</summary>
        private static string Get(string query)
        {
            Task<string> request = Task.Run(() =>
            {
                using (WebResponse response = WebRequest.Create("http://localhost:3070/" + query).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    // ResponseUri is the address after any redirects, which is not necessarily the
                    // one requested.
                    address = response.ResponseUri;
                    return reader.ReadToEnd();
                }
            });
            Assert.True(App.PumpUntil(() => request.IsCompleted));
            // Result is read only after IsCompleted, so it never blocks the pumping thread. A
            // failed request throws here, wrapped in an AggregateException.
            return request.Result;
        }

        /// <summary>Starts the web remote, runs test with its PIN, stops it and checks that the port is free again.</summary>
        private static void WithRemote(App app, Action<string> test)
        {
            app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tabSettings");
            app.Get<TabControl>("tabControl2").SelectedTab = app.Get<TabPage>("tabRemoteControl");
            Button button = app.Get<Button>("btnWebRemote");
            // The button toggles the remote: this press starts it and the press in finally stops
            // it.
            app.Press("btnWebRemote_Click", "btnWebRemote");
            try
            {
                Assert.Equal("Stop", button.Text);
                Assert.True(app.Get<Panel>("pnlWebRemote").Visible);
                string pin = app.Get<string>("webRemoteKey");
                Assert.Matches("^[0-9]{4}$", pin);
                Assert.Equal("PIN: " + pin, app.Text("lblWebRemoteKey"));
                Assert.Matches(@"^http://\d+\.\d+\.\d+\.\d+:3070/$", app.Text("txtWebRemoteUrl"));
                // The URL shown to the user must carry a non-loopback IPv4 address with port 3070,
                // so that other devices can open it.
                Assert.False(IPAddress.IsLoopback(IPAddress.Parse(new Uri(app.Text("txtWebRemoteUrl")).Host)));
                test(pin);
            }
            finally
            {
                app.Press("btnWebRemote_Click", "btnWebRemote");
            }
            Assert.Equal("Start", button.Text);
            Assert.False(app.Get<Panel>("pnlWebRemote").Visible);
            // Starting a listener on the same prefix throws if the remote still holds the port, so
            // this proves that stopping released it. The listener is closed right away.
            HttpListener port = new HttpListener();
            port.Prefixes.Add("http://localhost:3070/");
            port.Start();
            port.Close();
        }

        [Fact]
        public void ACommandWithTheRightPinScoresAndThePageShowsTheScore()
        {
            using (App app = new App())
                WithRemote(app, pin =>
                {
                    app.Form.txtHome.Text = "Eagles";
                    // The command is escaped because its space and plus sign would otherwise both
                    // be read as spaces in the query.
                    string page = Get("?pin=" + pin + "&cmd=" + Uri.EscapeDataString("Home +1"));
                    // label32 on the form and lblHomePoints on the board both read "1", so one
                    // point was added and shown in both places.
                    Assert.Equal("1", app.Text("label32"));
                    Assert.Equal("1", app.Board.lblHomePoints.Text);
                    Assert.Equal("Home +1", app.Text("lblWebRemoteStatus"));
                    Assert.Contains("Eagles 1 : 0 Away", page);
                    Assert.Contains("Clock Start", page);

                    // Repeating the query of the address the response ended at leaves the score at
                    // 1, so reloading the page does not send Home +1 again.
                    Get(address.Query); // the page reloaded
                    Assert.Equal("1", app.Text("label32"));

                    // A client that leaves before its answer: the next request is still answered.
                    using (TcpClient client = new TcpClient("localhost", 3070))
                    {
                        byte[] request = Encoding.ASCII.GetBytes("GET /?pin=" + pin + " HTTP/1.1\r\nHost: localhost\r\n\r\n");
                        client.GetStream().Write(request, 0, request.Length);
                        // A linger time of zero makes the close reset the connection rather than
                        // end it gracefully. The sleeps give the server time to be answering when
                        // the client vanishes, and then to recover before the next Get.
                        client.Client.LingerState = new LingerOption(true, 0);
                        Thread.Sleep(300);
                    }
                    Thread.Sleep(300);
                    Assert.Contains("Eagles 1 : 0 Away", Get("?pin=" + pin));
                });
        }

        [Fact]
        public void WithoutTheRightPinThePageAsksForItAndNothingChanges()
        {
            using (App app = new App())
                WithRemote(app, pin =>
                {
                    string ask = Get("");
                    Assert.Contains("name=pin", ask);
                    Assert.DoesNotContain("Wrong PIN", ask);
                    // The wrong PIN is 1000, or 1001 when the real PIN is 1000, so it always
                    // differs from the right one.
                    string wrong = pin == "1000" ? "1001" : "1000";
                    string page = Get("?pin=" + wrong + "&cmd=" + Uri.EscapeDataString("Home +1"));
                    Assert.Contains("Wrong PIN", page);
                    // The page does not echo the command, both scores stay 0, and the status label
                    // keeps its initial "Transmission Status".
                    Assert.DoesNotContain("Home +1", page);
                    Assert.Equal("0", app.Text("label32"));
                    Assert.Equal("0", app.Board.lblHomePoints.Text);
                    Assert.Equal("Transmission Status", app.Text("lblWebRemoteStatus"));
                });
        }
    }
}
