/*
 * Converts objects to and from byte arrays using BinaryFormatter. Serialize writes any object with
 * no restriction. Deserialize attaches AllowedTypesBinder, which rejects any type the binder is
 * asked to resolve unless it passes the allow-list. Objects built from this assembly's
 * Serializable types, primitives and simple collections therefore round-trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ClientServerCommuns
{
    public static class Serializer
    {
        public static object Deserialize(byte[] data)
        {

            // A null data array throws at data.Length, so a null returned by Serialize must be
            // checked before calling this.
            using (var memStream = new MemoryStream() )
            {
                BinaryFormatter binForm = new BinaryFormatter();
                binForm.Binder = new AllowedTypesBinder();
                memStream.Write(data, 0, data.Length);
                // Rewinding is required: after Write, the position sits at the end, and
                // Deserialize would find no data.
                memStream.Seek(0, SeekOrigin.Begin);
                object obj = binForm.Deserialize(memStream);
                return obj;
            }
        }
        public static byte[] Serialize(object obj)
        {
            // Null input yields null rather than a serialized null.
            if (obj == null)
            {
                return null;
            }

			using (var memStream = new MemoryStream())
			{
                BinaryFormatter binForm = new BinaryFormatter();
                binForm.Serialize(memStream, obj);
                return memStream.ToArray();
			}
        }

        private sealed class AllowedTypesBinder : SerializationBinder
        {
            private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
            {
                typeof(string),
                typeof(decimal),
                typeof(DateTime),
                typeof(TimeSpan),
                typeof(Guid),
                typeof(Hashtable),
                typeof(ArrayList)
            };

            /// <summary>
            /// The assembly and type names are rejoined into an assembly-qualified name. A type
            /// that cannot be resolved, where GetType returns null, is rejected the same way as a
            /// disallowed one, by throwing SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed for deserialization: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so uint[] and string[] pass.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Among generic types, only List<T> is accepted, and only when every type argument
                // is allowed. List<long> passes, but a Dictionary of any kind is rejected.
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() != typeof(List<>))
                    {
                        return false;
                    }
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // Any type defined in the same assembly as Serializer passes, which covers the
                // enums and serializable classes here.
                return type.IsPrimitive || AllowedTypes.Contains(type) || type.Assembly == typeof(Serializer).Assembly;
            }
        }
    }
}
