/*
 * Holds each record table in memory, filled from a binary stream by reflection and looked up by
 * key. A subclass closes Container over itself, its record type and its key type. Instance lazily
 * creates that subclass. Load clears and refills the static storage by calling LoadTBL once per
 * record, and LoadTBL hands each public field to ReadData. Because map_ and list_ are static in a
 * generic type, each distinct combination of type arguments gets its own pair, shared by all
 * instances of it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using UnityEngine;

namespace TBL
{
    public abstract class Container<T, T_TBL, T_ID_TYPE>
        where T : class, new()
        where T_TBL : class, ITBL<T_ID_TYPE>, new()
    {
        /// <summary>
        /// Keyed by each record's TBL_ID; only the first record read with a given key is kept.
        /// </summary>
        private static Dictionary<T_ID_TYPE, T_TBL> map_ = new Dictionary<T_ID_TYPE, T_TBL>();
        /// <summary>
        /// Holds the same records as map_, in the order they were first read from the stream.
        /// </summary>
        private static List<T_TBL> list_ = new List<T_TBL>();

        static T instance;
        protected Container()
        {
        }
        public static T Instance
        {
            get
            {
                // Built on first access; the new() constraint guarantees T has a public
                // parameterless constructor.
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }


        public static Dictionary<T_ID_TYPE, T_TBL> map
        {
            get { return map_; }
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue leaves tbl at its default.
        /// </summary>
        public static T_TBL GetData(T_ID_TYPE _id)
        {
            T_TBL tbl = null;
            map_.TryGetValue(_id, out tbl);
            return tbl;
        }

        public static List<T_TBL> list
        {
            get { return list_; }
        }


        /// <summary>
        /// Clear runs first, so a second Load replaces the table instead of merging into it. The
        /// stream holds an int32 record count, then the records. A record with a duplicate key is
        /// still fully read, which keeps the stream aligned, but it is then dropped. For example,
        /// IDs 5, 7, 5 leave two entries, and the first 5 wins.
        /// </summary>
        public bool Load(BinaryReader _br)
        {
            Clear();
            int count = _br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                T_TBL tbl = new T_TBL();
                LoadTBL(_br, ref tbl);
                if (map_.ContainsKey(tbl.TBL_ID))
                    continue;

                map_.Add(tbl.TBL_ID, tbl);
                list_.Add(tbl);
            }
            Console.WriteLine(typeof(T_TBL) + " : " + list_.Count);
            return true;
        }


        public void Clear()
        {
            map_.Clear();
            list_.Clear();
        }

        public void LoadTBL(BinaryReader _br, ref T_TBL _tbl)
        {
            Type tblType = typeof(T_TBL);
            // Each public field is read in the order GetFields returns it, so the binary layout
            // must follow that order. TBL_ID is a property, not a field, so it takes no bytes.
            FieldInfo[] tblInfo = tblType.GetFields();
            foreach (FieldInfo i in tblInfo)
            {
                Type fieldType = i.FieldType;
                object fieldVar = i.GetValue(_tbl);
                // Any field type with generic arguments is treated as a list. An int32 count comes
                // first, then each element, which is appended through the Add method of the object
                // already in the field. The record type must therefore initialize such fields.
                if (fieldType.GetGenericArguments().Length > 0)
                {
                    Type listElementType = fieldType.GetGenericArguments()[0];
                    MethodInfo methodInfo = fieldVar.GetType().GetMethod("Add");
                    int datasize = _br.ReadInt32();
                    for (int j = 0; j < datasize; j++)
                    {
                        ReadData(_br, listElementType, ref fieldVar, methodInfo);
                    }
                    i.SetValue(_tbl, fieldVar);
                }
                else
                {
                    ReadData(_br, fieldType, ref fieldVar);
                    i.SetValue(_tbl, fieldVar);
                }
            }
        }

        /// <summary>
        /// Only int, float, double and string are read; any other type consumes no bytes and leaves
        /// _var as it was. When _methodInfo is null, the value replaces _var; otherwise it is
        /// passed to _methodInfo on the _var object. A string is an int32 length followed by that
        /// many chars, for example 3 then "abc".
        /// </summary>
        public void ReadData(BinaryReader _br, Type _type, ref object _var, MethodInfo _methodInfo = null)
        {
            if (_type == typeof(int))
            {
                if (_methodInfo == null)
                {
                    _var = _br.ReadInt32();
                }
                else
                {
                    _methodInfo.Invoke(_var, new object[] {_br.ReadInt32()});
                }
            }
            else if (_type == typeof(float))
            {
                if (_methodInfo == null)
                {
                    _var = _br.ReadSingle();
                }
                else
                {
                    _methodInfo.Invoke(_var, new object[] {_br.ReadSingle()});
                }
            }
            else if (_type == typeof(double))
            {
                if (_methodInfo == null)
                {
                    _var = _br.ReadDouble();
                }
                else
                {
                    _methodInfo.Invoke(_var, new object[] {_br.ReadDouble()});
                }
            }
            else if (_type == typeof(string))
            {
                if (_methodInfo == null)
                {
                    int lengh = _br.ReadInt32();
                    char[] chars = _br.ReadChars(lengh);
                    _var = new string(chars);
                }
                else
                {
                    int lengh = _br.ReadInt32();
                    char[] chars = _br.ReadChars(lengh);
                    _methodInfo.Invoke(_var, new object[] {new string(chars) });
                }
            }
        }
    }
}
