using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using myLibrary.yForms;
using ModbusMasterSimulation;
using Xunit;

// The program's classes share static state (thread_manager.weh, log_mgr, the working folder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A UI thread for the forms the tests open, and answers to the program's messages.</summary>
static class ui
{
    static Form host;

    static ui()
    {
        // The thread may not touch this class's statics before this constructor ends.
        var ready = new ManualResetEvent(false);
        Form form = null;
        var t = new Thread(() =>
        {
            form = new Form();
            IntPtr handle = form.Handle;
            ready.Set();
            Application.Run();
        });
        t.IsBackground = true;
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        ready.WaitOne();
        host = form;
    }

    public static T run<T>(Func<T> f) { return (T)host.Invoke(f); }
    public static void run(Action a) { host.Invoke(a); }
    public static IAsyncResult post(Action a) { return host.BeginInvoke(a); }

    public static T find<T>(int timeout_ms = 15000) where T : Form
    {
        var deadline = DateTime.Now.AddMilliseconds(timeout_ms);
        while (DateTime.Now < deadline)
        {
            T f = open_forms().OfType<T>().FirstOrDefault(x => x.IsHandleCreated && x.Visible);
            if (f != null)
                return f;
            Thread.Sleep(20);
        }
        return null;
    }

    static Form[] open_forms()
    {
        try { return Application.OpenForms.Cast<Form>().ToArray(); }
        catch (InvalidOperationException) { return new Form[0]; }
    }

    public static string text_of(Control c, string name)
    {
        Control found = c.Controls.Find(name, true)[0];
        return (string)c.Invoke((Func<string>)(() => found.Text));
    }

    public static void set(Control c, string name, string text)
    {
        Control found = c.Controls.Find(name, true)[0];
        c.Invoke((Action)(() => found.Text = text));
    }

    /// <summary>Waits for a Form_myMsg, answers it and returns its text; null when none came.</summary>
    public static string answer_msg(DialogResult answer = DialogResult.OK, int timeout_ms = 15000)
    {
        Form_myMsg msg = find<Form_myMsg>(timeout_ms);
        if (msg == null)
            return null;
        string text = (string)msg.Invoke((Func<string>)(() =>
            string.Join("|", msg.Controls.Cast<Control>().OfType<Label>().Select(l => l.Text))));
        msg.Invoke((Action)(() => msg.DialogResult = answer));
        while (msg.Visible)
            Thread.Sleep(10);
        return text;
    }

    /// <summary>Clicks a button on its form's thread and answers the message it shows.</summary>
    public static string click_for_msg(Form form, string button, DialogResult answer = DialogResult.OK, int timeout_ms = 5000)
    {
        var btn = (Button)form.Controls.Find(button, true)[0];
        IAsyncResult done = form.BeginInvoke((Action)(() => btn.PerformClick()));
        string text = answer_msg(answer, timeout_ms);
        Assert.True(done.AsyncWaitHandle.WaitOne(15000), button + " still waits on a message");
        form.EndInvoke(done);
        return text;
    }

    /// <summary>Clicks a button that should show no message; one that comes is answered and fails.</summary>
    public static void click(Form form, string button)
    {
        Assert.Null(click_for_msg(form, button, DialogResult.OK, 500));
    }

    public static bool wait_for(Func<bool> done, int timeout_ms = 15000)
    {
        var deadline = DateTime.Now.AddMilliseconds(timeout_ms);
        while (!done())
        {
            if (DateTime.Now > deadline)
                return false;
            Thread.Sleep(50);
        }
        return true;
    }
}

/// <summary>A temporary working folder holding the shipped app_cfg.txt; the program reads it from
/// the working folder.</summary>
class work_dir : IDisposable
{
    public readonly string path = Path.Combine(Path.GetTempPath(), "mbms_" + Guid.NewGuid().ToString("N"));
    readonly string old_dir = Environment.CurrentDirectory;

    public work_dir()
    {
        Directory.CreateDirectory(path);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app_cfg.txt"), Path.Combine(path, "app_cfg.txt"));
        Environment.CurrentDirectory = path;
    }

    public string file(string name) { return Path.Combine(path, name); }

    public void Dispose()
    {
        Environment.CurrentDirectory = old_dir;
        try { Directory.Delete(path, true); } catch (IOException) { }
    }
}

/// <summary>The slave stand-in (stubs/modbus_slave.py) over TCP on a free loopback port, or over
/// RTU or ASCII on one end of a socat pty pair whose other end is port_name.</summary>
class slave : IDisposable
{
    public static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
    Process server, socat;
    public int port;
    public string port_name, slave_end;

    public static slave tcp()
    {
        var s = new slave();
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        s.port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        s.server = start("/usr/bin/python3", Path.Combine(stubs, "modbus_slave.py") + " tcp " + s.port);
        Assert.True(ui.wait_for(() => s.listening()), "slave stand-in did not start");
        return s;
    }

    /// <summary>A virtual COM pair; mode "rtu" or "ascii" puts the stand-in on its far end, null
    /// leaves the far end to the test.</summary>
    public static slave serial(string mode)
    {
        var s = new slave();
        string dir = Path.Combine(Path.GetTempPath(), "vcom_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        s.port_name = Path.Combine(dir, "COM1");
        s.slave_end = Path.Combine(dir, "COM2");
        s.socat = start("socat", "pty,raw,echo=0,link=" + s.port_name + " pty,raw,echo=0,link=" + s.slave_end);
        Assert.True(ui.wait_for(() => File.Exists(s.port_name) && File.Exists(s.slave_end)), "socat did not start");
        if (mode != null)
        {
            s.server = start("/usr/bin/python3", Path.Combine(stubs, "modbus_slave.py") + " " + mode + " " + s.slave_end);
            Thread.Sleep(1500);
        }
        return s;
    }

    static Process start(string file, string args)
    {
        var psi = new ProcessStartInfo(file, args) { UseShellExecute = false };
        psi.EnvironmentVariables.Remove("LD_PRELOAD");
        return Process.Start(psi);
    }

    bool listening()
    {
        try { using (var c = new TcpClient("127.0.0.1", port)) return true; }
        catch (SocketException) { return false; }
    }

    public void Dispose()
    {
        foreach (var p in new[] { server, socat })
        {
            if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(); }
        }
    }
}

/// <summary>thread_manager as Form_Main joins it: the UI updates it asks for are kept here, and
/// update_status is called as the form's timer does.</summary>
class poll_run
{
    public thread_manager mgr;
    public thread_manager.status_class sent, received;
    public readonly int[] resp_time_reports = new int[256];
    public volatile bool stopped;

    public poll_run(cfg_data cfg)
    {
        mgr = new thread_manager(update_ui, cfg);
    }

    void update_ui(int type, object argv)
    {
        if (type == (int)Form_Main.UI_TYPE.BTN_STOP)
            stopped = true;
        else if (type == (int)Form_Main.UI_TYPE.GRID_UPDATE_SEND)
            sent = (thread_manager.status_class)argv;
        else if (type == (int)Form_Main.UI_TYPE.GRID_UPDATE_RECV)
            received = (thread_manager.status_class)argv;
        else if (type == (int)Form_Main.UI_TYPE.GRID_UPDATE_RESP_TIME)
            resp_time_reports[((thread_manager.status_resp_time_class)argv).slave_idx]++;
    }

    public void start()
    {
        stopped = false;
        mgr.mthread_start();
    }

    /// <summary>Polls the status until every slave has at least n replies.</summary>
    public bool wait_replies(int n, int timeout_ms = 20000)
    {
        return ui.wait_for(() =>
        {
            mgr.update_status();
            return received != null && received.mb_arg.All(a => a.recv_qty >= n);
        }, timeout_ms);
    }

    public void stop()
    {
        mgr.mthread_stop();
        Assert.True(ui.wait_for(() => stopped), "the run did not finish");
    }

    /// <summary>link is the remote port over TCP (protocol 0), else the serial port name.</summary>
    public static cfg_data settings(string log_dir, int protocol, string pdu, string link)
    {
        var cfg = new cfg_data();
        cfg.modbus_data.Protocol = protocol;
        cfg.modbus_data.RemoteIP = "127.0.0.1";
        cfg.modbus_data.RemotePort = link;
        cfg.modbus_data.PortName = link;
        cfg.modbus_data.BaudRate = "9600";
        cfg.modbus_data.Parity = "NONE";
        cfg.modbus_data.DataBits = "8";
        cfg.modbus_data.StopBits = "1";
        cfg.modbus_data.PDU_Command = pdu;
        cfg.modbus_data.MB_StartAddr = 1;
        cfg.modbus_data.MB_Addr_Qty = 3;
        cfg.modbus_data.NagleDisable = true;
        cfg.modbus_data.SerialRecvTmout = 500;
        cfg.Send_Type = (int)cfg_data.SEND_MODE.SEND_INFINITY;
        cfg.RepeatCnt = 1;
        cfg.IntervalTime = 100;
        cfg.LogDir = log_dir;
        cfg.LogContent = 3;
        return cfg;
    }
}
