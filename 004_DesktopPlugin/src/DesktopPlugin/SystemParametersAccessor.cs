 /*
  * Reads and writes Windows desktop settings for a settings package. Numeric and on/off system
  * parameters go through SystemParametersInfo, with a few read through GetSystemMetrics or
  * GetDoubleClickTime, and named system colors go through GetSysColor and SetSysColors.
  * InitializeSymbolTable should run before Extract or Insert, because it decides whether the
  * package belongs to the logged-on user; until it runs, currentUser stays true and both proceed.
  * Extract and Insert route first on the location's subtype, "spi" or "color", then on the
  * location name upper-cased in the invariant culture, so names are case-insensitive while
  * subtypes are not. Reads give null for unknown names and for settings gated off on the running
  * Windows version, and writes to unknown names are dropped without error.
  */
 using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Accessor;
using Progression;
using ProgressionDesktopLib;
using Tortaza;
using PInvoke = Tortaza.PInvoke;

namespace DesktopPlugin
{
	/// <summary>
	/// Serves the single type "system" with two subtypes. SupportedTypes and SupportedSubTypes
	/// report exactly the strings that Extract and Insert test with ordinal, case-sensitive ==, so
	/// a location whose subtype is "SPI" or "Color" matches neither branch and is ignored.
	/// </summary>
	public class SystemParametersAccessor : SettingsPackageLib.IAccessor
	{          
		/// <summary>
		/// These strings are shared between the routing in Extract and Insert and the lists
		/// returned by SupportedTypes and SupportedSubTypes. Both sides read the same fields, so
		/// changing a value here changes what is advertised and what is accepted together.
		/// </summary>
		private string LOCALTYPE = "system";
		private string SPISUBTYPE = "spi";
		private string COLORSUBTYPE = "color";

		/// <summary>
		/// Gates every read and write: Extract returns null and Insert returns at once while this
		/// is false. Only InitializeSymbolTable reassigns it, so each call there replaces the
		/// previous decision.
		/// </summary>
		private bool currentUser = true; // we assume this until we know different at import time
		
		public SystemParametersAccessor()
		{
		}

		/// <summary>
		/// Looks up the package's user name and the current user name and sets currentUser from
		/// their comparison. For example, "admin" against "ADMIN" gives true. The static
		/// string.Equals returns true when both lookups are null and false when only one is null,
		/// so a symbol table lacking both entries still counts as the current user.
		/// </summary>
		public void InitializeSymbolTable(SymbolTable paths)
		{
			var s1 = paths["UserName"];
			var s2 = paths["CurrentUser"];

			// An ordinal comparison that ignores case, as Windows does for user names. Names that
			// differ only in case count as the same user.
			currentUser = string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Holds no handles or buffers between calls, since every native call in this class starts
		/// and finishes inside one method, so there is nothing to release.
		/// </summary>
		public void Close()
		{
		}
	
		/// <summary>
		/// Returns the current value for one location, or null in any of these cases: the user
		/// check failed, the subtype is neither "spi" nor "color", the name is unknown, or the
		/// setting is gated off for this Windows version. SPI reads box a uint or a bool according
		/// to the out variable used, while colors and metrics box whatever the native wrapper
		/// returns.
		/// </summary>
		public object Extract(SettingsPackageLib.PackageLocation location )
		{			
			// SystemParametersInfo and GetSysColor report the settings of the session this process
			// runs in. When the package belongs to another user, nothing is read rather than
			// handing back this session's values under that user's name.
			if (!currentUser)
			{
				return null;
			}
			
			// String == here is ordinal and case-sensitive, unlike the location names further
			// down, which are upper-cased before matching.
			if (location.SubType == SPISUBTYPE)
			{
				return ExtractSPIValue(location);
			}
			else if (location.SubType == COLORSUBTYPE)
			{
				return ExtractColorValue(location);
			}
			// Any other subtype, null included, ends here without touching the system.
			return null;
		}
		
		/// <summary>
		/// Writes one value to the running session and returns nothing. An unknown subtype or name
		/// is dropped without an error. The value is passed on unchanged, and each writer converts
		/// it to the type its call needs.
		/// </summary>
		public void Insert(SettingsPackageLib.PackageLocation location, object theValue)
		{
			// Same gate as in Extract; without it, a package prepared for another user would
			// overwrite the settings of whoever is logged on here.
			if (!currentUser)
			{
				return;
			}

			if (location.SubType == SPISUBTYPE)
			{
				InsertSPIValue(location, theValue);
			}
			else if (location.SubType == COLORSUBTYPE)
			{
				InsertColorValue(location, theValue);
			}
		}
		
        /// <summary>
        /// Maps a location name to one query and returns its boxed result. Most names call
        /// SystemParametersInfo with an SPI_GET action and read the answer through an out argument:
        /// result (uint) or boolResult (bool), which fixes the boxed type Extract passes up. The
        /// success value of the native calls is discarded in every case, so the boxed value is
        /// whatever the out target holds after the call.
        /// </summary>
        public object ExtractSPIValue(SettingsPackageLib.PackageLocation location)
        {
			// Invariant-culture upper-casing keeps matching independent of the machine's locale; a
			// culture-specific ToUpper could turn the "i" in "uieffects" into a different capital
			// and miss "UIEFFECTS". A null Location throws a NullReferenceException here.
			string upper = location.Location.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			// These are shared out targets for all cases. Each case assigns one of them, through a
			// native call or directly, before returning it, so neither needs an initial value.
			uint result;
			bool boolResult;
            switch (upper)
            {
				case "SCREENSAVETIMEOUT":
				{			      
					// Reads pass 0 as the last flag argument, so nothing is written or broadcast.
					// Most also pass 0 as the second argument and take the setting through the out
					// parameter; ANIMATION is the exception.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSCREENSAVETIMEOUT, 0, out result, 0);
					return result;
				}
				case "UIEFFECTS":
				{
					// Version gates return null before any native call when the running Windows
					// ranks below the named release. The < comparisons depend on EWindowsVersion
					// listing releases in order, so this gate excludes every member ranked below
					// W2000.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.W2000) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETUIEFFECTS, 0, out boolResult, 0);
					return boolResult;
				}
				case "DROPSHADOW":
				{
					// Gated on WXP: on any version ranked below it the name reads as null, and
					// Extract passes that null up unchanged.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETDROPSHADOW, 0, out boolResult, 0);
					return boolResult;
				}
				case "FLATMENU":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFLATMENU, 0, out boolResult, 0);
					return boolResult;
				}
				// Not gated, so it is queried on every version; unlike FONTSMOOTHINGTYPE and
				// FONTSMOOTHINGCONTRAST, it boxes as bool.
				case "FONTSMOOTHING":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFONTSMOOTHING, 0, out boolResult, 0);
					return boolResult;
				}
				case "FONTSMOOTHINGTYPE":
				{
					// The type and contrast reads go through result and box as uint, so one family
					// of font-smoothing names yields both bool and uint values and callers cannot
					// assume one type per family.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFONTSMOOTHINGTYPE, 0, out result, 0);
					return result;
				}
				case "FONTSMOOTHINGCONTRAST":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFONTSMOOTHINGCONTRAST, 0, out result, 0);
					return result;
				}
				case "MENUDROPALIGNMENT":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMENUDROPALIGNMENT, 0, out boolResult, 0);
					return boolResult;
				}
				case "MENUANIMATION":
				{
					// Folds two switches into one number: 0 means menu animation off, 1 means on
					// with fade on, and 2 means on with fade off. From W2000 up the fade switch is
					// read by a second query; below W2000 an enabled animation is reported as 2
					// without asking. Example: animation on and fade off on WXP gives 2, which
					// InsertSPIValue decodes back into animation on, fade off. The gate uses
					// equality, so only W95 is excluded.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMENUANIMATION, 0, out boolResult, 0);
					if (boolResult)
					{
						if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.W2000)
						{
							// boolResult is reused for the fade answer, because the animation flag
							// is no longer needed once this branch is taken.
							PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMENUFADE, 0, out boolResult, 0);
							if (boolResult)
							{
								result = 1;
							}
							else
							{
								result = 2;
							}
						}
						else
						{
							result = 2;
						}
					}
					else
					{
						result = 0;
					}
					return result;
				}
				case "MENUSHOWDELAY":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMENUSHOWDELAY, 0, out result, 0);
					return result;
				}
				case "COMBOBOXANIMATION":
				{
					// Equality with W95 excludes that one release only; every other member of
					// EWindowsVersion reaches the query.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETCOMBOBOXANIMATION, 0, out boolResult, 0);
					return boolResult;
				}
				case "CURSORSHADOW":
				{
					// Gated below W2000 like UIEFFECTS, SELECTIONFADE and CARETWIDTH; a null here
					// means "not read on this version", not "off".
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.W2000) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETCURSORSHADOW, 0, out boolResult, 0);
					return boolResult;
				}
				case "GRADIENTCAPTIONS":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETGRADIENTCAPTIONS, 0, out boolResult, 0);
					return boolResult;
				}
				case "HOTTRACKING":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETHOTTRACKING, 0, out boolResult, 0);
					return boolResult;
				}
				case "LISTBOXSMOOTHSCROLLING":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETLISTBOXSMOOTHSCROLLING, 0, out boolResult, 0);
					return boolResult;

				}
				case "MENUUNDERLINES":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMENUUNDERLINES, 0, out boolResult, 0);
					return boolResult;
				}
				case "SELECTIONFADE":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.W2000) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSELECTIONFADE, 0, out boolResult, 0);
					return boolResult;

				}
				case "TOOLTIPANIMATION":
				{
					// Uses the same 0/1/2 encoding as MENUANIMATION, built from the tooltip
					// animation and tooltip fade switches. Because the whole case is gated below
					// W2000, the fade switch is read whenever animation is on, and 2 always comes
					// from a real fade-off answer. Example: animation on, fade on gives 1;
					// animation off gives 0 without reading fade.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.W2000) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETTOOLTIPANIMATION, 0, out boolResult, 0);
					if (boolResult)
					{
						PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETTOOLTIPFADE, 0, out boolResult, 0);
						if (boolResult)
						{
							result = 1;
						}
						else
						{
							result = 2;
						}
					}
					else
					{
						result = 0;
					}
					return result;

				}
				case "ACTIVEWINDOWTRACKING":
				{
					// This name and the two that follow read the active-window-tracking settings,
					// excluded only on W95. The on/off pair box as bool and the timeout boxes as
					// uint.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETACTIVEWINDOWTRACKING, 0, out boolResult, 0);
					return boolResult;

				}
				case "ACTIVEWNDTRKZORDER":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETACTIVEWNDTRKZORDER, 0, out boolResult, 0);
					return boolResult;

				}
				case "ACTIVEWNDTRKTIMEOUT":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETACTIVEWNDTRKTIMEOUT,	0, out result, 0);
					return result;

				}
				case "ANIMATION":
				{
					// ANIMATIONINFO must carry its own size in cbSize, and the same size goes in
					// as the second argument. The struct travels by ref, so the system fills
					// iMinAnimate in place. The field is returned as stored rather than turned
					// into a bool, and InsertSPIValue maps it back to 1 or 0 through
					// ConvertToBool.
					PInvoke.Structs.ANIMATIONINFO animationInfo = new PInvoke.Structs.ANIMATIONINFO();
					animationInfo.cbSize = (uint)Marshal.SizeOf(typeof(PInvoke.Structs.ANIMATIONINFO));
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETANIMATION, animationInfo.cbSize, ref animationInfo, 0);
					return animationInfo.iMinAnimate;

				}
				// Not gated; the border multiplier comes back through result and boxes as uint.
				case "BORDER":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETBORDER,	0, out result, 0);
					return result;

				}
				case "CARETWIDTH":
				{
					// Gated below W2000; the caret width comes back through result as uint.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.W2000) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETCARETWIDTH,	0, out result, 0);
					return result;

				}
				case "DRAGFULLWINDOWS":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETDRAGFULLWINDOWS,	0, out boolResult, 0);
					return boolResult;

				}
				case "DRAGHEIGHT":
				{
					// Read from the SM_CYDRAG metric rather than an SPI get action, while
					// InsertSPIValue writes it with SPI_SETDRAGHEIGHT. The boxed type is whatever
					// the GetSystemMetrics wrapper returns, not necessarily the uint used by most
					// SPI numbers.
					return PInvoke.User32.GetSystemMetrics(PInvoke.Enums.SystemMetricsCodes.SM_CYDRAG);

				}
				case "DRAGWIDTH":
				{
					// Width counterpart of DRAGHEIGHT, read from SM_CXDRAG and written back with
					// SPI_SETDRAGWIDTH.
					return PInvoke.User32.GetSystemMetrics(PInvoke.Enums.SystemMetricsCodes.SM_CXDRAG);

				}
				case "FOREGROUNDFLASHCOUNT":
				{
					// The flash count and the lock timeout below are both excluded only on W95 and
					// box as uint.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFOREGROUNDFLASHCOUNT,	0, out result, 0);
					return result;

				}
				case "FOREGROUNDLOCKTIMEOUT":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFOREGROUNDLOCKTIMEOUT, 0, out result, 0);
					return result;

				}
				case "SHOWIMEUI":
				{
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSHOWIMEUI, 0, out boolResult, 0);
					return boolResult;

				}
				case "ICONTITLEWRAP":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETICONTITLEWRAP,	0, out boolResult, 0);
					return boolResult;

				}
				case "ICONHORIZONTALSPACING":
				{
					// One action code serves both directions. Here it gets 0 and an out target and
					// reports the spacing through result, while InsertSPIValue passes the spacing
					// as the second argument with 0 in the third. The vertical case below follows
					// the same pattern.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_ICONHORIZONTALSPACING, 0, out result, 0);
					return result;

				}
				case "ICONVERTICALSPACING":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_ICONVERTICALSPACING, 0, out result, 0);
					return result;

				}
				case "FOCUSBORDERHEIGHT":
				{
					// The focus border height and width are gated below WXP and box as uint;
					// InsertSPIValue writes both with the value in the third argument.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFOCUSBORDERHEIGHT, 0, out result, 0);
					return result;

				}
				case "FOCUSBORDERWIDTH":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETFOCUSBORDERWIDTH,	0, out result, 0);
					return result;

				}
				case "MOUSECLICKLOCK":
				{
					// The click-lock switch boxes as bool, while MOUSECLICKLOCKTIME boxes as uint;
					// both are gated below WXP.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSECLICKLOCK, 0, out boolResult, 0);
					return boolResult;

				}
				case "MOUSECLICKLOCKTIME":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSECLICKLOCKTIME, 0, out result, 0);
					return result;

				}
				case "MOUSESONAR":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSESONAR,	0, out boolResult, 0);
					return boolResult;

				}
				case "MOUSEVANISH":
				{
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WXP) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSEVANISH, 0, out boolResult, 0);
					return boolResult;

				}
				case "SCREENREADER":
				{
					// Excluded only on W95, then read as bool.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSCREENREADER,	0, out boolResult, 0);
					return boolResult;

				}
				case "SHOWSOUNDS":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSHOWSOUNDS,	0, out boolResult, 0);
					return boolResult;

				}
				case "MOUSETRAILS":
				{
					// Excluded on exactly two versions, W95 and W2000; every other version is
					// queried, whatever its rank.
					if ((WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) || (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W2000))  return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSETRAILS, 0, out result, 0);
					return result;

				}
				case "SNAPTODEFBUTTON":
				{
					// The cutoff here is WME, not W2000 or WXP, so which versions read null
					// depends on where WME sits in EWindowsVersion's order.
					if (WindowsVersion.GetVersion() < WindowsVersion.EWindowsVersion.WME) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETSNAPTODEFBUTTON, 0, out boolResult, 0);
					return boolResult;

				}
				case "WHEELSCROLLLINES":
				{
					// Not gated; the wheel line count boxes as uint.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETWHEELSCROLLLINES, 0, out result, 0);
					return result;

				}
				case "MOUSESPEED":
				{
					// Excluded only on W95; the speed boxes as uint and is written back through
					// the third argument.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSESPEED, 0, out result, 0);
					return result;

				}
				case "MOUSEBUTTONSWAP":
				{
					// Returns null on every version with no native call, so this is the one SPI
					// name that InsertSPIValue writes but ExtractSPIValue never yields a value
					// for.
					return null;
				}
				case "DOUBLECLICKTIME":
				{
					// Read through GetDoubleClickTime rather than an SPI action, and written
					// through SPI_SETDOUBLECLICKTIME; the boxed type follows the wrapper's return
					// type.
					return PInvoke.User32.GetDoubleClickTime();

				}
				case "DOUBLECLKHEIGHT":
				{
					// Read from SM_CYDOUBLECLK and written with SPI_SETDOUBLECLKHEIGHT. The width
					// case below pairs SM_CXDOUBLECLK with SPI_SETDOUBLECLKWIDTH in the same way.
					return PInvoke.User32.GetSystemMetrics(PInvoke.Enums.SystemMetricsCodes.SM_CYDOUBLECLK);

				}
				case "DOUBLECLKWIDTH":
				{
					return PInvoke.User32.GetSystemMetrics(PInvoke.Enums.SystemMetricsCodes.SM_CXDOUBLECLK);

				}
				case "MOUSEHOVERHEIGHT":
				{
					// The three hover settings are ungated reads through result, boxed as uint;
					// InsertSPIValue writes each with the value in the second argument.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSEHOVERHEIGHT, 0, out result, 0);
					return result;

				}
				case "MOUSEHOVERWIDTH":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSEHOVERWIDTH, 0, out result, 0);
					return result;

				}
				case "MOUSEHOVERTIME":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETMOUSEHOVERTIME, 0, out result, 0);
					return result;

				}
				case "KEYBOARDDELAY":
				{
					// Not gated; the keyboard delay and KEYBOARDSPEED both box as uint, while
					// KEYBOARDPREF between them boxes as bool.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETKEYBOARDDELAY, 0, out result, 0);
					return result;

				}
				case "KEYBOARDPREF":
				{
					// Excluded only on W95, then read as bool.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.W95) return null;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETKEYBOARDPREF, 0, out boolResult, 0);
					return boolResult;

				}
				case "KEYBOARDSPEED":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETKEYBOARDSPEED, 0, out result, 0);
					return result;

				}
				case "DEFAULTINPUTLANG":
				{
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_GETDEFAULTINPUTLANG, 0, out result, 0);
					return result;

				}
				default:
				{
					// return the default value silently if this is an unknown LocationType
					return null;
				}
			}
        }
        
		/// <summary>
		/// Converts the incoming value to the type each action takes, bool through
		/// SettingsConverter.ConvertToBool or uint through SettingsConverter.ConvertToNumber, then
		/// calls SystemParametersInfo with an SPI_SET action. Every write passes SPIF_UPDATEINIFILE
		/// | SPIF_SENDCHANGE, so the change is saved to the user profile and broadcast to running
		/// windows. This method makes no Windows version check and discards the native result.
		/// </summary>
		public void InsertSPIValue(SettingsPackageLib.PackageLocation location, object theValue)
        {
			// Uses the same invariant upper-casing as ExtractSPIValue, so a name read by one
			// method is matched by the other.
			string upper = location.Location.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			bool boolParam;
			uint result;
			PInvoke.Structs.ANIMATIONINFO animationInfo;
            switch (upper)
            {
				case "SCREENSAVETIMEOUT":
				{			      
					// The number is cast to uint with no range check in this method. For this
					// action the value goes in the second argument; others, such as
					// FONTSMOOTHINGTYPE, take it in the third. Each action reads a fixed slot, so
					// moving a value to the other slot passes it where that action does not read
					// it.
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSCREENSAVETIMEOUT, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "UIEFFECTS":
				{
					// The bool goes in the third argument with 0 in the second; FONTSMOOTHING,
					// MENUDROPALIGNMENT and several others below take the bool in the second
					// argument instead.
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETUIEFFECTS, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DROPSHADOW":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDROPSHADOW, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FLATMENU":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFLATMENU, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FONTSMOOTHING":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					// Here the on/off value travels in the second argument and the third is 0.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFONTSMOOTHING,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FONTSMOOTHINGTYPE":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// Type and contrast numbers go in the third argument, matching the slot their
					// SPI_SET actions read.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFONTSMOOTHINGTYPE, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FONTSMOOTHINGCONTRAST":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFONTSMOOTHINGCONTRAST, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MENUDROPALIGNMENT":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUDROPALIGNMENT, boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MENUANIMATION":
				{
					// Decodes the 0/1/2 number built by ExtractSPIValue. A value of 0 turns
					// animation off and leaves the fade switch as it was. A value of 1 turns
					// animation on, then fade on. Any other nonzero value, such as 2 or 7, turns
					// animation on, then fade off. In each nonzero branch animation is set before
					// fade.
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					if (result == 0)
					{
						PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUANIMATION, 0, false, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					}
					else
					{
						PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUANIMATION, 0, true, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						if (result == 1)
						{
							PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUFADE, 0, true, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						}
						else 
						{
							PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUFADE, 0, false, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						}
					}
					break;
				}
				case "MENUSHOWDELAY":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// The delay goes in the second argument, unlike the tracking timeout and lock
					// timeout, which use the third.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUSHOWDELAY, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "COMBOBOXANIMATION":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETCOMBOBOXANIMATION, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "CURSORSHADOW":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETCURSORSHADOW, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "GRADIENTCAPTIONS":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETGRADIENTCAPTIONS,	0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "HOTTRACKING":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETHOTTRACKING,	0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "LISTBOXSMOOTHSCROLLING":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETLISTBOXSMOOTHSCROLLING,	0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MENUUNDERLINES":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMENUUNDERLINES, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "SELECTIONFADE":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSELECTIONFADE, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "TOOLTIPANIMATION":
				{
					// Decoding matches MENUANIMATION, using the tooltip animation and tooltip fade
					// actions: 0 leaves fade untouched, 1 sets fade on, and any other nonzero
					// value sets fade off.
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					if (result == 0)
					{
						PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETTOOLTIPANIMATION, 0, false, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					}
					else 
					{
						PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETTOOLTIPANIMATION, 0, true, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						if (result == 1)
						{
							PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETTOOLTIPFADE, 0, true, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						}
						else
						{
							PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETTOOLTIPFADE, 0, false, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
						}
					}
					break;
				}
				case "ACTIVEWINDOWTRACKING":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETACTIVEWINDOWTRACKING, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ACTIVEWNDTRKZORDER":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETACTIVEWNDTRKZORDER, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ACTIVEWNDTRKTIMEOUT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);;
					// The timeout goes in the third argument; an empty statement after the
					// assignment has no effect.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETACTIVEWNDTRKTIMEOUT,	0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ANIMATION":
				{
					// SPI_SETANIMATION needs a struct whose cbSize holds its own size, and the
					// same size is also passed as the second argument. iMinAnimate becomes 1 when
					// ConvertToBool gives true and 0 otherwise, so a read value of 0 round-trips
					// as 0.
					animationInfo = new PInvoke.Structs.ANIMATIONINFO();
					animationInfo.cbSize = (uint)Marshal.SizeOf(typeof(PInvoke.Structs.ANIMATIONINFO));
					animationInfo.iMinAnimate = SettingsConverter.ConvertToBool(theValue) ? 1 : 0;
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETANIMATION, animationInfo.cbSize, ref animationInfo, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "BORDER":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);;
					// The border multiplier goes in the second argument, the slot its read
					// counterpart leaves at 0.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETBORDER, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "CARETWIDTH":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETCARETWIDTH,	0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DRAGFULLWINDOWS":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					// The drag-full-windows switch goes in the second argument as a bool.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDRAGFULLWINDOWS,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DRAGHEIGHT":
				{
					// Written with SPI_SETDRAGHEIGHT in the second argument, while ExtractSPIValue
					// reads this setting from GetSystemMetrics; DRAGWIDTH below pairs the same
					// way.
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDRAGHEIGHT,	result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DRAGWIDTH":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDRAGWIDTH,	result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FOREGROUNDFLASHCOUNT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// Flash count and lock timeout both travel in the third argument.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFOREGROUNDFLASHCOUNT,	0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FOREGROUNDLOCKTIMEOUT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "SHOWIMEUI":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSHOWIMEUI,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ICONTITLEWRAP":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETICONTITLEWRAP,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ICONHORIZONTALSPACING":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// Reuses the action code that ExtractSPIValue reads with, now with the spacing
					// in the second argument and 0 in the third.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_ICONHORIZONTALSPACING,	result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "ICONVERTICALSPACING":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_ICONVERTICALSPACING, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FOCUSBORDERHEIGHT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFOCUSBORDERHEIGHT, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "FOCUSBORDERWIDTH":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETFOCUSBORDERWIDTH,	0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSECLICKLOCK":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					// The click-lock switch goes in the second argument, while MOUSECLICKLOCKTIME
					// below also uses the second slot for its number.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSECLICKLOCK,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSECLICKLOCKTIME":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSECLICKLOCKTIME, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSESONAR":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					// Sonar and vanish take their bool in the third argument, unlike SCREENREADER
					// and SHOWSOUNDS below, which use the second.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSESONAR,	0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSEVANISH":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSEVANISH, 0, boolParam, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "SCREENREADER":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSCREENREADER,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "SHOWSOUNDS":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSHOWSOUNDS,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSETRAILS":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// The trail count goes in the second argument; writes are not limited to the
					// versions where ExtractSPIValue reads this name.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSETRAILS, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "SNAPTODEFBUTTON":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETSNAPTODEFBUTTON, boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "WHEELSCROLLLINES":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);;
					// The scroll line count goes in the second argument.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETWHEELSCROLLLINES,	result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSESPEED":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSESPEED, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSEBUTTONSWAP":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					// Writes the swap switch from a bool in the second argument; ExtractSPIValue
					// returns null for this name.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSEBUTTONSWAP,	boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DOUBLECLICKTIME":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// Written through SPI_SETDOUBLECLICKTIME, while ExtractSPIValue reads it
					// through GetDoubleClickTime.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDOUBLECLICKTIME, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DOUBLECLKHEIGHT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// The double-click rectangle height and width are written with their SPI_SET
					// actions but read back from SM_CYDOUBLECLK and SM_CXDOUBLECLK metrics.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDOUBLECLKHEIGHT, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DOUBLECLKWIDTH":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDOUBLECLKWIDTH, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSEHOVERHEIGHT":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// The hover height, width and time each take their number in the second
					// argument.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSEHOVERHEIGHT,	result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSEHOVERWIDTH":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSEHOVERWIDTH, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "MOUSEHOVERTIME":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETMOUSEHOVERTIME, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "KEYBOARDDELAY":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// Delay and speed take the number in the second argument; KEYBOARDPREF between
					// them takes its bool there too.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETKEYBOARDDELAY, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "KEYBOARDPREF":
				{
					boolParam = SettingsConverter.ConvertToBool(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETKEYBOARDPREF, boolParam, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "KEYBOARDSPEED":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETKEYBOARDSPEED, result, 0, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				case "DEFAULTINPUTLANG":
				{
					result = (uint)SettingsConverter.ConvertToNumber(theValue);
					// The input language number goes in the third argument, unlike the keyboard
					// settings above.
					PInvoke.User32.SystemParametersInfo(PInvoke.Enums.SystemParametersActions.SPI_SETDEFAULTINPUTLANG, 0, result, PInvoke.Enums.SystemParametersFlags.SPIF_UPDATEINIFILE | PInvoke.Enums.SystemParametersFlags.SPIF_SENDCHANGE);
					break;
				}
				default:
				{
					// do nothing
					break;
				}
			}
        }
        
		/// <summary>
		/// Reads one named system color with GetSysColor and returns it boxed as the wrapper
		/// returns it, a color reference laid out as 0x00BBGGRR, or null for a name outside the
		/// list. No version gate applies to any color. Some package names differ from the constants
		/// they read: BTNFACE, BTNDKSHADOW, BTNHIGHLIGHT, BTNLIGHT and BTNSHADOW map to COLOR_3D
		/// constants, while BTNTEXT maps to COLOR_BTNTEXT.
		/// </summary>
		public object ExtractColorValue(SettingsPackageLib.PackageLocation location)
		{
			// Same invariant upper-casing as the SPI methods, so color names are case-insensitive.
			string upper = location.Location.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            switch (upper)
            {
				case "ACTIVEBORDER":
				{			      
					// Each case returns directly, so no case falls through to another and only the
					// default branch reaches the final return.
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_ACTIVEBORDER);
				}
				case "ACTIVECAPTION":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_ACTIVECAPTION);
				}
				case "APPWORKSPACE":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_APPWORKSPACE);
				}
				case "BACKGROUND":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_BACKGROUND);
				}
				case "BTNDKSHADOW":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_3DDKSHADOW);
				}
				case "BTNFACE":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_3DFACE);
				}
				case "BTNHIGHLIGHT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_3DHIGHLIGHT);
				}
				case "BTNLIGHT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_3DLIGHT);
				}
				case "BTNSHADOW":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_3DSHADOW);
				}
				case "BTNTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_BTNTEXT);
				}
				case "GRADIENTACTIVECAPTION":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_GRADIENTACTIVECAPTION);
				}
				case "GRADIENTINACTIVECAPTION":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_GRADIENTINACTIVECAPTION);
				}
				case "GRAYTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_GRAYTEXT);
				}
				case "HIGHLIGHT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_HIGHLIGHT);
				}
				case "HIGHLIGHTTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_HIGHLIGHTTEXT);
				}
				case "HOTLIGHT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_HOTLIGHT);
				}
				case "INACTIVEBORDER":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_INACTIVEBORDER);
				}
				case "INACTIVECAPTION":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_INACTIVECAPTION);
				}
				case "INACTIVECAPTIONTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_INACTIVECAPTIONTEXT);
				}
				case "INFOTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_INFOTEXT);
				}
				case "INFOBK":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_INFOBK);
				}
				case "MENU":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_MENU);
				}
				case "MENUBAR":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_MENUBAR);
				}
				case "MENUHILIGHT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_MENUHILIGHT);
				}
				case "MENUTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_MENUTEXT);
				}
				case "SCROLLBAR":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_SCROLLBAR);
				}
				case "CAPTIONTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_CAPTIONTEXT);
				}
				case "WINDOW":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_WINDOW);
				}
				case "WINDOWFRAME":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_WINDOWFRAME);
				}
				case "WINDOWTEXT":
				{
					return PInvoke.User32.GetSysColor(PInvoke.Enums.SystemColors.COLOR_WINDOWTEXT);
				}
				default:
				{
					// return the default value silently if this is an unknown LocationType
					break;
				}
			}

			// Reached only from the default branch, for a name not in the list.
			return null;
		}
        
		/// <summary>
		/// Sets one named system color through SetSysColors. Unlike the SPI writes, SetSysColors
		/// takes no flag such as SPIF_UPDATEINIFILE. The name list matches ExtractColorValue's, so
		/// each color read there can be written back here.
		/// </summary>
		public void InsertColorValue(SettingsPackageLib.PackageLocation location, object theValue)
		{
			// The conversion and the cast to uint run before the name is checked, so they happen
			// even when the name then falls to the default branch and nothing is written. The mask
			// that follows keeps the low three bytes; for example, 0xFF2040A0 becomes 0x002040A0,
			// and the top byte never reaches SetSysColors.
			uint result = (uint)SettingsConverter.ConvertToNumber(theValue);
			
			// Make this a 24-bit number
			result &= 0x00FFFFFF;

			// Names are matched with the same invariant upper-casing as in ExtractColorValue.
			string upper = location.Location.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            switch (upper)
            {
				case "ACTIVEBORDER":
				{			      
					// Each case builds fresh one-element arrays, pairing one color index with one
					// value by position, so the count argument of 1 must stay equal to both array
					// lengths.
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_ACTIVEBORDER }, new uint[] { result });
					break;
				}
				case "ACTIVECAPTION":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_ACTIVECAPTION }, new uint[] { result });
					break;
				}
				case "APPWORKSPACE":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_APPWORKSPACE }, new uint[] { result });
					break;
				}
				case "BACKGROUND":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_BACKGROUND }, new uint[] { result });
					break;
				}
				case "BTNDKSHADOW":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_3DDKSHADOW }, new uint[] { result });
					break;
				}
				case "BTNFACE":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_3DFACE }, new uint[] { result });
					break;
				}
				case "BTNHIGHLIGHT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_3DHIGHLIGHT }, new uint[] { result });
					break;
				}
				case "BTNLIGHT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_3DLIGHT }, new uint[] { result });
					break;
				}
				case "BTNSHADOW":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_3DSHADOW }, new uint[] { result });
					break;
				}
				case "BTNTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_BTNTEXT }, new uint[] { result });
					break;
				}
				case "GRADIENTACTIVECAPTION":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_GRADIENTACTIVECAPTION }, new uint[] { result });
					break;
				}
				case "GRADIENTINACTIVECAPTION":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_GRADIENTINACTIVECAPTION }, new uint[] { result });
					break;
				}
				case "GRAYTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_GRAYTEXT }, new uint[] { result });
					break;
				}
				case "HIGHLIGHT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_HIGHLIGHT }, new uint[] { result });
					break;
				}
				case "HIGHLIGHTTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_HIGHLIGHTTEXT }, new uint[] { result });
					break;
				}
				case "HOTLIGHT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_HOTLIGHT }, new uint[] { result });
					break;
				}
				case "INACTIVEBORDER":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_INACTIVEBORDER }, new uint[] { result });
					break;
				}
				case "INACTIVECAPTION":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_INACTIVECAPTION }, new uint[] { result });
					break;
				}
				case "INACTIVECAPTIONTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_INACTIVECAPTIONTEXT }, new uint[] { result });
					break;
				}
				case "INFOTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_INFOTEXT }, new uint[] { result });
					break;
				}
				case "INFOBK":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_INFOBK }, new uint[] { result });
					break;
				}
				case "MENU":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_MENU }, new uint[] { result });
					break;
				}
				case "MENUBAR":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_MENUBAR }, new uint[] { result });
					break;
				}
				case "MENUHILIGHT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_MENUHILIGHT }, new uint[] { result });
					break;
				}
				case "MENUTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_MENUTEXT }, new uint[] { result });
					break;
				}
				case "SCROLLBAR":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_SCROLLBAR }, new uint[] { result });
					break;
				}
				case "CAPTIONTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_CAPTIONTEXT }, new uint[] { result });
					break;
				}
				case "WINDOW":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_WINDOW }, new uint[] { result });
					break;
				}
				case "WINDOWFRAME":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_WINDOWFRAME }, new uint[] { result });
					break;
				}
				case "WINDOWTEXT":
				{
					PInvoke.User32.SetSysColors(1, new PInvoke.Enums.SystemColors[] { PInvoke.Enums.SystemColors.COLOR_WINDOWTEXT }, new uint[] { result });
					break;
				}
				default:
				{
					// do nothing
					break;
				}
			}
		}

		/// <summary>
		/// Returns a new array on each call holding only "system", the type this accessor handles.
		/// </summary>
		public string [] SupportedTypes()
		{
			return new string [] {LOCALTYPE};
		}

		/// <summary>
		/// Answers only for "system", matched case-sensitively. Any other type, null included, gets
		/// an empty array rather than null, so callers can enumerate the result without a null
		/// check.
		/// </summary>
		public string [] SupportedSubTypes(string type)
		{
			if (type == LOCALTYPE)

			{
				return new string [] {SPISUBTYPE, COLORSUBTYPE};
			}
			return new string[] {};
		}
	}
}
