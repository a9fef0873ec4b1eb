using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Principal;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;

namespace ObviRix
{
	/// <summary>
	/// 公用方法
	/// </summary>
	public static class Functions
	{
		#region 私有字段...
		/// <summary>
		/// Shared between impersonateValidUser, which stores the context returned by Impersonate,
		/// and undoImpersonation, which reverts it; being static, it holds only one impersonation
		/// at a time.
		/// </summary>
		private static WindowsImpersonationContext impersonatedUser;
		#endregion

		#region 私有方法...
		[DllImport ( "advapi32.dll" )]
		private static extern int LogonUserA ( string lpszUserName , string lpszDomain , string lpszPassword , int dwLogonType , int dwLogonProvider , ref IntPtr phToken );
		[DllImport ( "advapi32.dll" , CharSet = CharSet.Auto , SetLastError = true )]
		private static extern int DuplicateToken ( IntPtr hToken , int impersonationLevel , ref IntPtr hNewToken );
		[DllImport ( "advapi32.dll" , CharSet = CharSet.Auto , SetLastError = true )]
		private static extern bool RevertToSelf ();
		[DllImport ( "kernel32.dll" , CharSet = CharSet.Auto )]
		private static extern bool CloseHandle ( IntPtr handle );
		#endregion

		#region 公开方法...
		/// <summary>
		/// Loads the whole XML file on every call and returns every node matching the XPath, or an
		/// empty list when nothing matches.
		/// </summary>
		public static XmlNodeList GetNodesByXpath ( string XmlFileName , string xpath )
		{
			XmlDocument doc = new XmlDocument ();
			doc.Load ( XmlFileName );
			return doc.SelectNodes ( xpath );
		}

		/// <summary>
		/// Builds columns as they are first met, so the schema is the union over all nodes, and a
		/// row lacking a column keeps DBNull there. Attributes get a "t_" prefix to keep them apart
		/// from child element names: &lt;user t="a"&gt;&lt;name&gt;x&lt;/name&gt;&lt;/user&gt;
		/// yields columns t_t="a" and name="x". Every node must be an element, or the cast throws.
		/// </summary>
		public static DataTable GetDataTable ( XmlNodeList xlist )
		{
			DataTable dt = new DataTable ();
			for ( int i = 0 ; i < xlist.Count ; i++ )
			{
				DataRow dr = dt.NewRow ();
				XmlElement xe = ( XmlElement ) xlist.Item ( i );
				for ( int j = 0 ; j < xe.Attributes.Count ; j++ )

				{
					if ( !dt.Columns.Contains ( "t_" + xe.Attributes [ j ].Name ) )
						dt.Columns.Add ( "t_" + xe.Attributes [ j ].Name );
					dr [ "t_" + xe.Attributes [ j ].Name ] = xe.Attributes [ j ].Value;

				}
				for ( int p = 0 ; p < xe.ChildNodes.Count ; p++ )

				{
					if ( !dt.Columns.Contains ( xe.ChildNodes.Item ( p ).Name ) )
						dt.Columns.Add ( xe.ChildNodes.Item ( p ).Name );
					dr [ xe.ChildNodes.Item ( p ).Name ] = xe.ChildNodes.Item ( p ).InnerText;

				}
				dt.Rows.Add ( dr );
			}
			// The table is named after the first node; an empty list leaves the default name and
			// no columns.
			if ( xlist.Count > 0 )
				dt.TableName = xlist [ 0 ].Name;
			return dt;
		}

		public static bool IsDirExist ( string dir_name , string DomainName , string UserName , string Password )
		{
			bool isexist = false;
			// A blank user name checks under the current identity; if the logon fails, the method
			// returns false without checking the directory.
			if ( UserName.Trim () != "" )
			{
				if ( impersonateValidUser ( UserName , DomainName , Password ) )
				{
					DirectoryInfo di = new DirectoryInfo ( dir_name );
					isexist = di.Exists;
					// Reverts right after the check so later code runs under the process identity
					// again.
					undoImpersonation ();
				}
			}
			else
			{
				DirectoryInfo di = new DirectoryInfo ( dir_name );
				isexist = di.Exists;
			}
			return isexist;
		}

		public static string PassEncode ( string str )
		{
			MD5 md5 = new MD5CryptoServiceProvider ();
			byte [] result = md5.ComputeHash ( System.Text.Encoding.UTF8.GetBytes ( str ) );
			// BitConverter writes uppercase hex pairs joined by dashes, so removing them gives 32
			// uppercase hex characters from the MD5 of the UTF-8 bytes.
			return BitConverter.ToString ( result ).Replace ( "-" , "" );
		}

		public static void ClearColumns ( DataGridView gv )
		{
			// Stops at index 1, so the first column stays; going from the end keeps the remaining
			// indices stable while removing.
			for ( int i = gv.Columns.Count - 1 ; i >= 1 ; i-- )
			{
				gv.Columns.Remove ( gv.Columns [ i ] );

			}
		}

		public static DataTable GetPartitions ( string site_cfg_path )
		{
			DataTable dt = new DataTable ();
			dt.Columns.Add ( "index" , typeof ( string ) );
			dt.Columns.Add ( "name" , typeof ( string ) );
			dt.Columns.Add ( "path" , typeof ( string ) );
			dt.Columns.Add ( "rtype" , typeof ( string ) );
			dt.Columns.Add ( "domain" , typeof ( string ) );
			dt.Columns.Add ( "username" , typeof ( string ) );
			XmlDocument doc = new XmlDocument ();
			doc.Load ( site_cfg_path );
			string xpath = "//partitions/partition";
			XmlNodeList nodes = doc.SelectNodes ( xpath );
			foreach ( XmlNode nd in nodes )
			{
				// Each partition needs the o, p, t, dm and e attributes, or Value throws; they
				// fill index, path, rtype, domain and username, and the trimmed element text
				// becomes name.
				dt.Rows.Add ( new object [] { nd.Attributes [ "o" ].Value , nd.InnerText.Trim () , nd.Attributes [ "p" ].Value , nd.Attributes [ "t" ].Value , nd.Attributes [ "dm" ].Value , nd.Attributes [ "e" ].Value } );
			}
			return dt;
		}

		public static XmlNodeList GetEnabledHeader ( string mir_cfg_path , string CFG_Name )
		{
			XmlDocument doc = new XmlDocument ();
			doc.Load ( mir_cfg_path );
			// Matches item elements at any depth under the named table whose enabled attribute is
			// exactly "True"; the comparison is case-sensitive.
			string xpath = "//tables/table[@n='" + CFG_Name + "']//item[@enabled='True']";
			XmlNodeList nodes = doc.SelectNodes ( xpath );
			return nodes;
		}

		public static void ClearDir ( string dirPath )
		{
			DirectoryInfo upDir = new DirectoryInfo ( dirPath );
			// Only files directly in the directory are deleted; subdirectories and their contents
			// remain.
			FileInfo [] files = upDir.GetFiles ();
			foreach ( var item in files )
			{
				item.Delete ();
			}
		}

		public static DataTable GetUsersList ( string SiteCfgPath , string UserType )
		{
			return GetDataTable ( GetNodesByXpath ( SiteCfgPath , "//user_infos//user[@t='" + UserType + "']" ) );
		}

		public static bool GetUserVerifyStatus ( string SiteCfgPath )
		{
			XmlNodeList nodes = GetNodesByXpath ( SiteCfgPath , "//is_verify" );
			// Exactly one is_verify element is needed; none or several yields false. bool.Parse
			// accepts "true" or "false" in any case and throws on anything else.
			if ( nodes.Count == 1 )
			{
				return bool.Parse ( nodes [ 0 ].Attributes [ "v" ].Value.Trim () );
			}
			else
			{
				return false;
			}
		}

		public static bool KeyExtensionCheck ( string FileName )
		{
			bool flag = false;
			string ext = Path.GetExtension ( FileName );
			// GetExtension returns an empty string when there is no extension, so that case yields
			// false; the match ignores case, so "a.Key" passes.
			if ( ext.Trim ().ToUpper () == ".KEY" )
			{
				flag = true;
			}
			return flag;
		}

		public static bool StdfExtensionCheck ( string FileName )
		{
			bool flag = false;
			string ext = Path.GetExtension ( FileName );
			if ( ext.Trim ().ToUpper () == ".STDF" || ext.Trim ().ToUpper () == ".FSD" || ext.Trim ().ToUpper () == ".STD" )
			{
				flag = true;
			}
			return flag;
		}

		public static long UploadLimit ( string SiteCfgPath )
		{
			// 4 MiB, 4194304 bytes, is used when no upload_limit exists or its i value does not
			// parse; only the first match counts.
			long default_limit = 1024 * 1024 * 4;
			XmlNodeList nodes = GetNodesByXpath ( SiteCfgPath , "//upload_limit" );
			if ( nodes.Count > 0 )
			{
				string limit = nodes [ 0 ].Attributes [ "i" ].Value.Trim ();
				try
				{
					default_limit = long.Parse ( limit );
				}
				catch ( Exception )
				{
				}
			}
			return default_limit;
		}
		#endregion

		#region 私有方法...
		private static bool impersonateValidUser ( string userName , string domain , string password )
		{
			WindowsIdentity tempWindowsIdentity;
			IntPtr token = IntPtr.Zero;
			IntPtr tokenDuplicate = IntPtr.Zero;

			// Reverting first makes the logon run under the process identity. Both handles are
			// closed on the success path and on every failure path.
			if ( RevertToSelf () )
			{
				if ( LogonUserA ( userName , domain , password , 2 , 0 , ref token ) != 0 )
				{
					if ( DuplicateToken ( token , 2 , ref tokenDuplicate ) != 0 )
					{
						tempWindowsIdentity = new WindowsIdentity ( tokenDuplicate );
						impersonatedUser = tempWindowsIdentity.Impersonate ();
						if ( impersonatedUser != null )
						{
							CloseHandle ( token );
							CloseHandle ( tokenDuplicate );
							return true;
						}
					}
				}
			}
			if ( token != IntPtr.Zero )
				CloseHandle ( token );
			if ( tokenDuplicate != IntPtr.Zero )
				CloseHandle ( tokenDuplicate );
			return false;
		}

		private static void undoImpersonation ()
		{
			// Must follow a successful impersonateValidUser, since the field is otherwise null or
			// holds an earlier context.
			impersonatedUser.Undo ();
		}
		#endregion
	}
}
