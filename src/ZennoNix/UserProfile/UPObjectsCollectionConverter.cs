/*
 * Converts any IUPObjectsCollection to and from a JSON array. Writing picks a form for each
 * element from its runtime type. Reading picks one form from the collection's declared element
 * type, building items through UPBaseItem.CreateFromRaw and catalog objects through UPCatalogRefs.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Writes a collection as a JSON array: profile objects as objects, items as their raw data,
	/// catalog objects as their ids.
	/// </summary>
	public class UPObjectsCollectionConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(IUPObjectsCollection).IsAssignableFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartArray();
			foreach (object obj in ((IUPObjectsCollection)value).Items)
			{
				if (obj is UPBaseItem)
				{
					serializer.Serialize(writer, ((UPBaseItem)obj).ItemRaw);
				}
				else if (UPCatalogRefs.IsCatalogType(obj.GetType()))
				{
					writer.WriteValue(UPCatalogRefs.IdOf(obj));
				}
				else
				{
					serializer.Serialize(writer, obj);
				}
			}
			writer.WriteEndArray();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Needs a parameterless constructor, which UPObjectsCollection<T> has.
			var collection = (IUPObjectsCollection)Activator.CreateInstance(objectType);
			// A JSON null yields an empty collection rather than null, so profile properties
			// always hold a usable collection.
			if (reader.TokenType == JsonToken.Null)
			{
				return collection;
			}
			Type elementType = collection.ElementType;
			foreach (JToken token in JArray.Load(reader))
			{
				// Every token is read the same way: a UPBaseItem collection expects objects of raw
				// item data, and a catalog collection expects id strings.
				if (typeof(UPBaseItem).IsAssignableFrom(elementType))
				{
					collection.Add(UPBaseItem.CreateFromRaw(token.ToObject<JSONModel.JMItem>(serializer)));
				}
				else if (UPCatalogRefs.IsCatalogType(elementType))
				{
					// Each token is cast to string and used as an id; the collection's Add skips
					// any null that comes back.
					collection.Add(UPCatalogRefs.Get(elementType, (string)token));
				}
				else
				{
					collection.Add(token.ToObject(elementType, serializer));
				}
			}
			return collection;
		}
	}
}
