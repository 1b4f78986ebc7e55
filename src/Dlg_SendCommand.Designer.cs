namespace ModbusMasterSimulation
{
    partial class Dlg_SendCommand
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dlg_SendCommand));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txt_itv = new System.Windows.Forms.TextBox();
            this.txt_repeat_cnt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rBtn_break = new System.Windows.Forms.RadioButton();
            this.rBtn_count = new System.Windows.Forms.RadioButton();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.btn_start = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btn_brws = new System.Windows.Forms.Button();
            this.txtBox_dir = new System.Windows.Forms.TextBox();
            this.folderBrwDlg_log = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckBox_sr = new System.Windows.Forms.CheckBox();
            this.ckBox_data = new System.Windows.Forms.CheckBox();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txt_itv);
            this.groupBox2.Controls.Add(this.txt_repeat_cnt);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.rBtn_break);
            this.groupBox2.Controls.Add(this.rBtn_count);
            this.groupBox2.Location = new System.Drawing.Point(7, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(336, 129);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Send request";
            // 
            // txt_itv
            // 
            this.txt_itv.Location = new System.Drawing.Point(160, 88);
            this.txt_itv.Name = "txt_itv";
            this.txt_itv.Size = new System.Drawing.Size(156, 32);
            this.txt_itv.TabIndex = 4;
            // 
            // txt_repeat_cnt
            // 
            this.txt_repeat_cnt.Location = new System.Drawing.Point(160, 20);
            this.txt_repeat_cnt.Name = "txt_repeat_cnt";
            this.txt_repeat_cnt.Size = new System.Drawing.Size(156, 32);
            this.txt_repeat_cnt.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(1, 91);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(157, 25);
            this.label3.TabIndex = 2;
            this.label3.Text = "Interval time(ms):";
            // 
            // rBtn_break
            // 
            this.rBtn_break.AutoSize = true;
            this.rBtn_break.Location = new System.Drawing.Point(6, 59);
            this.rBtn_break.Name = "rBtn_break";
            this.rBtn_break.Size = new System.Drawing.Size(148, 19);
            this.rBtn_break.TabIndex = 1;
            this.rBtn_break.TabStop = true;
            this.rBtn_break.Text = "Send until user break";
            this.rBtn_break.UseVisualStyleBackColor = true;
            // 
            // rBtn_count
            // 
            this.rBtn_count.AutoSize = true;
            this.rBtn_count.Location = new System.Drawing.Point(6, 23);
            this.rBtn_count.Name = "rBtn_count";
            this.rBtn_count.Size = new System.Drawing.Size(105, 19);
            this.rBtn_count.TabIndex = 0;
            this.rBtn_count.TabStop = true;
            this.rBtn_count.Text = "Repeat count:";
            this.rBtn_count.UseVisualStyleBackColor = true;
            this.rBtn_count.CheckedChanged += new System.EventHandler(this.rBtn_count_CheckedChanged);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Image = ((System.Drawing.Image)(resources.GetObject("btn_cancel.Image")));
            this.btn_cancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_cancel.Location = new System.Drawing.Point(350, 263);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(78, 67);
            this.btn_cancel.TabIndex = 24;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // btn_start
            // 
            this.btn_start.Image = ((System.Drawing.Image)(resources.GetObject("btn_start.Image")));
            this.btn_start.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_start.Location = new System.Drawing.Point(350, 190);
            this.btn_start.Name = "btn_start";
            this.btn_start.Size = new System.Drawing.Size(78, 67);
            this.btn_start.TabIndex = 25;
            this.btn_start.Text = "Start";
            this.btn_start.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_start.UseVisualStyleBackColor = true;
            this.btn_start.Click += new System.EventHandler(this.btn_start_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btn_brws);
            this.groupBox4.Controls.Add(this.txtBox_dir);
            this.groupBox4.Location = new System.Drawing.Point(7, 132);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(336, 102);
            this.groupBox4.TabIndex = 26;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Log Files Directory";
            // 
            // btn_brws
            // 
            this.btn_brws.Location = new System.Drawing.Point(222, 66);
            this.btn_brws.Name = "btn_brws";
            this.btn_brws.Size = new System.Drawing.Size(94, 30);
            this.btn_brws.TabIndex = 1;
            this.btn_brws.Text = "Browse...";
            this.btn_brws.UseVisualStyleBackColor = true;
            this.btn_brws.Click += new System.EventHandler(this.btn_brws_Click);
            // 
            // txtBox_dir
            // 
            this.txtBox_dir.Location = new System.Drawing.Point(10, 28);
            this.txtBox_dir.Name = "txtBox_dir";
            this.txtBox_dir.Size = new System.Drawing.Size(306, 32);
            this.txtBox_dir.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ckBox_data);
            this.groupBox1.Controls.Add(this.ckBox_sr);
            this.groupBox1.Location = new System.Drawing.Point(7, 236);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 100);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log Content";
            // 
            // ckBox_sr
            // 
            this.ckBox_sr.AutoSize = true;
            this.ckBox_sr.Location = new System.Drawing.Point(10, 31);
            this.ckBox_sr.Name = "ckBox_sr";
            this.ckBox_sr.Size = new System.Drawing.Size(182, 29);
            this.ckBox_sr.TabIndex = 0;
            this.ckBox_sr.Text = "Send and Receive";
            this.ckBox_sr.UseVisualStyleBackColor = true;
            // 
            // ckBox_data
            // 
            this.ckBox_data.AutoSize = true;
            this.ckBox_data.Location = new System.Drawing.Point(10, 65);
            this.ckBox_data.Name = "ckBox_data";
            this.ckBox_data.Size = new System.Drawing.Size(127, 29);
            this.ckBox_data.TabIndex = 1;
            this.ckBox_data.Text = "Detail Data";
            this.ckBox_data.UseVisualStyleBackColor = true;
            // 
            // Dlg_SendCommand
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(439, 348);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btn_start);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.groupBox2);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_SendCommand";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Configure";
            this.Shown += new System.EventHandler(this.Dlg_SendCommand_Shown);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rBtn_break;
        private System.Windows.Forms.RadioButton rBtn_count;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_itv;
        private System.Windows.Forms.TextBox txt_repeat_cnt;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Button btn_start;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btn_brws;
        private System.Windows.Forms.TextBox txtBox_dir;
        private System.Windows.Forms.FolderBrowserDialog folderBrwDlg_log;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox ckBox_sr;
        private System.Windows.Forms.CheckBox ckBox_data;
    }
}
