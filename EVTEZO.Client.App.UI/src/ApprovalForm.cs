/*
 * Shows an approval web page in an embedded browser and lets that page call back into the app
 * through a scripting object. The constructor wires the browser to a new BrowserHostObject around
 * this form and loads a blank page. Callers then navigate with either a plain request or a
 * form-encoded POST carrying a token and a file path. SetApprovalLine pushes values into the
 * loaded page's script, so a page must already be loaded.
 */
namespace EVTEZO.Client.App.UI
{
	using System;
	using System.Collections.Specialized;
	using System.Text;
	using System.Web;
	using System.Windows.Forms;

	public class ApprovalForm : Form
	{
		#region Members

		/// <summary>
		/// Picks the POST field name for the access token: PTOKEN when true, TOKEN otherwise.
		/// </summary>
		private bool _usePTA = false;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser1;

		#endregion

		#region ApprovalForm

		public ApprovalForm( bool usePTA )
		{
			_usePTA = usePTA;

			InitializeComponent();

			this.webBrowser1.ObjectForScripting = new BrowserHostObject( this );
			this.webBrowser1.ScriptErrorsSuppressed = true;
			this.webBrowser1.Navigate( "about:blank" );
		}

		public void Navigate( Uri uri ) 
		{
			int screenHeight = Screen.PrimaryScreen.Bounds.Height;
			int browserHeight = this.webBrowser1.Size.Height;
			// Example: a 1080-pixel screen and a 150-pixel browser give (1080 - 150 - 100) / 2 =
			// 415; a non-positive difference gives 0. CenterToScreen then places the form again.
			this.Top = ( ( ( screenHeight - browserHeight - 100 ) > 0 ) ? ( screenHeight - browserHeight - 100 ) / 2 : 0 );
			CenterToScreen();

			this.webBrowser1.Navigate( uri );
		}

		internal void Navigate( Uri uri, string accessToken, string filePath ) 
		{
			int screenHeight = Screen.PrimaryScreen.Bounds.Height;
			int browserHeight = this.webBrowser1.Size.Height;
            this.Top = ((screenHeight - browserHeight - 100) > 0) ? (screenHeight - browserHeight - 100) / 2 : 0;
			CenterToScreen();

			// The collection from ParseQueryString(string.Empty) URL-encodes its pairs in
			// ToString, joining them with '&'.
			NameValueCollection myNameValueCollection = HttpUtility.ParseQueryString( string.Empty );
			myNameValueCollection.Add( ( ( _usePTA == true ) ? "PTOKEN" : "TOKEN" ), accessToken );
			myNameValueCollection.Add( "FILE", filePath );

			Byte[] postData = Encoding.UTF8.GetBytes( myNameValueCollection.ToString() );

			// The header makes the server read the body as form fields.
			this.webBrowser1.Navigate( uri, null, postData, "Content-Type: application/x-www-form-urlencoded" );
		}

		private void Button2_Click(object sender, EventArgs e)
		{
			
		}

		public void SetApprovalLine( string signJSON, bool bAgree, bool changeCurrent )
		{
			// Calls the page's script function SetApprovalLine with the three values in this
			// order.
			this.webBrowser1.Document.InvokeScript( "SetApprovalLine", new object[] { signJSON, bAgree, changeCurrent } );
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ApprovalForm ) );
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point( 0, 0 );
			this.webBrowser1.MinimumSize = new System.Drawing.Size( 20, 20 );
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size( 214, 150 );
			this.webBrowser1.TabIndex = 0;
			// 
			// ApprovalForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 214, 150 );
			this.Controls.Add( this.webBrowser1 );
			this.Name = "ApprovalForm";
			this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
