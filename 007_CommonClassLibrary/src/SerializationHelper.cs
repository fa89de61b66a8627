/*
 * Converts objects to and from BinaryFormatter bytes, either in memory or as Base64 text in a
 * file. The two in-memory deserializers attach ProtocolBinder, which resolves every type name the
 * stream mentions and throws for anything outside the listed assemblies, primitives, strings,
 * DateTime, arrays and the listed generic types. GetDeserializationObjects reads messages back to
 * back from one buffer and reports how many bytes the completed ones used, so the caller can drop
 * them and keep the partial tail. The file helpers catch every error, and Deserialize returns null
 * on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Communication.Common
{
    /// <summary>
    /// 以二进制方式序列化某一个实例。
    /// </summary>
    public class SerializationHelper
    {

        /// <summary>
        /// The public members are static, so the private constructor keeps callers from creating
        /// instances.
        /// </summary>
        private SerializationHelper() { }

        /// <summary>
        /// 将对象实例序列化为字节数组
        /// </summary>
        /// <param name="obj">可序列化的对象实例</param>
        /// <returns>字节数组</returns>
        public static byte[] GetSerializationBytes(object obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, obj);
            // ToArray copies only the bytes written, so the result is exactly the serialized
            // length.
            byte[] buffer = ms.ToArray();
            ms.Close();

            return buffer;
        }

        /// <summary>
        /// 根据二进制字节数组还原某一对象
        /// </summary>
        /// <param name="dataByte">字节数组</param>
        public static object GetDeserializationObject(byte[] dataByte)
        {
            // With the binder set, each type name in the stream passes through BindToType before
            // an instance is created.
            BinaryFormatter bf = new BinaryFormatter { Binder = new ProtocolBinder() };
            using (MemoryStream memoryStream = new MemoryStream(dataByte))
            {
                return bf.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// 根据二进制字节数组依次还原其中的每一个对象（一次读取可能收到多条消息，最后一条可能还没收全）
        /// </summary>
        /// <param name="dataByte">字节数组</param>
        /// <param name="count">已还原的对象所占的字节数，其后的字节属于还没收全的消息</param>
        public static List<object> GetDeserializationObjects(byte[] dataByte, out int count)
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new ProtocolBinder() };
            List<object> objects = new List<object>();
            count = 0;
            using (MemoryStream memoryStream = new MemoryStream(dataByte))
            {
                try
                {
                    while (memoryStream.Position < memoryStream.Length)
                    {
                        objects.Add(bf.Deserialize(memoryStream));
                        // Count moves only after a whole object has been read, so it marks the end
                        // of the last complete message: for a 150-byte buffer holding messages of
                        // 60 and 70 bytes plus 20 partial bytes, count becomes 60, then 130, and
                        // the third read fails at the end.
                        count = (int)memoryStream.Position;
                    }
                }
                catch (SerializationException) when (memoryStream.Position == memoryStream.Length)
                {
                    //读到字节末尾仍未还原完：余下的消息等下一次接收
                }
            }
            // An exception raised before the end of the buffer is not caught here and reaches the
            // caller.
            return objects;
        }

        /// <summary>
        /// 网络消息只还原为协议程序集中的类型及其集合，其它类型一律拒绝
        /// </summary>
        private class ProtocolBinder : SerializationBinder
        {
            /// <summary>
            /// Assemblies are matched by simple name, so version and culture do not matter.
            /// </summary>
            private static readonly string[] protocolAssemblies = { "Protocol.Base", "Protocol.Chat", "Protocol.Common", "EntitySet.Common" };
            /// <summary>
            /// The runtime generic type behind EqualityComparer&lt;int&gt;.Default is listed
            /// because a serialized Dictionary carries its comparer.
            /// </summary>
            private static readonly Type[] collectionTypes = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
                EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // This overload returns null instead of throwing when the type cannot be resolved,
                // and that case is rejected below.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type is not part of the protocol: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    // Both the generic definition and every type argument must pass, checked
                    // recursively: List<string> passes, but List<object> fails because object is
                    // neither primitive nor from a protocol assembly.
                    return collectionTypes.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
                }
                return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)
                    || protocolAssemblies.Contains(type.Assembly.GetName().Name);
            }
        }

        /// <summary>
        /// 将对象实例序列化后以Base64文本写入指定文件
        /// </summary>
        public static void Serialize(object data, string filePath)
        {
            try
            {
                // Passing false overwrites any existing file.
                StreamWriter sr = new StreamWriter(filePath, false);
                try
                {
                    MemoryStream stream = new MemoryStream();
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, data);
                    string str = System.Convert.ToBase64String(stream.GetBuffer());
                    sr.Write(str);
                }
                finally
                {
                    // Flush and Close run even when serialization throws, and the outer catch then
                    // hides the failure from the caller.
                    sr.Flush();
                    sr.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// 从Base64文本文件中反序列化出对象
        /// </summary>
        public static object Deserialize(string filePath)
        {
            object obj = new object();
            try
            {
                StreamReader sr = new StreamReader(filePath);
                try
                {
                    try
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        string str = sr.ReadToEnd();
                        byte[] arr = System.Convert.FromBase64String(str);
                        MemoryStream stream = new MemoryStream(arr);
                        // No binder is set on this formatter, so the stream's type names are not
                        // restricted here.
                        obj = formatter.Deserialize(stream);
                    }
                    catch
                    {
                        obj = null;
                    }
                }
                finally
                {
                    sr.Close();
                }
            }
            catch
            {
                // Null is returned whether opening the file, Base64 decoding or deserialization
                // fails.
                obj = null;
            }

            return obj;
        }
    }
}
