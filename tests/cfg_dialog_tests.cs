/*
 * Checks that the settings file loads with its shipped values and saves changed ones back, how a
 * hand-written file is parsed, and that the Configure and Send dialogs fill from, check and write
 * into a cfg_data. Each test runs inside a work_dir block and reads settings through loaded(). The
 * dialog tests build and drive the forms on the UI thread through ui. They compare the text given
 * back for each rejected entry with the expected message.
 */
using System.IO;
using System.Windows.Forms;
using ModbusMasterSimulation;
using Xunit;

public class cfg_dialog_tests
{
    /// <summary>
    /// A new object on each call, so a second call reads back from the file what save_cfg wrote
    /// instead of reusing values already in memory.
    /// </summary>
    static cfg_data loaded()
    {
        var cfg = new cfg_data();
        cfg.get_cfg();
        return cfg;
    }

    [Fact]
    public void the_shipped_settings_load_and_save_back()
    {
        using (var dir = new work_dir())
        {
            cfg_data cfg = loaded();
            Assert.Equal(0, cfg.modbus_data.Protocol);
            Assert.Equal("127.0.0.1", cfg.modbus_data.RemoteIP);
            Assert.Equal("502", cfg.modbus_data.RemotePort);
            // The command keeps its trailing CR LF as loaded, one line per PDU.
            Assert.Equal("01 0000 0008\r\n", cfg.modbus_data.PDU_Command);
            Assert.Equal(1, cfg.modbus_data.MB_StartAddr);
            Assert.Equal(3, cfg.modbus_data.MB_Addr_Qty);
            Assert.Equal(1, cfg.Send_Type);
            Assert.True(cfg.modbus_data.NagleDisable);

            // Values picked to test the round trip: a two-line PDU, a quantity above one byte
            // (0x100 is 256), and repeat, interval and serial timeout values above 32767 but
            // within 1 to 65535.
            cfg.modbus_data.Protocol = 2;
            cfg.modbus_data.PDU_Command = "0F 0000 0008\r\n01 00FF\r\n";
            cfg.modbus_data.MB_StartAddr = 0x1F;
            cfg.modbus_data.MB_Addr_Qty = 0x100;
            cfg.Send_Type = 0;
            cfg.RepeatCnt = 40000;
            cfg.IntervalTime = 50000;
            cfg.modbus_data.SerialRecvTmout = 40000;
            cfg.modbus_data.NagleDisable = false;
            cfg.save_cfg();
            // The start address is stored as bare hex text, so 0x1F is written as "1F".
            Assert.Contains("[StartAddr]:1F", File.ReadAllText(dir.file("app_cfg.txt")));

            cfg_data again = loaded();
            Assert.Equal(2, again.modbus_data.Protocol);
            Assert.Equal("0F 0000 0008\r\n01 00FF\r\n", again.modbus_data.PDU_Command);
            Assert.Equal(0x1F, again.modbus_data.MB_StartAddr);
            Assert.Equal(0x100, again.modbus_data.MB_Addr_Qty);
            Assert.Equal(0, again.Send_Type);
            Assert.Equal(40000, again.RepeatCnt);
            Assert.Equal(50000, again.IntervalTime);
            Assert.Equal(40000, again.modbus_data.SerialRecvTmout);
            Assert.False(again.modbus_data.NagleDisable);
        }
    }

    [Fact]
    public void comment_lines_are_skipped_and_text_outside_the_pdu_block_dropped()
    {
        using (var dir = new work_dir())
        {
            // Stray text before [PDU]:, a "# note" line inside the block, a "[PDU@@]" line that
            // ends the block, more text after it, then a quantity line.
            File.WriteAllText(dir.file("app_cfg.txt"),
                "stray text\r\n[PDU]:\r\n01 0000\r\n# note\r\n0008\r\n[PDU@@]\r\nmore text\r\n[Quantity]:10\r\n");
            cfg_data cfg = loaded();
            // Only the two hex lines stay in the block, each with its CR LF; the comment line and
            // the text outside the block are gone.
            Assert.Equal("01 0000\r\n0008\r\n", cfg.modbus_data.PDU_Command);
            // The quantity is read as hex, so "10" gives 16.
            Assert.Equal(16, cfg.modbus_data.MB_Addr_Qty);
        }
    }

    [Fact]
    public void the_program_starts_with_the_configure_dialog_filled_from_the_settings()
    {
        using (var dir = new work_dir())
        {
            Form_Main main = ui.run(() => new Form_Main());
            System.Threading.Thread.Sleep(1000);
            ui.run(() => main.Show());
            // Creating and showing the main form must open the Configure dialog without any click
            // from the test.
            Dlg_MasterCfg dlg = ui.find<Dlg_MasterCfg>();
            Assert.NotNull(dlg);
            // ui.run runs on the UI thread, so InvokeRequired is false there only if the dialog
            // belongs to that thread.
            Assert.False(ui.run(() => dlg.InvokeRequired), "the dialog was not made on the UI thread");
            Assert.Equal("Modbus Master Configure", (string)dlg.Invoke((System.Func<string>)(() => dlg.Text)));
            Assert.True(ui.wait_for(() => ui.text_of(dlg, "txt_cmd") != ""));
            Assert.Equal("01 0000 0008", ui.text_of(dlg, "txt_cmd").Trim());
            Assert.Equal("127.0.0.1", ui.text_of(dlg, "txt_rip"));
            Assert.Equal("502", ui.text_of(dlg, "txt_rport"));
            // A quantity of 3 in the settings shows as two hex digits, "03".
            Assert.Equal("03", ui.text_of(dlg, "mtxt_qty"));
            ui.click(dlg, "btn_cancel");
            // Cancel on the first dialog must end the program, either by disposing the main form
            // or by hiding it.
            Assert.True(ui.wait_for(() => main.IsDisposed || !main.Visible), "Cancel did not close the program");
        }
    }

    [Fact]
    public void the_configure_dialog_builds_the_pdu_and_refuses_bad_entries()
    {
        using (var dir = new work_dir())
        {
            cfg_data cfg = loaded();
            // The dialog gets cfg by ref, and the later asserts read the values it wrote into that
            // same object.
            Dlg_MasterCfg dlg = ui.run(() => { var d = new Dlg_MasterCfg(ref cfg); d.Show(); return d; });
            ui.set(dlg, "mTextBox_f5_addr", "0010");
            dlg.Invoke((System.Action)(() => ((ComboBox)dlg.Controls.Find("cmbBox_func_code", true)[0]).SelectedIndex = 2));
            // Address 0010 with the third function code gives a function 05 command whose value is
            // FF 00.
            Assert.Equal("05 0010 FF 00", ui.text_of(dlg, "txt_cmd"));

            // A command holding only a line break counts as empty.
            ui.set(dlg, "txt_cmd", "\r\n");
            Assert.Equal("Please input command\r\n", ui.click_for_msg(dlg, "btn_next"));
            // "G" is not a hex digit.
            ui.set(dlg, "txt_cmd", "01 00G0");
            Assert.Equal("command should be hex code\r\n", ui.click_for_msg(dlg, "btn_next"));
            ui.set(dlg, "txt_cmd", "02 0000 0004\r\n");
            ui.set(dlg, "mtxt_start_addr", "G1");
            Assert.Equal("Starting Address should be hex code\r\n", ui.click_for_msg(dlg, "btn_next"));
            ui.set(dlg, "mtxt_start_addr", "1F");
            // Three dotted parts are not an IPv4 address.
            ui.set(dlg, "txt_rip", "127.0.0");
            Assert.Equal("Invalided Remote IP\r\n", ui.click_for_msg(dlg, "btn_next"));
            ui.set(dlg, "txt_rip", "127.0.0.1");
            // One above the highest TCP port, 65535.
            ui.set(dlg, "txt_rport", "65536");
            Assert.Equal("Invalided Remote Port\r\n", ui.click_for_msg(dlg, "btn_next"));
            ui.set(dlg, "txt_rport", "1502");
            // With every entry valid, Next closes the dialog with OK and stores the settings.
            ui.click(dlg, "btn_next");

            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            // The stored command has lost the trailing CR LF that was typed in.
            Assert.Equal("02 0000 0004", cfg.modbus_data.PDU_Command);
            Assert.Equal(0x1F, cfg.modbus_data.MB_StartAddr);
            Assert.Equal("1502", cfg.modbus_data.RemotePort);
            ui.run(() => dlg.Close());
        }
    }

    [Fact]
    public void the_send_dialog_refuses_bad_entries_and_saves_the_settings()
    {
        using (var dir = new work_dir())
        {
            cfg_data cfg = loaded();
            Dlg_SendCommand dlg = ui.run(() => { var d = new Dlg_SendCommand(ref cfg); d.Show(); return d; });
            // Counted sends, where repeat count and interval are both checked against the range 1
            // to 65535.
            dlg.Invoke((System.Action)(() => ((RadioButton)dlg.Controls.Find("rBtn_count", true)[0]).Checked = true));
            ui.set(dlg, "txt_repeat_cnt", "0");
            Assert.Equal("repeat count should be 1 ~ 65535\r\n", ui.click_for_msg(dlg, "btn_start"));
            ui.set(dlg, "txt_repeat_cnt", "40000");
            ui.set(dlg, "txt_itv", "");
            Assert.Equal("Interval Time should be 1 ~ 65535\r\n", ui.click_for_msg(dlg, "btn_start"));
            ui.set(dlg, "txt_itv", "50000");
            ui.set(dlg, "txtBox_dir", dir.file("missing"));
            Assert.Equal("Log Files Directory not exists\r\n", ui.click_for_msg(dlg, "btn_start"));
            ui.set(dlg, "txtBox_dir", dir.path);
            // With the data box cleared, the saved log content becomes 1, as the last assert
            // checks.
            dlg.Invoke((System.Action)(() => ((CheckBox)dlg.Controls.Find("ckBox_data", true)[0]).Checked = false));
            ui.click(dlg, "btn_start");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            ui.run(() => dlg.Close());

            // Read back from the file, which shows that Start saved the settings as well as
            // closing the dialog.
            cfg_data saved = loaded();
            Assert.Equal(0, saved.Send_Type);
            Assert.Equal(40000, saved.RepeatCnt);
            Assert.Equal(50000, saved.IntervalTime);
            Assert.Equal(dir.path, saved.LogDir);
            Assert.Equal(1, saved.LogContent);
        }
    }
}
