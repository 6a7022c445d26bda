/*
 * Starts the UI as a single instance guarded by a named mutex. The first instance runs MainForm; a
 * later one instead finds the running window, restores and focuses it, and sends it the command
 * line through WM_COPYDATA.
 */
namespace EVTEZO.Client.App.UI
{
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Threading;
	using EVTEZO.Client.App.UI.Lib;
	using EVTEZO.Client.Common;

	static class Program
	{
		internal static string AssemblyGuid
		{
			get
			{
				// The GUID attribute of the entry assembly names the mutex; with none, the name is
				// just "_UI".
				object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes( typeof( GuidAttribute ), false );
				if ( attributes.Length == 0 )
				{
					return string.Empty;
				}
				return ( ( GuidAttribute )attributes[ 0 ] ).Value;
			}
		}

		/// <summary>
		/// 해당 응용 프로그램의 주 진입점입니다.
		/// </summary>
		[STAThread]
		static void Main()
		{
            // Makes relative file paths resolve against the executable's folder, whatever folder
            // it was started from.
            System.Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string keyName = AssemblyGuid + "_UI";

			bool createdNew;
			// createdNew is false when another process already holds a mutex of this name.
			Mutex mutex = new Mutex( true, keyName, out createdNew );

			try
			{
				if ( createdNew )
				{
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

					using ( MainForm form = new MainForm() )
					{
                        System.Windows.Forms.Application.Run( form );
					}
				} 
				else
				{
					//중복 실행
					foreach ( Process process in Process.GetProcessesByName( Assembly.GetExecutingAssembly().GetName().Name ) )
					{
						// Skips matching processes that have no main window.
						if ( process.MainWindowHandle != IntPtr.Zero )
						{
							if ( NativeMethods.IsIconic( process.MainWindowHandle ) )
							{
								// Restores a minimized window before bringing it to the front.
								NativeMethods.ShowWindow( process.MainWindowHandle, 1 );
							}
							NativeMethods.SetForegroundWindow( process.MainWindowHandle );

							string[] args = Environment.GetCommandLineArgs();
							// args[0] is the executable path, so more than two means a menu switch
							// plus a value.
							if ( args.Length > 2 )
							{
								UInt32 menuCode = 0;

								if ( args[ 1 ].Equals( "/menu:approval" ) )
								{
									menuCode = 1;
								}
								else if ( args[ 1 ].Equals( "/menu:scan" ) )
								{
									menuCode = 2;
								}

								if ( menuCode != 0 )
								{
									// cbData counts the payload bytes plus one for the terminating
									// null.
									byte[] data = Encoding.Default.GetBytes( args[ 2 ] );
									COPYDATASTRUCT cds = new COPYDATASTRUCT
									{
										dwData = IntPtr.Zero,
										cbData = data.Length + 1,
										lpData = args[ 2 ]
									};
									NativeMethods.SendMessage( process.MainWindowHandle, NativeMethods.WM_COPYDATA, menuCode, ref cds );
								}
							}
							else
							{
								// Without a menu switch, code 0 with an empty payload only asks
								// the window to show itself.
								COPYDATASTRUCT cds = new COPYDATASTRUCT
								{
									dwData = IntPtr.Zero,
									cbData = 1,
									lpData = ""
								};
								NativeMethods.SendMessage( process.MainWindowHandle, NativeMethods.WM_COPYDATA, 0, ref cds );
							}
						}
					}
				}
			}
			finally
			{
				if ( mutex != null )
				{
					mutex.Dispose();
				}
			}
		}

		/// <summary>
		/// Chosen once from the UI culture when Program is first used.
		/// </summary>
		internal static IStringResource String { get; } = EVTEZO.Client.App.UI.StringResourceFactory.GetStringResource();
	}
}
