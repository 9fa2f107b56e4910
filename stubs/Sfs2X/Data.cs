// Stand-in for the Sfs2X client API (SmartFoxServer 2X): typed containers. Each value is kept
// with its SFSDataType; class objects are kept as the instance put and travel through
// DefaultSFSDataSerializer when the container is turned to bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Protocol.Serialization;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL = 0,
        BOOL = 1,
        BYTE = 2,
        SHORT = 3,
        INT = 4,
        LONG = 5,
        FLOAT = 6,
        DOUBLE = 7,
        UTF_STRING = 8,
        BOOL_ARRAY = 9,
        BYTE_ARRAY = 10,
        SHORT_ARRAY = 11,
        INT_ARRAY = 12,
        LONG_ARRAY = 13,
        FLOAT_ARRAY = 14,
        DOUBLE_ARRAY = 15,
        UTF_STRING_ARRAY = 16,
        SFS_ARRAY = 17,
        SFS_OBJECT = 18,
        CLASS = 19,
        TEXT = 20
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(int type, object data)
        {
            Type = type;
            Data = data;
        }

        public SFSDataWrapper(SFSDataType type, object data) : this((int)type, data)
        {
        }

        public int Type { get; private set; }

        public object Data { get; private set; }

        /// <summary>Wraps a plain value with the type it travels as; class objects become CLASS.</summary>
        public static SFSDataWrapper Of(object value)
        {
            if (value == null) return new SFSDataWrapper(SFSDataType.NULL, null);
            if (value is SFSDataWrapper) return (SFSDataWrapper)value;
            if (value is bool) return new SFSDataWrapper(SFSDataType.BOOL, value);
            if (value is byte) return new SFSDataWrapper(SFSDataType.BYTE, value);
            if (value is short) return new SFSDataWrapper(SFSDataType.SHORT, value);
            if (value is int) return new SFSDataWrapper(SFSDataType.INT, value);
            if (value is long) return new SFSDataWrapper(SFSDataType.LONG, value);
            if (value is float) return new SFSDataWrapper(SFSDataType.FLOAT, value);
            if (value is double) return new SFSDataWrapper(SFSDataType.DOUBLE, value);
            if (value is string) return new SFSDataWrapper(SFSDataType.UTF_STRING, value);
            if (value is bool[]) return new SFSDataWrapper(SFSDataType.BOOL_ARRAY, value);
            if (value is ByteArray) return new SFSDataWrapper(SFSDataType.BYTE_ARRAY, value);
            if (value is byte[]) return new SFSDataWrapper(SFSDataType.BYTE_ARRAY, new ByteArray((byte[])value));
            if (value is short[]) return new SFSDataWrapper(SFSDataType.SHORT_ARRAY, value);
            if (value is int[]) return new SFSDataWrapper(SFSDataType.INT_ARRAY, value);
            if (value is long[]) return new SFSDataWrapper(SFSDataType.LONG_ARRAY, value);
            if (value is float[]) return new SFSDataWrapper(SFSDataType.FLOAT_ARRAY, value);
            if (value is double[]) return new SFSDataWrapper(SFSDataType.DOUBLE_ARRAY, value);
            if (value is string[]) return new SFSDataWrapper(SFSDataType.UTF_STRING_ARRAY, value);
            if (value is ISFSObject) return new SFSDataWrapper(SFSDataType.SFS_OBJECT, value);
            if (value is ISFSArray) return new SFSDataWrapper(SFSDataType.SFS_ARRAY, value);
            if (value is SerializableSFSType) return new SFSDataWrapper(SFSDataType.CLASS, value);
            if (value is IEnumerable)
            {
                SFSArray array = new SFSArray();
                foreach (object element in (IEnumerable)value)
                {
                    array.Add(Of(element));
                }
                return new SFSDataWrapper(SFSDataType.SFS_ARRAY, array);
            }
            throw new ArgumentException("Unsupported type for SFS data: " + value.GetType());
        }
    }

    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        int Size();
        void RemoveElement(string key);
        SFSDataWrapper GetData(string key);
        void Put(string key, SFSDataWrapper data);

        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        string GetText(string key);
        bool[] GetBoolArray(string key);
        ByteArray GetByteArray(string key);
        short[] GetShortArray(string key);
        int[] GetIntArray(string key);
        long[] GetLongArray(string key);
        float[] GetFloatArray(string key);
        double[] GetDoubleArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);
        object GetClass(string key);

        void PutNull(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutText(string key, string val);
        void PutBoolArray(string key, bool[] val);
        void PutByteArray(string key, ByteArray val);
        void PutShortArray(string key, short[] val);
        void PutIntArray(string key, int[] val);
        void PutLongArray(string key, long[] val);
        void PutFloatArray(string key, float[] val);
        void PutDoubleArray(string key, double[] val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSArray(string key, ISFSArray val);
        void PutSFSObject(string key, ISFSObject val);
        void PutClass(string key, object val);

        byte[] ToBinary();
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> dataHolder = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public static SFSObject NewFromBinaryData(byte[] data)
        {
            // Takes a byte[] here, where the Sfs2X client's NewFromBinaryData takes its ByteArray;
            // ToBinary below likewise returns byte[] instead of a ByteArray.
            return (SFSObject)DefaultSFSDataSerializer.Instance.Binary2Object(data);
        }

        public byte[] ToBinary()
        {
            return DefaultSFSDataSerializer.Instance.Object2Binary(this);
        }

        public bool ContainsKey(string key)
        {
            return dataHolder.ContainsKey(key);
        }

        public bool IsNull(string key)
        {
            SFSDataWrapper wrapper;
            return !dataHolder.TryGetValue(key, out wrapper) || wrapper.Type == (int)SFSDataType.NULL;
        }

        public string[] GetKeys()
        {
            return dataHolder.Keys.ToArray();
        }

        public int Size()
        {
            return dataHolder.Count;
        }

        public void RemoveElement(string key)
        {
            dataHolder.Remove(key);
        }

        public SFSDataWrapper GetData(string key)
        {
            SFSDataWrapper wrapper;
            return dataHolder.TryGetValue(key, out wrapper) ? wrapper : null;
        }

        public void Put(string key, SFSDataWrapper data)
        {
            dataHolder[key] = data;
        }

        private object Value(string key)
        {
            SFSDataWrapper wrapper = GetData(key);
            return wrapper == null ? null : wrapper.Data;
        }

        private T Primitive<T>(string key)
        {
            object value = Value(key);
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        public bool GetBool(string key) { return Primitive<bool>(key); }
        public byte GetByte(string key) { return Primitive<byte>(key); }
        public short GetShort(string key) { return Primitive<short>(key); }
        public int GetInt(string key) { return Primitive<int>(key); }
        public long GetLong(string key) { return Primitive<long>(key); }
        public float GetFloat(string key) { return Primitive<float>(key); }
        public double GetDouble(string key) { return Primitive<double>(key); }
        public string GetUtfString(string key) { return (string)Value(key); }
        public string GetText(string key) { return (string)Value(key); }
        public bool[] GetBoolArray(string key) { return (bool[])Value(key); }
        public ByteArray GetByteArray(string key) { return (ByteArray)Value(key); }
        public short[] GetShortArray(string key) { return (short[])Value(key); }
        public int[] GetIntArray(string key) { return (int[])Value(key); }
        public long[] GetLongArray(string key) { return (long[])Value(key); }
        public float[] GetFloatArray(string key) { return (float[])Value(key); }
        public double[] GetDoubleArray(string key) { return (double[])Value(key); }
        public string[] GetUtfStringArray(string key) { return (string[])Value(key); }
        public ISFSArray GetSFSArray(string key) { return (ISFSArray)Value(key); }
        public ISFSObject GetSFSObject(string key) { return (ISFSObject)Value(key); }
        public object GetClass(string key) { return Value(key); }

        public void PutNull(string key) { Put(key, new SFSDataWrapper(SFSDataType.NULL, null)); }
        public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void PutByte(string key, byte val) { Put(key, new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void PutShort(string key, short val) { Put(key, new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void PutInt(string key, int val) { Put(key, new SFSDataWrapper(SFSDataType.INT, val)); }
        public void PutLong(string key, long val) { Put(key, new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void PutFloat(string key, float val) { Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void PutDouble(string key, double val) { Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.UTF_STRING, val)); }
        public void PutText(string key, string val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.TEXT, val)); }
        public void PutBoolArray(string key, bool[] val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL_ARRAY, val)); }
        public void PutByteArray(string key, ByteArray val) { Put(key, new SFSDataWrapper(SFSDataType.BYTE_ARRAY, val)); }
        public void PutShortArray(string key, short[] val) { Put(key, new SFSDataWrapper(SFSDataType.SHORT_ARRAY, val)); }
        public void PutIntArray(string key, int[] val) { Put(key, new SFSDataWrapper(SFSDataType.INT_ARRAY, val)); }
        public void PutLongArray(string key, long[] val) { Put(key, new SFSDataWrapper(SFSDataType.LONG_ARRAY, val)); }
        public void PutFloatArray(string key, float[] val) { Put(key, new SFSDataWrapper(SFSDataType.FLOAT_ARRAY, val)); }
        public void PutDoubleArray(string key, double[] val) { Put(key, new SFSDataWrapper(SFSDataType.DOUBLE_ARRAY, val)); }
        public void PutUtfStringArray(string key, string[] val) { Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING_ARRAY, val)); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.SFS_ARRAY, val)); }
        public void PutSFSObject(string key, ISFSObject val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.SFS_OBJECT, val)); }
        public void PutClass(string key, object val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.CLASS, val)); }
    }

    public interface ISFSArray : ICollection
    {
        int Size();
        void Add(SFSDataWrapper wrappedObject);
        SFSDataWrapper GetWrappedElementAt(int index);
        object GetElementAt(int index);

        void AddNull();
        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddSFSArray(ISFSArray val);
        void AddSFSObject(ISFSObject val);
        void AddClass(object val);

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        string GetText(int index);
        bool[] GetBoolArray(int index);
        ByteArray GetByteArray(int index);
        short[] GetShortArray(int index);
        int[] GetIntArray(int index);
        long[] GetLongArray(int index);
        float[] GetFloatArray(int index);
        double[] GetDoubleArray(int index);
        string[] GetUtfStringArray(int index);
        ISFSArray GetSFSArray(int index);
        ISFSObject GetSFSObject(int index);
        object GetClass(int index);
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> dataHolder = new List<SFSDataWrapper>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public int Size()
        {
            return dataHolder.Count;
        }

        public int Count
        {
            get { return dataHolder.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return dataHolder; }
        }

        public void CopyTo(Array array, int index)
        {
            foreach (object element in this)
            {
                array.SetValue(element, index++);
            }
        }

        /// <summary>Enumerates the plain values: numbers, strings, objects and class instances.</summary>
        public IEnumerator GetEnumerator()
        {
            foreach (SFSDataWrapper wrapper in dataHolder)
            {
                yield return wrapper.Data;
            }
        }

        public void Add(SFSDataWrapper wrappedObject)
        {
            dataHolder.Add(wrappedObject);
        }

        public SFSDataWrapper GetWrappedElementAt(int index)
        {
            return dataHolder[index];
        }

        public object GetElementAt(int index)
        {
            return dataHolder[index].Data;
        }

        private T Primitive<T>(int index)
        {
            object value = GetElementAt(index);
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        public void AddNull() { Add(new SFSDataWrapper(SFSDataType.NULL, null)); }
        public void AddBool(bool val) { Add(new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void AddByte(byte val) { Add(new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void AddShort(short val) { Add(new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void AddInt(int val) { Add(new SFSDataWrapper(SFSDataType.INT, val)); }
        public void AddLong(long val) { Add(new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void AddFloat(float val) { Add(new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void AddDouble(double val) { Add(new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void AddUtfString(string val) { Add(new SFSDataWrapper(SFSDataType.UTF_STRING, val)); }
        public void AddSFSArray(ISFSArray val) { Add(new SFSDataWrapper(SFSDataType.SFS_ARRAY, val)); }
        public void AddSFSObject(ISFSObject val) { Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
        public void AddClass(object val) { Add(new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.CLASS, val)); }

        public bool GetBool(int index) { return Primitive<bool>(index); }
        public byte GetByte(int index) { return Primitive<byte>(index); }
        public short GetShort(int index) { return Primitive<short>(index); }
        public int GetInt(int index) { return Primitive<int>(index); }
        public long GetLong(int index) { return Primitive<long>(index); }
        public float GetFloat(int index) { return Primitive<float>(index); }
        public double GetDouble(int index) { return Primitive<double>(index); }
        public string GetUtfString(int index) { return (string)GetElementAt(index); }
        public string GetText(int index) { return (string)GetElementAt(index); }
        public bool[] GetBoolArray(int index) { return (bool[])GetElementAt(index); }
        public ByteArray GetByteArray(int index) { return (ByteArray)GetElementAt(index); }
        public short[] GetShortArray(int index) { return (short[])GetElementAt(index); }
        public int[] GetIntArray(int index) { return (int[])GetElementAt(index); }
        public long[] GetLongArray(int index) { return (long[])GetElementAt(index); }
        public float[] GetFloatArray(int index) { return (float[])GetElementAt(index); }
        public double[] GetDoubleArray(int index) { return (double[])GetElementAt(index); }
        public string[] GetUtfStringArray(int index) { return (string[])GetElementAt(index); }
        public ISFSArray GetSFSArray(int index) { return (ISFSArray)GetElementAt(index); }
        public ISFSObject GetSFSObject(int index) { return (ISFSObject)GetElementAt(index); }
        public object GetClass(int index) { return GetElementAt(index); }
    }
}
