// Stand-in for the Sfs2X client API (SmartFoxServer 2X): turns SFSObjects into bytes and back.
// Class objects travel by their full class name and their instance fields, each under its own
// field name; on the way back the class is resolved in RunningAssembly first.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Protocol.Serialization
{
    /// <summary>Marker of the classes that travel with PutClass/GetClass.</summary>
    public interface SerializableSFSType
    {
    }

    public class DefaultSFSDataSerializer
    {
        private const string CLASS_NAME_KEY = "$C";
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly DefaultSFSDataSerializer instance = new DefaultSFSDataSerializer();

        public static Assembly RunningAssembly { get; set; }

        public static DefaultSFSDataSerializer Instance
        {
            get { return instance; }
        }

        public byte[] Object2Binary(ISFSObject obj)
        {
            MemoryStream stream = new MemoryStream();
            // Values go out through BinaryWriter here, so numbers are little-endian, counts are
            // 32-bit ints and strings carry 7-bit encoded length prefixes; Sfs2X writes a
            // big-endian format, so these bytes round-trip only with this stub's Binary2Object.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
            WriteValue(writer, new SFSDataWrapper(SFSDataType.SFS_OBJECT, obj));
            writer.Flush();
            return stream.ToArray();
        }

        public ISFSObject Binary2Object(byte[] data)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            return (ISFSObject)ReadValue(reader).Data;
        }

        private void WriteValue(BinaryWriter writer, SFSDataWrapper wrapper)
        {
            SFSDataType type = (SFSDataType)wrapper.Type;
            object data = wrapper.Data;
            if (data == null)
            {
                type = SFSDataType.NULL;
            }
            writer.Write((byte)type);
            switch (type)
            {
                case SFSDataType.NULL: break;
                case SFSDataType.BOOL: writer.Write((bool)data); break;
                case SFSDataType.BYTE: writer.Write((byte)data); break;
                case SFSDataType.SHORT: writer.Write((short)data); break;
                case SFSDataType.INT: writer.Write((int)data); break;
                case SFSDataType.LONG: writer.Write((long)data); break;
                case SFSDataType.FLOAT: writer.Write((float)data); break;
                case SFSDataType.DOUBLE: writer.Write((double)data); break;
                case SFSDataType.UTF_STRING:
                // UTF_STRING and TEXT are written alike here, with no length limit, whereas Sfs2X
                // gives UTF_STRING a 16-bit length and TEXT a 32-bit one.
                case SFSDataType.TEXT: writer.Write((string)data); break;
                case SFSDataType.BOOL_ARRAY: WriteArray(writer, (bool[])data, writer.Write); break;
                case SFSDataType.BYTE_ARRAY:
                    byte[] bytes = ((ByteArray)data).Bytes;
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
                case SFSDataType.SHORT_ARRAY: WriteArray(writer, (short[])data, writer.Write); break;
                case SFSDataType.INT_ARRAY: WriteArray(writer, (int[])data, writer.Write); break;
                case SFSDataType.LONG_ARRAY: WriteArray(writer, (long[])data, writer.Write); break;
                case SFSDataType.FLOAT_ARRAY: WriteArray(writer, (float[])data, writer.Write); break;
                case SFSDataType.DOUBLE_ARRAY: WriteArray(writer, (double[])data, writer.Write); break;
                case SFSDataType.UTF_STRING_ARRAY: WriteArray(writer, (string[])data, writer.Write); break;
                case SFSDataType.SFS_ARRAY:
                    ISFSArray array = (ISFSArray)data;
                    writer.Write(array.Size());
                    for (int i = 0; i < array.Size(); i++)
                    {
                        WriteValue(writer, array.GetWrappedElementAt(i));
                    }
                    break;
                case SFSDataType.SFS_OBJECT:
                    ISFSObject obj = (ISFSObject)data;
                    string[] keys = obj.GetKeys();
                    writer.Write(keys.Length);
                    foreach (string key in keys)
                    {
                        writer.Write(key);
                        WriteValue(writer, obj.GetData(key));
                    }
                    break;
                // A class instance travels here under its own CLASS type byte, as an object
                // holding the class name under $C and each field under its own name; Sfs2X instead
                // lists the fields under $F as name and value pairs.
                case SFSDataType.CLASS:
                    WriteValue(writer, new SFSDataWrapper(SFSDataType.SFS_OBJECT, Class2Object(data)));
                    break;
                default:
                    throw new InvalidOperationException("Unknown SFS data type " + type);
            }
        }

        private static void WriteArray<T>(BinaryWriter writer, T[] values, Action<T> write)
        {
            writer.Write(values.Length);
            foreach (T value in values)
            {
                write(value);
            }
        }

        private static T[] ReadArray<T>(BinaryReader reader, Func<T> read)
        {
            T[] values = new T[reader.ReadInt32()];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = read();
            }
            return values;
        }

        private SFSDataWrapper ReadValue(BinaryReader reader)
        {
            SFSDataType type = (SFSDataType)reader.ReadByte();
            switch (type)
            {
                case SFSDataType.NULL: return new SFSDataWrapper(type, null);
                case SFSDataType.BOOL: return new SFSDataWrapper(type, reader.ReadBoolean());
                case SFSDataType.BYTE: return new SFSDataWrapper(type, reader.ReadByte());
                case SFSDataType.SHORT: return new SFSDataWrapper(type, reader.ReadInt16());
                case SFSDataType.INT: return new SFSDataWrapper(type, reader.ReadInt32());
                case SFSDataType.LONG: return new SFSDataWrapper(type, reader.ReadInt64());
                case SFSDataType.FLOAT: return new SFSDataWrapper(type, reader.ReadSingle());
                case SFSDataType.DOUBLE: return new SFSDataWrapper(type, reader.ReadDouble());
                case SFSDataType.UTF_STRING:
                case SFSDataType.TEXT: return new SFSDataWrapper(type, reader.ReadString());
                case SFSDataType.BOOL_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadBoolean));
                case SFSDataType.BYTE_ARRAY: return new SFSDataWrapper(type, new ByteArray(reader.ReadBytes(reader.ReadInt32())));
                case SFSDataType.SHORT_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadInt16));
                case SFSDataType.INT_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadInt32));
                case SFSDataType.LONG_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadInt64));
                case SFSDataType.FLOAT_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadSingle));
                case SFSDataType.DOUBLE_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadDouble));
                case SFSDataType.UTF_STRING_ARRAY: return new SFSDataWrapper(type, ReadArray(reader, reader.ReadString));
                case SFSDataType.SFS_ARRAY:
                    SFSArray array = new SFSArray();
                    int size = reader.ReadInt32();
                    for (int i = 0; i < size; i++)
                    {
                        array.Add(ReadValue(reader));
                    }
                    return new SFSDataWrapper(type, array);
                case SFSDataType.SFS_OBJECT:
                    SFSObject obj = new SFSObject();
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        obj.Put(key, ReadValue(reader));
                    }
                    return new SFSDataWrapper(type, obj);
                case SFSDataType.CLASS:
                    return new SFSDataWrapper(type, Object2Class((ISFSObject)ReadValue(reader).Data));
                default:
                    throw new InvalidOperationException("Unknown SFS data type " + type);
            }
        }

        private ISFSObject Class2Object(object instance)
        {
            Type type = instance.GetType();
            ISFSObject obj = SFSObject.NewInstance();
            obj.PutUtfString(CLASS_NAME_KEY, type.FullName);
            foreach (FieldInfo field in type.GetFields(FIELDS))
            {
                object value = field.GetValue(instance);
                obj.Put(field.Name, SFSDataWrapper.Of(value));
            }
            return obj;
        }

        private object Object2Class(ISFSObject obj)
        {
            string className = obj.GetUtfString(CLASS_NAME_KEY);
            Type type = ResolveType(className);
            if (type == null)
            {
                throw new InvalidOperationException("Cannot resolve the class " + className);
            }
            object instance = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(FIELDS))
            {
                SFSDataWrapper wrapper = obj.GetData(field.Name);
                if (wrapper != null)
                {
                    field.SetValue(instance, ToFieldValue(wrapper.Data, field.FieldType));
                }
            }
            return instance;
        }

        private static object ToFieldValue(object data, Type fieldType)
        {
            if (data == null)
            {
                return fieldType.IsValueType ? Activator.CreateInstance(fieldType) : null;
            }
            if (data is ISFSArray && !fieldType.IsAssignableFrom(data.GetType()))
            {
                IList list = (IList)Activator.CreateInstance(fieldType == typeof(IList) || fieldType == typeof(ICollection) || fieldType == typeof(IEnumerable) ? typeof(ArrayList) : fieldType);
                Type elementType = fieldType.IsGenericType ? fieldType.GetGenericArguments()[0] : null;
                foreach (object element in (ISFSArray)data)
                {
                    list.Add(elementType == null ? element : ToFieldValue(element, elementType));
                }
                return list;
            }
            if (fieldType.IsPrimitive && data.GetType() != fieldType)
            {
                return Convert.ChangeType(data, fieldType);
            }
            return data;
        }

        private static Type ResolveType(string className)
        {
            Type type = RunningAssembly == null ? null : RunningAssembly.GetType(className);
            if (type != null)
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(className);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
