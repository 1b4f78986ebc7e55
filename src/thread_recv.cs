/*
 * Runs the receiving side of the Modbus master on its own thread. After start, do_work waits on
 * thread_manager.weh[0] and then polls modbus_proc.recv in a loop. Each response is recorded in
 * status_arg by slave address. On serial links the response is also matched against the requests
 * that thread_send left in thread_manager.array_send_byte_buf, so the sender can move on. When the
 * loop ends through stop, a recv result of -1 or an exception, do_work_exit records the end state,
 * stops modbus_proc and raises subThreadFinish.
 */
using System;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;
using myLibrary.yProtocol;
using myLibrary.yProtocol.Modbus;

namespace ModbusMasterSimulation
{
    class thread_recv
    {
        private Thread recv_td;
        private cfg_data cfg_settings;
        public thread_manager.status_class status_arg;
        public event EventHandler subThreadFinish;
        private Form_myMsg myMsgBox = new Form_myMsg();
        private Interface_modbus modbus_proc;
        /// <summary>
        /// Cleared by stop to end the loop; it is left true when the loop ends by itself, which is
        /// how do_work_exit tells the two endings apart.
        /// </summary>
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

        public thread_recv(cfg_data settings, Interface_modbus modbus_proc)
        {
            try
            {
                cfg_settings = settings;
                this.modbus_proc = modbus_proc;
                // status_class is sized by the configured slave quantity and starting address, and
                // add_status looks up its mb_arg entries by slave address.
                status_arg = new thread_manager.status_class(cfg_settings.modbus_data.MB_Addr_Qty, cfg_settings.modbus_data.MB_StartAddr);
                recv_td = new Thread(do_work);
            }
            catch (Exception e)
            {
                // Index MB_Addr_Qty is the slot just past the per-slave logs, which log_manager
                // gives to the thread log.
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv:" + e.Message);
                throw new Exception("thread_recv:" + e.Message);
            }
        }
        private void do_work_exit()
        {
            try
            {
                // A loop that ended with run_flag still set (recv failure or exception) records
                // run_stat 2; one ended by stop records 3.
                if (_run_flag)
                    status_arg.run_stat = 2;
                else
                    status_arg.run_stat = 3;
                _run_flag = false;
                _stop_flag = true;
                if (modbus_proc != null) modbus_proc.stop();
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv end");
                if (subThreadFinish != null)
                {
                    thread_manager.subThreadEventArgs args = new thread_manager.subThreadEventArgs(2);	// subThread is receiver
                    subThreadFinish(this, args);
                }
            }
            catch (Exception e)
            {
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv exit:" + e.Message);
                throw new Exception("do_work:exit:" + e.Message);
            }
        }
        private void add_status(adu_class adu)
        {
            try
            {
                // Scans the slots for the response's slave address and updates only the first
                // match; a response from an address outside the range changes nothing.
                for (int i = 0; i < status_arg.slave_qty; i++)
                {
                    if (adu.slave_addr == status_arg.mb_arg[i].slave_addr)
                    {
                        // resp_time is stamped on the first send or receive for the slot,
                        // whichever comes first, because thread_send uses the same log_time guard.
                        if (status_arg.mb_arg[i].log_time == 0)
                        {
                            status_arg.mb_arg[i].log_time = 1;
                            status_arg.mb_arg[i].resp_time = DateTime.Now;
                        }
                        status_arg.mb_arg[i].recv_qty++;
                        status_arg.mb_arg[i].resp_data = "";
                        // Rebuilds resp_data as comma-separated two-digit hex bytes; for example,
                        // bytes 3, 2, 0 and 10 give 03,02,00,0A.
                        for (int j = 0; j < adu.func_data_len; j++)
                        {
                            status_arg.mb_arg[i].resp_data += adu.func_data_buf[j].ToString("X2");
                            if (j != adu.func_data_len - 1)
                                status_arg.mb_arg[i].resp_data += ",";
                        }
                        log_recv(i, "recv response");
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv add_status:" + e.Message);
                throw new Exception("add_status:" + e.Message);
            }
        }
        private void do_work()
        {
            try
            {
                // Protocol 0 sleeps 1 ms between polls; any other protocol uses Sleep(0), which
                // only yields the rest of the time slice.
                int recv_sleeptime = 0;
                if (cfg_settings.modbus_data.Protocol == 0)
                    recv_sleeptime = 1;
                _run_flag = true;
                thread_manager.weh[0].WaitOne();
                ArrayList adu_recv;
                int adu_qty;
                adu_recv = new ArrayList();
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv begin");
                while (_run_flag)
                {
                    Thread.Sleep(recv_sleeptime);
                    // recv fills adu_recv and returns how many ADUs it holds; 0 means nothing
                    // arrived and -1 ends the thread.
                    adu_qty = modbus_proc.recv(ref adu_recv);
                    if (adu_qty > 0)
                    {
                        Console.Write("recv adu:" + adu_qty + "\r\n");
                        for (int i = 0; i < adu_qty; i++)
                        {
                            adu_class adu = (adu_class)adu_recv[i];
                            add_status(adu);
                            if (cfg_settings.modbus_data.Protocol != 0)	// serial port need do synchronize
                            {
                                lock (thread_manager.locker_send)
                                {
                                    // if recv response, clear wait flag
                                    for (int j = 0; j < thread_manager.array_send_byte_buf.Count; j++)
                                    {
                                        byte[] tmp_byte = (byte[])thread_manager.array_send_byte_buf[j];
                                        // Pending entries are the slave address followed by the
                                        // request PDU, so index 0 is compared with the response
                                        // address and index 1 with its function code.
                                        if (tmp_byte.Length < 3)
                                        {
                                            continue;
                                        }
                                        if (adu.slave_addr != tmp_byte[0])
                                        {
                                            continue;
                                        }
                                        // A reply matches a pending request when its function code
                                        // equals the request's code or that code plus 0x80, the
                                        // Modbus exception form; for example, request 0x03 matches
                                        // 0x03 or 0x83.
                                        if (adu.func_data_buf[0] == tmp_byte[1] || adu.func_data_buf[0] == (tmp_byte[1] + 0x80))
                                        {
                                            // Only the first matching request is removed and
                                            // serial_mb_wait is set once, releasing the sender
                                            // that waits on that request.
                                            thread_manager.array_send_byte_buf.RemoveAt(j);
                                            thread_manager.serial_mb_wait.Set();
                                            Console.Write("serial_mb_wait.Set\r\n");
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (adu_qty == -1)	// recv failed
                    {
                        myMsgBox.show_msg("connection abort");
                        myMsgBox.ShowDialog();
                        log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv failed:connection abort");
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                myMsgBox.show_msg("Receive failed:" + e.Message);
                myMsgBox.ShowDialog();
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv failed:" + e.Message);
            }
            finally
            {
                // Runs on every exit path, so the status, flags, link stop and finish event all
                // happen even after a failure.
                do_work_exit();
            }
        }
        public void start()
        {
            try
            {
                recv_td.Start();
            }
            catch (Exception e)
            {
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv start:" + e.Message);
                throw new Exception("thread_recv:start:" + e.Message);
            }
        }
        public void stop()
        {
            try
            {
                if (_run_flag)
                {
                    _run_flag = false;
                    // Busy-waits in 1 ms steps until do_work_exit sets stop_flag, then overwrites
                    // run_stat with 3.
                    while (!_stop_flag)
                    {
                        Thread.Sleep(1);
                    }
                    status_arg.run_stat = 3;
                }
            }
            catch (Exception e)
            {
                log_recv(cfg_settings.modbus_data.MB_Addr_Qty, "thread recv stop:" + e.Message);
                throw new Exception("thread_recv:stop:" + e.Message);
            }
        }
        private void log_recv(int idx, string msg)
        {
            try
            {
                // Only bit 0x01 of LogContent enables these lines; locker_log keeps sender and
                // receiver writes to the shared log_mgr apart.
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
                throw new Exception("thread_recv:log_recv:" + e.Message);
            }
        }
    }
}
