/*
 * COM-visible object that web pages reach through BrowserHostObject to close the main form, push
 * an approval line into it, or open and close the approval-line popup. It holds the main form and
 * at most one popup at a time.
 */
namespace EVTEZO.Client.App.UI
{
	using System;
	using System.Runtime.InteropServices;
	using EVTEZO.Client.Common;

	[ComVisible(true)]
	public class BrowserHost : IBrowserHost 
	{
		internal readonly ApprovalForm _hostForm = null;
		internal ApprovalLineForm _popupForm = null;

		#region BrowserHost

		public BrowserHost( ApprovalForm form ) 
		{
			this._hostForm = form;
			this._popupForm = new ApprovalLineForm( this );
		}

		#endregion

		#region Methods

		public void Close()
		{
			// The form is closed first; the blank page loaded afterwards replaces the page it was
			// showing.
			_hostForm.Close();

			//Reset the Navigation History
			_hostForm.Navigate( new Uri( "about:blank" ) );
		}

		public void ClosePopup()
		{
			if ( this._popupForm != null )
			{
				this._popupForm.Close();
				this._popupForm = null;
			}
		}

		public void SetApprovalLine( string signJSON, bool bAgree, bool changeCurrent )
		{
			_hostForm.SetApprovalLine( signJSON, bAgree, changeCurrent );
		}

		public void OpenApprovalPopup( string uuri, string loginUserAuth, string signJSON, string lastleafdeptapproval )
		{
			Uri baseUri = new Uri( Configuration.GetInstance().ExportUrl );
			Uri popupUri = new Uri( baseUri, uuri );
			// Compares scheme, host and port only. A relative uuri such as "/line.aspx" resolves
			// onto the export server and passes; an absolute address on another host throws.
			if ( Uri.Compare( popupUri, baseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase ) != 0 )
			{
				throw new ArgumentException( "The popup address must be on the export server.", "uuri" );
			}
			// Reuses the open popup if there is one.
			this._popupForm = ( ( this._popupForm != null ) ? this._popupForm : new ApprovalLineForm( this ) );
			this._popupForm.Height = 700;
			this._popupForm.Width = 850;
			this._popupForm.Navigate( popupUri, loginUserAuth, signJSON, lastleafdeptapproval );
			this._popupForm.Show();
			// Owner is set after Show so the popup stays above the main form.
			this._popupForm.Owner = this._hostForm;
		}

		#endregion
	}
}
