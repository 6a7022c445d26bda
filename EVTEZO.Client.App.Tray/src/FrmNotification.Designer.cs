namespace EVTEZO.Client.App.Tray
{
    partial class FrmNotification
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
            this.components = new System.ComponentModel.Container();
            this.BtnClose = new EVTEZO.Client.App.Tray.UIControls.CloseButton();
            this.LblMessageTitle = new System.Windows.Forms.Label();
            this.PicAppIcon = new System.Windows.Forms.PictureBox();
            this.LblMessageContent = new System.Windows.Forms.Label();
            this.Timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.PicAppIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // BtnClose
            // 
            this.BtnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.BtnClose.ButtonBackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.BtnClose.ButtonBackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.BtnClose.ButtonBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.BtnClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(173)))), ((int)(((byte)(173)))));
            this.BtnClose.Location = new System.Drawing.Point(259, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new System.Drawing.Size(38, 32);
            this.BtnClose.TabIndex = 0;
            this.BtnClose.UseVisualStyleBackColor = false;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // LblMessageTitle
            // 
            this.LblMessageTitle.AutoSize = true;
            this.LblMessageTitle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblMessageTitle.ForeColor = System.Drawing.SystemColors.Control;
            this.LblMessageTitle.Location = new System.Drawing.Point(48, 9);
            this.LblMessageTitle.Name = "LblMessageTitle";
            this.LblMessageTitle.Size = new System.Drawing.Size(197, 15);
            this.LblMessageTitle.TabIndex = 1;
            this.LblMessageTitle.Text = "Azure Information Protection Plus";
            // 
            // PicAppIcon
            // 
            this.PicAppIcon.Image = global::EVTEZO.Client.App.Tray.Properties.Resources.AppIconImage;
            this.PicAppIcon.Location = new System.Drawing.Point(9, 9);
            this.PicAppIcon.Name = "PicAppIcon";
            this.PicAppIcon.Size = new System.Drawing.Size(32, 32);
            this.PicAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PicAppIcon.TabIndex = 2;
            this.PicAppIcon.TabStop = false;
            // 
            // LblMessageContent
            // 
            this.LblMessageContent.ForeColor = System.Drawing.SystemColors.Control;
            this.LblMessageContent.Location = new System.Drawing.Point(48, 35);
            this.LblMessageContent.Name = "LblMessageContent";
            this.LblMessageContent.Size = new System.Drawing.Size(238, 39);
            this.LblMessageContent.TabIndex = 3;
            this.LblMessageContent.Text = "알림 메시지";
            // 
            // Timer
            // 
            this.Timer.Interval = 50;
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // FrmNotification
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.ClientSize = new System.Drawing.Size(298, 83);
            this.ControlBox = false;
            this.Controls.Add(this.LblMessageContent);
            this.Controls.Add(this.PicAppIcon);
            this.Controls.Add(this.LblMessageTitle);
            this.Controls.Add(this.BtnClose);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmNotification";
            this.Opacity = 0.97D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Azure Infromation Protection Plus";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.PicAppIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private UIControls.CloseButton BtnClose;
        private System.Windows.Forms.Label LblMessageTitle;
        private System.Windows.Forms.PictureBox PicAppIcon;
        private System.Windows.Forms.Label LblMessageContent;
        private System.Windows.Forms.Timer Timer;
    }
}
