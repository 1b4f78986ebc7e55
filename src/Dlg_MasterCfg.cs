/*
 * Holds a modal dialog that edits the Modbus master settings in a cfg_data object and builds a PDU
 * command as hex text. The constructor keeps the passed settings in cfg_settings, and the Shown
 * handler copies its modbus_data values into the controls. The protocol combo switches between the
 * TCP and serial panels, and the function-code combo switches between the three parameter panels.
 * Each of these switches calls make_command, which writes the command into txt_cmd. Next runs
 * check_input, which validates the controls, writes them back into cfg_settings.modbus_data, and
 * closes the dialog with OK only when every check passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Globalization;
using myLibrary.yTool;
using myLibrary.yForms;

namespace ModbusMasterSimulation
{
    /// <summary>
    /// Designer-built form. The parameter panels for the function codes (panel_f1, panel_f5,
    /// panel_f15) share one spot in groupBox1, and the TCP and serial panels share one spot in
    /// groupBox2. Only one panel of each group is made visible at a time.
    /// </summary>
    public class Dlg_MasterCfg : Form
    {
        /// <summary>
        /// Designer component container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dlg_MasterCfg));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox_pro_type = new System.Windows.Forms.ComboBox();
            this.panel_serial = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbBox_stopbits = new System.Windows.Forms.ComboBox();
            this.cmbBox_databits = new System.Windows.Forms.ComboBox();
            this.cmbBox_parity = new System.Windows.Forms.ComboBox();
            this.cmbBox_baud = new System.Windows.Forms.ComboBox();
            this.cmbBox_com = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panel_tcp = new System.Windows.Forms.Panel();
            this.txt_rip = new System.Windows.Forms.TextBox();
            this.txt_rport = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txt_cmd = new System.Windows.Forms.TextBox();
            this.panel_f5 = new System.Windows.Forms.Panel();
            this.mTextBox_f5_addr = new System.Windows.Forms.MaskedTextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.cmbBox_ov = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.panel_f15 = new System.Windows.Forms.Panel();
            this.mTextBox_f15_value = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_bytecnt = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_qty = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_addr = new System.Windows.Forms.MaskedTextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.btn_adu = new System.Windows.Forms.Button();
            this.panel_f1 = new System.Windows.Forms.Panel();
            this.mTextBox_f1_qty = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f1_start_addr = new System.Windows.Forms.MaskedTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbBox_func_code = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btn_next = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label35 = new System.Windows.Forms.Label();
            this.mtxt_qty = new System.Windows.Forms.MaskedTextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.mtxt_start_addr = new System.Windows.Forms.MaskedTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.panel_serial.SuspendLayout();
            this.panel_tcp.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel_f5.SuspendLayout();
            this.panel_f15.SuspendLayout();
            this.panel_f1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBox_pro_type);
            this.groupBox2.Controls.Add(this.panel_serial);
            this.groupBox2.Controls.Add(this.panel_tcp);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(8, 7);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(275, 267);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Protocol";
            // 
            // comboBox_pro_type
            // 
            this.comboBox_pro_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_pro_type.FormattingEnabled = true;
            this.comboBox_pro_type.Items.AddRange(new object[] {
            "Modbus TCP",
            "Modbus RTU",
            "Modbus ASCII"});
            this.comboBox_pro_type.Location = new System.Drawing.Point(114, 18);
            this.comboBox_pro_type.Name = "comboBox_pro_type";
            this.comboBox_pro_type.Size = new System.Drawing.Size(148, 33);
            this.comboBox_pro_type.TabIndex = 0;
            this.comboBox_pro_type.SelectedIndexChanged += new System.EventHandler(this.comboBox_pro_type_SelectedIndexChanged);
            // 
            // panel_serial
            // 
            this.panel_serial.BackColor = System.Drawing.Color.Transparent;
            this.panel_serial.Controls.Add(this.label12);
            this.panel_serial.Controls.Add(this.label11);
            this.panel_serial.Controls.Add(this.label10);
            this.panel_serial.Controls.Add(this.label9);
            this.panel_serial.Controls.Add(this.cmbBox_stopbits);
            this.panel_serial.Controls.Add(this.cmbBox_databits);
            this.panel_serial.Controls.Add(this.cmbBox_parity);
            this.panel_serial.Controls.Add(this.cmbBox_baud);
            this.panel_serial.Controls.Add(this.cmbBox_com);
            this.panel_serial.Controls.Add(this.label8);
            this.panel_serial.Location = new System.Drawing.Point(14, 60);
            this.panel_serial.Name = "panel_serial";
            this.panel_serial.Size = new System.Drawing.Size(253, 191);
            this.panel_serial.TabIndex = 4;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(5, 158);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(84, 25);
            this.label12.TabIndex = 9;
            this.label12.Text = "Stopbits:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(5, 120);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(85, 25);
            this.label11.TabIndex = 8;
            this.label11.Text = "Databits:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(5, 82);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(64, 25);
            this.label10.TabIndex = 7;
            this.label10.Text = "Parity:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(5, 45);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(92, 25);
            this.label9.TabIndex = 6;
            this.label9.Text = "Baudrate:";
            // 
            // cmbBox_stopbits
            // 
            this.cmbBox_stopbits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_stopbits.FormattingEnabled = true;
            this.cmbBox_stopbits.Items.AddRange(new object[] {
            "1",
            "2"});
            this.cmbBox_stopbits.Location = new System.Drawing.Point(113, 153);
            this.cmbBox_stopbits.Name = "cmbBox_stopbits";
            this.cmbBox_stopbits.Size = new System.Drawing.Size(135, 33);
            this.cmbBox_stopbits.TabIndex = 5;
            // 
            // cmbBox_databits
            // 
            this.cmbBox_databits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_databits.FormattingEnabled = true;
            this.cmbBox_databits.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.cmbBox_databits.Location = new System.Drawing.Point(113, 116);
            this.cmbBox_databits.Name = "cmbBox_databits";
            this.cmbBox_databits.Size = new System.Drawing.Size(135, 33);
            this.cmbBox_databits.TabIndex = 4;
            // 
            // cmbBox_parity
            // 
            this.cmbBox_parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_parity.FormattingEnabled = true;
            this.cmbBox_parity.Items.AddRange(new object[] {
            "NONE",
            "EVEN",
            "ODD",
            "SPACE",
            "MARK"});
            this.cmbBox_parity.Location = new System.Drawing.Point(113, 79);
            this.cmbBox_parity.Name = "cmbBox_parity";
            this.cmbBox_parity.Size = new System.Drawing.Size(135, 33);
            this.cmbBox_parity.TabIndex = 3;
            // 
            // cmbBox_baud
            // 
            this.cmbBox_baud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_baud.FormattingEnabled = true;
            this.cmbBox_baud.Items.AddRange(new object[] {
            "921600",
            "460800",
            "230400",
            "115200",
            "57600",
            "38400",
            "19200",
            "9600",
            "7200",
            "4800",
            "2400",
            "1200",
            "300"});
            this.cmbBox_baud.Location = new System.Drawing.Point(113, 42);
            this.cmbBox_baud.Name = "cmbBox_baud";
            this.cmbBox_baud.Size = new System.Drawing.Size(135, 33);
            this.cmbBox_baud.TabIndex = 2;
            // 
            // cmbBox_com
            // 
            this.cmbBox_com.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_com.FormattingEnabled = true;
            this.cmbBox_com.Location = new System.Drawing.Point(113, 5);
            this.cmbBox_com.Name = "cmbBox_com";
            this.cmbBox_com.Size = new System.Drawing.Size(135, 33);
            this.cmbBox_com.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 8);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(59, 25);
            this.label8.TabIndex = 0;
            this.label8.Text = "COM:";
            // 
            // panel_tcp
            // 
            this.panel_tcp.BackColor = System.Drawing.Color.Transparent;
            this.panel_tcp.Controls.Add(this.txt_rip);
            this.panel_tcp.Controls.Add(this.txt_rport);
            this.panel_tcp.Controls.Add(this.label3);
            this.panel_tcp.Controls.Add(this.label2);
            this.panel_tcp.Location = new System.Drawing.Point(8, 113);
            this.panel_tcp.Name = "panel_tcp";
            this.panel_tcp.Size = new System.Drawing.Size(259, 85);
            this.panel_tcp.TabIndex = 2;
            // 
            // txt_rip
            // 
            this.txt_rip.Location = new System.Drawing.Point(103, 7);
            this.txt_rip.Name = "txt_rip";
            this.txt_rip.Size = new System.Drawing.Size(148, 32);
            this.txt_rip.TabIndex = 14;
            this.txt_rip.Text = "255.255.255.255";
            // 
            // txt_rport
            // 
            this.txt_rport.Location = new System.Drawing.Point(129, 44);
            this.txt_rport.MaxLength = 5;
            this.txt_rport.Name = "txt_rport";
            this.txt_rport.Size = new System.Drawing.Size(122, 32);
            this.txt_rport.TabIndex = 13;
            this.txt_rport.TabStop = false;
            this.txt_rport.Text = "502";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 25);
            this.label3.TabIndex = 2;
            this.label3.Text = "Remote Port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "Remote IP:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.panel_f5);
            this.groupBox1.Controls.Add(this.panel_f15);
            this.groupBox1.Controls.Add(this.btn_adu);
            this.groupBox1.Controls.Add(this.panel_f1);
            this.groupBox1.Controls.Add(this.cmbBox_func_code);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(289, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(394, 402);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Modbus Protocol Data Unit (PDU)";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txt_cmd);
            this.groupBox3.Location = new System.Drawing.Point(6, 245);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(382, 151);
            this.groupBox3.TabIndex = 21;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Function Code + Data (hex code)";
            // 
            // txt_cmd
            // 
            this.txt_cmd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_cmd.Location = new System.Drawing.Point(3, 21);
            this.txt_cmd.Multiline = true;
            this.txt_cmd.Name = "txt_cmd";
            this.txt_cmd.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_cmd.Size = new System.Drawing.Size(376, 127);
            this.txt_cmd.TabIndex = 0;
            // 
            // panel_f5
            // 
            this.panel_f5.BackColor = System.Drawing.Color.Transparent;
            this.panel_f5.Controls.Add(this.mTextBox_f5_addr);
            this.panel_f5.Controls.Add(this.label20);
            this.panel_f5.Controls.Add(this.label15);
            this.panel_f5.Controls.Add(this.cmbBox_ov);
            this.panel_f5.Controls.Add(this.label14);
            this.panel_f5.Controls.Add(this.label13);
            this.panel_f5.Location = new System.Drawing.Point(11, 59);
            this.panel_f5.Name = "panel_f5";
            this.panel_f5.Size = new System.Drawing.Size(374, 81);
            this.panel_f5.TabIndex = 9;
            // 
            // mTextBox_f5_addr
            // 
            this.mTextBox_f5_addr.Location = new System.Drawing.Point(176, 4);
            this.mTextBox_f5_addr.Mask = "aaaa";
            this.mTextBox_f5_addr.Name = "mTextBox_f5_addr";
            this.mTextBox_f5_addr.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f5_addr.TabIndex = 21;
            this.mTextBox_f5_addr.Text = "0000";
            this.mTextBox_f5_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f5_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f5_addr_KeyPress);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(148, 6);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(31, 25);
            this.label20.TabIndex = 12;
            this.label20.Text = "0x";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(223, 7);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(151, 25);
            this.label15.TabIndex = 4;
            this.label15.Text = "(0x0000~0xFFFF)";
            // 
            // cmbBox_ov
            // 
            this.cmbBox_ov.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_ov.FormattingEnabled = true;
            this.cmbBox_ov.Items.AddRange(new object[] {
            "ON  (0xFF00)",
            "OFF (0x0000)"});
            this.cmbBox_ov.Location = new System.Drawing.Point(153, 39);
            this.cmbBox_ov.Name = "cmbBox_ov";
            this.cmbBox_ov.Size = new System.Drawing.Size(148, 33);
            this.cmbBox_ov.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 42);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(128, 25);
            this.label14.TabIndex = 2;
            this.label14.Text = "Output Value:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(2, 6);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(147, 25);
            this.label13.TabIndex = 0;
            this.label13.Text = "Output Address:";
            // 
            // panel_f15
            // 
            this.panel_f15.BackColor = System.Drawing.Color.Transparent;
            this.panel_f15.Controls.Add(this.mTextBox_f15_value);
            this.panel_f15.Controls.Add(this.mTextBox_f15_bytecnt);
            this.panel_f15.Controls.Add(this.mTextBox_f15_qty);
            this.panel_f15.Controls.Add(this.mTextBox_f15_addr);
            this.panel_f15.Controls.Add(this.label32);
            this.panel_f15.Controls.Add(this.label31);
            this.panel_f15.Controls.Add(this.label30);
            this.panel_f15.Controls.Add(this.label29);
            this.panel_f15.Controls.Add(this.label28);
            this.panel_f15.Controls.Add(this.label27);
            this.panel_f15.Controls.Add(this.label21);
            this.panel_f15.Controls.Add(this.label22);
            this.panel_f15.Controls.Add(this.label23);
            this.panel_f15.Controls.Add(this.label24);
            this.panel_f15.Controls.Add(this.label25);
            this.panel_f15.Controls.Add(this.label26);
            this.panel_f15.Location = new System.Drawing.Point(11, 60);
            this.panel_f15.Name = "panel_f15";
            this.panel_f15.Size = new System.Drawing.Size(374, 144);
            this.panel_f15.TabIndex = 10;
            // 
            // mTextBox_f15_value
            // 
            this.mTextBox_f15_value.Location = new System.Drawing.Point(176, 106);
            this.mTextBox_f15_value.Mask = "aaaa";
            this.mTextBox_f15_value.Name = "mTextBox_f15_value";
            this.mTextBox_f15_value.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f15_value.TabIndex = 23;
            this.mTextBox_f15_value.Text = "0000";
            this.mTextBox_f15_value.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_value.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f15_value_KeyPress);
            // 
            // mTextBox_f15_bytecnt
            // 
            this.mTextBox_f15_bytecnt.Location = new System.Drawing.Point(176, 71);
            this.mTextBox_f15_bytecnt.Mask = "aa";
            this.mTextBox_f15_bytecnt.Name = "mTextBox_f15_bytecnt";
            this.mTextBox_f15_bytecnt.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f15_bytecnt.TabIndex = 22;
            this.mTextBox_f15_bytecnt.Text = "01";
            this.mTextBox_f15_bytecnt.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_bytecnt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f15_bytecnt_KeyPress);
            // 
            // mTextBox_f15_qty
            // 
            this.mTextBox_f15_qty.Location = new System.Drawing.Point(176, 37);
            this.mTextBox_f15_qty.Mask = "aaaa";
            this.mTextBox_f15_qty.Name = "mTextBox_f15_qty";
            this.mTextBox_f15_qty.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f15_qty.TabIndex = 21;
            this.mTextBox_f15_qty.Text = "0008";
            this.mTextBox_f15_qty.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_qty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f15_qty_KeyPress);
            // 
            // mTextBox_f15_addr
            // 
            this.mTextBox_f15_addr.Location = new System.Drawing.Point(176, 4);
            this.mTextBox_f15_addr.Mask = "aaaa";
            this.mTextBox_f15_addr.Name = "mTextBox_f15_addr";
            this.mTextBox_f15_addr.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f15_addr.TabIndex = 20;
            this.mTextBox_f15_addr.Text = "0000";
            this.mTextBox_f15_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f15_addr_KeyPress);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(223, 109);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(151, 25);
            this.label32.TabIndex = 19;
            this.label32.Text = "(0x0000~0xFFFF)";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(148, 109);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(31, 25);
            this.label31.TabIndex = 17;
            this.label31.Text = "0x";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(3, 109);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(128, 25);
            this.label30.TabIndex = 16;
            this.label30.Text = "Output Value:";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(223, 74);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(113, 25);
            this.label29.TabIndex = 15;
            this.label29.Text = "(0x01~0xFF)";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(148, 74);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(31, 25);
            this.label28.TabIndex = 13;
            this.label28.Text = "0x";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(3, 74);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(108, 25);
            this.label27.TabIndex = 12;
            this.label27.Text = "Byte Count:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(148, 40);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(31, 25);
            this.label21.TabIndex = 11;
            this.label21.Text = "0x";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(223, 7);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(151, 25);
            this.label22.TabIndex = 8;
            this.label22.Text = "(0x0000~0xFFFF)";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(148, 7);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(31, 25);
            this.label23.TabIndex = 10;
            this.label23.Text = "0x";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(223, 40);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(158, 25);
            this.label24.TabIndex = 9;
            this.label24.Text = "(0x0001~0x07D0)";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(3, 7);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(154, 25);
            this.label25.TabIndex = 4;
            this.label25.Text = "Starting Address:";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(3, 40);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(88, 25);
            this.label26.TabIndex = 6;
            this.label26.Text = "Quantity:";
            // 
            // btn_adu
            // 
            this.btn_adu.Location = new System.Drawing.Point(259, 209);
            this.btn_adu.Name = "btn_adu";
            this.btn_adu.Size = new System.Drawing.Size(122, 34);
            this.btn_adu.TabIndex = 1;
            this.btn_adu.Text = "Make PDU";
            this.btn_adu.UseVisualStyleBackColor = true;
            this.btn_adu.Click += new System.EventHandler(this.btn_adu_Click);
            // 
            // panel_f1
            // 
            this.panel_f1.BackColor = System.Drawing.Color.Transparent;
            this.panel_f1.Controls.Add(this.mTextBox_f1_qty);
            this.panel_f1.Controls.Add(this.mTextBox_f1_start_addr);
            this.panel_f1.Controls.Add(this.label19);
            this.panel_f1.Controls.Add(this.label16);
            this.panel_f1.Controls.Add(this.label18);
            this.panel_f1.Controls.Add(this.label17);
            this.panel_f1.Controls.Add(this.label6);
            this.panel_f1.Controls.Add(this.label7);
            this.panel_f1.Location = new System.Drawing.Point(11, 63);
            this.panel_f1.Name = "panel_f1";
            this.panel_f1.Size = new System.Drawing.Size(374, 72);
            this.panel_f1.TabIndex = 8;
            // 
            // mTextBox_f1_qty
            // 
            this.mTextBox_f1_qty.Location = new System.Drawing.Point(176, 37);
            this.mTextBox_f1_qty.Mask = "aaaa";
            this.mTextBox_f1_qty.Name = "mTextBox_f1_qty";
            this.mTextBox_f1_qty.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f1_qty.TabIndex = 15;
            this.mTextBox_f1_qty.Text = "0008";
            this.mTextBox_f1_qty.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f1_qty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f1_qty_KeyPress);
            // 
            // mTextBox_f1_start_addr
            // 
            this.mTextBox_f1_start_addr.Location = new System.Drawing.Point(176, 2);
            this.mTextBox_f1_start_addr.Mask = "aaaa";
            this.mTextBox_f1_start_addr.Name = "mTextBox_f1_start_addr";
            this.mTextBox_f1_start_addr.Size = new System.Drawing.Size(48, 32);
            this.mTextBox_f1_start_addr.TabIndex = 14;
            this.mTextBox_f1_start_addr.Text = "0000";
            this.mTextBox_f1_start_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f1_start_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTextBox_f1_start_addr_KeyPress);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(148, 40);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(31, 25);
            this.label19.TabIndex = 11;
            this.label19.Text = "0x";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(223, 5);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(151, 25);
            this.label16.TabIndex = 8;
            this.label16.Text = "(0x0000~0xFFFF)";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(148, 5);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(31, 25);
            this.label18.TabIndex = 10;
            this.label18.Text = "0x";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(223, 40);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(158, 25);
            this.label17.TabIndex = 9;
            this.label17.Text = "(0x0001~0x07D0)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 5);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(154, 25);
            this.label6.TabIndex = 4;
            this.label6.Text = "Starting Address:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 40);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 25);
            this.label7.TabIndex = 6;
            this.label7.Text = "Quantity:";
            // 
            // cmbBox_func_code
            // 
            this.cmbBox_func_code.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_func_code.FormattingEnabled = true;
            this.cmbBox_func_code.Items.AddRange(new object[] {
            "0x01 Read Coils for DO",
            "0x02 Read Discrete Inputs for DI",
            "0x05 Write Single Coil",
            "0x0F Write Multiple Coils"});
            this.cmbBox_func_code.Location = new System.Drawing.Point(136, 24);
            this.cmbBox_func_code.Name = "cmbBox_func_code";
            this.cmbBox_func_code.Size = new System.Drawing.Size(245, 33);
            this.cmbBox_func_code.TabIndex = 3;
            this.cmbBox_func_code.SelectedIndexChanged += new System.EventHandler(this.cmbBox_func_code_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 27);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(131, 25);
            this.label5.TabIndex = 2;
            this.label5.Text = "Function code";
            // 
            // btn_next
            // 
            this.btn_next.Image = ((System.Drawing.Image)(resources.GetObject("btn_next.Image")));
            this.btn_next.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_next.Location = new System.Drawing.Point(689, 246);
            this.btn_next.Name = "btn_next";
            this.btn_next.Size = new System.Drawing.Size(78, 67);
            this.btn_next.TabIndex = 22;
            this.btn_next.Text = "Next...";
            this.btn_next.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_next.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btn_next.UseVisualStyleBackColor = true;
            this.btn_next.Click += new System.EventHandler(this.btn_next_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Image = ((System.Drawing.Image)(resources.GetObject("btn_cancel.Image")));
            this.btn_cancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_cancel.Location = new System.Drawing.Point(689, 319);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(78, 67);
            this.btn_cancel.TabIndex = 23;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_cancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label35);
            this.groupBox4.Controls.Add(this.mtxt_qty);
            this.groupBox4.Controls.Add(this.label34);
            this.groupBox4.Controls.Add(this.mtxt_start_addr);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.label33);
            this.groupBox4.Location = new System.Drawing.Point(8, 280);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(275, 129);
            this.groupBox4.TabIndex = 21;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Slave Address or Unit ID";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(164, 39);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(31, 25);
            this.label35.TabIndex = 7;
            this.label35.Text = "0x";
            // 
            // mtxt_qty
            // 
            this.mtxt_qty.Location = new System.Drawing.Point(195, 71);
            this.mtxt_qty.Mask = "aa";
            this.mtxt_qty.Name = "mtxt_qty";
            this.mtxt_qty.Size = new System.Drawing.Size(67, 32);
            this.mtxt_qty.TabIndex = 6;
            this.mtxt_qty.Text = "01";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(164, 74);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(31, 25);
            this.label34.TabIndex = 5;
            this.label34.Text = "0x";
            // 
            // mtxt_start_addr
            // 
            this.mtxt_start_addr.Location = new System.Drawing.Point(195, 36);
            this.mtxt_start_addr.Mask = "aa";
            this.mtxt_start_addr.Name = "mtxt_start_addr";
            this.mtxt_start_addr.Size = new System.Drawing.Size(67, 32);
            this.mtxt_start_addr.TabIndex = 4;
            this.mtxt_start_addr.Text = "01";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 25);
            this.label4.TabIndex = 1;
            this.label4.Text = "Quantity:";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(7, 39);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(154, 25);
            this.label33.TabIndex = 0;
            this.label33.Text = "Starting Address:";
            // 
            // Dlg_MasterCfg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(775, 415);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_next);
            this.Controls.Add(this.groupBox2);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_MasterCfg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Modbus Master Configure";
            this.Shown += new System.EventHandler(this.Dlg_MasterCfg_Shown);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel_serial.ResumeLayout(false);
            this.panel_serial.PerformLayout();
            this.panel_tcp.ResumeLayout(false);
            this.panel_tcp.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel_f5.ResumeLayout(false);
            this.panel_f5.PerformLayout();
            this.panel_f15.ResumeLayout(false);
            this.panel_f15.PerformLayout();
            this.panel_f1.ResumeLayout(false);
            this.panel_f1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Item order matters: index 0 is "Modbus TCP", 1 is RTU and 2 is ASCII. The Shown handler
        /// and check_input both map Protocol values onto these indices.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox_pro_type;
        private System.Windows.Forms.Panel panel_serial;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbBox_stopbits;
        private System.Windows.Forms.ComboBox cmbBox_databits;
        private System.Windows.Forms.ComboBox cmbBox_parity;
        private System.Windows.Forms.ComboBox cmbBox_baud;
        private System.Windows.Forms.ComboBox cmbBox_com;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel_tcp;
        private System.Windows.Forms.TextBox txt_rport;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_adu;
        private System.Windows.Forms.Panel panel_f15;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_value;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_bytecnt;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_qty;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_addr;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Panel panel_f5;
        private System.Windows.Forms.MaskedTextBox mTextBox_f5_addr;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox cmbBox_ov;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel panel_f1;
        private System.Windows.Forms.MaskedTextBox mTextBox_f1_qty;
        private System.Windows.Forms.MaskedTextBox mTextBox_f1_start_addr;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Indices 0 to 3 select function codes 0x01, 0x02, 0x05 and 0x0F. The visibility switch
        /// and make_command both branch on the index, not on the text.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbBox_func_code;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Multiline hex command text. make_command fills it, the user may edit it, and check_input
        /// stores it as PDU_Command.
        /// </summary>
        private System.Windows.Forms.TextBox txt_cmd;
        private System.Windows.Forms.Button btn_next;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.TextBox txt_rip;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label33;
        /// <summary>
        /// Two-character hex quantity for the slave address range. It keeps the default text
        /// format, so unfilled prompt positions are left out and shorten the text.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxt_qty;
        private System.Windows.Forms.Label label34;
        /// <summary>
        /// Two-character hex starting slave address, parsed as a byte in check_input.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxt_start_addr;
        private System.Windows.Forms.Label label35;

        /// <summary>
        /// One message box instance, reused for every error shown by this dialog.
        /// </summary>
        private Form_myMsg myMsgBox;
        /// <summary>
        /// The settings object this dialog reads in Shown and writes in check_input.
        /// </summary>
        private cfg_data cfg_settings;

        /// <summary>
        /// Builds the controls and keeps the settings. Any failure is rethrown as a new exception
        /// carrying only the prefixed message.
        /// </summary>
        public Dlg_MasterCfg(ref cfg_data settings)
        {
            try
            {
                InitializeComponent();
                myMsgBox = new Form_myMsg();
                cfg_settings = settings;
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_MasterCfg:" + ex.Message);
            }
        }


        /// <summary>
        /// Switches the protocol panels. For TCP it shows panel_tcp and returns at once. For RTU or
        /// ASCII it first refills the COM list and selects the saved port. If no port exists, or
        /// enumeration throws, it reports this and sets the combo back to item 0. Because that
        /// changes the selection, this handler runs again and takes the TCP branch.
        /// </summary>
        private void comboBox_pro_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (comboBox_pro_type.Text.Equals("Modbus TCP") == true)
                {
                    panel_tcp.Visible = true;
                    panel_serial.Visible = false;
                    // Moves the visible panel up under the Type row, since both panels are placed
                    // in the same group box.
                    panel_tcp.Location = new Point(10, 50);
                    return;
                }
                // Cleared first so that repeated switches to a serial protocol don't add the ports
                // again.
                cmbBox_com.Items.Clear();
                try
                {
                    string[] myports = SerialPort.GetPortNames();
                    // Stays 0 when no port matches the saved PortName, so the first listed port is
                    // chosen. For example, with ports COM3 and COM5 and a saved PortName of COM5,
                    // it becomes 1.
                    int whicher = 0;
                    for (int i = 0; i < myports.Length; i++)
                    {
                        cmbBox_com.Items.Add(myports[i]);
                        if (cfg_settings.modbus_data.PortName.Equals(myports[i]) == true)
                        {
                            whicher = i;
                        }
                    }
                    // With no ports the loop adds nothing, so indexing Items further down would
                    // fail. Hence the early exit.
                    if (myports.Length <= 0)
                    {
                        myMsgBox.show_msg("No serial port detected\r\nPlease insert serial port and try again");
                        myMsgBox.ShowDialog();
                        comboBox_pro_type.Text = comboBox_pro_type.Items[0].ToString();
                        return;
                    }
                    cmbBox_com.Text = cmbBox_com.Items[whicher].ToString();
                }
                catch (Exception eex)
                {
                    myMsgBox.show_msg("GetPortNames exception: " + eex.Message + "\r\n");
                    myMsgBox.ShowDialog();
                    comboBox_pro_type.Text = comboBox_pro_type.Items[0].ToString();
                    return;
                }
                // Reached only when at least one port was listed and selected.
                panel_tcp.Visible = false;
                panel_serial.Visible = true;
                panel_serial.Location = new Point(14, 54);
            }
            catch (Exception ex)
            {
                throw new Exception("type SelectedIndexChanged:" + ex.Message);
            }
        }

        /// <summary>
        /// Loads the saved settings into the controls. Setting SelectedIndex fires the protocol
        /// handler, which fills the COM list. Selecting function code item 0 fires make_command,
        /// which overwrites txt_cmd. For that reason the saved PDU_Command is assigned afterwards,
        /// so the saved command is what the user sees.
        /// </summary>
        private void Dlg_MasterCfg_Shown(object sender, EventArgs e)
        {
            try
            {
                comboBox_pro_type.SelectedIndex = cfg_settings.modbus_data.Protocol;
                cmbBox_func_code.Text = cmbBox_func_code.Items[0].ToString();
                cmbBox_ov.Text = cmbBox_ov.Items[0].ToString();

    //// TCP
                txt_rip.Text = cfg_settings.modbus_data.RemoteIP;
                txt_rport.Text = cfg_settings.modbus_data.RemotePort;

    //// RTU & ASCII
                cmbBox_baud.Text = cfg_settings.modbus_data.BaudRate;
                cmbBox_parity.Text = cfg_settings.modbus_data.Parity;
                cmbBox_databits.Text = cfg_settings.modbus_data.DataBits;
                cmbBox_stopbits.Text = cfg_settings.modbus_data.StopBits;

                txt_cmd.Text = cfg_settings.modbus_data.PDU_Command;
                // Formats the byte as two uppercase hex digits. For example, 1 becomes "01" and 31
                // becomes "1F", which fits the two-character mask.
                mtxt_start_addr.Text = cfg_settings.modbus_data.MB_StartAddr.ToString("X2");
                mtxt_qty.Text = cfg_settings.modbus_data.MB_Addr_Qty.ToString("X2");
            }
            catch (Exception ex)
            {
                throw new Exception("MasterCfg_Shown:" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the panel for the chosen function code and rebuilds the command. Codes 0x01 and
        /// 0x02 both take a starting address and a quantity, so they share panel_f1. Each visible
        /// panel is moved to the same point.
        /// </summary>
        private void cmbBox_func_code_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbBox_func_code.SelectedIndex == 0 || cmbBox_func_code.SelectedIndex == 1)
                {
                    panel_f1.Visible = true;
                    panel_f5.Visible = false;
                    panel_f15.Visible = false;
                    panel_f1.Location = new Point(14, 57);
                }
                else if (cmbBox_func_code.SelectedIndex == 2)
                {
                    panel_f5.Visible = true;
                    panel_f1.Visible = false;
                    panel_f15.Visible = false;
                    panel_f5.Location = new Point(14, 57);
                }
                else if (cmbBox_func_code.SelectedIndex == 3)
                {
                    panel_f15.Visible = true;
                    panel_f1.Visible = false;
                    panel_f5.Visible = false;
                    panel_f15.Location = new Point(14, 57);
                }
                // Runs even when the index fits none of the branches. make_command then returns
                // without changing txt_cmd.
                make_command();
            }
            catch (Exception ex)
            {
                throw new Exception("func_code_SelectedIndexChanged:" + ex.Message);
            }
        }
        /// <summary>
        /// Builds the command text for the selected function code. Each mask uses
        /// IncludePromptAndLiterals, so any position the user left empty still shows the prompt
        /// '_'. A '_' therefore means a field is incomplete; in that case a message is shown and
        /// txt_cmd is left as it was.
        /// </summary>
        private void make_command()
        {
            string strCmd="";
            // Is -1 when no function code is selected. It then falls through to the final else and
            // returns.
            int fd_code = cmbBox_func_code.SelectedIndex;

            try
            {
                if (fd_code == 0)
                {
                    if (mTextBox_f1_start_addr.Text.IndexOf('_') >= 0 || mTextBox_f1_qty.Text.IndexOf('_') >= 0)
                    {
                        myMsgBox.show_msg("Starting Address or Quantity invalid\r\n");
                        myMsgBox.ShowDialog();
                        return;
                    }
                }
                else if (fd_code == 1)
                {
                    if (mTextBox_f1_start_addr.Text.IndexOf('_') >= 0 || mTextBox_f1_qty.Text.IndexOf('_') >= 0)
                    {
                        myMsgBox.show_msg("Starting Address or Quantity invalid");
                        myMsgBox.ShowDialog();
                        return;
                    }
                }
                else if (fd_code == 2)
                {
                    if (mTextBox_f5_addr.Text.IndexOf('_') >= 0)
                    {
                        myMsgBox.show_msg("Output Address invalid");
                        myMsgBox.ShowDialog();
                        return;
                    }
                }
                else if (fd_code == 3)
                {
                    if (mTextBox_f15_addr.Text.IndexOf('_') >= 0 || mTextBox_f15_qty.Text.IndexOf('_') >= 0)
                    {
                        myMsgBox.show_msg("Starting Address or Quantity invalid");
                        myMsgBox.ShowDialog();
                        return;
                    }
                    if (mTextBox_f15_bytecnt.Text.IndexOf('_') >= 0 || mTextBox_f15_value.Text.IndexOf('_') >= 0)
                    {
                        myMsgBox.show_msg("Byte Count or Output Value invalid");
                        myMsgBox.ShowDialog();
                        return;
                    }
                }
                else
                    return;
                // Cleared only after validation passes, so rejected input keeps the previous
                // command visible.
                txt_cmd.Clear();

                if (fd_code == 0)
                {
                    // The four-digit fields are inserted exactly as typed. With defaults, code
                    // 0x01 gives "01 0000 0008".
                    strCmd += "01 " + mTextBox_f1_start_addr.Text + " " + mTextBox_f1_qty.Text;
                }
                else if (fd_code == 1)
                {
                    strCmd += "02 " + mTextBox_f1_start_addr.Text + " " + mTextBox_f1_qty.Text;
                }
                else if (fd_code == 2)
                {
                    strCmd += "05 " + mTextBox_f5_addr.Text;
                    // Item 0 is ON and appends FF 00. Any other selection appends 00 00. For
                    // example, address 0010 set to ON gives "05 0010 FF 00".
                    if (cmbBox_ov.SelectedIndex == 0)
                        strCmd += " FF 00";
                    else
                        strCmd += " 00 00";

                }
                else if (fd_code == 3)
                {
                    // With defaults this gives "0F 0000 0008 01 0000". The fields are joined in
                    // the order address, quantity, byte count and value.
                    strCmd += "0F " + mTextBox_f15_addr.Text + " " + mTextBox_f15_qty.Text+" "+
                            mTextBox_f15_bytecnt.Text + " " + mTextBox_f15_value.Text;
                }
                else
                {
                    return;
                }
                txt_cmd.Text = strCmd;
            }
            catch (Exception eex)
            {
                // Exceptions are shown here and not rethrown, so the event handlers that call this
                // continue normally.
                myMsgBox.show_msg("btn_adu_Click Exception: " + eex.Message + "\r\n");
                myMsgBox.ShowDialog();
            }
        }
        private void btn_adu_Click(object sender, EventArgs e)
        {
            make_command();
        }
        /// <summary>
        /// Shared key handler for the PDU fields. Enter rebuilds the command from the text as it
        /// stands before this key. The key then goes through the hex filter, which blocks '\r' so
        /// it is never inserted into the mask.
        /// </summary>
        private void KeyPress_to_make_cmd(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == '\r')
                {
                    make_command();
                }
                check_hex_input(sender, e);
            }
            catch (Exception ex)
            {
                myMsgBox.show_msg("uid_KeyPress Exception: " + ex.Message + "\r\n");
                myMsgBox.ShowDialog();
            }
        }
        /// <summary>
        /// Forwards to the shared key handler. Any exception from it is discarded.
        /// </summary>
        private void mTextBox_uid_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }
        /// <summary>
        /// Lets through 0-9, a-f, A-F, backspace (8) and '.', and blocks every other key by
        /// clearing it and marking it handled. Lowercase hex is raised to uppercase; for example,
        /// 'b' (98) becomes 98 - 97 + 65 = 66, which is 'B'.
        /// </summary>
        private void check_hex_input(object sender, KeyPressEventArgs e)
        {

            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar >= 97 && e.KeyChar <= 102) ||
                (e.KeyChar >= 65 && e.KeyChar <= 70) || e.KeyChar == 8 || e.KeyChar == '.')
            {
                if (e.KeyChar >= 97 && e.KeyChar <= 102)
                    e.KeyChar = (char)(e.KeyChar - 'a' + 'A');
            }
            else
            {
                e.KeyChar = '\0';
                e.Handled = true;
            }
        }
        /// <summary>
        /// Decimal variant of the filter: digits, backspace and '.' pass and every other key is
        /// blocked.
        /// </summary>
        private void check_int_input(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || e.KeyChar == 8 || e.KeyChar == '.')
            {
                return;
            }
            e.KeyChar = '\0';
            e.Handled = true;
        }

        /// <summary>
        /// Each mask field's KeyPress forwards to the shared handler the same way, discarding any
        /// exception.
        /// </summary>
        private void mTextBox_f15_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f15_qty_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f15_bytecnt_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f15_value_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f1_qty_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f1_start_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        private void mTextBox_f5_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                KeyPress_to_make_cmd(sender, e);
            }
            catch { }
        }

        /// <summary>
        /// btn_next has no DialogResult of its own. Resetting to None keeps the modal dialog open
        /// when validation fails, and setting OK closes it. Exceptions rethrown by check_input are
        /// caught here and shown.
        /// </summary>
        private void btn_next_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.None;
                if (true == check_input())
                    DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                myMsgBox.show_msg("next_Click Exception: " + exc.Message + "\r\n");
                myMsgBox.ShowDialog();
            }
        }
        /// <summary>
        /// Validates the controls in order and writes each accepted value into
        /// cfg_settings.modbus_data as it goes. A failure returns false after a message, so values
        /// stored by earlier steps stay stored. For TCP it returns before the serial fields are
        /// touched. For RTU and ASCII it skips the IP and port.
        /// </summary>
        private bool check_input()
        {
            try
            {
                char[] trimChars = { '\r', '\n' };
                // Trailing line breaks from the multiline box are removed before the empty and hex
                // checks, so a command that is only newlines counts as empty.
                txt_cmd.Text = txt_cmd.Text.TrimEnd(trimChars);
                if (txt_cmd.Text.Length == 0)
                {
                    myMsgBox.show_msg("Please input command\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                if (myGeneral.check_hex_string_input(txt_cmd.Text) == false)
                {
                    myMsgBox.show_msg("command should be hex code\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                cfg_settings.modbus_data.PDU_Command = txt_cmd.Text;

                // A length other than 2 means a mask position was left empty, because prompt
                // characters are excluded from this text.
                if (mtxt_start_addr.Text.Length != 2 || myGeneral.is_digital(mtxt_start_addr.Text, 16) == false)
                {
                    myMsgBox.show_msg("Starting Address should be hex code\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                if (mtxt_qty.Text.Length != 2 || myGeneral.is_digital(mtxt_qty.Text, 16) == false)
                {
                    myMsgBox.show_msg("Quantity should be hex code\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                // Hex parse. For example, "1F" becomes 31. The earlier checks make sure there are
                // two hex digits, so the value fits in a byte.
                cfg_settings.modbus_data.MB_StartAddr = byte.Parse(mtxt_start_addr.Text, System.Globalization.NumberStyles.AllowHexSpecifier);
                cfg_settings.modbus_data.MB_Addr_Qty = int.Parse(mtxt_qty.Text, System.Globalization.NumberStyles.AllowHexSpecifier);

                if (comboBox_pro_type.Text.Equals("Modbus TCP") == true)
                {
                    cfg_settings.modbus_data.Protocol = 0;
                    // check_ip must return 0 for the address to be accepted.
                    if (myGeneral.check_ip(txt_rip.Text) != 0)
                    {
                        myMsgBox.show_msg("Invalided Remote IP\r\n");
                        myMsgBox.ShowDialog();
                        return false;
                    }
                    cfg_settings.modbus_data.RemoteIP = txt_rip.Text;
                    // The port is checked as a base-10 number in the range 0 to 65535 before it is
                    // stored as text.
                    if (myGeneral.digital_input(txt_rport.Text, 10, 0, 65535) == false)
                    {
                        myMsgBox.show_msg("Invalided Remote Port\r\n");
                        myMsgBox.ShowDialog();
                        return false;
                    }
                    cfg_settings.modbus_data.RemotePort = txt_rport.Text;
                    return true;
                }
                // Protocol is set from the combo text: 1 for RTU and 2 for ASCII. Any other text
                // returns false without a message.
                if (comboBox_pro_type.Text.Equals("Modbus RTU") == true)
                    cfg_settings.modbus_data.Protocol = 1;
                else if (comboBox_pro_type.Text.Equals("Modbus ASCII") == true)
                    cfg_settings.modbus_data.Protocol = 2;
                else
                    return false;

                // The selected port name must begin with "COM". An empty selection fails this
                // check.
                if (cmbBox_com.Text.IndexOf("COM") != 0)
                {
                    myMsgBox.show_msg("Invalided COM Port\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                cfg_settings.modbus_data.PortName = cmbBox_com.Text;
                // The serial settings are stored as the text shown in their combos.
                cfg_settings.modbus_data.BaudRate = cmbBox_baud.Text;
                cfg_settings.modbus_data.Parity = cmbBox_parity.Text;
                cfg_settings.modbus_data.DataBits = cmbBox_databits.Text;
                cfg_settings.modbus_data.StopBits = cmbBox_stopbits.Text;

                return true;
            }
            catch (Exception exc)
            {
                throw new Exception("check_input:" + exc.Message + "\r\n");
            }
        }
    }
}
