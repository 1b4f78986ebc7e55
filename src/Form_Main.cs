/*
 * The main window of a Modbus master simulator. After the form loads, a background thread asks the
 * UI thread to run startup, which reads the stored settings, shows a configuration dialog and then
 * a send-command dialog, adds one grid row per slave address and starts the polling threads held
 * by thread_manager. All code reports to the window through generic_update_UI with a UI_TYPE code
 * and an argument: that method moves the call onto the UI thread with Invoke when needed, and
 * func_update_UI acts on the code. thread_manager receives generic_update_UI as its callback, and
 * it shares cfg_settings with both dialogs. Grid row i always belongs to the slave at MB_StartAddr
 * + i.
 */
using System;
using System.Threading;
using System.Windows.Forms;

#pragma warning disable 618 // disable obsolete warning

namespace ModbusMasterSimulation
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// 暫存資料/Temporary Data
        /// </summary>
        cfg_data cfg_settings = new cfg_data();

        /// <summary>
        /// 欄位/Grid Column
        /// </summary>
        public enum GRID_IDX
        {
            /// <summary>
            /// Each value is a cell index within a grid row and follows the designer's column
            /// order: slave address, request quantity, response quantity, response time, response
            /// data.
            /// </summary>
            SLAVE_ADDR = 0,
            SEND_QTY,
            RECV_QTY,
            RSP_TM,
            RSP_DATA
        };

        /// <summary>
        /// 畫面處理類別/UI Type
        /// </summary>
        public enum UI_TYPE
        {
            /// <summary>
            /// These codes are passed as int to generic_update_UI, also by thread_manager through
            /// its callback. func_update_UI compares the type against each cast value in turn, so a
            /// value that matches none of them does nothing.
            /// </summary>
            DBG_WND = 0,            //除錯訊息/Debug Message
            SHOW_MSG_BOX,           //顯示訊息/Show Messag
            SYS_INIT,               //系統初始/System Initialization
            SYS_CLOSE,              //關閉系統/System Close
            BTN_START,              //按鈕ENABLE/BUTTON ENABLE
            BTN_STOP,               //按鈕DISABLE/BUTTON DISABLE
            GRID_INIT,              //Grid 初始/Grid Initial
            GRID_CLEAR,             //Grid 清除/Grid Clear
            GRID_UPDATE_SEND,       //Grid 更新命令傳送/Grid Update Send
            GRID_UPDATE_RECV,       //Grid 更新命令接收/Grid Update Receive
            GRID_UPDATE_RESP_TIME   //Grid 更新命令反應時間/Grid Update Response Time
        };
        
        /// <summary>
        /// Handle UI的更新委派/Handle UI Update delegate method
        /// </summary>
        delegate void callback_update_UI(int type, object argv);
        /// <summary>
        /// Wraps func_update_UI so that Control.Invoke can run it on the UI thread with the same
        /// type and argument.
        /// </summary>
        callback_update_UI handle_update_ui;

        /// <summary>
        /// 初始執行緒/Initialization thread
        /// </summary>
        delegate void delegate_db_op();
        /// <summary>
        /// Runs system_init once, started from the Load handler in the constructor.
        /// </summary>
        System.Threading.Thread db_operate_thread;
        
        //================================================================================
        //== 物件宣告 Object Declaration                                                ==
        //================================================================================
        /// <summary>
        /// 控制產生執行緒的物件/The Class For Controling Generating Threads
        /// </summary>
        thread_manager thread_mgr;

        /// <summary>
        /// 組態設定窗體/Configuration Dialog 
        /// </summary>
        Dlg_MasterCfg cfg_dlg;

        /// <summary>
        /// 互動式下指令窗體/Send Command Dialog
        /// </summary>
        Dlg_SendCommand cfg_send_dlg;

        /// <summary>
        /// 訊息窗體/The message dialog
        /// </summary>
        myLibrary.yForms.Form_myMsg myMsgBox;

        /// <summary>
        /// Log資訊窗體/The log message dialog
        /// </summary>
        Dlg_log log_dlg;

        public Form_Main()
        {
            InitializeComponent();
            // Assigned before the startup thread exists, so generic_update_UI never invokes a null
            // delegate.
            handle_update_ui = new callback_update_UI(func_update_UI);
            // Startup runs off the UI thread so the constructor can return and the form can be
            // shown. It starts once the form loads, when its handle exists, so the dialogs are
            // opened on the UI thread, because SYS_INIT is marshalled through generic_update_UI.
            db_operate_thread = new System.Threading.Thread(system_init);
            this.Load += delegate { db_operate_thread.Start(); };
        }

        /// <summary>
        /// 系統初始/System Initialization
        /// </summary>
        void system_init()
        {
            // Startup failures and failures of the close request are both caught here, because an
            // exception that escapes this background thread would end the process.
            try
            {
                myMsgBox = new myLibrary.yForms.Form_myMsg();
                // argv is not used for SYS_INIT. Invoke blocks this thread until the UI thread has
                // finished startup, including both modal dialogs and the start of polling.
                generic_update_UI((int)UI_TYPE.SYS_INIT, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // The inner catch swallows errors from the close request, for example when the
                // form has already gone away.
                try { generic_update_UI((int)UI_TYPE.SYS_CLOSE, 0); }
                catch { }
            }
        }

        /// <summary>
        /// 通用的更新畫面函數
        /// </summary>
        void generic_update_UI(int type, object argv)
        {
            string msg;

            try
            {
                // From a worker thread, Invoke waits until the UI update has run, and any
                // exception thrown by func_update_UI comes back through Invoke and is caught
                // below. On the UI thread the method is called directly.
                if (this.InvokeRequired)
                    this.Invoke(handle_update_ui, type, argv);
                else
                    func_update_UI(type, argv);
            }
            catch (Exception exp)
            {
                // Messages that mention the form, a window handle not yet created, or disposal are
                // dropped without a message box. This covers updates that arrive while the window
                // is opening or closing.
                if (exp.Message.IndexOf("Form_Main") > 0 ||
                    exp.Message.IndexOf("until the window handle has been created") > 0 ||
                    exp.Message.IndexOf("disposed") > 0)
                    return;

                msg = "generic_update_UI Exception: " + exp.Message + "\r\n";
                MessageBox.Show(msg);
            }
        }

        /// <summary>
        /// 更新畫面函數/Function for Updating UI
        /// </summary>
        void func_update_UI(int type, object argv)
        {
            try
            {
                // Cancelling either dialog closes the form. The grid rows are filled, thread_mgr
                // is created and polling starts only when both dialogs return OK.
                if (type == (int)UI_TYPE.SYS_INIT)
                {
                    cfg_settings.get_cfg();

                    // cfg_settings is passed by ref, so a dialog may replace the settings object
                    // that thread_mgr later receives.
                    cfg_dlg = new Dlg_MasterCfg(ref cfg_settings);
                    if (cfg_dlg.ShowDialog() == DialogResult.OK)
                    {
                        cfg_send_dlg = new Dlg_SendCommand(ref cfg_settings);
                        if (cfg_send_dlg.ShowDialog() == DialogResult.OK)
                        {
                            //初始儲存Log的Grid紀綠
                            generic_update_UI((int)UI_TYPE.GRID_INIT, 0);

                            // thread_mgr is null until this line runs, and every later handler
                            // dereferences it.
                            thread_mgr = new thread_manager(generic_update_UI, cfg_settings);

                            start_process();
                        }
                        else
                            Close();
                    }
                    else
                        Close();
                }
                else if (type == (int)UI_TYPE.SHOW_MSG_BOX)
                {
                    // The one shared message box is reused: its text is set first, and then it is
                    // shown modally.
                    myMsgBox.show_msg((string)argv);
                    myMsgBox.ShowDialog();
                }
                else if (type == (int)UI_TYPE.SYS_CLOSE)
                {
                    Close();
                }
                else if (type == (int)UI_TYPE.BTN_START)
                {
                    // argv is ignored here. Enabling the one-second timer starts the periodic
                    // update_status calls.
                    btn_start.Enabled = false;
                    btn_stop.Enabled = true;
                    update_timer.Enabled = true;
                }
                else if (type == (int)UI_TYPE.BTN_STOP)
                {
                    btn_start.Enabled = true;
                    btn_stop.Enabled = false;
                    update_timer.Enabled = false;
                }
                else if (type == (int)UI_TYPE.GRID_INIT)
                {
                    grid_init_record();
                }
                else if (type == (int)UI_TYPE.GRID_CLEAR)
                {
                    grid_clear_record();
                }
                else if (type == (int)UI_TYPE.GRID_UPDATE_SEND || type == (int)UI_TYPE.GRID_UPDATE_RECV)
                {
                    // For both GRID_UPDATE codes, argv must be a thread_manager.status_class. The
                    // type decides which columns are written.
                    grid_update_task((thread_manager.status_class)argv, type);
                }
                else if (type == (int)UI_TYPE.GRID_UPDATE_RESP_TIME)
                {
                    grid_update_resp_time((thread_manager.status_resp_time_class)argv);
                }
            }
            catch (Exception exp)
            {
                // Rethrows with the method name as a prefix. On the Invoke path, generic_update_UI
                // catches this and shows it.
                throw new Exception("func_update_UI:" + exp.Message);
            }
        }

        /// <summary>
        /// 初始儲存Log的Grid紀綠
        /// </summary>
        void grid_init_record()
        {
            try
            {
                // Example: with MB_StartAddr 0x10 and MB_Addr_Qty 3, the rows get addresses "10",
                // "11" and "12". The double-click handler relies on this row-to-address mapping.
                int slave_addr = cfg_settings.modbus_data.MB_StartAddr;

                for (int i = 0; i < cfg_settings.modbus_data.MB_Addr_Qty; i++)
                {
                    DataGridViewRow new_grid = new DataGridViewRow();
                    DataGridViewTextBoxCell newcell = new DataGridViewTextBoxCell();

                    newcell.Value = slave_addr.ToString("X2");
                    new_grid.Cells.Add(newcell);

                    // j runs from 1 to 3, which adds empty cells for the SEND_QTY, RECV_QTY and
                    // RSP_TM columns after the address cell.
                    for (int j = 1; j < (int)GRID_IDX.RSP_DATA; j++)
                    {
                        newcell = new DataGridViewTextBoxCell();
                        newcell.Value = "";
                        new_grid.Cells.Add(newcell);
                    }
                    
                    dataGridView_log.Rows.Add(new_grid);

                    // The address is an int, so values above 0xFF print with three hex digits,
                    // because "X2" only sets the minimum number of digits.
                    slave_addr++;
                }
            }
            catch (Exception exp)
            {
                throw new Exception("grid_init_record:" + exp.Message);
            }
        }

        /// <summary>
        /// 清除Log的Grid紀綠
        /// </summary>
        void grid_clear_record()
        {
            try
            {
                // Rows and the slave-address column are kept. Only columns SEND_QTY through
                // RSP_DATA are blanked.
                for (int i = 0; i < this.dataGridView_log.Rows.Count; i++)
                {
                    for (int j = (int)GRID_IDX.SEND_QTY; j <= (int)GRID_IDX.RSP_DATA; j++)
                    {
                        dataGridView_log.Rows[i].Cells[j].Value = "";
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception("grid_clear_record:" + exp.Message);
            }
        }

        void start_process()
        {
            try
            {
                // run_flag set means the worker threads are still active. The user is asked to
                // retry instead of starting the threads a second time.
                if (thread_mgr.run_flag)
                {
                    generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Please wait a moment\r\nand then try again.");
                    return;
                }

                thread_mgr.mthread_start();

                // The false argument is ignored by the BTN_START case, which enables Stop and the
                // timer.
                generic_update_UI((int)UI_TYPE.BTN_START, false);
            }
            catch (Exception exp)
            {
                throw new Exception("start_process:" + exp.Message);
            }
        }

        void update_timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Runs on the UI thread every timer interval. Any exception is rethrown out of the
                // Tick handler.
                thread_mgr.update_status();
            }
            catch (Exception exp)
            {
                throw new Exception("update_timer_Tick:" + exp.Message);
            }
        }

        void grid_update_task(thread_manager.status_class sc, int type)
        {
            try
            {
                // A null status means there is nothing to show.
                if (sc == null)
                    return;

                if (type == (int)UI_TYPE.GRID_UPDATE_SEND)
                {
                    // Row i and mb_arg[i] refer to the same slave, so slave_qty must not exceed
                    // either the grid's row count or the length of mb_arg.
                    for (int i = 0; i < sc.slave_qty; i++)
                    {
                        dataGridView_log.Rows[i].Cells[(int)GRID_IDX.SEND_QTY].Value = sc.mb_arg[i].send_qty;
                    }
                }
                else if (type == (int)UI_TYPE.GRID_UPDATE_RECV)
                {
                    for (int i = 0; i < sc.slave_qty; i++)
                    {
                        dataGridView_log.Rows[i].Cells[(int)GRID_IDX.RECV_QTY].Value = sc.mb_arg[i].recv_qty;
                        dataGridView_log.Rows[i].Cells[(int)GRID_IDX.RSP_DATA].Value = sc.mb_arg[i].resp_data;
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception("grid_update_task:" + exp.Message);
            }
        }

        void grid_update_resp_time(thread_manager.status_resp_time_class rt)
        {
            try
            {
                // A slave index outside the grid's rows is ignored. Example: a duration of 1.23456
                // ms is shown as "1.235ms".
                if (rt.slave_idx < dataGridView_log.Rows.Count)
                    dataGridView_log.Rows[rt.slave_idx].Cells[(int)GRID_IDX.RSP_TM].Value = rt.duration.TotalMilliseconds.ToString("F3") + "ms";
            }
            catch (Exception exp)
            {
                throw new Exception("grid_update_resp_time:" + exp.Message);
            }
        }

        private void btn_stop_Click(object sender, EventArgs e)
        {
            try
            {
                // Confirmation is asked for only while the process is running. If the user
                // declines, the threads and the timer keep running.
                if (thread_mgr.run_flag == true)
                {
                    myMsgBox.show_msg("Process is running, stop now?");
                    if (myMsgBox.ShowDialog() != DialogResult.OK)
                        return;

                    thread_mgr.mthread_stop();
                    update_timer.Enabled = false;
                }
            }
            catch (Exception exp)
            {
                throw new Exception("btn_stop:" + exp.Message);
            }
        }

        private void btn_start_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same run_flag check as startup, so a start request during an active run
                // only shows the wait message.
                start_process();
            }
            catch (Exception exp)
            {
                throw new Exception("btn_start:" + exp.Message);
            }
        }

        private void Form_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // When running, the running threads are stopped and the log files closed before
                // closing. If the user declines the prompt, closing is cancelled.
                if (thread_mgr.run_flag == true)
                {
                    myMsgBox.show_msg("Process is running, stop now?");
                    if (myMsgBox.ShowDialog() != DialogResult.OK)
                    {
                        e.Cancel = true;
                        return;
                    }

                    thread_mgr.mthread_stop();
                    update_timer.Enabled = false;
                    // log_mgr is static on thread_manager. Its files are closed only when it has
                    // been created.
                    if (thread_manager.log_mgr != null)
                        thread_manager.log_mgr.close_files();
                }
            }
            catch { }
        }

        private void dataGridView_log_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // An enabled Stop button means a run is active, and logs cannot be viewed during a
                // run.
                if (btn_stop.Enabled)
                {
                    myMsgBox.show_msg("Stop process first");
                    myMsgBox.ShowDialog();
                    return;
                }

                if (e.RowIndex < 0 || e.RowIndex >= dataGridView_log.Rows.Count)
                    return;

                log_dlg = new Dlg_log();
                
                // Example: row 2 with MB_StartAddr 0x10 gives the title "Slave address: 12".
                int slave_addr = cfg_settings.modbus_data.MB_StartAddr + e.RowIndex;
                log_dlg.set_tital("Slave address: " + slave_addr.ToString("X2"));

                log_dlg.Show();
                // The dialog is shown without blocking, and then it loads the log file that
                // log_mgr holds for this row's slave index.
                log_dlg.show_file(thread_manager.log_mgr.get_file_name(e.RowIndex));
            }
            catch (Exception exp)
            {
                throw new Exception("CellDoubleClick:" + exp.Message);
            }
        }
    }
}
