namespace ModbusMasterSimulation
{
    partial class Dlg_log
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.txtBox_log = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBox_log
            // 
            this.txtBox_log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBox_log.Location = new System.Drawing.Point(0, 0);
            this.txtBox_log.Multiline = true;
            this.txtBox_log.Name = "txtBox_log";
            this.txtBox_log.ReadOnly = true;
            this.txtBox_log.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBox_log.Size = new System.Drawing.Size(355, 455);
            this.txtBox_log.TabIndex = 0;
            // 
            // Dlg_log
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(355, 455);
            this.Controls.Add(this.txtBox_log);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_log";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dlg_log";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtBox_log;
    }
}
