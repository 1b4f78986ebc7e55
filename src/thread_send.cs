/*
 * Runs the sending side of the Modbus master on its own thread, sending one fixed request PDU,
 * parsed from the configured hex text, to each slave address in the configured range. After start,
 * do_work waits on thread_manager.weh[1] and then runs a poll cycle each time IntervalTime has
 * passed. It continues until stop clears run_flag, the repeat count is reached or an exception
 * occurs. On serial links each request is also placed in thread_manager.array_send_byte_buf, and
 * the thread waits for thread_recv to match a reply and set serial_mb_wait. do_work_exit records
 * the end state and raises subThreadFinish.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;
using myLibrary.yProtocol;

namespace ModbusMasterSimulation
{
    class thread_send
    {
        private Thread send_td;
        private cfg_data cfg_settings;
        private Interface_modbus modbus_proc;
        public thread_manager.status_class status_arg;
        public event EventHandler subThreadFinish;
        private Form_myMsg myMsgBox;
        private byte[] pdu_byte_buf;
        private int pdu_len;
        private volatile bool _run_flag = false;
        private bool _stop_flag = false;
        public bool run_flag
        {
            get { return _run_flag; }
            set { _run_flag = value; }
        }
        public bool stop_flag
        {
            get { return _stop_flag; }
        }

        public thread_send(cfg_data settings, Interface_modbus modbus_proc)
        {
            myMsgBox = new Form_myMsg();
            try
            {
                cfg_settings = settings;
                this.modbus_proc = modbus_proc;
                status_arg = new thread_manager.status_class(cfg_settings.modbus_data.MB_Addr_Qty, cfg_settings.modbus_data.MB_StartAddr);
                // pdu_len receives the number of bytes parsed; a zero length or a null buffer
                // stops construction with an exception, so no thread is created.
                pdu_byte_buf = myConvert.text_hex_string2byte_array(cfg_settings.modbus_data.PDU_Command, ref pdu_len);
                if (pdu_len == 0 || pdu_byte_buf == null)
                {
                    log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send:command invalid");
                    throw new Exception("thread_send:command invalid");
                }
                send_td = new Thread(do_work);
            }
            catch (Exception e)
            {
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send:" + e.Message);
                throw new Exception("thread_send:" + e.Message);
            }
        }
        private void do_work_exit()
        {
            try
            {
                if (_run_flag)
                    status_arg.run_stat = 2;
                else
                    status_arg.run_stat = 3;
                _run_flag = false;
                _stop_flag = true;
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send end");
                if (subThreadFinish != null)
                {
                    thread_manager.subThreadEventArgs args = new thread_manager.subThreadEventArgs(1);	// subThread is sender
                    subThreadFinish(this, args);
                }
            }
            catch (Exception e)
            {
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send exit:" + e.Message);
                throw new Exception("do_work:exit:" + e.Message);
            }
        }
        private void do_work()
        {
            try
            {
                _run_flag = true;
                thread_manager.weh[1].WaitOne();
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send begin");
                DateTime last_sendtime = DateTime.Now;
                TimeSpan time_diff;
                int send_cnt = 0;
                while (_run_flag)
                {
                    time_diff = DateTime.Now - last_sendtime;
                    // The interval is measured from the end of the previous cycle, so with
                    // IntervalTime 100 and a cycle taking 30 ms, cycles start about 130 ms apart;
                    // the first cycle starts after one interval.
                    if (time_diff.TotalMilliseconds > cfg_settings.IntervalTime)
                    {
                        // Slaves are polled in address order from MB_StartAddr; for example, start
                        // 5 with 3 slaves sends to 5, 6 and 7, and slot i of status_arg belongs to
                        // address start + i.
                        byte act_slave_addr = cfg_settings.modbus_data.MB_StartAddr;
                        for (int i = 0; i < status_arg.slave_qty; i++)
                        {
                            // A negative result from send abandons the rest of this cycle, but the
                            // cycle still counts toward the repeat count.
                            if (modbus_proc.send(act_slave_addr, pdu_byte_buf, pdu_len) < 0)
                                break;
                            if (status_arg.mb_arg[i].log_time == 0)
                            {
                                status_arg.mb_arg[i].log_time = 1;
                                status_arg.mb_arg[i].resp_time = DateTime.Now;
                            }
                            log_send(i, "send request");
                            status_arg.mb_arg[i].send_qty++;
                            act_slave_addr++;
                            // Protocol 0 only pauses 1 ms between slaves; other protocols wait for
                            // each reply before the next send.
                            if (cfg_settings.modbus_data.Protocol == 0)
                            {
                                Thread.Sleep(1);
                            }
                            else
                            {
                                // The pending entry is the slave address followed by the PDU, the
                                // layout thread_recv compares against.
                                byte[] tmp_buf = new byte[1 + pdu_len];
                                // act_slave_addr was already incremented, so one is taken back; as
                                // a byte this also undoes a wrap, since 255 + 1 gives 0 and
                                // (byte)(0 - 1) gives 255 again.
                                tmp_buf[0] = (byte)(act_slave_addr - 1);
                                for (int j = 0; j < pdu_len; j++)
                                {
                                    tmp_buf[1 + j] = pdu_byte_buf[j];
                                }
                                lock (thread_manager.locker_send)
                                {
                                    thread_manager.array_send_byte_buf.Add(tmp_buf);
                                }
                                // Serial is half-duplex, so the thread waits for the receiver to
                                // signal a reply or for SerialRecvTmout to run out before polling
                                // the next slave. A timeout drops the entry from the pending list.
                                if (!thread_manager.serial_mb_wait.WaitOne(cfg_settings.modbus_data.SerialRecvTmout))
                                {
                                    lock (thread_manager.locker_send)
                                    {
                                        thread_manager.array_send_byte_buf.Remove(tmp_buf);
                                    }
                                }
                                Console.Write("Wake from wait\r\n");
                            }
                        }
                        last_sendtime = DateTime.Now;
                        // Send_Type 0 stops after RepeatCnt cycles, so 3 gives exactly three
                        // cycles; other values keep cycling until stop.
                        if (cfg_settings.Send_Type == 0)
                        {
                            send_cnt++;
                            // Leaving by this break keeps run_flag true, so do_work_exit records
                            // run_stat 2, the same as for a failure, while stop leads to 3.
                            if (send_cnt >= cfg_settings.RepeatCnt)
                                break;
                        }
                    }
                    else
                        Thread.Sleep(1);
                }
            }
            catch (Exception e)
            {
                // The modal message is shown from the worker thread before do_work_exit runs in
                // finally.
                myMsgBox.show_msg("Send failed:" + e.Message);
                myMsgBox.ShowDialog();
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send failed:" + e.Message);
            }
            finally
            {
                do_work_exit();
            }
        }
        public void start()
        {
            try
            {
                send_td.Start();
            }
            catch (Exception e)
            {
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send start:" + e.Message);
                throw new Exception("thread_send:start:" + e.Message);
            }
        }
        public void stop()
        {
            try
            {
                // Does nothing if the thread is not running; otherwise it clears run_flag and
                // spins until do_work_exit sets stop_flag.
                if (_run_flag)
                {
                    _run_flag = false;
                    while (!_stop_flag)
                    {
                        Thread.Sleep(1);
                    }
                    status_arg.run_stat = 3;
                }
            }
            catch (Exception e)
            {
                log_send(cfg_settings.modbus_data.MB_Addr_Qty, "thread send stop:" + e.Message);
                throw new Exception("thread_send:stop:" + e.Message);
            }
        }
        private void log_send(int idx, string msg)
        {
            try
            {
                // Only bit 0x01 of LogContent enables these lines; the shared lock keeps sender
                // and receiver writes apart.
                if ((cfg_settings.LogContent & 0x01) == 0x01)
                {
                    lock (thread_manager.locker_log)
                    {
                        thread_manager.log_mgr.write_log(idx, msg);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("thread_send:log_recv:" + e.Message);
            }
        }
    }
}
