/*
 * Popup window that posts the login auth, approval-line JSON and the last-leaf-department value to
 * a page, and shows the result in an embedded browser. It shares the BrowserHost that opened it,
 * so script calls from the popup page reach the same host as the main form. On closing it clears
 * the host's reference to it.
 */
namespace EVTEZO.Client.App.UI
{
	using System;
	using System.Collections.Specialized;
	using System.Windows.Forms;
	using System.Text;
	using System.Web;
	using EVTEZO.Client.Common;

	public class ApprovalLineForm : System.Windows.Forms.Form
	{
		#region Members

		protected BrowserHost _browserHost;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser1;

		#endregion

		#region ApprovalLineForm

		public ApprovalLineForm( BrowserHost browserHost )
		{
			InitializeComponent();

			this._browserHost = browserHost;
			// Wraps the shared host rather than creating a new one, so the popup page's calls act
			// on the same main form.
			this.webBrowser1.ObjectForScripting = new BrowserHostObject( browserHost );
			this.webBrowser1.ScriptErrorsSuppressed = true;
		}

		internal void Navigate( Uri uri, string loginUserAuth, string signJSON, string lastleafdeptapproval )
		{
			CenterToScreen();

			NameValueCollection myNameValueCollection = HttpUtility.ParseQueryString( string.Empty );
			myNameValueCollection.Add( "loginUserAuth", loginUserAuth );
			myNameValueCollection.Add( "signJSON", signJSON );
			myNameValueCollection.Add( "lastleafdeptapproval", lastleafdeptapproval );

			Byte[] postData = Encoding.UTF8.GetBytes( myNameValueCollection.ToString() );

			this.webBrowser1.Navigate( uri, null, postData, "Content-Type: application/x-www-form-urlencoded" );
		}

		private void ApprovalLineForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Clearing the reference makes OpenApprovalPopup build a new form next time instead of
			// reusing this closed one.
			this._browserHost._popupForm = null;
		}

		#endregion

		#region Designer

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ApprovalLineForm ) );
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point( 0, 0 );
			this.webBrowser1.MinimumSize = new System.Drawing.Size( 20, 20 );
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size( 279, 176 );
			this.webBrowser1.TabIndex = 0;
			// 
			// ApprovalLineForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 279, 176 );
			this.Controls.Add( this.webBrowser1 );
			this.Name = "ApprovalLineForm";
			this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.ApprovalLineForm_FormClosing );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
