using EVTEZO.Client.Common.UI;

namespace EVTEZO.Client.Service.Auth.UI
{
    partial class AuthForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 폼 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthForm));
            this.TitlePanel = new System.Windows.Forms.Panel();
            this.pbAppIcon = new System.Windows.Forms.PictureBox();
            this.lblTitle = new TitleLabel();
            this.TitleButtonPanel = new System.Windows.Forms.Panel();
            this.btnFrmClose = new CloseButton();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.LblBottomLastScan = new System.Windows.Forms.Label();
            this.tbUserPassword = new System.Windows.Forms.TextBox();
            this.tbUserId = new System.Windows.Forms.TextBox();
            this.lblGuideMsg = new System.Windows.Forms.Label();
            this.pbCompanyLogo = new System.Windows.Forms.PictureBox();
            this.ContentPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblError = new System.Windows.Forms.Label();
            this.btnLogin = new TextButton();
            this.TitlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAppIcon)).BeginInit();
            this.TitleButtonPanel.SuspendLayout();
            this.BottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCompanyLogo)).BeginInit();
            this.ContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.TitlePanel.Controls.Add(this.pbAppIcon);
            this.TitlePanel.Controls.Add(this.lblTitle);
            this.TitlePanel.Controls.Add(this.TitleButtonPanel);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(365, 32);
            this.TitlePanel.TabIndex = 3;
            // 
            // pbAppIcon
            // 
            this.pbAppIcon.Image = global::EVTEZO.Client.Service.Auth.UI.Properties.Resources.pbAppTitle;
            this.pbAppIcon.Location = new System.Drawing.Point(4, 4);
            this.pbAppIcon.Name = "pbAppIcon";
            this.pbAppIcon.Size = new System.Drawing.Size(24, 24);
            this.pbAppIcon.TabIndex = 0;
            this.pbAppIcon.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(31, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(121, 17);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "AIP+ 사용자 로그인";
            // 
            // TitleButtonPanel
            // 
            this.TitleButtonPanel.Controls.Add(this.btnFrmClose);
            this.TitleButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.TitleButtonPanel.Location = new System.Drawing.Point(319, 0);
            this.TitleButtonPanel.Name = "TitleButtonPanel";
            this.TitleButtonPanel.Size = new System.Drawing.Size(46, 32);
            this.TitleButtonPanel.TabIndex = 4;
            // 
            // btnFrmClose
            // 
            this.btnFrmClose.BackColor = System.Drawing.Color.FromArgb(0, 111, 198);
            this.btnFrmClose.ButtonBackColorDown = System.Drawing.Color.FromArgb(241, 112, 122);
            this.btnFrmClose.ButtonBackColorHover = System.Drawing.Color.FromArgb(235, 18, 39);
            this.btnFrmClose.ButtonBackColorNormal = System.Drawing.Color.FromArgb(0, 111, 198);
            this.btnFrmClose.ForeColor = System.Drawing.Color.White;
            this.btnFrmClose.Location = new System.Drawing.Point(0, 0);
            this.btnFrmClose.Name = "btnFrmClose";
            this.btnFrmClose.Size = new System.Drawing.Size(46, 30);
            this.btnFrmClose.TabIndex = 9;
            this.btnFrmClose.Text = "BtnFrmClose";
            this.btnFrmClose.UseVisualStyleBackColor = false;
            this.btnFrmClose.Click += new System.EventHandler(this.BtnFrmClose_Click);
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.BottomPanel.Controls.Add(this.LblBottomLastScan);
            this.BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BottomPanel.Location = new System.Drawing.Point(0, 320);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(365, 30);
            this.BottomPanel.TabIndex = 5;
            this.BottomPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.BottomPanel_Paint);
            // 
            // LblBottomLastScan
            // 
            this.LblBottomLastScan.AutoSize = true;
            this.LblBottomLastScan.Location = new System.Drawing.Point(8, 8);
            this.LblBottomLastScan.Name = "LblBottomLastScan";
            this.LblBottomLastScan.Size = new System.Drawing.Size(10, 15);
            this.LblBottomLastScan.TabIndex = 0;
            this.LblBottomLastScan.Text = " ";
            // 
            // tbUserPassword
            // 
            this.tbUserPassword.Location = new System.Drawing.Point(35, 147);
            this.tbUserPassword.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
            this.tbUserPassword.Name = "tbUserPassword";
            this.tbUserPassword.PasswordChar = '●';
            this.tbUserPassword.Size = new System.Drawing.Size(295, 23);
            this.tbUserPassword.TabIndex = 3;
            this.tbUserPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbUserPassword_KeyDown);
            // 
            // tbUserId
            // 
            this.tbUserId.Location = new System.Drawing.Point(35, 118);
            this.tbUserId.Margin = new System.Windows.Forms.Padding(35, 15, 3, 3);
            this.tbUserId.Name = "tbUserId";
            this.tbUserId.Size = new System.Drawing.Size(295, 23);
            this.tbUserId.TabIndex = 2;
            this.tbUserId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbUserId_KeyDown);
            // 
            // lblGuideMsg
            // 
            this.lblGuideMsg.AutoSize = true;
            this.lblGuideMsg.Location = new System.Drawing.Point(35, 88);
            this.lblGuideMsg.Margin = new System.Windows.Forms.Padding(35, 20, 3, 0);
            this.lblGuideMsg.Name = "lblGuideMsg";
            this.lblGuideMsg.Size = new System.Drawing.Size(200, 15);
            this.lblGuideMsg.TabIndex = 1;
            this.lblGuideMsg.Text = "Azure AD 계정으로 로그온 해주세요.";
            // 
            // pbCompanyLogo
            // 
            this.pbCompanyLogo.Image = global::EVTEZO.Client.Service.Auth.UI.Properties.Resources.ci;
            this.pbCompanyLogo.Location = new System.Drawing.Point(20, 30);
            this.pbCompanyLogo.Margin = new System.Windows.Forms.Padding(20, 30, 3, 3);
            this.pbCompanyLogo.Name = "pbCompanyLogo";
            this.pbCompanyLogo.Size = new System.Drawing.Size(116, 35);
            this.pbCompanyLogo.TabIndex = 0;
            this.pbCompanyLogo.TabStop = false;
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.pbCompanyLogo);
            this.ContentPanel.Controls.Add(this.lblGuideMsg);
            this.ContentPanel.Controls.Add(this.tbUserId);
            this.ContentPanel.Controls.Add(this.tbUserPassword);
            this.ContentPanel.Controls.Add(this.lblError);
            this.ContentPanel.Controls.Add(this.btnLogin);
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.ContentPanel.Location = new System.Drawing.Point(0, 32);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Size = new System.Drawing.Size(365, 288);
            this.ContentPanel.TabIndex = 5;
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(35, 173);
            this.lblError.Margin = new System.Windows.Forms.Padding(35, 0, 35, 0);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(0, 15);
            this.lblError.TabIndex = 5;
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.FromArgb(0, 111, 198);
            this.btnLogin.ButtonBackColorDown = System.Drawing.Color.FromArgb(0, 89, 158);
            this.btnLogin.ButtonBackColorHover = System.Drawing.Color.FromArgb(51, 140, 209);
            this.btnLogin.ButtonBackColorNormal = System.Drawing.Color.FromArgb(0, 111, 198);
            this.btnLogin.ForeColor = System.Drawing.Color.White;
            this.btnLogin.Location = new System.Drawing.Point(35, 194);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(35, 6, 3, 3);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 26);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "로그인";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.BtnLogin_Click);
            // 
            // AuthForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(365, 350);
            this.ControlBox = false;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.TitlePanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Azure Information Protection Plus";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AuthForm_FormClosing);
            this.Load += new System.EventHandler(this.AuthForm_Load);
            this.TitlePanel.ResumeLayout(false);
            this.TitlePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAppIcon)).EndInit();
            this.TitleButtonPanel.ResumeLayout(false);
            this.BottomPanel.ResumeLayout(false);
            this.BottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCompanyLogo)).EndInit();
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel TitlePanel;
        private System.Windows.Forms.Panel TitleButtonPanel;
        private CloseButton btnFrmClose;
        private System.Windows.Forms.Panel BottomPanel;
        private System.Windows.Forms.Label LblBottomLastScan;
        private TitleLabel lblTitle;
        private System.Windows.Forms.PictureBox pbAppIcon;
        private System.Windows.Forms.TextBox tbUserPassword;
        private System.Windows.Forms.TextBox tbUserId;
        private System.Windows.Forms.Label lblGuideMsg;
        private System.Windows.Forms.PictureBox pbCompanyLogo;
        private TextButton btnLogin;
        private System.Windows.Forms.FlowLayoutPanel ContentPanel;
        private System.Windows.Forms.Label lblError;
    }
}
