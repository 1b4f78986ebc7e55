// Stand-in for the author's unpublished library myLibrary (yProtocol): only the members that src/ calls.
// Real Modbus framing: TCP with an MBAP header, RTU with CRC-16, ASCII with ':' hex LRC CR LF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using myLibrary.yTool;
using myLibrary.yProtocol.Modbus;

namespace myLibrary.yProtocol.Modbus
{
    /// <summary>One reply: the slave address (unit id) and its function code and data.</summary>
    public class adu_class
    {
        public byte slave_addr;
        public byte[] func_data_buf;
        public int func_data_len;

        public adu_class(byte slave_addr, byte[] buf, int offset, int len)
        {
            this.slave_addr = slave_addr;
            func_data_buf = new byte[len];
            Array.Copy(buf, offset, func_data_buf, 0, len);
            func_data_len = len;
        }
    }
}

namespace myLibrary.yProtocol
{
    /// <summary>Receives each frame sent or received, as hex text.</summary>
    public delegate void callback_log_data(string msg);

    public interface Interface_modbus
    {
        /// <summary>Opens the link, closing an earlier one first; throws when it can't.</summary>
        void init(bool nagle_disable);
        /// <summary>Sends the PDU to one slave; below 0 on failure.</summary>
        int send(byte slave_addr, byte[] pdu, int pdu_len);
        /// <summary>Puts the whole replies received so far in the list and returns how many; 0 when
        /// none yet, -1 when the link is lost.</summary>
        int recv(ref ArrayList adu_list);
        void stop();
    }

    static class frame_text
    {
        public static string hex(byte[] buf, int offset, int len)
        {
            return BitConverter.ToString(buf, offset, len).Replace("-", " ");
        }
    }

    public class Modbus_TCP : Interface_modbus
    {
        private string remote_ip;
        private string remote_port;
        private callback_log_data log;
        private Socket sock;
        private ushort transaction_id;
        private byte[] rx_buf = new byte[8192];
        private int rx_len;

        /// <summary>protocol is 0, Modbus TCP, the only one this class speaks.</summary>
        public Modbus_TCP(int protocol, string ip, string port, callback_log_data log)
        {
            remote_ip = ip;
            remote_port = port;
            this.log = log;
        }

        public void init(bool nagle_disable)
        {
            stop();
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                s.NoDelay = nagle_disable;
                s.Connect(IPAddress.Parse(remote_ip), int.Parse(remote_port));
            }
            catch
            {
                s.Close();
                throw;
            }
            rx_len = 0;
            sock = s;
        }

        public int send(byte slave_addr, byte[] pdu, int pdu_len)
        {
            Socket s = sock;
            if (s == null)
                return -1;
            // MBAP header: transaction id, protocol id 0, length of unit id and PDU, unit id.
            byte[] frame = new byte[7 + pdu_len];
            transaction_id++;
            frame[0] = (byte)(transaction_id >> 8);
            frame[1] = (byte)transaction_id;
            frame[4] = (byte)((pdu_len + 1) >> 8);
            frame[5] = (byte)(pdu_len + 1);
            frame[6] = slave_addr;
            Array.Copy(pdu, 0, frame, 7, pdu_len);
            try
            {
                s.Send(frame);
            }
            catch (Exception)
            {
                return -1;
            }
            log("send: " + frame_text.hex(frame, 0, frame.Length));
            return frame.Length;
        }

        public int recv(ref ArrayList adu_list)
        {
            adu_list.Clear();
            Socket s = sock;
            if (s == null)
                return -1;
            try
            {
                if (s.Poll(0, SelectMode.SelectRead))
                {
                    int n = s.Receive(rx_buf, rx_len, rx_buf.Length - rx_len, SocketFlags.None);
                    if (n == 0)
                        return -1;
                    rx_len += n;
                }
            }
            catch (Exception)
            {
                return -1;
            }
            int pos = 0;
            while (rx_len - pos >= 8)
            {
                int len = (rx_buf[pos + 4] << 8) | rx_buf[pos + 5];
                if (len < 2 || len > 254)
                {
                    // Not a Modbus TCP frame: what is buffered can't be split into frames.
                    log("recv: " + frame_text.hex(rx_buf, pos, rx_len - pos) + " (invalid)");
                    pos = rx_len;
                    break;
                }
                if (rx_len - pos < 6 + len)
                    break;
                log("recv: " + frame_text.hex(rx_buf, pos, 6 + len));
                adu_list.Add(new adu_class(rx_buf[pos + 6], rx_buf, pos + 7, len - 1));
                pos += 6 + len;
            }
            Array.Copy(rx_buf, pos, rx_buf, 0, rx_len - pos);
            rx_len -= pos;
            return adu_list.Count;
        }

        public void stop()
        {
            Socket s = sock;
            sock = null;
            if (s != null)
                s.Close();
        }
    }

    public class Modbus_Serial : Interface_modbus
    {
        private int protocol;
        private string port_name, baud_rate, parity, data_bits, stop_bits;
        private callback_log_data log;
        private SerialPort port;
        private List<byte> rx = new List<byte>();
        private byte[] read_buf = new byte[512];

        /// <summary>protocol 1 is Modbus RTU, 2 is Modbus ASCII. The strings are those of the
        /// settings: baud rate, parity NONE/EVEN/ODD/SPACE/MARK, data bits, stop bits.</summary>
        public Modbus_Serial(int protocol, string port_name, string baud_rate, string parity,
            string data_bits, string stop_bits, callback_log_data log)
        {
            this.protocol = protocol;
            this.port_name = port_name;
            this.baud_rate = baud_rate;
            this.parity = parity;
            this.data_bits = data_bits;
            this.stop_bits = stop_bits;
            this.log = log;
        }

        public void init(bool nagle_disable)
        {
            stop();
            int baud = int.Parse(baud_rate);
            SerialPort p = new SerialPort(port_name, baud, (Parity)Enum.Parse(typeof(Parity), parity, true),
                int.Parse(data_bits), (StopBits)int.Parse(stop_bits));
            // RTU frames end in a silence of 3.5 characters (11 bits each); a read that waits that
            // long for a byte closes the frame. ASCII frames end in CR LF.
            p.ReadTimeout = Math.Max(20, 38500 / baud);
            p.Open();
            rx.Clear();
            port = p;
        }

        public int send(byte slave_addr, byte[] pdu, int pdu_len)
        {
            SerialPort p = port;
            if (p == null)
                return -1;
            byte[] body = new byte[1 + pdu_len + 2];
            body[0] = slave_addr;
            Array.Copy(pdu, 0, body, 1, pdu_len);
            byte[] frame;
            string text;
            if (protocol == 2)
            {
                body[1 + pdu_len] = lrc(body, 1 + pdu_len);
                text = ":" + BitConverter.ToString(body, 0, 2 + pdu_len).Replace("-", "");
                frame = Encoding.ASCII.GetBytes(text + "\r\n");
            }
            else
            {
                ushort c = crc16(body, 1 + pdu_len);
                body[1 + pdu_len] = (byte)c;
                body[2 + pdu_len] = (byte)(c >> 8);
                frame = body;
                text = frame_text.hex(frame, 0, frame.Length);
            }
            try
            {
                p.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                return -1;
            }
            log("send: " + text);
            return frame.Length;
        }

        public int recv(ref ArrayList adu_list)
        {
            adu_list.Clear();
            SerialPort p = port;
            if (p == null || !p.IsOpen)
                return -1;
            try
            {
                int n = p.Read(read_buf, 0, read_buf.Length);
                for (int i = 0; i < n; i++)
                    rx.Add(read_buf[i]);
            }
            catch (TimeoutException)
            {
                if (protocol != 2 && rx.Count > 0)
                    take_rtu_frame(adu_list);
            }
            catch (Exception)
            {
                return -1;
            }
            if (protocol == 2)
                take_ascii_frames(adu_list);
            return adu_list.Count;
        }

        private void take_rtu_frame(ArrayList adu_list)
        {
            byte[] frame = rx.ToArray();
            rx.Clear();
            int n = frame.Length;
            bool ok = n >= 4 && crc16(frame, n - 2) == (frame[n - 2] | (frame[n - 1] << 8));
            log("recv: " + frame_text.hex(frame, 0, n) + (ok ? "" : " (CRC error)"));
            if (ok)
                adu_list.Add(new adu_class(frame[0], frame, 1, n - 3));
        }

        private void take_ascii_frames(ArrayList adu_list)
        {
            int end;
            while ((end = rx.IndexOf((byte)'\n')) >= 0)
            {
                string text = Encoding.ASCII.GetString(rx.ToArray(), 0, end + 1).TrimEnd('\r', '\n');
                rx.RemoveRange(0, end + 1);
                int start = text.IndexOf(':');
                if (start < 0)
                    continue;
                text = text.Substring(start);
                int len = 0;
                byte[] body = myConvert.text_hex_string2byte_array(text.Substring(1), ref len);
                bool ok = len >= 3 && lrc(body, len) == 0;
                log("recv: " + text + (ok ? "" : " (LRC error)"));
                if (ok)
                    adu_list.Add(new adu_class(body[0], body, 1, len - 2));
            }
        }

        public void stop()
        {
            SerialPort p = port;
            port = null;
            if (p != null)
                p.Close();
        }

        /// <summary>Two's complement of the byte sum; over a frame with its LRC it gives 0.</summary>
        private static byte lrc(byte[] buf, int len)
        {
            int sum = 0;
            for (int i = 0; i < len; i++)
                sum += buf[i];
            return (byte)(-sum);
        }

        private static ushort crc16(byte[] buf, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
