using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace Galvomex
{

	/// <summary>
	/// XML Helper class
	/// </summary>
	public class XMLParser<T>
	{
		public XMLParser()
		{
		}

		/// <summary>
		/// Serializes the specified element to the specified path
		/// </summary>
		/// <param name="element">element to serialize</param>
		/// <param name="path">path to write to</param>
		public static void Serialize(T element, string path)
		{
			// Failures are logged and swallowed; callers get no signal that the write did not
			// happen.
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				// StreamWriter replaces any existing file at path.
				using (TextWriter textWriter = new StreamWriter(path))
				{
					serializer.Serialize(textWriter, element);
					textWriter.Close();
				}  
			}
			catch(Exception e)
			{
				Debug.Log("Couldn't serialize XML " + path + ". Element= " + element + ". Err= " + e);
			}
		}

		/// <summary>
		/// Deserializes from the specified path
		/// </summary>
		/// <param name="path">path to load from</param>
		public static T Deserialize(string path)
		{
			// Callers must treat default(T), null for reference types, as failure; a missing file,
			// bad XML or null data all end there.
			T element = default(T);
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				using (TextReader textReader = new StreamReader(path))
				{
					// The XmlReader made here is not disposed; only the underlying reader is
					// closed.
					element = (T)serializer.Deserialize(XmlReader.Create(textReader, CreateReaderSettings()));
					textReader.Close();
				}
			}
			catch (Exception e)
			{
				Debug.Log("Couldn't deserialize XML " + path + ". Err= " + e);
				return default(T);
			}

			return element;
		}

		/// <summary>
		/// Deserializes from a byte array
		/// </summary>
		/// <param name="xmlData">byte array</param>
		public static T Deserialize(byte[] xmlData)
		{
			T element = default(T);
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				using (Stream stream = new MemoryStream(xmlData))
				{
					element = (T)serializer.Deserialize(XmlReader.Create(stream, CreateReaderSettings()));
					stream.Close();
				}
			}
			catch (Exception e)
			{
				// Only the byte count is logged, never the content.
				Debug.Log("Couldn't deserialize XML " + (xmlData != null ? xmlData.Length.ToString() : "null") + ". Err= " + e);
				return default(T);
			}

			return element;
		}

		/// <summary>
		/// Reader settings that do not resolve external resources
		/// </summary>
		private static XmlReaderSettings CreateReaderSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// A null resolver stops external entities and DTD references from being fetched while
			// reading.
			settings.XmlResolver = null;
			return settings;
		}
	}

}
