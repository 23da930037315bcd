// Stands in for TortazaPInvokeLib's user32.dll wrappers that the Desktop plug-in calls
// (SystemParametersInfo, GetSysColor/SetSysColors, GetSystemMetrics, GetDoubleClickTime), as managed
// code. What is set is kept in Mono's registry under HKCU\Software\TortazaPInvokeStandIn:
// SystemParameters\SPI_<name> (the action's name without GET/SET) and SysColors\<index>
// (COLORREF); a value never set reads as 0.
using System;
using Microsoft.Win32;
using Tortaza.PInvoke.Enums;
using Tortaza.PInvoke.Structs;

namespace Tortaza.PInvoke
{
	public static partial class User32
	{
		private const string ParametersKey = "SystemParameters", ColorsKey = "SysColors";

		// The value name of an action: SPI_GETX and SPI_SETX both keep SPI_X.
		private static string ParameterName(SystemParametersActions action)
		{
			return action.ToString().Replace("SPI_GET", "SPI_").Replace("SPI_SET", "SPI_");
		}

		private static uint Read(string key, string name)
		{
			using(RegistryKey k = StandInRegistry.Open(key))
				return unchecked((uint)Convert.ToInt32(k.GetValue(name, 0)));
		}

		private static bool Write(string key, string name, uint value)
		{
			using(RegistryKey k = StandInRegistry.Open(key))
			{
				k.SetValue(name, unchecked((int)value), RegistryValueKind.DWord);
				k.Flush();
			}
			return true;
		}

		public static bool SystemParametersInfo(SystemParametersActions uiAction, uint uiParam, out uint pvParam, SystemParametersFlags fWinIni)
		{
			pvParam = Read(ParametersKey, ParameterName(uiAction));
			return true;
		}

		public static bool SystemParametersInfo(SystemParametersActions uiAction, uint uiParam, out bool pvParam, SystemParametersFlags fWinIni)
		{
			pvParam = Read(ParametersKey, ParameterName(uiAction)) != 0;
			return true;
		}

		/// <summary>Reads (GET) or writes (SET) the minimize/restore animation flag.</summary>
		public static bool SystemParametersInfo(SystemParametersActions uiAction, uint uiParam, ref ANIMATIONINFO pvParam, SystemParametersFlags fWinIni)
		{
			if(uiAction == SystemParametersActions.SPI_SETANIMATION)
				return Write(ParametersKey, ParameterName(uiAction), (uint)pvParam.iMinAnimate);
			pvParam.iMinAnimate = (int)Read(ParametersKey, ParameterName(uiAction));
			return true;
		}

		/// <summary>
		/// A set action with a number: each action takes it either in uiParam or in pvParam, and
		/// the caller leaves the other 0, so the value kept is the one filled.
		/// </summary>
		public static bool SystemParametersInfo(SystemParametersActions uiAction, uint uiParam, uint pvParam, SystemParametersFlags fWinIni)
		{
			return Write(ParametersKey, ParameterName(uiAction), uiParam != 0 ? uiParam : pvParam);
		}

		public static bool SystemParametersInfo(SystemParametersActions uiAction, uint uiParam, bool pvParam, SystemParametersFlags fWinIni)
		{
			return Write(ParametersKey, ParameterName(uiAction), pvParam ? 1u : 0u);
		}

		public static bool SystemParametersInfo(SystemParametersActions uiAction, bool uiParam, uint pvParam, SystemParametersFlags fWinIni)
		{
			return Write(ParametersKey, ParameterName(uiAction), uiParam ? 1u : 0u);
		}

		/// <summary>The drag and double-click rectangles, as set by their SPI set actions.</summary>
		public static int GetSystemMetrics(SystemMetricsCodes nIndex)
		{
			switch(nIndex)
			{
				case SystemMetricsCodes.SM_CXDRAG: return (int)Read(ParametersKey, "SPI_DRAGWIDTH");
				case SystemMetricsCodes.SM_CYDRAG: return (int)Read(ParametersKey, "SPI_DRAGHEIGHT");
				case SystemMetricsCodes.SM_CXDOUBLECLK: return (int)Read(ParametersKey, "SPI_DOUBLECLKWIDTH");
				case SystemMetricsCodes.SM_CYDOUBLECLK: return (int)Read(ParametersKey, "SPI_DOUBLECLKHEIGHT");
			}
			return 0;
		}

		/// <summary>The time set by SPI_SETDOUBLECLICKTIME, in milliseconds.</summary>
		public static uint GetDoubleClickTime()
		{
			return Read(ParametersKey, "SPI_DOUBLECLICKTIME");
		}

		public static uint GetSysColor(SystemColors nIndex)
		{
			return Read(ColorsKey, ((int)nIndex).ToString());
		}

		public static bool SetSysColors(int cElements, SystemColors[] lpaElements, uint[] lpaRgbValues)
		{
			for(int i = 0; i < cElements; i++)
				Write(ColorsKey, ((int)lpaElements[i]).ToString(), lpaRgbValues[i] & 0x00FFFFFF);
			return true;
		}
	}
}
