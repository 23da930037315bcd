/*
 * Wraps a RegistryKey and forwards almost every member to it, returning wrapped keys for subkeys
 * it opens or creates. Only SetValue differs: null and empty-string values are written as
 * string-typed values through native RegSetValueEx, using a handle from GetRegistryHandle. All
 * other values go to RegistryKey.SetValue.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using Microsoft.Win32;

namespace Tortaza
{
	/// <summary>
	/// Wraps a RegistryKey and allows writing null and empty string values.
	/// </summary>
	public class RegistryKeyEx : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Registry value type code for a string, passed to RegSetValueEx.
		/// </summary>
		private const uint REG_SZ = 1;

		/// <summary>
		/// Registry access rights (winnt.h KEY_ALL_ACCESS).
		/// </summary>
		public enum AccessType : uint
		{
			AllAccess = 0xF003F
		}

		/// <summary>
		/// The wrapped key, which both Close and Dispose close.
		/// </summary>
		private RegistryKey m_realKey = null;

		/// <summary>
		/// Instances come only from the internal constructor, through RegistryEx or the subkey
		/// methods.
		/// </summary>
		private RegistryKeyEx()
		{
		}

		internal RegistryKeyEx(RegistryKey realKey)
		{
			m_realKey = realKey;
		}

		public string Name
		{
			get { return m_realKey.Name; }
		}

		public int SubKeyCount
		{
			get { return m_realKey.SubKeyCount; }
		}

		public int ValueCount
		{
			get { return m_realKey.ValueCount; }
		}

		public void Close()
		{
			m_realKey.Close();
		}

		/// <summary>
		/// Remoting references are made for the wrapped key rather than for the wrapper.
		/// </summary>
		public override ObjRef CreateObjRef(Type requestedType)
		{
			return m_realKey.CreateObjRef(requestedType);
		}

		public void DeleteSubKey(string subkey)
		{
			m_realKey.DeleteSubKey(subkey);
		}

		public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
		{
			m_realKey.DeleteSubKey(subkey, throwOnMissingSubKey);
		}

		public void DeleteSubKeyTree(string subkey)
		{
			m_realKey.DeleteSubKeyTree(subkey);
		}

		public void DeleteValue(string name)
		{
			m_realKey.DeleteValue(name);
		}

		public void DeleteValue(string name, bool throwOnMissingSubKey)
		{
			m_realKey.DeleteValue(name, throwOnMissingSubKey);
		}

		public override bool Equals(object obj)
		{
			// Another wrapper is unwrapped first, so the comparison is always between wrapped
			// keys; GetHashCode also uses the wrapped key so the two stay consistent.
			RegistryKeyEx other = obj as RegistryKeyEx;
			if(other != null)
				obj = other.m_realKey;
			return m_realKey.Equals(obj);
		}

		public void Flush()
		{
			m_realKey.Flush();
		}

		public override int GetHashCode()
		{
			return m_realKey.GetHashCode();
		}

		public string[] GetSubKeyNames()
		{
			return m_realKey.GetSubKeyNames();
		}

		public string[] GetValueNames()
		{
			return m_realKey.GetValueNames();
		}

		public RegistryKeyEx CreateSubKey(string subkey)
		{
			// A null result from the wrapped call is passed through instead of being wrapped.
			RegistryKey key = m_realKey.CreateSubKey(subkey);
			if(key != null)
				return new RegistryKeyEx(key);
			return null;
		}

		public RegistryKeyEx OpenSubKey(string name)
		{
			RegistryKey key = m_realKey.OpenSubKey(name);
			if(key != null)
				return new RegistryKeyEx(key);
			return null;
		}

		public RegistryKeyEx OpenSubKey(string name, bool writable)
		{
			RegistryKey key = m_realKey.OpenSubKey(name, writable);
			if(key != null)
				return new RegistryKeyEx(key);
			return null;
		}

		public object GetValue(string name)
		{
			return m_realKey.GetValue(name);
		}

		public object GetValue(string name, object defaultValue)
		{
			return m_realKey.GetValue(name, defaultValue);
		}

		public void SetValue(string name, object value)
		{
			// A null value becomes a string value with no data: a null pointer and a size of 0.
			// Without a handle, a localized error naming the key and the value is logged and
			// nothing is written.
			if(value == null)
			{
				uint handle = GetRegistryHandle();
				if(handle == 0)
				{
					Resources resources = new Resources("Tortaza.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(resources.GetString("UnableToCreateNullValue"), Name, name), Log.LogLevel.Error);
					return;
				}
				PInvoke.Advapi32.RegSetValueEx(handle, name, 0, REG_SZ, IntPtr.Zero, 0);
				return;
			}

			// The as-cast gives null for non-strings, so only an actual empty string takes this
			// branch. It is written with a data size of 2 bytes, or through RegistryKey.SetValue
			// if no handle is available.
			if(value as string == string.Empty)
			{
				uint handle = GetRegistryHandle();
				if(handle == 0)
				{
					m_realKey.SetValue(name, value);
					return;
				}
				PInvoke.Advapi32.RegSetValueEx(handle, name, 0, REG_SZ, string.Empty, 2);
				return;
			}

			m_realKey.SetValue(name, value);
		}

		/// <summary>
		/// Reads the private field "hkey" of RegistryKey by reflection and truncates the handle to
		/// 32 bits; without that field (Mono) the handle comes from RegOpenKeyEx on the key's name.
		/// </summary>
		public uint GetRegistryHandle()
		{
			Type keyType = m_realKey.GetType();
			FieldInfo handleField = keyType.GetField("hkey", BindingFlags.Instance | BindingFlags.NonPublic);
			if(handleField == null || !(handleField.GetValue(m_realKey) is IntPtr))
			{
				// Mono's RegistryKey has no "hkey": the registry stand-in hands out a handle on the key's full name.
				uint handle = 0;
				// A handle left at 0 by this call is what SetValue treats as failure.
				PInvoke.Advapi32.RegOpenKeyEx(0, m_realKey.Name, 0, 0, ref handle);
				return handle;
			}
			return (uint)((IntPtr)handleField.GetValue(m_realKey)).ToInt32();
		}

		public void Dispose()
		{
			m_realKey.Close();
		}
	}
}
