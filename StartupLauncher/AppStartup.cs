/*
 * Runs a Windows Forms app. It first tries to load JSON settings from the machine-wide application
 * data folder and apply their language to the thread cultures. It then runs the main form, with or
 * without the command-line arguments. If the form throws, the user may send an error report
 * holding the exception text plus either an activation code or a status message.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Bootstrap;
using Newtonsoft.Json;
using System.IO;
using System.Globalization;

namespace StartupLauncher
{
	static class AppStartup
	{	
		[STAThread]
		static void Main(string[] args)
		{
			string configPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			// The looked-up text is appended with no separator added.
			configPath += StringTable.StringTable.Lookup(82656);
			if (File.Exists(configPath))
			{
				string jsonValue = File.ReadAllText(configPath);
				// A parse error or an unknown culture name is ignored and startup goes on. In the
				// second case AppConfig is already assigned.
				try
				{
					Ixranix.Form1.AppConfig = JsonConvert.DeserializeObject<Ixranix.LocalConfig>(jsonValue);
					Ixranix.Form1.AppConfig.FileName = configPath;
					if (!string.IsNullOrEmpty(Ixranix.Form1.AppConfig.Lang))
					{
						// Set before any form is built, so the form's UI is created under this
						// culture.
						System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Ixranix.Form1.AppConfig.Lang);
						System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Ixranix.Form1.AppConfig.Lang);
					}
				}
				catch (Exception)
				{
				}
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Initializer.Initialize();
			try
			{
				if(args != null && args.Length > 0)
				{
					Application.Run(new Ixranix.Form1(args));
				}
				else
				{
					Application.Run(new Ixranix.Form1());
				}
			}
			catch (Exception e)
			{
				string err = e.ToString();
				DialogResult res = MessageBox.Show(StringTable.StringTable.Lookup(108000), StringTable.StringTable.Lookup(12650),
					MessageBoxButtons.YesNo, MessageBoxIcon.Error);
				// The full exception text is shown whatever the user answered.
				MessageBox.Show(e.ToString());
				if (res == DialogResult.Yes)
				{
					Ixranix.Datalet dl = new Ixranix.Datalet();
					// When ErrorFlag is set, ErrorMsg takes the place of the activation code in
					// the report.
					if (dl.ErrorFlag)
					{
						err = err + StringTable.StringTable.Lookup(108108) + dl.ErrorMsg;
					}
					else
					{
						err = err + StringTable.StringTable.Lookup(108108) + dl.GetActivationCode();
					}
					try
					{
						Ixranix.Form1.SendErrorReport(StringTable.StringTable.Lookup(108144), StringTable.StringTable.Lookup(108182), err);
						MessageBox.Show(StringTable.StringTable.Lookup(108228), StringTable.StringTable.Lookup(108280),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					catch (Exception ee)
					{
						err = ee.ToString();
						MessageBox.Show(StringTable.StringTable.Lookup(108296), StringTable.StringTable.Lookup(108280),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
		}

	}
}
