/*
 * Polls slaves over a virtual COM pair in RTU (protocol 1) and ASCII (protocol 2). One test checks
 * that every slave's reply is counted. Another writes replies by hand at the far end to show that
 * a frame with a bad check is dropped. A third uses a port name that cannot open and checks that
 * the run fails.
 */
using System.IO.Ports;
using System.Linq;
using System.Text;
using ModbusMasterSimulation;
using Xunit;

public class serial_poll_tests
{
    [Theory]
    [InlineData(1, "rtu")]
    [InlineData(2, "ascii")]
    public void each_slave_answers_over_the_virtual_com_pair(int protocol, string mode)
    {
        using (var dir = new work_dir())
        using (var s = slave.serial(mode))
        {
            cfg_data cfg = poll_run.settings(dir.path, protocol, "01 0000 0008", s.port_name);
            var run = new poll_run(cfg);
            run.start();
            Assert.True(run.wait_replies(2));
            run.stop();
            Assert.All(run.received.mb_arg, a => Assert.Equal("01,01,05", a.resp_data));
            // At stop, each slave may have at most one sent request whose reply has not been
            // counted.
            Assert.All(run.sent.mb_arg.Zip(run.received.mb_arg, (x, y) => x.send_qty - y.recv_qty), d => Assert.InRange(d, 0, 1));
        }
    }

    /// <summary>The test answers on the far end: slave 1 with a broken check, slave 2 rightly.</summary>
    [Theory]
    [InlineData(1, "01 01 01 05 91 8C", "02 01 01 05 91 CF")]
    [InlineData(2, ":01010105F9\r\n", ":02010105F7\r\n")]
    public void a_reply_with_a_wrong_check_is_not_counted(int protocol, string bad, string good)
    {
        using (var dir = new work_dir())
        using (var s = slave.serial(null))
        using (var far = new SerialPort(s.slave_end, 9600))
        {
            far.Open();
            // A shared static list, so it is cleared first; the last assert expects it empty after
            // the run.
            thread_manager.array_send_byte_buf.Clear();
            cfg_data cfg = poll_run.settings(dir.path, protocol, "01 0000 0008", s.port_name);
            cfg.modbus_data.MB_Addr_Qty = 2;
            cfg.Send_Type = (int)cfg_data.SEND_MODE.SEND_REPEAT;
            var run = new poll_run(cfg);
            run.start();
            foreach (string reply in new[] { bad, good })
            {
                // Waits for a request to reach the far end, gives the rest of the frame 100 ms to
                // arrive, throws it away and answers with the next reply.
                Assert.True(ui.wait_for(() => far.BytesToRead > 0));
                System.Threading.Thread.Sleep(100);
                far.DiscardInBuffer();
                byte[] frame = protocol == 1 ? reply.Split(' ').Select(h => System.Convert.ToByte(h, 16)).ToArray()
                    : Encoding.ASCII.GetBytes(reply);
                far.Write(frame, 0, frame.Length);
            }
            // update_status refreshes the received counts that the test reads.
            Assert.True(ui.wait_for(() => { run.mgr.update_status(); return run.received.mb_arg[1].recv_qty == 1; }));
            run.stop();
            Assert.Equal(0, run.received.mb_arg[0].recv_qty);
            Assert.Equal("01,01,05", run.received.mb_arg[1].resp_data);
            Assert.Empty(thread_manager.array_send_byte_buf);
        }
    }

    [Fact]
    public void a_port_that_cannot_open_fails_the_run()
    {
        using (var dir = new work_dir())
        {
            // A file path in the work folder used as a port name, so the port cannot open.
            cfg_data cfg = poll_run.settings(dir.path, 1, "01 0000 0008", dir.file("COM9"));
            var run = new poll_run(cfg);
            run.start();
            Assert.Equal("Open " + cfg.modbus_data.PortName + " Failed", ui.answer_msg());
            Assert.True(ui.wait_for(() => run.stopped));
        }
    }
}
