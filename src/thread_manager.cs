/*
 * Runs a Modbus master session on background threads and reports its progress to the UI through a
 * callback. The constructor builds the log manager and a TCP or serial Modbus object from
 * cfg_data. mthread_start creates the log files and wait handles, opens the connection on its own
 * thread in do_init, and starts a receive thread and a send thread that share the Modbus object.
 * update_status sends the threads' status objects and, once per index, a response time to the UI.
 * mthread_event_finish clears the run flag and closes the logs once both threads have stopped.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using myLibrary.yForms;
using myLibrary.yTool;
using myLibrary.yFiles;
using myLibrary.yProtocol;

namespace ModbusMasterSimulation
{
    public class thread_manager
    {
        /// <summary>
        /// Counters and timestamps for one address. A status_class holds one of these per address.
        /// </summary>
        public class modbus_cmd_resp_class
        {
            private Int32 _send_qty;
            private Int32 _recv_qty;
            private DateTime _resp_time;
            /// <summary>
            /// update_status reports a response time for an index once the receive side's value is
            /// 1.
            /// </summary>
            private Int32 _log_time;
            private string _resp_data;
            private byte _slave_addr;
            public Int32 send_qty
            {
                get
                {
                    return _send_qty;
                }
                set
                {
                    _send_qty = value;
                }
            }
            public Int32 recv_qty
            {
                get
                {
                    return _recv_qty;
                }
                set
                {
                    _recv_qty = value;
                }
            }
            public DateTime resp_time
            {
                get
                {
                    return _resp_time;
                }
                set
                {
                    _resp_time = value;
                }
            }
            public string resp_data
            {
                get
                {
                    return _resp_data;
                }
                set
                {
                    _resp_data = value;
                }
            }
            public byte slave_addr
            {
                get
                {
                    return _slave_addr;
                }
                set
                {
                    _slave_addr = value;
                }
            }
            public Int32 log_time
            {
                get
                {
                    return _log_time;
                }
                set
                {
                    _log_time = value;
                }
            }
        }

        public class status_class
        {
            public modbus_cmd_resp_class[] mb_arg;
            private Int32 _slave_qty;
            private Int32 _run_stat;
            public Int32 slave_qty
            {
                get { return _slave_qty; }
            }
            public Int32 run_stat
            {
                get { return _run_stat; }
                set { _run_stat = value; }
            }
            /// <summary>
            /// Address i gets addr_start + i, and the byte counter wraps, so start 254 with qty 4
            /// gives 254, 255, 0, 1. A negative qty throws when the array is made and is rethrown
            /// with qty in the message.
            /// </summary>
            public status_class(Int32 qty, byte addr_start)
            {
                try
                {
                    byte conter = addr_start;
                    mb_arg = new modbus_cmd_resp_class[qty];

                    this._slave_qty = qty;

                    for (int i = 0; i < qty; i++)
                    {
                        mb_arg[i] = new modbus_cmd_resp_class();
                        mb_arg[i].slave_addr = conter;
                        mb_arg[i].send_qty = 0;
                        mb_arg[i].recv_qty = 0;
                        mb_arg[i].resp_data = "";
                        mb_arg[i].log_time = 0;
                        conter++;
                    }
                    _run_stat = 0;

                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("status_class:" + qty + ":" + ex.Message);
                }
            }
        }
        public class status_resp_time_class
        {
            private Int32 _slave_idx;
            private TimeSpan _duration;
            public Int32 slave_idx
            {
                get { return _slave_idx; }
                set { _slave_idx = value; }
            }
            public TimeSpan duration
            {
                get { return _duration; }
                set { _duration = value; }
            }
        }

        public enum RUN_TYPE : int
        { INIT = 0, RUNNING = 1, FINISHED = 2, FAILED = 3 }

        /// <summary>
        /// type tells what argv holds. This class sends 5 with true, 7 with 0, 8 and 9 with the
        /// send and receive threads' status_arg, and 10 with a status_resp_time_class.
        /// </summary>
        public delegate void callback_update_UI(int type, object argv);

        callback_update_UI update_main_ui;
        private cfg_data cfg_settings;
        private Interface_modbus modbus_proc;

        thread_send thd_send;
        thread_recv thd_recv;
        /// <summary>
        /// Static, so these are shared by every thread_manager and reachable from other threads
        /// without a reference. A new thread_manager replaces log_mgr.
        /// </summary>
        public static object locker_send = new object();
        public static ArrayList array_send_byte_buf = new ArrayList();

        public static log_manager log_mgr = null;
        public static object locker_log = new object();
        public static object locker_log_data = new object();

        Thread init_td;
        myLibrary.yForms.Form_myMsg myMsgBox;

        /// <summary>
        /// One flag per address, reset on each start, so each response time reaches the UI only
        /// once per run.
        /// </summary>
        bool[] update_response_time;

        /// <summary>
        /// Replaced on each start with new unsignaled AutoReset handles, which do_init sets.
        /// </summary>
        public static System.Threading.EventWaitHandle[] weh;
        public static System.Threading.EventWaitHandle serial_mb_wait = null;

        bool _run_flag = false;
        public bool run_flag
        {
            get
            {
                return _run_flag;
            }
        }


        /// <summary>
        /// Only Protocol 0 (TCP) or 1 and 2 (serial) create modbus_proc. Any other value leaves it
        /// null, and mthread_start then refuses to run. log_detail_data is handed to the Modbus
        /// object as its detail logger.
        /// </summary>
        public thread_manager(callback_update_UI main_ui_callback, cfg_data settings)
        {
            try
            {
                this._run_flag = false;
                this.update_main_ui = main_ui_callback;
                this.myMsgBox = new myLibrary.yForms.Form_myMsg();

                this.cfg_settings = settings;

                log_mgr = new log_manager(this.cfg_settings.LogDir,
                    this.cfg_settings.modbus_data.MB_StartAddr,
                    this.cfg_settings.modbus_data.MB_Addr_Qty);

                if (this.cfg_settings.modbus_data.Protocol == 0)
                {
                    this.modbus_proc = new Modbus_TCP(0, this.cfg_settings.modbus_data.RemoteIP,
                        this.cfg_settings.modbus_data.RemotePort, log_detail_data);
                }
                else if (this.cfg_settings.modbus_data.Protocol == 1 || this.cfg_settings.modbus_data.Protocol == 2)
                {
                    // The protocol value is passed through, so the serial object gets 1 or 2.
                    this.modbus_proc = new Modbus_Serial(this.cfg_settings.modbus_data.Protocol, this.cfg_settings.modbus_data.PortName,
                        this.cfg_settings.modbus_data.BaudRate, this.cfg_settings.modbus_data.Parity, this.cfg_settings.modbus_data.DataBits,
                        this.cfg_settings.modbus_data.StopBits, log_detail_data);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("thread_manager:" + ex.Message);
            }
        }
        /// <summary>
        /// Throws if a session is already running or there is no Modbus object.
        /// </summary>
        public void mthread_start()
        {
            try
            {


                if (this._run_flag)
                {
                    throw new System.Exception("mthread_start:already run");
                }
                if (this.modbus_proc == null)
                {
                    throw new System.Exception("mthread_start:modbus_proc null");
                }

                update_main_ui(7, 0);

                log_mgr.create_files();

                // Sized by MB_Addr_Qty; update_status walks this length over both threads' status
                // arrays.
                this.update_response_time = new bool[this.cfg_settings.modbus_data.MB_Addr_Qty];
                for (int i = 0; i < this.update_response_time.Length; i++)
                {
                    this.update_response_time[i] = false;
                }

                // New handles on each start, so a signal left over from an earlier run can't
                // release this one.
                weh = new System.Threading.EventWaitHandle[2];
                for (int i = 0; i < weh.Length; i++)
                {
                    weh[i] = new System.Threading.EventWaitHandle(false, EventResetMode.AutoReset);
                }
                serial_mb_wait = new System.Threading.EventWaitHandle(false, EventResetMode.AutoReset);

                // init runs on its own thread, so mthread_start returns without waiting for the
                // connection. The send and receive threads are started right after it, before init
                // has finished.
                init_td = new Thread(this.do_init);
                init_td.Start();

                thd_recv = new thread_recv(this.cfg_settings, this.modbus_proc);
                thd_recv.subThreadFinish += new EventHandler(mthread_event_finish);
                thd_recv.start();

                thd_send = new thread_send(this.cfg_settings, this.modbus_proc);
                thd_send.subThreadFinish += new EventHandler(mthread_event_finish);
                thd_send.start();

                // Set only after all three threads have started; an exception before this point
                // leaves it false.
                this._run_flag = true;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("mthread_start:" + ex.Message);
            }
        }
        /// <summary>
        /// Only clears the two threads' run flags and leaves them to end on their own. mthread_stop
        /// calls their stop methods and clears this object's flag.
        /// </summary>
        public void mthread_stop_run()
        {
            try
            {
                if (thd_send != null)
                {
                    thd_send.run_flag = false;
                }
                if (thd_recv != null)
                {
                    thd_recv.run_flag = false;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("mthread_stop_run:" + ex.Message);
            }
        }
        public void mthread_stop()
        {
            try
            {
                if (thd_send != null)
                {
                    thd_send.stop();
                }
                if (thd_recv != null)
                {
                    thd_recv.stop();
                }
                this._run_flag = false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("mthread_stop:" + ex.Message);
            }
        }
        /// <summary>
        /// Writes only when LogContent has the DETAIL_DATA bit (2), so 3 logs and 1 doesn't.
        /// GetHashCode on an int enum gives its value. Every message goes to index MB_Addr_Qty + 1,
        /// for example 5 when the quantity is 4, and locker_log_data keeps writers one at a time.
        /// </summary>
        void log_detail_data(string msg)
        {
            try
            {
                if ((this.cfg_settings.LogContent & cfg_data.LOG_CTT.DETAIL_DATA.GetHashCode())
                    == cfg_data.LOG_CTT.DETAIL_DATA.GetHashCode())
                {
                    lock (locker_log_data)
                    {
                        log_mgr.write_log(this.cfg_settings.modbus_data.MB_Addr_Qty + 1, msg);
                    }
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("thread_manager.log_detail_data:" + ex.Message);
            }
        }
        void do_init()
        {
            try
            {
                this.modbus_proc.init(this.cfg_settings.modbus_data.NagleDisable);
                for (int i = 0; i < 2; i++)
                {
                    // Sets both handles once init returns, one per handle.
                    weh[i].Set();
                }
            }
            catch (System.Exception)
            {
                // On failure, the error names the endpoint that couldn't be reached. ShowDialog
                // blocks this thread until the box is closed, and cleanup waits for that.
                if (this.cfg_settings.modbus_data.Protocol == cfg_data.MB_PRO.MB_TCP.GetHashCode())
                {
                    myMsgBox.show_msg("Connect to\r\n" + this.cfg_settings.modbus_data.RemoteIP + "@"
                        + this.cfg_settings.modbus_data.RemotePort + " Failed");
                }
                else
                {
                    myMsgBox.show_msg("Open " + this.cfg_settings.modbus_data.PortName + " Failed");
                }

                this.myMsgBox.ShowDialog();

                this._run_flag = false;

                // Run flags are cleared and both handles set before stop(), so anything waiting on
                // weh is released even though init failed.
                mthread_stop_run();
                for (int i = 0; i < 2; i++)
                {
                    weh[i].Set();
                }

                mthread_stop();

                this.update_main_ui(5, true);
            }
        }
        /// <summary>
        /// Does nothing unless a session is running.
        /// </summary>
        public void update_status()
        {
            try
            {
                if (!this._run_flag)
                {
                    return;
                }

                this.update_main_ui(8, this.thd_send.status_arg);
                this.update_main_ui(9, this.thd_recv.status_arg);

                // Assumes both status objects hold at least MB_Addr_Qty entries, since the index
                // runs over update_response_time.
                for (int i = 0; i < this.update_response_time.Length; i++)
                {
                    if (!this.update_response_time[i])
                    {
                        if (this.thd_recv.status_arg.mb_arg[i].log_time == 1)
                        {
                            this.update_response_time[i] = true;

                            // Receive time minus send time for the same index: sent at 12.000 s
                            // and received at 12.150 s gives 150 ms.
                            TimeSpan dur = this.thd_recv.status_arg.mb_arg[i].resp_time - this.thd_send.status_arg.mb_arg[i].resp_time;

                            status_resp_time_class obj = new status_resp_time_class();
                            obj.slave_idx = i;
                            obj.duration = dur;

                            this.update_main_ui(10, obj);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("thread_manager:update_status:" + ex.Message);
            }
        }

        /**************************************************
         sub_thread event callback
        **************************************************/
        public class subThreadEventArgs : EventArgs
        {
            public int thread_type { get; private set; }

            public subThreadEventArgs(int thread_type)
            {
                this.thread_type = thread_type;
            }
        }
        /// <summary>
        /// Handles each sub thread's subThreadFinish; the cast throws if the args aren't
        /// subThreadEventArgs. While the send thread hasn't stopped, a finish from thread_type 2
        /// stops it and any other finish just returns. Cleanup runs only once both stop_flags are
        /// set, whichever thread finishes last.
        /// </summary>
        void mthread_event_finish(object sender, EventArgs e)
        {
            try
            {
                subThreadEventArgs arg = (subThreadEventArgs)e;

                if (!this.thd_send.stop_flag)
                {
                    if (arg.thread_type == 2)
                    {
                        this.thd_send.stop();
                    }
                    return;
                }
                if (!this.thd_recv.stop_flag)
                {
                    return;
                }

                System.Console.Write("all thread finished\r\n");

                if (this._run_flag)
                {
                    this._run_flag = false;
                }
                // The same notification do_init sends after a failed init.
                this.update_main_ui(5, true);

                // Closes the files opened by create_files in mthread_start.
                if (log_mgr != null)
                    log_mgr.close_files();

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("mthread_event_finish:" + ex.Message);
            }
        }
    }
}
