/*
 * Saves and loads StrageSaveData as XML files through XmlSerializer. Saving creates or overwrites
 * the file. Loading returns null when the file is absent; otherwise it reads the whole file into a
 * string and deserializes it from that string.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SyriVo
{
	public static class SettingsSerializer
	{
		public static void SaveSaveData(string filename, StrageSaveData saveData)
		{
			// FileMode.Create truncates an existing file, so earlier contents are fully replaced.
			using(FileStream stream = File.Open(filename, FileMode.Create))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(StrageSaveData));
				serializer.Serialize(stream, saveData);
				stream.Flush();
			}
		}
		
		public static StrageSaveData LoadSaveData(string filename)
		{
			StrageSaveData saveData = null;
			
			// A missing file yields null, so callers must handle a null result.
			if(!File.Exists(filename)) return saveData;

			using(FileStream stream = File.Open(filename, FileMode.Open))
			{
				StreamReader reader = new StreamReader(stream);
				String xml = reader.ReadToEnd();
				saveData = DeserializeSaveData(xml);
			}
			
			return saveData;
		}
		
		private static StrageSaveData DeserializeSaveData(string xml)
		{
			StrageSaveData saveData = null;

			using(StringReader reader = new StringReader(xml))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(StrageSaveData));
				saveData = (StrageSaveData)serializer.Deserialize(reader);
			}

			return saveData;
		}
	}
}
