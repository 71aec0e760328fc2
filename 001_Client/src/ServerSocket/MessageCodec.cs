/*
 * Turns messages into frames and frames back into messages by reflection. Encode writes the fields
 * into a separate body buffer first and then builds the header around that body's length. Decode
 * looks the id up in two id-to-type maps that InitTypes builds once, and ReadFields fills a new
 * instance. WriteValue and ReadValue recurse through arrays and records, and both walk fields in
 * the order GetFields caches per type, so a frame decodes correctly only while both sides declare
 * the same fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Client;

namespace ServerSocket
{
    /// <summary>
    /// The game's wire format, used by the client and the server alike. A frame is a header of
    /// BasePGoods.get_index(id) bytes (body length and message id, int32 each) and a body that holds
    /// the message's public fields in declaration order: int, long, bool, float, string (uint16
    /// length and UTF-8), bigstring (int32 length and UTF-8), arrays (int32 count, then each item)
    /// and p_* records (a presence byte, then their fields). A request and its reply share an id, so
    /// each side decodes an id into its own direction: _toc on the client, _tos on the server.
    /// </summary>
    public static class MessageCodec
    {
        /// <summary>
        /// Null until the first Decode; InitTypes then fills both maps from the message classes.
        /// </summary>
        private static Dictionary<int, Type> _tocTypes;
        private static Dictionary<int, Type> _tosTypes;
        /// <summary>
        /// Per-type field order, shared by encoding and decoding and guarded by a lock because
        /// decoding can run on a reader thread.
        /// </summary>
        private static Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        public static byte[] Encode(BaseToSC msg)
        {
            // The body goes into its own buffer because the header must start with the body's
            // length, which is known only after every field is written.
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);
            WriteFields(writer, msg);
            writer.Flush();
            int id = msg.__ID();
            MemoryStream frame = new MemoryStream();
            BinaryWriter frameWriter = new BinaryWriter(frame);
            frameWriter.Write((int)body.Length);
            frameWriter.Write(id);
            // Pads the header with zero bytes up to get_index(id), counting the 8 bytes of length
            // and id already written; a result below 8 gives a negative array size and throws.
            frameWriter.Write(new byte[BasePGoods.get_index(id) - 8]);
            // GetBuffer can return more bytes than were written, so the copy is limited to
            // body.Length.
            frameWriter.Write(body.GetBuffer(), 0, (int)body.Length);
            frameWriter.Flush();
            return frame.ToArray();
        }

        /// <summary>
        /// Decodes a frame's body into the _toc (toc true) or _tos class of that id; an unknown id
        /// or a short body throws InvalidDataException.
        /// </summary>
        public static BaseToSC Decode(int id, byte[] body, int offset, int count, bool toc)
        {
            InitTypes();
            Type type;
            if (!(toc ? _tocTypes : _tosTypes).TryGetValue(id, out type))
            {
                throw new InvalidDataException("unknown message id " + id);
            }
            // The reader sees exactly count bytes from offset: reading past them raises
            // EndOfStreamException, and any bytes left over after the last field are ignored.
            BinaryReader reader = new BinaryReader(new MemoryStream(body, offset, count));
            try
            {
                return (BaseToSC)ReadFields(reader, type);
            }
            catch (EndOfStreamException)
            {
                throw new InvalidDataException("message " + type.Name + " is shorter than its fields");
            }
        }

        private static void InitTypes()
        {
            // _tocTypes is assigned last, after both maps are complete, so once this check passes
            // both maps are ready.
            if (_tocTypes != null)
            {
                return;
            }
            Dictionary<int, Type> tocTypes = new Dictionary<int, Type>();
            Dictionary<int, Type> tosTypes = new Dictionary<int, Type>();
            foreach (Type type in typeof(BaseToSC).Assembly.GetTypes())
            {
                // Only concrete BaseToSC types in the Client namespace of BaseToSC's assembly are
                // indexed.
                if (type.Namespace != "Client" || type.IsAbstract || !typeof(BaseToSC).IsAssignableFrom(type))
                {
                    continue;
                }
                // The id comes from a fresh instance, so each message class needs a public
                // parameterless constructor. Two classes of the same direction with one id make
                // Add throw, and a class whose name ends in neither suffix is skipped.
                int id = ((BaseToSC)Activator.CreateInstance(type)).__ID();
                if (type.Name.EndsWith("_toc"))
                {
                    tocTypes.Add(id, type);
                }
                else if (type.Name.EndsWith("_tos"))
                {
                    tosTypes.Add(id, type);
                }
            }
            _tosTypes = tosTypes;
            _tocTypes = tocTypes;
        }

        private static FieldInfo[] GetFields(Type type)
        {
            lock (_fields)
            {
                FieldInfo[] fields;
                if (!_fields.TryGetValue(type, out fields))
                {
                    fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                    // Reflection does not promise any order for fields, so sorting by metadata
                    // token fixes them in declaration order on both sides.
                    Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                    _fields.Add(type, fields);
                }
                return fields;
            }
        }

        private static void WriteFields(BinaryWriter writer, object record)
        {
            foreach (FieldInfo field in GetFields(record.GetType()))
            {
                WriteValue(writer, field.FieldType, field.GetValue(record));
            }
        }

        private static object ReadFields(BinaryReader reader, Type type)
        {
            object record = Activator.CreateInstance(type);
            foreach (FieldInfo field in GetFields(type))
            {
                field.SetValue(record, ReadValue(reader, field.FieldType));
            }
            return record;
        }

        private static void WriteValue(BinaryWriter writer, Type type, object value)
        {
            if (type == typeof(int))
            {
                writer.Write((int)value);
            }
            else if (type == typeof(long))
            {
                writer.Write((long)value);
            }
            else if (type == typeof(bool))
            {
                writer.Write((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.Write((float)value);
            }
            else if (type == typeof(string))
            {
                // A null string is sent as length 0 and so comes back as an empty string, not
                // null.
                byte[] bytes = Encoding.UTF8.GetBytes((string)value ?? string.Empty);
                writer.Write((ushort)bytes.Length);
                writer.Write(bytes);
            }
            else if (type == typeof(bigstring))
            {
                // A null bigstring is sent as length 0 and comes back as a bigstring holding an
                // empty string.
                byte[] bytes = Encoding.UTF8.GetBytes(value == null ? string.Empty : ((bigstring)value).str);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else if (type.IsArray)
            {
                Array array = (Array)value;
                // A null array is written with count 0, so the reader rebuilds it as an empty
                // array.
                int length = array == null ? 0 : array.Length;
                writer.Write(length);
                for (int i = 0; i < length; i++)
                {
                    WriteValue(writer, type.GetElementType(), array.GetValue(i));
                }
            }
            else
            {
                // Any type not matched above is a record: one presence byte, then its fields
                // recursively.
                writer.Write(value != null);
                if (value != null)
                {
                    WriteFields(writer, value);
                }
            }
        }

        /// <summary>
        /// An array always comes back as an array (empty for none); a record that was sent as null
        /// stays null.
        /// </summary>
        private static object ReadValue(BinaryReader reader, Type type)
        {
            if (type == typeof(int))
            {
                return reader.ReadInt32();
            }
            if (type == typeof(long))
            {
                return reader.ReadInt64();
            }
            if (type == typeof(bool))
            {
                return reader.ReadBoolean();
            }
            if (type == typeof(float))
            {
                return reader.ReadSingle();
            }
            if (type == typeof(string))
            {
                return ReadUtf8(reader, reader.ReadUInt16());
            }
            if (type == typeof(bigstring))
            {
                bigstring big = new bigstring();
                big.str = ReadUtf8(reader, reader.ReadInt32());
                return big;
            }
            if (type.IsArray)
            {
                int length = reader.ReadInt32();
                // Checks the count before allocating: a negative count, or one larger than the
                // bytes left, is rejected, e.g. a count of 1,000,000 with 20 bytes remaining
                // throws at once.
                if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
                {
                    throw new EndOfStreamException();
                }
                Array array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++)
                {
                    array.SetValue(ReadValue(reader, type.GetElementType()), i);
                }
                return array;
            }
            // A false presence byte yields null without reading any fields.
            return reader.ReadBoolean() ? ReadFields(reader, type) : null;
        }

        private static string ReadUtf8(BinaryReader reader, int length)
        {
            byte[] bytes = reader.ReadBytes(length);
            // ReadBytes returns a shorter array at the end of the stream instead of throwing, so a
            // truncated string is turned into the same EndOfStreamException as other short reads.
            if (bytes.Length < length)
            {
                throw new EndOfStreamException();
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
