/*
 * Holds one remote desktop connection's settings, mostly as strings, plus a CredSSP flag, a
 * manual-entry flag and a credentials object. SetDefault fills the settings with starting values,
 * Clear empties them, and CopyFrom takes them from another instance. GetHashCode turns the string
 * settings into a fingerprint and caches it in hashCode, and SetHashCode can overwrite that cache.
 * The properties are plain pass-throughs to the fields, and ToString shows the display name.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace RDPManager
{
	/// <summary>
	/// [Serializable] lets runtime serialization store every field, including hashCode, isManual
	/// and manualCred, so the Credentials type must also be serializable for that to succeed.
	/// </summary>
	[Serializable]
	public class Machine
	{
		// internal values
		private bool disableCredsSPSupport;
		/// <summary>
		/// Changed only through IsManual; SetDefault, Clear and CopyFrom leave it as it was.
		/// </summary>
		private bool isManual;
		/// <summary>
		/// -1 marks no computed hash. SetDefault and Clear reset it, GetHashCode and SetHashCode
		/// overwrite it, and GetHashCode recomputes rather than reading an earlier value.
		/// </summary>
		private int hashCode = -1;

		// member variables which match a config setting
		private string machineName = "";		// Server Name
		private string displayName = "";		// Display Name
		private string screenMode = "";			// Full Screen option
		private string desktopWidth = "";		
		private string desktopHeight = "";		
		private string sessionBpp = "";			
		private string compression = "";		
		private string keyboardHook = "";		
		private string audioMode = "";
		private string drivesToRedirect = "";
		private string redirectPrinters = "";
		private string redirectComPorts = "";
		private string redirectSmartCards = "";
		private string disableWallpaper = "";		
		private string disableWindowDrag = "";		
		private string disableAnims = "";		
		private string disableThemes = "";		
		private string disableCursor = "";
        /// <summary>
        /// Kept as a string like the other settings; SetDefault puts the standard RDP port 3389
        /// here.
        /// </summary>
        private string serverPort  = "";
		private string displayConnectionBar = "";		
		private string connectToConsole = "";		

		// member variables which are not config settings
		private string cmdLine = "";
        /// <summary>
        /// Not connection settings, yet included in GetHashCode and copied by CopyFrom.
        /// </summary>
        private string cmdArgs = "";

		/// <summary>
		/// Created non-null at construction. No method here resets or copies it, so it keeps its
		/// credentials through Clear, SetDefault and CopyFrom.
		/// </summary>
		private Credentials manualCred = new Credentials();


		// constructors
		public Machine()
		{}

		// default settings
		public void SetDefault()
		{
			// Gives every string setting a starting value but leaves drive and printer redirection
			// empty. manualCred and isManual are not touched.
			machineName = "Default";		// Server Name
			displayName = "Default";		// Display Name
			screenMode = "1";			// Full Screen option
			displayConnectionBar = "1";		
			desktopWidth = "1024";		
			desktopHeight = "768";		
			sessionBpp = "16";			
			compression = "1";		
			keyboardHook = "2";		
			audioMode = "1";
			drivesToRedirect = "";
			redirectPrinters = "";
			redirectComPorts = "0";
			redirectSmartCards = "0";
			disableWallpaper = "1";		
			disableWindowDrag = "1";		
			disableAnims = "1";		
			disableThemes = "1";		
			disableCursor = "0";
            serverPort = "3389";
			connectToConsole = "0";		
			cmdLine = "";
            cmdArgs = "";
			disableCredsSPSupport = false;
			hashCode = -1;
		}

		/// <summary>
		/// Clear all settings
		/// </summary>
		public void Clear()
		{
			// Returns every string setting to empty and the CredSSP flag to false; isManual and
			// manualCred keep their values.
			machineName = "";		// Server Name
			displayName = "";		// Display Name
			screenMode = "";		// Full Screen option
			displayConnectionBar = "";		
			desktopWidth = "";		
			desktopHeight = "";		
			sessionBpp = "";			
			compression = "";		
			keyboardHook = "";		
			audioMode = "";
			drivesToRedirect = "";
			redirectPrinters = "";
			redirectComPorts = "";
			redirectSmartCards = "";
			disableWallpaper = "";		
			disableWindowDrag = "";		
			disableAnims = "";		
			disableThemes = "";		
			disableCursor = "";
            serverPort = "";
			connectToConsole = "";		
			cmdLine = "";
            cmdArgs = "";
			disableCredsSPSupport = false;
			hashCode = -1;
		}

		/// <summary>
		/// copies from the specified mach; doesn't copy manualcred or isManual
		/// </summary>
		/// <param name="mach"></param>
		public void CopyFrom(Machine mach)
		{
			// Copies every string setting, including the names, plus the CredSSP flag. hashCode is
			// not copied. A null mach throws NullReferenceException on this first read.
			screenMode = mach.ScreenMode;
			displayConnectionBar = mach.DisplayConnectionBar;
			desktopWidth = mach.DesktopWidth;
			desktopHeight = mach.DesktopHeight;
			sessionBpp = mach.SessionBpp;			
			compression = mach.Compression;		
			keyboardHook = mach.KeyboardHook;		
			// Reading the field directly gives the same value as the property, since the getter
			// only returns it.
			audioMode = mach.audioMode;
            drivesToRedirect = mach.DrivesToRedirect;
            redirectPrinters = mach.RedirectPrinters;
            redirectComPorts = mach.RedirectComPorts;
			redirectSmartCards = mach.redirectSmartCards;
			disableWindowDrag = mach.DisableWindowDrag;		
			disableAnims = mach.DisableAnims;		
			disableThemes = mach.DisableThemes;		
			disableCursor = mach.DisableCursor;
			disableWallpaper = mach.DisableWallpaper;		
			serverPort = mach.ServerPort;
			connectToConsole = mach.ConnectToConsole;
			machineName = mach.MachineName;
			displayName = mach.DisplayName;
			cmdLine = mach.CmdLine;
			cmdArgs = mach.CmdArgs;
			disableCredsSPSupport = mach.DisableCredsSPSupport;
		}

		public override int GetHashCode()
		{
			// Appends every string setting with no separator and hashes the joined text. Width
			// "1024" with height "768" and width "10247" with height "68" both yield "1024768".
			// The CredSSP flag, isManual and manualCred do not affect the result.
			StringBuilder bldr = new StringBuilder();
			bldr.Append(machineName);
			bldr.Append(displayName);
			bldr.Append(screenMode);
			bldr.Append(displayConnectionBar);
			bldr.Append(desktopWidth);
			bldr.Append(desktopHeight);
			bldr.Append(compression);
			bldr.Append(keyboardHook);
			bldr.Append(audioMode);
			bldr.Append(sessionBpp);
			bldr.Append(drivesToRedirect);
			bldr.Append(redirectPrinters);
			bldr.Append(redirectComPorts);
			bldr.Append(redirectSmartCards);
			bldr.Append(disableWallpaper);
			bldr.Append(disableWindowDrag);
			bldr.Append(disableAnims);
			bldr.Append(disableThemes);
			bldr.Append(disableCursor);
			bldr.Append(serverPort);
			bldr.Append(connectToConsole);
			bldr.Append(cmdLine);
			bldr.Append(cmdArgs);

			// Stored in hashCode as well as returned.
			hashCode = bldr.ToString().GetHashCode();

			return hashCode;
		}

		/// <summary>
		/// Stores any caller-supplied value unchecked; the next GetHashCode call replaces it.
		/// </summary>
		public void SetHashCode(int Value)
		{
			hashCode = Value;
		}

		/// <summary>
		/// This and the properties below pass values straight to and from their fields with no
		/// validation, so numeric settings such as width or port can hold any text, including null.
		/// </summary>
		public string MachineName
		{
			get
			{
				return machineName;
			}
			set
			{
				machineName = value;
			}
		}
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}
		public string CmdLine
		{
			get
			{
				return cmdLine;
			}
			set
			{
				cmdLine = value;
			}
		}
        public string CmdArgs
        {
            get
            {
                return cmdArgs;
            }
            set
            {
                cmdArgs = value;
            }
        }
		public string ScreenMode
		{
			get
			{
				return screenMode;
			}
			set
			{
				screenMode = value;
			}
		}
		public string DesktopWidth
		{
			get
			{
				return desktopWidth;
			}
			set
			{
				desktopWidth = value;
			}
		}
		public string DesktopHeight
		{
			get
			{
				return desktopHeight;
			}
			set
			{
				desktopHeight = value;
			}
		}
		public string SessionBpp
		{
			get
			{
				return sessionBpp;
			}
			set
			{
				sessionBpp = value;
			}
		}
		public string Compression
		{
			get
			{
				return compression;
			}
			set
			{
				compression = value;
			}
		}
		public string KeyboardHook
		{
			get
			{
				return keyboardHook;
			}
			set
			{
				keyboardHook = value;
			}
		}
		public string AudioMode
		{
			get
			{
				return audioMode;
			}
			set
			{
				audioMode = value;
			}
		}
		public string DrivesToRedirect
		{
			get
			{
				return drivesToRedirect;
			}
			set
			{
				drivesToRedirect = value;
			}
		}
		public string RedirectPrinters
		{
			get
			{
				return redirectPrinters;
			}
			set
			{
				redirectPrinters = value;
			}
		}
		public string RedirectComPorts
		{
			get
			{
				return redirectComPorts;
			}
			set
			{
				redirectComPorts = value;
			}
		}
		public string RedirectSmartCards
		{
			get
			{
				return redirectSmartCards;
			}
			set
			{
				redirectSmartCards = value;
			}
		}
		public string DisableWallpaper
		{
			get
			{
				return disableWallpaper;
			}
			set
			{
				disableWallpaper = value;
			}
		}
		public string DisableWindowDrag
		{
			get
			{
				return disableWindowDrag;
			}
			set
			{
				disableWindowDrag = value;
			}
		}
		public string DisableAnims
		{
			get
			{
				return disableAnims;
			}
			set
			{
				disableAnims = value;
			}
		}
		public string DisableThemes
		{
			get
			{
				return disableThemes;
			}
			set
			{
				disableThemes = value;
			}
		}
		public string DisableCursor
		{
			get
			{
				return disableCursor;
			}
			set
			{
				disableCursor = value;
			}
		}
		public string ServerPort
		{
			get
			{
				return serverPort;
			}
			set
			{
				serverPort = value;
			}
		}
		public string ConnectToConsole
		{
			get
			{
				return connectToConsole;
			}
			set
			{
				connectToConsole = value;
			}
		}
		public string DisplayConnectionBar
		{
			get
			{
				return displayConnectionBar;
			}
			set
			{
				displayConnectionBar = value;
			}
		}
		/// <summary>
		/// A bool, unlike the string settings; CopyFrom copies it, but it plays no part in the
		/// hash.
		/// </summary>
		public bool DisableCredsSPSupport
		{
			get
			{
				return disableCredsSPSupport;
			}
			set
			{
				disableCredsSPSupport = value;
			}
		}
		/// <summary>
		/// Accepts any instance, including null, which replaces the object created at construction.
		/// </summary>
		public Credentials ManualCred
		{
			get
			{
				return manualCred;
			}
			set
			{
				manualCred = value;
			}
		}
		public bool IsManual
		{
			get
			{
				return isManual;
			}
			set
			{
				isManual = value;
			}
		}
		/// <summary>
		/// Returns the display name: empty after Clear and "Default" after SetDefault.
		/// </summary>
		public override string ToString()
		{
			return displayName;
		}

	}
}
