/*
 * Runs a whole poll through the main window against a local TCP slave. It points the settings at
 * the slave's port and the work folder, passes both dialogs and reads grid cells on the UI thread.
 * While the run goes on, it checks that a second start and a closing of the window are refused or
 * prompted. It then stops the run and opens one slave's log by double-clicking its row.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ModbusMasterSimulation;
using Xunit;

public class main_window_tests
{
    /// <summary>
    /// Calls a private method on the UI thread without waiting for it, so the test can answer the
    /// message box the method shows; the caller ends the call with EndInvoke afterwards.
    /// </summary>
    static object call(Form_Main main, string method, params object[] args)
    {
        MethodInfo m = typeof(Form_Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
        return main.BeginInvoke((Action)(() => m.Invoke(main, args)));
    }

    static string cell(DataGridView grid, int row, Form_Main.GRID_IDX col)
    {
        // Read on the UI thread; a row that does not exist yet gives null, so wait_for can poll
        // until it appears.
        return (string)grid.Invoke((Func<string>)(() =>
            grid.Rows.Count > row ? Convert.ToString(grid.Rows[row].Cells[(int)col].Value) : null));
    }

    [Fact]
    public void the_grid_shows_each_slave_and_a_stopped_run_shows_its_log()
    {
        using (var dir = new work_dir())
        using (var s = slave.tcp())
        {
            // Sets the port to the test slave's and the log folder to the work folder by replacing
            // the shipped values of 502 and ".".
            File.WriteAllText(dir.file("app_cfg.txt"), File.ReadAllText(dir.file("app_cfg.txt"))
                .Replace("[Remote Port]:502", "[Remote Port]:" + s.port).Replace("[LogDir]:.", "[LogDir]:" + dir.path));
            Form_Main main = ui.run(() => { var f = new Form_Main(); f.Show(); return f; });
            ui.click(ui.find<Dlg_MasterCfg>(), "btn_next");
            ui.click(ui.find<Dlg_SendCommand>(), "btn_start");
            var grid = (DataGridView)main.Controls.Find("dataGridView_log", true)[0];
            // Row 2 is the third slave, and "01,01,05" is its read-coils reply.
            Assert.True(ui.wait_for(() => cell(grid, 2, Form_Main.GRID_IDX.RSP_DATA) == "01,01,05"));
            Assert.Equal("03", cell(grid, 2, Form_Main.GRID_IDX.SLAVE_ADDR));
            Assert.EndsWith("ms", cell(grid, 0, Form_Main.GRID_IDX.RSP_TM));
            Assert.NotEqual("0", cell(grid, 1, Form_Main.GRID_IDX.RECV_QTY));

            var start = (IAsyncResult)call(main, "start_process");
            // A start request during a run is refused with this message.
            Assert.Equal("Please wait a moment\r\nand then try again.", ui.answer_msg());
            main.EndInvoke(start);

            var close = main.BeginInvoke((Action)main.Close);
            // Answering Cancel to the prompt must leave the window open.
            Assert.Equal("Process is running, stop now?", ui.answer_msg(DialogResult.Cancel));
            main.EndInvoke(close);
            Assert.False(main.IsDisposed, "declining the prompt still closed the window");

            // The stop button asks the same question; once the run has ended, Start is enabled
            // again.
            Assert.Equal("Process is running, stop now?", ui.click_for_msg(main, "btn_stop"));
            var btn_start = main.Controls.Find("btn_start", true)[0];
            Assert.True(ui.wait_for(() => (bool)main.Invoke((Func<bool>)(() => btn_start.Enabled))));

            // Double-clicking row 1 opens the log dialog of the second slave, address 02.
            main.EndInvoke((IAsyncResult)call(main, "dataGridView_log_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, 1)));
            Dlg_log log = ui.find<Dlg_log>();
            Assert.Equal("Slave address: 02", (string)log.Invoke((Func<string>)(() => log.Text)));
            Assert.Contains("recv response", ui.text_of(log, "txtBox_log"));
            ui.run(() => { log.Close(); main.Close(); });
        }
    }
}
