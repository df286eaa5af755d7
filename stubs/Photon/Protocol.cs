// Stand-in for Photon's wire protocol (shared by the client peer and the stand-in server): length-prefixed frames, values encoded by type.
namespace ExitGames.Client.Photon
{
    using System;
    using System.Buffers.Binary;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    /// <summary>
    /// A frame is a little-endian int32 length, then a kind byte (1 request, 2 response, 3 event), the
    /// codes and the parameters. A value is a type descriptor and its payload, so it comes back with
    /// the CLR type it was sent with: arrays keep their element type, dictionaries their key and value
    /// types, registered types go through their serialize and deserialize methods.
    /// </summary>
    public static class Protocol
    {
        /// <summary>
        /// Photon's Protocol also offers the Serialize and Deserialize overloads that custom type
        /// methods use to pack numbers into a byte array. This stub has none of them, so serialize
        /// methods registered here must build their bytes some other way.
        /// </summary>
        private const byte RequestKind = 1, ResponseKind = 2, EventKind = 3;
        private const byte ArrayTag = 11, DictionaryTag = 12, CustomTag = 13;

        /// <summary> The types whose descriptor is a single tag, indexed by that tag (0 is null). </summary>
        private static readonly Type[] SimpleTypes =
            {
                null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float),
                typeof(double), typeof(string), typeof(object), typeof(Hashtable)
            };

        private static readonly Dictionary<Type, byte> CustomCodes = new Dictionary<Type, byte>();
        private static readonly Dictionary<byte, Tuple<Type, SerializeMethod, DeserializeMethod>> CustomTypes = new Dictionary<byte, Tuple<Type, SerializeMethod, DeserializeMethod>>();

        /// <summary> False when the type or the code is already registered. </summary>
        internal static bool Register(Type type, byte code, SerializeMethod serializeMethod, DeserializeMethod deserializeMethod)
        {
            lock (CustomTypes)
            {
                if (CustomCodes.ContainsKey(type) || CustomTypes.ContainsKey(code))
                {
                    return false;
                }

                CustomCodes.Add(type, code);
                CustomTypes.Add(code, Tuple.Create(type, serializeMethod, deserializeMethod));
                return true;
            }
        }

        /// <summary> The frame of an OperationRequest, OperationResponse or EventData. </summary>
        public static byte[] Encode(object message)
        {
            using (var memory = new MemoryStream())
            using (var writer = new BinaryWriter(memory))
            {
                writer.Write(0);
                var request = message as OperationRequest;
                var response = message as OperationResponse;
                var eventData = message as EventData;
                if (request != null)
                {
                    writer.Write(RequestKind);
                    writer.Write(request.OperationCode);
                    WriteParameters(writer, request.Parameters);
                }
                else if (response != null)
                {
                    writer.Write(ResponseKind);
                    writer.Write(response.OperationCode);
                    writer.Write(response.ReturnCode);
                    WriteValue(writer, response.DebugMessage);
                    WriteParameters(writer, response.Parameters);
                }
                else
                {
                    writer.Write(EventKind);
                    writer.Write(eventData.Code);
                    WriteParameters(writer, eventData.Parameters);
                }

                writer.Flush();
                var frame = memory.ToArray();
                BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
                return frame;
            }
        }

        /// <summary> The next message of the stream, or null when the stream has ended. </summary>
        public static object Read(Stream stream)
        {
            var header = new byte[4];
            if (stream.ReadAtLeast(header, 4, false) < 4)
            {
                return null;
            }

            var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(header)];
            stream.ReadExactly(body);
            using (var reader = new BinaryReader(new MemoryStream(body)))
            {
                switch (reader.ReadByte())
                {
                    case RequestKind:
                        return new OperationRequest { OperationCode = reader.ReadByte(), Parameters = ReadParameters(reader) };
                    case ResponseKind:
                        return new OperationResponse
                            {
                                OperationCode = reader.ReadByte(),
                                ReturnCode = reader.ReadInt16(),
                                DebugMessage = (string)ReadValue(reader),
                                Parameters = ReadParameters(reader)
                            };
                    case EventKind:
                        return new EventData { Code = reader.ReadByte(), Parameters = ReadParameters(reader) };
                    default:
                        throw new InvalidDataException("Unknown frame kind");
                }
            }
        }

        private static void WriteParameters(BinaryWriter writer, Dictionary<byte, object> parameters)
        {
            writer.Write((short)(parameters == null ? 0 : parameters.Count));
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    writer.Write(pair.Key);
                    WriteValue(writer, pair.Value);
                }
            }
        }

        private static Dictionary<byte, object> ReadParameters(BinaryReader reader)
        {
            var parameters = new Dictionary<byte, object>();
            for (int count = reader.ReadInt16(); count > 0; count--)
            {
                parameters.Add(reader.ReadByte(), ReadValue(reader));
            }

            return parameters;
        }

        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)0);
                return;
            }

            WriteType(writer, value.GetType());
            switch (value)
            {
                case bool v: writer.Write(v); break;
                case byte v: writer.Write(v); break;
                case short v: writer.Write(v); break;
                case int v: writer.Write(v); break;
                case long v: writer.Write(v); break;
                case float v: writer.Write(v); break;
                case double v: writer.Write(v); break;
                case string v: writer.Write(v); break;
                case byte[] v:
                    writer.Write(v.Length);
                    writer.Write(v);
                    break;
                case Array v:
                    writer.Write(v.Length);
                    foreach (var item in v)
                    {
                        WriteValue(writer, item);
                    }

                    break;
                case IDictionary v:
                    writer.Write(v.Count);
                    foreach (DictionaryEntry entry in v)
                    {
                        WriteValue(writer, entry.Key);
                        WriteValue(writer, entry.Value);
                    }

                    break;
                default:
                    var bytes = Custom(CustomCode(value.GetType())).Item2(value);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
            }
        }

        private static object ReadValue(BinaryReader reader)
        {
            var type = ReadType(reader);
            if (type == null)
            {
                return null;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return reader.ReadBoolean();
                case TypeCode.Byte: return reader.ReadByte();
                case TypeCode.Int16: return reader.ReadInt16();
                case TypeCode.Int32: return reader.ReadInt32();
                case TypeCode.Int64: return reader.ReadInt64();
                case TypeCode.Single: return reader.ReadSingle();
                case TypeCode.Double: return reader.ReadDouble();
                case TypeCode.String: return reader.ReadString();
            }

            if (type == typeof(byte[]))
            {
                return reader.ReadBytes(reader.ReadInt32());
            }

            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(ReadValue(reader), i);
                }

                return array;
            }

            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    dictionary.Add(ReadValue(reader), ReadValue(reader));
                }

                return dictionary;
            }

            return Custom(CustomCode(type)).Item3(reader.ReadBytes(reader.ReadInt32()));
        }

        private static void WriteType(BinaryWriter writer, Type type)
        {
            int tag = Array.IndexOf(SimpleTypes, type);
            if (tag > 0)
            {
                writer.Write((byte)tag);
            }
            else if (type.IsArray && type.GetArrayRank() == 1)
            {
                writer.Write(ArrayTag);
                WriteType(writer, type.GetElementType());
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                writer.Write(DictionaryTag);
                WriteType(writer, type.GetGenericArguments()[0]);
                WriteType(writer, type.GetGenericArguments()[1]);
            }
            else
            {
                writer.Write(CustomTag);
                writer.Write(CustomCode(type));
            }
        }

        private static Type ReadType(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            switch (tag)
            {
                case ArrayTag:
                    return ReadType(reader).MakeArrayType();
                case DictionaryTag:
                    return typeof(Dictionary<,>).MakeGenericType(ReadType(reader), ReadType(reader));
                case CustomTag:
                    return Custom(reader.ReadByte()).Item1;
                default:
                    return SimpleTypes[tag];
            }
        }

        private static byte CustomCode(Type type)
        {
            lock (CustomTypes)
            {
                byte code;
                if (!CustomCodes.TryGetValue(type, out code))
                {
                    throw new NotSupportedException("Type not registered with PhotonPeer.RegisterType: " + type);
                }

                return code;
            }
        }

        private static Tuple<Type, SerializeMethod, DeserializeMethod> Custom(byte code)
        {
            lock (CustomTypes)
            {
                Tuple<Type, SerializeMethod, DeserializeMethod> custom;
                if (!CustomTypes.TryGetValue(code, out custom))
                {
                    throw new InvalidDataException("Unknown custom type code " + code);
                }

                return custom;
            }
        }
    }
}
