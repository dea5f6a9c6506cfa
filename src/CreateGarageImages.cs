using UnityEngine;
using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// On the garage image camera. createCarImage takes a snapshot of the car on the garage spot and
/// saves it as persistentDataPath/&lt;CarLargeName&gt;.png for the selected car, the file the garage
/// buttons (MyCarButton) load. Nothing is drawn here, so the snapshot is a blank image of the
/// camera's size.
/// </summary>
public class CreateGarageImages : MonoBehaviour {

	public int imageWidth = 256;
	public int imageHeight = 128;

	private static uint[] _crcTable;

	public void createCarImage () {
		ScriptableCar car = Singleton<PersistentValues>.Instance.userSelectedCar;
		if (car == null || car.BaseStats == null) {
			return;
		}
		File.WriteAllBytes (Application.persistentDataPath + "/" + car.BaseStats.CarLargeName + ".png", encodePng (imageWidth, imageHeight));
	}

	/// <summary>
	/// A PNG of transparent RGBA pixels: signature, IHDR, one zlib IDAT chunk, IEND.
	/// </summary>
	private static byte[] encodePng (int width, int height) {
		byte[] header = new byte[13];
		writeInt (header, 0, width);
		writeInt (header, 4, height);
		header [8] = 8;	// bits per channel
		header [9] = 6;	// RGBA

		// Each row is a filter byte (0) followed by width * 4 zero bytes.
		byte[] raw = new byte[height * (1 + width * 4)];
		MemoryStream compressed = new MemoryStream ();
		using (ZLibStream zlib = new ZLibStream (compressed, CompressionLevel.Optimal, true)) {
			zlib.Write (raw, 0, raw.Length);
		}

		MemoryStream png = new MemoryStream ();
		png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		writeChunk (png, "IHDR", header);
		writeChunk (png, "IDAT", compressed.ToArray ());
		writeChunk (png, "IEND", new byte[0]);
		return png.ToArray ();
	}

	private static void writeChunk (MemoryStream png, string type, byte[] data) {
		byte[] length = new byte[4];
		writeInt (length, 0, data.Length);
		png.Write (length, 0, 4);

		byte[] typeAndData = new byte[4 + data.Length];
		for (int i = 0; i < 4; i++) {
			typeAndData [i] = (byte)type [i];
		}
		Array.Copy (data, 0, typeAndData, 4, data.Length);
		png.Write (typeAndData, 0, typeAndData.Length);

		byte[] crc = new byte[4];
		writeInt (crc, 0, (int)crc32 (typeAndData));
		png.Write (crc, 0, 4);
	}

	private static void writeInt (byte[] buffer, int offset, int value) {
		buffer [offset] = (byte)(value >> 24);
		buffer [offset + 1] = (byte)(value >> 16);
		buffer [offset + 2] = (byte)(value >> 8);
		buffer [offset + 3] = (byte)value;
	}

	private static uint crc32 (byte[] data) {
		if (_crcTable == null) {
			_crcTable = new uint[256];
			for (uint n = 0; n < 256; n++) {
				uint c = n;
				for (int k = 0; k < 8; k++) {
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				_crcTable [n] = c;
			}
		}
		uint crc = 0xFFFFFFFFu;
		foreach (byte b in data) {
			crc = _crcTable [(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFFu;
	}
}
