/*
 * Reads a JSON value that is either one object or an array as a List<T>. An error body
 * {"Code":"..."} becomes a list of one entry, and [{...},{...}] a list of two, so callers can
 * always take the first entry. Only reading is supported; writing throws NotSupportedException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace TrackIT.Services.Request
{
    public class SingleOrMultiObjectJSONConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<T>);
        }

        public override Object ReadJson(JsonReader reader, Type objectType,
                                        Object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Array)
            {
                return token.ToObject<List<T>>();
            }
            return new List<T> { token.ToObject<T>() };
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
