/*
 * Thin extension wrappers over Json.NET's default serializer for converting objects to and from
 * JSON strings.
 */
namespace SyveTo.Api {
	using Newtonsoft.Json;
	public static class JsonUtils {
		public static string ToJson(this object value) => JsonConvert.SerializeObject(value);
		public static T FromJson<T>(this string value) => JsonConvert.DeserializeObject<T>(value);
		public static object FromJson(this string value) => JsonConvert.DeserializeObject(value);
	}
}
