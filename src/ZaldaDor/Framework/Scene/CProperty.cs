/*
 * Keeps a typed property set keyed by integer index, and announces every write to listeners;
 * CPropDictionary supplies each index's name and type. Values arrive from a byte stream through
 * DeserialStream, from another set through Append, or from the typed setters. Each path builds a
 * new CPropData, fires the before-listeners with it, stores it, then fires the end-listeners and
 * any watchers registered for that exact key name. Setters and getters check the requested type
 * against CPropDictionary.GetType and silently ignore the write or return the default on a
 * mismatch. ToUserProperty copies the stored values out by name into a CDataProperty.
 */
namespace ZaldaDor.Framework.Scene
{

    using System;
    using System.Collections.Generic;
    using ZaldaDor;
    using ZaldaDor.Net;

    /** class CProperty
        -- 设计思路
           为数据添加一个Before和一个After事件，这两个事件分别在 数据真正被修改前 和 数据真正被修改后 的时刻被触发。
           开发逻辑层可以使用CBetterSet<T>来添加、移除对这两个事件的监听。需要在监听回调中自行检查修改的是什么数据。
     */
    public class CProperty
    {
        /// <summary>
        /// Called with the key name and the value about to be stored; the old value is still in the
        /// set at that moment, so a listener can compare by calling a getter.
        /// </summary>
        public delegate void OnPropChangedBefore(string key, CPropData newData);
        /// <summary>
        /// Called after the new value has been stored, once per written entry, with the same key
        /// name the before-event received.
        /// </summary>
        public delegate void OnPropChangedEnd(string key);
        /// <summary>
        /// Per-key watcher callback registered through RegisterWatchKey; it runs after the
        /// end-listeners, and only for writes whose key name matches its key exactly.
        /// </summary>
        public delegate void OnPropValChangedEnd(string key);

        /// <summary>
        /// All four containers start empty; listeners and watchers added later persist through
        /// Clear.
        /// </summary>
        public CProperty()
        {
            m_DicPropData = new Dictionary<int, CPropData>();
            m_DicWatch = new Dictionary<string, List<OnPropValChangedEnd>>();
            m_propChangeBefore = new CBetterSet<OnPropChangedBefore>();
            m_propChangeEnd = new CBetterSet<OnPropChangedEnd>();
        }


        /// <summary>
        /// Adds ptr to the watch list for key, creating the list on the first registration. A
        /// delegate already in the list is not added again, so registering the same callback twice
        /// still calls it once per change. The key must match the event key of the writes to be
        /// caught: the dictionary name for index setters, DeserialStream and Append, or the
        /// caller's propname for the name setters.
        /// </summary>
        public void RegisterWatchKey(string key, OnPropValChangedEnd ptr)
        {
            List<OnPropValChangedEnd> tempL = null;
            if (!m_DicWatch.TryGetValue(key, out tempL))
            {
                tempL = new List<OnPropValChangedEnd>();
                tempL.Add(ptr);
                m_DicWatch.Add(key, tempL);
            }
            else
            {
                if (!tempL.Contains(ptr))
                {
                    tempL.Add(ptr);
                }
            }
        }
        /// <summary>
        /// Removes the first entry equal to ptr; an unknown key or callback does nothing, and a
        /// list left empty stays in the dictionary.
        /// </summary>
        public void UnRegisterWatchKey(string key, OnPropValChangedEnd ptr)
        {
            List<OnPropValChangedEnd> tempL = null;
            if (m_DicWatch.TryGetValue(key, out tempL))
            {
                for (int i = 0; i < tempL.Count; ++i)
                {
                    if (ptr == tempL[i])
                    {
                        tempL.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Either delegate may be null, in which case only the other one is registered.
        /// </summary>
        public void OnRegisterListener(OnPropChangedBefore before, OnPropChangedEnd end)//register componet .
        {
            if (null != before)
            {
                m_propChangeBefore.Add(before);
            }
            if (null != end)
            {
                m_propChangeEnd.Add(end);
            }
        }
        /// <summary>
        /// Removes each non-null delegate from its set; pass the same delegates that were given to
        /// OnRegisterListener.
        /// </summary>
        public void OnUnRegisterListener(OnPropChangedBefore before, OnPropChangedEnd end)//unregister componet.
        {
            if (null != before)
            {
                m_propChangeBefore.Remove(before);
            }
            if (null != end)
            {
                m_propChangeEnd.Remove(end);
            }
        }

        /// <summary>
        /// Reads a count, then that many pairs of a 16-bit property index and its value, starting
        /// at nIndex and leaving nIndex after the last byte read. Example: a count of 2, an index
        /// of DWORD type and an index of FLOAT type give two passes, each storing a new value and
        /// firing before, end and watch events under the dictionary name. An entry whose value
        /// fails to pop is not stored and fires nothing.
        /// </summary>
        public void DeserialStream(byte[] buffer, ref int nIndex)
        {
            short wCount = 0;
            // If the count fails to pop, wCount stays 0 and the loop is skipped.
            Help.Pop(buffer, ref nIndex, ref wCount);

            for (short i = 0; i < wCount; ++i)
            {
                short propIndex = 0;
                CPropData hashData = null;

                Help.Pop(buffer, ref nIndex, ref propIndex);
                // The stream carries no type tag, so the value width comes from CPropDictionary;
                // both sides must agree on the index table.
                emUnitType theType = CPropDictionary.GetType(propIndex);
                // An index whose type has no case here produces no entry. Its value bytes are not
                // consumed, so nIndex stays right after the index, and the next loop pass reads
                // from that point. A double value is read as its 8-byte bit pattern.
                switch (theType)
                {
                    case emUnitType.UNIT_TYPE_BYTE:
                        {
                            byte val = 0;
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_WORD:
                        {
                            short val = 0;
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_DWORD:
                        {
                            int val = 0;
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_FLOAT:
                        {
                            float val = 0.0f;
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_LONG:
                        {
                            long val = 0;
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_WIDESTR:
                        {
                            string val = "";
                            if (Help.Pop(buffer, ref nIndex, ref val))
                            {
                                hashData = new CPropData((int)theType, val);
                            }
                        }
                        break;
                    case emUnitType.UNIT_TYPE_DOUBLE:
                        {
                            long bits = 0;
                            if (Help.Pop(buffer, ref nIndex, ref bits))
                            {
                                hashData = new CPropData((int)theType, BitConverter.Int64BitsToDouble(bits));
                            }
                        }
                        break;
                    default:
                        hashData = null;
                        break;
                }

                // Only a decoded value is stored, and it replaces any existing value under the
                // same index.
                if (null != hashData)
                {
                    string key = GetKeyName(propIndex);
                    _OnPropChangeBefore(key, hashData);
                    m_DicPropData[propIndex] = hashData;
                    _OnPropChangeEnd(key);
                }
            }
        }
        /// <summary>
        /// Removes stored values only and fires no events; listeners and watchers stay registered.
        /// </summary>
        public void Clear()
        {
            m_DicPropData.Clear();
        }
        /// <summary>
        /// Builds a snapshot keyed by name. A byte value is widened to short before it is added,
        /// and any type without a case, including DOUBLE, is left out.
        /// </summary>
        public CDataProperty ToUserProperty()
        {
            CDataProperty data = new CDataProperty();
            var ie = m_DicPropData.GetEnumerator();
            while (ie.MoveNext())
            {
                emUnitType emType = CPropDictionary.GetType(ie.Current.Key);
                string name = CPropDictionary.GetName(ie.Current.Key);

                switch (emType)
                {
                    case emUnitType.UNIT_TYPE_BYTE:
                        data.Add(name, (short)ie.Current.Value.GetByte());
                        break;
                    case emUnitType.UNIT_TYPE_WORD:
                        data.Add(name, ie.Current.Value.GetShort());
                        break;
                    case emUnitType.UNIT_TYPE_DWORD:
                        data.Add(name, ie.Current.Value.GetInt());
                        break;
                    case emUnitType.UNIT_TYPE_FLOAT:
                        data.Add(name, ie.Current.Value.GetFloat());
                        break;
                    case emUnitType.UNIT_TYPE_LONG:
                        data.Add(name, ie.Current.Value.GetLong());
                        break;
                    case emUnitType.UNIT_TYPE_WIDESTR:
                        data.Add(name, ie.Current.Value.GetWideStr());
                        break;
                    default:
                        break;
                }
            }
            return data;
        }
        public void Append(CProperty other)
        {
            // A null or empty source does nothing.
            if (null == other || 0 >= other.GetCount()) return;

            // Each entry of other is copied into a fresh CPropData, so this set never holds
            // other's instance. The copy overwrites any value under the same index here and fires
            // the usual before, end and watch events.
            var ie = other.m_DicPropData.GetEnumerator();
            while (ie.MoveNext())
            {
                int key = ie.Current.Key;
                string keyName = GetKeyName(key);
                CPropData newData = new CPropData();
                ie.Current.Value.Copy(ref newData);
                _OnPropChangeBefore(keyName, newData);
                m_DicPropData[key] = newData;
                _OnPropChangeEnd(keyName);
            }
        }
        /// <summary>
        /// True only when CPropDictionary knows the name and a value is stored for its index; the
        /// stored type is not checked.
        /// </summary>
        public bool Check(string propname)
        {
            int unitIndex = 0;
            if (!CPropDictionary.FindIndex(propname, ref unitIndex)) return false;
            if (!m_DicPropData.ContainsKey(unitIndex)) return false;
            return true;
        }
        /// <summary>
        /// Returns null rather than an empty list when nothing is stored, so callers must check for
        /// null.
        /// </summary>
        public List<string> GetKeys()
        {
            List<string> keys = null;
            if (0 != m_DicPropData.Count)
            {
                keys = new List<string>();
                var ie = m_DicPropData.GetEnumerator();
                while (ie.MoveNext())
                {
                    keys.Add(GetKeyName(ie.Current.Key));
                }
            }
            return keys;
        }
        public int GetCount()
        {
            return m_DicPropData.Count;
        }

        #region ------ set prop ------
        /// <summary>
        /// Index setters drop the write when the index's dictionary type differs from the setter's,
        /// and use the dictionary name of the index as the event key. Every accepted call fires
        /// events, even when the value is unchanged.
        /// </summary>
        public void SetByte(int index, byte value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_BYTE) return;

            string name = GetKeyName(index);
            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_BYTE, value);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }
        public void SetShort(int index, short value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WORD) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_WORD, value);
            string name = GetKeyName(index);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }
        public void SetInt(int index, int value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_DWORD) return;

            string name = GetKeyName(index);
            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_DWORD, value);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }
        public void SetFloat(int index, float value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_FLOAT) return;

            string name = GetKeyName(index);
            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_FLOAT, value);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }
        /// <summary>
        /// Stores a UNIT_TYPE_LONG value despite its name; SetLong is the counterpart keyed by
        /// name.
        /// </summary>
        public void SetObject(int index, long value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_LONG) return;

            string name = GetKeyName(index);
            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_LONG, value);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }
        public void SetString(int index, string value)
        {
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WIDESTR) return;

            string name = GetKeyName(index);
            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_WIDESTR, value);
            _OnPropChangeBefore(name, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(name);
        }

        /// <summary>
        /// Name setters silently drop the write on an unknown name or a type mismatch. Their events
        /// carry propname as the caller passed it rather than the dictionary name, which matters
        /// for watchers keyed by string.
        /// </summary>
        public void SetByte(string propname, byte value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_BYTE) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_BYTE, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        public void SetShort(string propname, short value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WORD) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_WORD, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        public void SetInt(string propname, int value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_DWORD) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_DWORD, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        public void SetFloat(string propname, float value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_FLOAT) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_FLOAT, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        public void SetString(string propname, string value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WIDESTR) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_WIDESTR, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        /// <summary>
        /// This is the only setter for UNIT_TYPE_DOUBLE. ToUserProperty and the getters have no
        /// double case, so a value stored here can only be read back through GetPropData.
        /// </summary>
        public void SetDouble(string propname, double value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_DOUBLE) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_DOUBLE, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        public void SetLong(string propname, long value)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_LONG) return;

            CPropData newData = new CPropData((int)emUnitType.UNIT_TYPE_LONG, value);
            _OnPropChangeBefore(propname, newData);
            m_DicPropData[index] = newData;
            _OnPropChangeEnd(propname);
        }
        #endregion

        #region ------ get prop -------
        /// <summary>
        /// Returns the stored object itself with no type check, or null when the name is unknown or
        /// nothing is stored.
        /// </summary>
        public CPropData GetPropData(string propname)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return null;
            if (!m_DicPropData.ContainsKey(index)) return null;
            return m_DicPropData[index];
        }
        /// <summary>
        /// Typed getters return the given default in three cases: unknown name, a dictionary type
        /// different from the getter's, or no stored value. Example: GetInt on a FLOAT property
        /// returns nDefault even when a value is stored.
        /// </summary>
        public byte GetByte(string propname, byte defaultVal)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return defaultVal;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_BYTE) return defaultVal;
            if (!m_DicPropData.ContainsKey(index)) return defaultVal;
            return m_DicPropData[index].GetByte();
        }
        public short GetShort(string propname, short sDefault)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return sDefault;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WORD) return sDefault;
            if (!m_DicPropData.ContainsKey(index)) return sDefault;
            return m_DicPropData[index].GetShort();
        }
        public int GetInt(string propname, int nDefault = 0)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return nDefault;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_DWORD) return nDefault;
            if (!m_DicPropData.ContainsKey(index)) return nDefault;
            return m_DicPropData[index].GetInt();
        }
        public long GetLong(string propname, long lDefault = 0)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return lDefault;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_LONG) return lDefault;
            if (!m_DicPropData.ContainsKey(index)) return lDefault;
            return m_DicPropData[index].GetLong();
        }
        public float GetFloat(string propname, float fDefault)
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return fDefault;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_FLOAT) return fDefault;
            if (!m_DicPropData.ContainsKey(index)) return fDefault;
            return m_DicPropData[index].GetFloat();
        }
        public string GetWideStr(string propname, string strDefault = "")
        {
            int index = 0;
            if (!CPropDictionary.FindIndex(propname, ref index)) return strDefault;
            if (CPropDictionary.GetType(index) != emUnitType.UNIT_TYPE_WIDESTR) return strDefault;
            if (!m_DicPropData.ContainsKey(index)) return strDefault;
            return m_DicPropData[index].GetWideStr();
        }
        #endregion

        #region dispatch event.
        /// <summary>
        /// Runs each before-listener in turn with the same newData instance, so a listener that
        /// changes that object changes what gets stored.
        /// </summary>
        private void _OnPropChangeBefore(string key, CPropData newData)
        {
            m_propChangeBefore.Foreach(
                delegate(OnPropChangedBefore ptr)
                {
                    ptr(key, newData);
                });
        }
        /// <summary>
        /// End-listeners run first, then the watchers for key in registration order; a key with no
        /// watchers reaches only the end-listeners.
        /// </summary>
        private void _OnPropChangeEnd(string key)
        {
            m_propChangeEnd.Foreach(
                delegate(OnPropChangedEnd ptr)
                {
                    ptr(key);
                });

            List<OnPropValChangedEnd> tempL = null;
            if (m_DicWatch.TryGetValue(key, out tempL))
            {
                for (int i = 0; i < tempL.Count; ++i)
                {
                    tempL[i](key);
                }
            }
        }
        #endregion
        /// <summary>
        /// Maps an index to its name through CPropDictionary; the result is the event key for
        /// index-based writes.
        /// </summary>
        string GetKeyName(int nIndex)
        {
            return CPropDictionary.GetName(nIndex);
        }

        /// <summary>
        /// Stored values by property index, holding at most one value per index.
        /// </summary>
        Dictionary<int, CPropData> m_DicPropData;
        /// <summary>
        /// Watcher lists by key name, filled by RegisterWatchKey.
        /// </summary>
        Dictionary<string, List<OnPropValChangedEnd>> m_DicWatch;
        CBetterSet<OnPropChangedBefore> m_propChangeBefore;
        CBetterSet<OnPropChangedEnd> m_propChangeEnd;
    }
}
