/*
 * Reads and writes typed values under one registry subkey of the current user or local machine
 * hive. The State field records whether a key is held open for writing (Editing), for reading
 * (Reading) or not at all (Null), and Open and Close switch between these. When no key is held
 * with the needed access, each getter or setter opens the subkey itself, does its work and closes
 * it again. Ints and bools are stored as DWord, doubles as text and byte arrays as Binary. A
 * static helper deletes a whole subtree under the current user hive.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Interop;

namespace VideoDownloader.Tools
{
    public class Regedit
    {
        private string _regPath;

        private RegistryKey _registryKey;
        private RegistryHive _registryHive;
        private RegistryKey _baseRegistryKey;

        /// <summary>
        /// For the current user hive the subkey is created or opened here, so later opens find it;
        /// for the local machine hive nothing is created, so a missing subkey makes the temporary
        /// opens return null.
        /// </summary>
        public Regedit(string regPath, RegistryHive registryHive = RegistryHive.CurrentUser)
        {
            _regPath = regPath;
            _registryKey = null;
            _registryHive = registryHive;

            if (_registryHive == RegistryHive.CurrentUser)
            {
                _baseRegistryKey = Registry.CurrentUser;
                _registryKey = _baseRegistryKey.CreateSubKey(_regPath);
            }
            else if (_registryHive == RegistryHive.LocalMachine)
            {
                _baseRegistryKey = Registry.LocalMachine;
            }

            // Only the current user branch opened a key, and it is released at once; later calls
            // open their own keys.
            if (_registryKey != null)
            {
                _registryKey.Close();   
            }

            // Null state means no key is held, so each getter and setter opens and closes the
            // subkey itself until Open is called.
            m_State = State.Null;
        }



        #region REG functions

        /// <summary>
        /// Editing means a writable key is held, Reading a read-only one, Null none.
        /// </summary>
        private enum State
        {
            Null,
            Editing,
            Reading
        }
        State m_State;

        /// <summary>
        /// Keeps the opened key in _registryKey until Close; while it is held, getters use it in
        /// either state and setters use it only in Editing state.
        /// </summary>
        public void Open(bool writable)
        {
            _registryKey = _baseRegistryKey.OpenSubKey(_regPath, writable);
            m_State = writable ? State.Editing : State.Reading;
        }

        /// <summary>
        /// Pairs with Open; returning to Null makes later calls open their own keys again.
        /// </summary>
        public void Close()
        {
            _registryKey.Close();
            m_State = State.Null;
        }

        /// <summary>
        /// Outside Editing state the subkey is opened writable just for this write; if it does not
        /// exist nothing is written.
        /// </summary>
        public void SetValue(string name, int value)
        {
            if (m_State == State.Editing)
            {
                _registryKey.SetValue(name, value, RegistryValueKind.DWord);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, true);
                if (_registryKey != null)
                {
                    _registryKey.SetValue(name, value, RegistryValueKind.DWord);
                    _registryKey.Close();
                    // In Reading state the field is pointed back at a read-only key, so getters
                    // that use the held key still find an open one.
                    if (m_State == State.Reading)
                    {
                        _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the int setter, but the value is stored with the String kind.
        /// </summary>
        public void SetValue(string name, string value)
        {
            if (m_State == State.Editing)
            {
                _registryKey.SetValue(name, value, RegistryValueKind.String);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, true);
                if (_registryKey != null)
                {
                    _registryKey.SetValue(name, value, RegistryValueKind.String);
                    _registryKey.Close();
                    if (m_State == State.Reading)
                    {
                        _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                    }
                }
            }
        }

        /// <summary>
        /// Stored as DWord 1 for true and 0 for false, the form the bool getter reads back, where
        /// any nonzero number counts as true.
        /// </summary>
        public void SetValue(string name, bool value)
        {
            if (m_State == State.Editing)
            {
                _registryKey.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, true);
                if (_registryKey != null)
                {
                    _registryKey.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
                    _registryKey.Close();
                    if (m_State == State.Reading)
                    {
                        _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                    }
                }
            }
        }

        /// <summary>
        /// The number is written as text using the current culture, and the double getter parses it
        /// back with double.TryParse, which also uses the current culture; 2.5 becomes "2.5" under
        /// a culture with a dot separator.
        /// </summary>
        public void SetValue(string name, double value)
        {
            if (m_State == State.Editing)
            {
                _registryKey.SetValue(name, value.ToString(), RegistryValueKind.String);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, true);
                if (_registryKey != null)
                {
                    _registryKey.SetValue(name, value.ToString(), RegistryValueKind.String);
                    _registryKey.Close();
                    if (m_State == State.Reading)
                    {
                        _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                    }
                }
            }
        }

        /// <summary>
        /// In Editing state a failed write passes its exception to the caller; in other states a
        /// failed write returns quietly.
        /// </summary>
        public void SetValue(string name, byte[] value)
        {
            if (m_State == State.Editing)
            {
                try
                {
                    _registryKey.SetValue(name, value, RegistryValueKind.Binary);
                }
                catch (Exception )
                {
                    throw;
                }
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, true);
                if (_registryKey != null)
                {
                    try
                    {
                        _registryKey.SetValue(name, value, RegistryValueKind.Binary);
                    }
                    catch (Exception )
                    {
                        // The finally block still closes the temporary key, but this return skips
                        // the read-only reopen below, so in Reading state the held key is left
                        // closed.
                        return;
                    }
                    finally
                    {
                        _registryKey.Close();
                    }
                    if (m_State == State.Reading)
                    {
                        _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                    }
                }
            }
        }

        /// <summary>
        /// The stored value is cast to int, so a value kept with another kind makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int GetValue(string name, int defaultValue)
        {
            if (m_State != State.Null)
            {
                return (int)_registryKey.GetValue(name, defaultValue);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                if (_registryKey != null)
                {
                    var value = (int)_registryKey.GetValue(name, defaultValue);
                    _registryKey.Close();
                    return value;
                }
                else
                {
                    // A missing subkey gives back the default unchanged.
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// The default is turned into text before the lookup, so a missing value parses back to the
        /// default itself.
        /// </summary>
        public double GetValue(string name, double defaultValue)
        {
            if (m_State != State.Null)
            {
                double value;
                if (double.TryParse((string)_registryKey.GetValue(name, defaultValue.ToString()), out value))
                {
                    return value;
                }
                else
                {
                    // Text that exists but does not parse, such as "abc", yields NaN rather than
                    // the default.
                    return double.NaN;
                }
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                if (_registryKey != null)
                {
                    double value;
                    bool parsed = double.TryParse((string)_registryKey.GetValue(name, defaultValue.ToString()), out value);
                    _registryKey.Close();
                    if (parsed)
                    {
                        return value;
                    }
                    else
                    {
                        return double.NaN;
                    }
                }
                else
                {
                    return defaultValue;
                }

            }
        }

        /// <summary>
        /// The cast to string throws for values stored with a non-string kind, such as a DWord.
        /// </summary>
        public string GetValue(string name, string defaultValue)
        {
            if (m_State != State.Null)
            {
                return (string)_registryKey.GetValue(name, defaultValue);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                if (_registryKey != null)
                {
                    var value = (string)_registryKey.GetValue(name, defaultValue);
                    _registryKey.Close();
                    return value;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// The default is mapped to 1 or 0 so a missing value reads back as the same bool; a stored
        /// DWord of 2 reads as true.
        /// </summary>
        public bool GetValue(string name, bool defaultValue)
        {
            if (m_State != State.Null)
            {
                return ((int)_registryKey.GetValue(name, defaultValue ? 1 : 0) != 0);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                if (_registryKey != null)
                {
                    bool result = ((int)_registryKey.GetValue(name, defaultValue ? 1 : 0) != 0);
                    _registryKey.Close();
                    return result;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// The held-key path has no catch, so a failed read there reaches the caller; the temporary
        /// path below falls back to the default.
        /// </summary>
        public byte[] GetValue(string name, byte[] defaultValue)
        {
            if (m_State != State.Null)
            {
                return (byte[])_registryKey.GetValue(name, defaultValue);
            }
            else
            {
                _registryKey = _baseRegistryKey.OpenSubKey(_regPath, false);
                if (_registryKey != null)
                {
                    byte[] value;
                    try
                    {
                        value = (byte[])_registryKey.GetValue(name, defaultValue);
                    }
                    catch (Exception )
                    {
                        // Any failure, for example a value that is not a byte array failing the
                        // cast, yields the default, and finally still closes the key.
                        value = defaultValue;
                    }
                    finally
                    {
                        _registryKey.Close();
                    }

                    return value;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Static and independent of any instance; the path is taken relative to the current user
        /// hive and everything beneath it is deleted.
        /// </summary>
        public static bool RemoveCurrentUserSubkeyTree(string relativePath)
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(relativePath);
                return true;
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine(string.Format(" Registry subkey tree at {0} cannot be removed", relativePath));
                return false;
            }
        }

        #endregion
    }
}
