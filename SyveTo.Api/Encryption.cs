/*
 * Extension helpers for random bytes, SHA-256 hashing, Base64 and AES-ECB stream wrappers, plus a
 * string encrypt/decrypt pair built from them. Encrypte pushes plaintext bytes through AES and
 * then Base64 into memory. Decrypte reverses this by reading through Base64 decoding and then AES
 * decryption. The AES key is the SHA-256 of the key string's bytes, so any key string yields a
 * 32-byte AES-256 key.
 */
using System;

namespace SyveTo.Api {
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;

	public static class Encryption {
		public static byte[] FillRandom(this byte[] data) {
			RandomNumberGenerator.Create().GetBytes(data);
			return data;
		}
		public static string ToBase64(this byte[] data) => Convert.ToBase64String(data);
		public static byte[] GetSHA256(this byte[] data) {
			return SHA256.Create().ComputeHash(data);
		}

		public static CryptoStream ToBase64(this Stream s) => new CryptoStream(s, new ToBase64Transform(), CryptoStreamMode.Write);
		public static CryptoStream FromBase64(this Stream s) => new CryptoStream(s, new FromBase64Transform(), CryptoStreamMode.Read);

		public static CryptoStream ToAesECB(this Stream rs, string key, Encoding enc = null) {
			var m = Aes.Create();
			m.Mode = CipherMode.ECB;
			m.BlockSize = 128;
			m.Padding = PaddingMode.PKCS7;
			m.Key = (enc ?? Encoding.UTF8).GetBytes(key).GetSHA256();
			var e = m.CreateEncryptor();
			var s = new CryptoStream(rs, e, CryptoStreamMode.Write);
			return s;
		}
		/// <summary>
		/// Decrypts only when given the same key string and encoding that ToAesECB used, because
		/// both derive the key the same way.
		/// </summary>
		public static CryptoStream FromAesECB(this Stream src, string key, Encoding enc = null) {
			var m = Aes.Create();
			m.Mode = CipherMode.ECB;
			m.BlockSize = 128;
			m.Padding = PaddingMode.PKCS7;
			m.Key = (enc ?? Encoding.UTF8).GetBytes(key).GetSHA256();
			var e = m.CreateDecryptor();
			var s = new CryptoStream(src, e, CryptoStreamMode.Read);
			return s;
		}

		public static string Encrypte(this string value, string key, Encoding enc = null) {
			enc = enc ?? Encoding.UTF8;
			var srcBytes = enc.GetBytes(value);
			var memSrcStream = new MemoryStream(srcBytes);
			var cachedStream = new MemoryStream();
			var enc64Stream = cachedStream.ToBase64();
			// Writes go AES first, then Base64, then into cachedStream; for example, 5 plaintext
			// bytes pad to one 16-byte block, which becomes 24 Base64 characters.
			var encStream = enc64Stream.ToAesECB(key, enc);
			memSrcStream.CopyTo(encStream);
			// Writes the PKCS7-padded last block and also flushes the inner Base64 stream's tail;
			// without it, the output would be truncated.
			encStream.FlushFinalBlock();
			cachedStream.Position = 0;
			// The Base64 output is pure ASCII, so reading it as ASCII is lossless whatever
			// encoding the key used.
			return new StreamReader(cachedStream, Encoding.ASCII).ReadToEnd();
		}
		public static string Decrypte(this string value, string key, Encoding enc = null) {
			enc = enc ?? Encoding.UTF8;
			var srcBytes = enc.GetBytes(value);
			var memSrcStream = new MemoryStream(srcBytes);
			var decBase64 = memSrcStream.FromBase64();
			var decStream = decBase64.FromAesECB(key, enc);
			var cachedStream = new MemoryStream();

			decStream.CopyTo(cachedStream);
			cachedStream.Position = 0;
			// Decodes the plaintext with the same encoding Encrypte used to turn it into bytes.
			return new StreamReader(cachedStream, enc).ReadToEnd();
		}

	}

}
