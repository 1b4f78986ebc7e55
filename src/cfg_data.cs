/*
 * Holds the simulator's settings and stores them in a UTF-8 text file of tagged lines, with one
 * "[Tag]:value" line per setting. get_cfg reads the file through read_callback. read_callback uses
 * split_cmd_data to match the start of each line against the tags in settings_tip and stores the
 * rest of the line in the matching property. save_cfg writes the same tags back in the same order.
 * The PDU command is the exception: it spans the lines between "[PDU]:" and "[PDU@@]", and
 * command_str_flag tracks that block while reading. Connection and request settings live in the
 * nested modbus_set held in modbus_data; send and log settings sit on the outer class.
 */
using System;
using myLibrary.yTool;
using myLibrary.yFiles;

namespace ModbusMasterSimulation
{
    public class cfg_data
    {
        /// <summary>
        /// Connection and request parameters. Serial port settings are kept as the exact text from
        /// the file, with no parsing or checking here.
        /// </summary>
        public class modbus_set
        {
            /// <summary>
            /// 0, 1 or 2, as in MB_PRO. It is set from the protocol name in the file.
            /// </summary>
            private Int32 _Protocol;
            private string _RIP;
            private string _RPort;
            private string _PortName;
            private string _BaudRate;
            private string _DataBits;
            private string _Parity;
            private string _StopBits;
            /// <summary>
            /// Multi-line text built by read_callback, with each gathered line ending in CRLF.
            /// </summary>
            private string _PDU_Cmd;
            /// <summary>
            /// Read and written as hex. Because it is a byte, a file value above FF makes
            /// byte.Parse throw.
            /// </summary>
            private byte _MB_StartAddr;
            private Int32 _MB_Addr_Qty;
            /// <summary>
            /// Stored in the file as "00" for false and "01" for true.
            /// </summary>
            private bool _NagleDisable;
            private Int32 _SerialRecvTmout;
            public Int32 Protocol
            {
                get { return _Protocol; }
                set { _Protocol = value; }
            }
            public string RemoteIP
            {
                get { return _RIP; }
                set { _RIP = value; }
            }
            public string RemotePort
            {
                get { return _RPort; }
                set { _RPort = value; }
            }
            public string PortName
            {
                get { return _PortName; }
                set { _PortName = value; }
            }
            public string BaudRate
            {
                get { return _BaudRate; }
                set { _BaudRate = value; }
            }
            public string DataBits
            {
                get { return _DataBits; }
                set { _DataBits = value; }
            }
            public string Parity
            {
                get { return _Parity; }
                set { _Parity = value; }
            }
            public string StopBits
            {
                get { return _StopBits; }
                set { _StopBits = value; }
            }
            public string PDU_Command
            {
                get { return _PDU_Cmd; }
                set { _PDU_Cmd = value; }
            }
            public byte MB_StartAddr
            {
                get { return _MB_StartAddr; }
                set { _MB_StartAddr = value; }
            }
            public Int32 MB_Addr_Qty
            {
                get { return _MB_Addr_Qty; }
                set { _MB_Addr_Qty = value; }
            }
            public bool NagleDisable
            {
                get { return _NagleDisable; }
                set { _NagleDisable = value; }
            }
            public Int32 SerialRecvTmout
            {
                get { return _SerialRecvTmout; }
                set { _SerialRecvTmout = value; }
            }
        }

        /// <summary>
        /// Created with the object, so get_cfg can fill it without a null check.
        /// </summary>
        public modbus_set modbus_data = new modbus_set();

        private Int32 _Send_Type;
        private Int32 _RepeatCnt;
        private Int32 _IntervalTime;

        /// <summary>
        /// A relative path, so the file is looked up in the process's current directory.
        /// </summary>
        private string _cfg_filename = "app_cfg.txt";
        private string _log_dir = "";
        private Int32 _log_content;
        /// <summary>
        /// 1 while read_callback is between the [PDU]: and [PDU@@] markers; 0 outside them.
        /// </summary>
        private Int32 command_str_flag = 0;

        public enum MB_PRO : int { MB_TCP = 0, MB_RTU = 1, MB_ASCII = 2 }
        public enum SEND_MODE : int { SEND_REPEAT = 0, SEND_INFINITY = 1 }
        /// <summary>
        /// Bit values that are combined in LogContent: 3 turns on both kinds of logging.
        /// </summary>
        public enum LOG_CTT : int { SEND_RECV = 1, DETAIL_DATA = 2 }

        public Int32 Send_Type
        {
            get { return _Send_Type; }
            set { _Send_Type = value; }
        }
        public Int32 RepeatCnt
        {
            get { return _RepeatCnt; }
            set { _RepeatCnt = value; }
        }
        public Int32 IntervalTime
        {
            get { return _IntervalTime; }
            set { _IntervalTime = value; }
        }
        public string LogDir 
        {
            get { return _log_dir; }
            set { _log_dir = value; }
        }
        public Int32 LogContent
        {
            get { return _log_content; }
            set { _log_content = value; }
        }
        /// <summary>
        /// Sized for exactly the 19 tags the constructor stores. Adding a tag needs a larger array,
        /// or the constructor throws.
        /// </summary>
        string[] settings_tip = new string[19];

        public cfg_data()
        {
            try
            {
                Int32 cnt = 0;
                // split_cmd_data checks the tags in this order and takes the first one the line
                // starts with.
                settings_tip[cnt++] = "[Modbus Protocol]:";
                settings_tip[cnt++] = "[Remote IP]:";
                settings_tip[cnt++] = "[Remote Port]:";
                settings_tip[cnt++] = "[COM]:";
                settings_tip[cnt++] = "[Baudrate]:";
                settings_tip[cnt++] = "[Parity]:";
                settings_tip[cnt++] = "[Databits]:";
                settings_tip[cnt++] = "[Stopbits]:";
                settings_tip[cnt++] = "[PDU]:";
                settings_tip[cnt++] = "[PDU@@]";
                settings_tip[cnt++] = "[StartAddr]:";
                settings_tip[cnt++] = "[Quantity]:";
                settings_tip[cnt++] = "[SendType]:";
                settings_tip[cnt++] = "[RepeatCnt]:";
                settings_tip[cnt++] = "[IntervalTime]:";
                settings_tip[cnt++] = "[LogDir]:";
                settings_tip[cnt++] = "[LogContent]:";
                settings_tip[cnt++] = "[NagleDisable]:";
                settings_tip[cnt++] = "[SerialRecvTmout]:";
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("cfg_data:" + ex.Message);
            }
        }
        /// <summary>
        /// Returns 0 on success and otherwise throws with the method name in front. A setting with
        /// no line in the file keeps its earlier value.
        /// </summary>
        public Int32 get_cfg()
        {
            txt_read rdobj = null;

            try
            {
                // Reset first, so a second load starts outside the PDU block and doesn't add to
                // the PDU text from the first load.
                this.command_str_flag = 0;
                this.modbus_data.PDU_Command = "";

                rdobj = new txt_read(this._cfg_filename, "UTF-8");
                rdobj.read_line(read_callback);

                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("cfg_data:get_cfg:" + ex.Message);
            }
            finally
            {
                if (rdobj != null)
                    rdobj.close();
            }
        }
        /// <summary>
        /// Returns the text after the tag that cmd_data starts with, and passes that tag out
        /// through tips_str. For example, "[Baudrate]:9600" gives "9600" and "[Baudrate]:". It
        /// returns null when no tag starts the line.
        /// </summary>
        private string split_cmd_data(string cmd_data, ref string tips_str)
        {
            try
            {
                for (Int32 i = 0; i < settings_tip.Length; i++)
                {
                    if (cmd_data.IndexOf(settings_tip[i]) == 0)
                    {
                        tips_str = settings_tip[i];
                        return cmd_data.Substring(tips_str.Length);
                    }
                }
                return null;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("split_cmd_data:" + ex.Message);
            }
        }
        /// <summary>
        /// Returns true for every line it gets. A parse error is rethrown with the method name in
        /// front, which ends get_cfg.
        /// </summary>
        bool read_callback(string str)
        {
            try
            {
                // Lines starting with # are comments and are skipped, even inside the PDU block.
                if (str.IndexOf("#") == 0)
                {
                    return true;
                }

                string tips_str = "";
                string data_str = null;
                data_str = split_cmd_data(str, ref tips_str);
                // Untagged lines count as PDU text only between the markers and are ignored
                // elsewhere. For example, "01 03" and "00 0A" inside the block become "01 03\r\n00
                // 0A\r\n".
                if (data_str == null)
                {
                    if (this.command_str_flag == 1)
                    {
                        this.modbus_data.PDU_Command += (str + "\r\n");
                    }
                    return true;
                }

                // Protocol text other than the three names leaves Protocol unchanged.
                if (tips_str.Equals("[Modbus Protocol]:"))
                {
                    if (data_str.Equals("Modbus TCP"))
                    {
                        this.modbus_data.Protocol = 0;
                    }
                    else if (data_str.Equals("Modbus RTU"))
                    {
                        this.modbus_data.Protocol = 1;
                    }
                    else if (data_str.Equals("Modbus ASCII"))
                    {
                        this.modbus_data.Protocol = 2;
                    }
                }
                else if (tips_str.Equals("[Remote IP]:"))
                {
                    this.modbus_data.RemoteIP = data_str;
                }
                else if (tips_str.Equals("[Remote Port]:"))
                {
                    this.modbus_data.RemotePort = data_str;
                }
                else if (tips_str.Equals("[COM]:"))
                {
                    this.modbus_data.PortName = data_str;
                }
                else if (tips_str.Equals("[Baudrate]:"))
                {
                    this.modbus_data.BaudRate = data_str;
                }
                else if (tips_str.Equals("[Parity]:"))
                {
                    this.modbus_data.Parity = data_str;
                }
                else if (tips_str.Equals("[Databits]:"))
                {
                    this.modbus_data.DataBits = data_str;
                }
                else if (tips_str.Equals("[Stopbits]:"))
                {
                    this.modbus_data.StopBits = data_str;
                }
                else if (tips_str.Equals("[PDU]:"))
                {
                    // Any text after "[PDU]:" on the marker line itself is dropped; only the lines
                    // that follow are gathered.
                    this.command_str_flag = 1;
                }
                else if (tips_str.Equals("[PDU@@]"))
                {
                    this.command_str_flag = 0;
                }
                else if (tips_str.Equals("[StartAddr]:"))
                {
                    // Parsed as hex: "0A" gives 10.
                    this.modbus_data.MB_StartAddr = byte.Parse(data_str, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                else if (tips_str.Equals("[Quantity]:"))
                {
                    // Also hex, which matches the X2 format save_cfg writes: "12C" gives 300.
                    this.modbus_data.MB_Addr_Qty = Int32.Parse(data_str, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                else if (tips_str.Equals("[SendType]:"))
                {
                    // Any value other than "Repeat" selects 1, so "Break" as written by save_cfg
                    // reads back as 1.
                    if (data_str.Equals("Repeat"))
                    {
                        this.Send_Type = 0;
                    }
                    else
                    {
                        this.Send_Type = 1;
                    }
                }
                else if (tips_str.Equals("[RepeatCnt]:"))
                {
                    this.RepeatCnt = Convert.ToInt32(data_str);
                }
                else if (tips_str.Equals("[IntervalTime]:"))
                {
                    this.IntervalTime = Convert.ToInt32(data_str);
                }
                else if (tips_str.Equals("[LogDir]:"))
                {
                    this.LogDir = data_str;
                }
                else if (tips_str.Equals("[LogContent]:"))
                {
                    // Parsed as Int16 and widened to Int32. The value holds the LOG_CTT bit flags.
                    this.LogContent = Convert.ToInt16(data_str);
                }
                else if (tips_str.Equals("[NagleDisable]:"))
                {
                    // Only exactly "00" gives false; any other text, including "0", gives true.
                    if (data_str.Equals("00"))
                    {
                        this.modbus_data.NagleDisable = false;
                    }
                    else
                    {
                        this.modbus_data.NagleDisable = true;
                    }
                }
                else if (tips_str.Equals("[SerialRecvTmout]:"))
                {
                    this.modbus_data.SerialRecvTmout = Convert.ToInt32(data_str);
                }

                return true;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("read_callback:" + ex.Message);
            }
        }
        /// <summary>
        /// Writes every setting as one tagged line in the order of settings_tip, so get_cfg can
        /// read the file back. Returns 0 or throws with the method name in front.
        /// </summary>
        public Int32 save_cfg()
        {
            txt_write wtobj = null;
            string str = null;

            try
            {
                // Written as UTF-8, the encoding get_cfg reads it with.
                wtobj = new txt_write(this._cfg_filename, false, "UTF-8");

                str = "[Modbus Protocol]:";
                // A Protocol outside 0 to 2 writes the tag with no name after it, and get_cfg then
                // leaves Protocol unchanged.
                if (modbus_data.Protocol == 0)
                {
                    str += "Modbus TCP";
                }
                else if (modbus_data.Protocol == 1)
                {
                    str += "Modbus RTU";
                }
                else if (modbus_data.Protocol == 2)
                {
                    str += "Modbus ASCII";
                }
                wtobj.write_line(str);

                str = "[Remote IP]:" + modbus_data.RemoteIP;
                wtobj.write_line(str);

                str = "[Remote Port]:" + modbus_data.RemotePort;
                wtobj.write_line(str);

                str = "[COM]:" + modbus_data.PortName;
                wtobj.write_line(str);

                str = "[Baudrate]:" + modbus_data.BaudRate;
                wtobj.write_line(str);

                str = "[Parity]:" + modbus_data.Parity;
                wtobj.write_line(str);

                str = "[Databits]:" + modbus_data.DataBits;
                wtobj.write_line(str);

                str = "[Stopbits]:" + modbus_data.StopBits;
                wtobj.write_line(str);

                // The PDU block is written as a marker, the command lines, then the end marker,
                // which is the form read_callback expects when it gathers lines. The line break
                // read_callback adds after the last line is dropped, so a reload doesn't grow it.
                str = "[PDU]:" + "\r\n" + modbus_data.PDU_Command.TrimEnd('\r', '\n') + "\r\n" + "[PDU@@]";
                wtobj.write_line(str);

                // X2 pads to at least two hex digits, so 5 is written as "05".
                str = "[StartAddr]:" + modbus_data.MB_StartAddr.ToString("X2");
                wtobj.write_line(str);

                // X2 sets only a minimum width, so 300 is written in full as "12C".
                str = "[Quantity]:" + modbus_data.MB_Addr_Qty.ToString("X2");
                wtobj.write_line(str);

                str = "[SendType]:";
                if (Send_Type == 0)
                {
                    str += "Repeat";
                }
                else
                {
                    // Any value other than 0 is written as "Break".
                    str += "Break";
                }
                wtobj.write_line(str);



                str = "[RepeatCnt]:" + RepeatCnt.ToString();
                wtobj.write_line(str);

                str = "[IntervalTime]:" + IntervalTime.ToString();
                wtobj.write_line(str);

                str = "[LogDir]:" + LogDir;
                wtobj.write_line(str);

                str = "[LogContent]:" + LogContent.ToString();
                wtobj.write_line(str);

                str = "[NagleDisable]:";
                if (modbus_data.NagleDisable)
                {
                    str += "01";
                }
                else
                {
                    str += "00";
                }
                wtobj.write_line(str);

                str = "[SerialRecvTmout]:" + modbus_data.SerialRecvTmout.ToString();
                wtobj.write_line(str);

                // Flushed here on success; the finally block closes the writer on every path.
                wtobj.flush();

                return 0;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("cfg_data:save_cfg:" + ex.Message);
            }
            finally
            {
                if (wtobj != null)
                    wtobj.close();
            }
        }
    }
}
