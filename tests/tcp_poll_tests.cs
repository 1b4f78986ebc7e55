/*
 * Polls slaves over Modbus TCP against a local test slave, configured by poll_run.settings with
 * protocol 0. The tests cover per-slave replies, repeat mode ending after its count, a restart on
 * a new connection, and the log files. They also cover a connection that fails at start and a link
 * that is lost during a run. Status values are read after update_status refreshes them.
 */
using System.IO;
using System.Linq;
using System.Threading;
using ModbusMasterSimulation;
using Xunit;

public class tcp_poll_tests
{
    [Theory]
    [InlineData("01 0000 0008", "01,01,05")]
    [InlineData("05 0002 FF 00", "05,00,02,FF,00")]
    public void each_slave_gets_the_pdu_and_its_reply_shows(string pdu, string reply)
    {
        using (var dir = new work_dir())
        using (var s = slave.tcp())
        {
            cfg_data cfg = poll_run.settings(dir.path, 0, pdu, s.port.ToString());
            var run = new poll_run(cfg);
            run.start();
            Assert.True(run.wait_replies(2));
            run.stop();
            // The shipped start address 1 and quantity 3 poll slaves 1, 2 and 3.
            Assert.Equal(new byte[] { 1, 2, 3 }, run.received.mb_arg.Select(a => a.slave_addr));
            Assert.All(run.received.mb_arg, a => Assert.Equal(reply, a.resp_data));
            Assert.All(run.sent.mb_arg, a => Assert.True(a.send_qty >= 2));
            Assert.Equal(new[] { 1, 1, 1 }, run.resp_time_reports.Take(3));
        }
    }

    [Fact]
    public void repeat_mode_stops_sending_after_the_count()
    {
        using (var dir = new work_dir())
        using (var s = slave.tcp())
        {
            cfg_data cfg = poll_run.settings(dir.path, 0, "02 0000 0004", s.port.ToString());
            cfg.Send_Type = (int)cfg_data.SEND_MODE.SEND_REPEAT;
            cfg.RepeatCnt = 3;
            var run = new poll_run(cfg);
            run.start();
            // Waits until the sent status reaches 2, then for three replies.
            Assert.True(ui.wait_for(() => { run.mgr.update_status(); return run.sent != null && run.sent.run_stat == 2; }));
            Assert.True(run.wait_replies(3));
            // After a pause, every slave's count is still exactly 3, which shows that no more
            // requests were sent.
            Thread.Sleep(300);
            run.mgr.update_status();
            Assert.All(run.sent.mb_arg, a => Assert.Equal(3, a.send_qty));
            // Reading 4 inputs gives a one-byte reply, 0A.
            Assert.All(run.received.mb_arg, a => Assert.Equal("02,01,0A", a.resp_data));
            run.stop();
        }
    }

    [Fact]
    public void stop_then_start_again_polls_on_a_new_connection()
    {
        using (var dir = new work_dir())
        using (var s = slave.tcp())
        {
            cfg_data cfg = poll_run.settings(dir.path, 0, "01 0000 0008", s.port.ToString());
            var run = new poll_run(cfg);
            run.start();
            Assert.True(run.wait_replies(1));
            run.stop();
            Assert.False(run.mgr.run_flag);
            run.start();
            Assert.True(run.wait_replies(2));
            run.stop();
        }
    }

    [Fact]
    public void logs_hold_requests_replies_and_with_detail_the_frames()
    {
        using (var dir = new work_dir())
        using (var s = slave.tcp())
        {
            cfg_data cfg = poll_run.settings(dir.path, 0, "01 0000 0008", s.port.ToString());
            var run = new poll_run(cfg);
            run.start();
            Assert.True(run.wait_replies(1));
            run.stop();
            string slave_2 = File.ReadAllText(dir.file("MasterLog_02.txt"));
            Assert.Contains("send request", slave_2);
            Assert.Contains("recv response", slave_2);
            Assert.Contains("thread send begin", File.ReadAllText(dir.file("MasterLog_thread.txt")));
            string data = File.ReadAllText(dir.file("MasterLog_data.txt"));
            // An MBAP request without its two transaction id bytes: protocol 0, length 6 (unit id
            // 02 plus the 5 PDU bytes 01 0000 0008). The id changes from request to request, so
            // the match starts after it.
            Assert.Contains("00 00 00 06 02 01 00 00 00 08", data);
            // The reply's length of 4 covers unit 02 and the PDU 01 01 05.
            Assert.Contains("00 00 00 04 02 01 01 05", data);

            // With send and receive logging only, the data log is empty after the second run.
            cfg.LogContent = (int)cfg_data.LOG_CTT.SEND_RECV;
            run.start();
            Assert.True(run.wait_replies(1));
            run.stop();
            Assert.Contains("recv response", File.ReadAllText(dir.file("MasterLog_03.txt")));
            Assert.Equal("", File.ReadAllText(dir.file("MasterLog_data.txt")));
        }
    }

    [Fact]
    public void no_slave_listening_fails_the_connect_and_ends_the_run()
    {
        using (var dir = new work_dir())
        {
            // Takes a free port from a slave and closes it, so nothing listens there.
            int port;
            using (var s = slave.tcp())
                port = s.port;
            cfg_data cfg = poll_run.settings(dir.path, 0, "01 0000 0008", port.ToString());
            var run = new poll_run(cfg);
            run.start();
            Assert.Equal("Connect to\r\n127.0.0.1@" + port + " Failed", ui.answer_msg());
            Assert.True(ui.wait_for(() => run.stopped));
            Assert.False(run.mgr.run_flag);
        }
    }

    [Fact]
    public void a_link_lost_while_polling_aborts_the_run()
    {
        using (var dir = new work_dir())
        {
            // Not in a using block, so the test can close the slave in the middle of the run.
            var s = slave.tcp();
            cfg_data cfg = poll_run.settings(dir.path, 0, "01 0000 0008", s.port.ToString());
            var run = new poll_run(cfg);
            run.start();
            Assert.True(run.wait_replies(1));
            s.Dispose();
            Assert.Equal("connection abort", ui.answer_msg());
            Assert.True(ui.wait_for(() => run.stopped));
            Assert.False(run.mgr.run_flag);
        }
    }
}
