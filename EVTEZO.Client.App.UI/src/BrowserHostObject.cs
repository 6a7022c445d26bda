/*
 * Object handed to the browser as window.external, exposing the BrowserHost to page scripts
 * through IBrowserHostObject.
 */
namespace EVTEZO.Client.App.UI
{
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IBrowserHostObject))]
	public class BrowserHostObject : IBrowserHostObject
	{
		internal readonly BrowserHost _browserHost = null;

		public BrowserHostObject( ApprovalForm form )
		{
			this._browserHost = new BrowserHost( form );
		}

		public BrowserHostObject( BrowserHost browserHost )
		{
			this._browserHost = browserHost;
		}

		/// <summary>
		/// Script calls reach the host only through this property.
		/// </summary>
		public IBrowserHost BrowserHost
		{
			get
			{
				return this._browserHost;
			}
		}
	}
}
