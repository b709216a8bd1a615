/*
 * Gives a class XML serialization to and from strings and files through one cached XmlSerializer
 * for T. Serialize passes this to a serializer built for typeof(T), so T must be the deriving
 * class itself, as LocaleToCollation does. SaveToFile goes through Serialize and LoadFromFile
 * through Deserialize. Each throwing method has an overload that catches, prints the message to
 * the console, and returns false with the exception in an out parameter.
 */
using System;
using System.IO;

using System.Xml.Serialization;
using System.Xml;

namespace ElmeLia
{
    public class EntityBase<T>
    {
        /// <summary>
        /// Used to serialize and Deserialize our class, so we only need to initialize it once
        /// </summary>
        private static XmlSerializer serializer;
        /// <summary>
        /// Static fields of a generic class are separate per T, so each entity type builds its own
        /// serializer on first use and reuses it afterwards.
        /// </summary>
        private static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(T));
                }
                return serializer;
            }
        }

        /// <summary>
        /// Converts an object into its XML string representation
        /// </summary>
        /// <returns>XML string of this object</returns>
        public virtual string Serialize()
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;

            try
            {
                memoryStream = new MemoryStream();

                Serializer.Serialize(memoryStream, this);
                // The serializer leaves the stream positioned at its end; without rewinding,
                // ReadToEnd would return an empty string.
                memoryStream.Seek(0, SeekOrigin.Begin);

                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
                if (memoryStream != null)
                    memoryStream.Close();
            }
        }

        /// <summary>
        /// Try deserialize and also return exception
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="obj"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static bool Deserialize(string xml, out T obj, out Exception exception)
        {
            // Both outputs are reset first so that on failure obj is default(T) and exception
            // holds the cause.
            exception = null;
            obj = default(T);
            try
            {
                obj = Deserialize(xml);
                return true;
            }
            catch (Exception ex)
            {
            	Console.WriteLine("###ERROR: deserialize - Error Details: " + ex.Message);
                exception = ex;
                return false;
            }
        }
        public static bool Deserialize(string xml, out T obj)
        {
            Exception exception = null;
            return Deserialize(xml, out obj, out exception);
        }
        public static T Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                stringReader = new StringReader(xml);
                // Throws on malformed XML or on a root element that does not match T; the
                // bool-returning overloads above turn that into false.
                return ((T)Serializer.Deserialize(XmlReader.Create(stringReader)));
            }
            finally
            {
                if (stringReader != null)
	    	        stringReader.Close();			
            }
        }

        public virtual bool SaveToFile(string fileName, out Exception exception)
        {
            exception = null;
            try
            {
                SaveToFile(fileName);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("###ERROR: SaveToFile - Error Details: " + ex.Message);
                exception = ex;
                return false;
            }
        }

        public virtual void SaveToFile(string fileName)
        {
            StreamWriter streamWriter = null;
            try
            {
                string xmlString = Serialize();
                FileInfo xmlFile = new FileInfo(fileName);
                // CreateText creates the file or overwrites an existing one, and WriteLine adds a
                // trailing newline after the XML.
                streamWriter = xmlFile.CreateText();
                streamWriter.WriteLine(xmlString);
                streamWriter.Close();
            }
            finally
            {
                if (streamWriter != null)
                    streamWriter.Close();
            }
        }
        public static bool LoadFromFile(string fileName, out T obj, out Exception exception)
        {
            exception = null;
            obj = default(T);
            try
            {
                obj = LoadFromFile(fileName);
                return true;
            }
            catch (Exception ex)
            {
            	Console.WriteLine("###ERROR: LoadFromFile - Error Details: " + ex.Message);
                exception = ex;
                return false;
            }
        }
        public static bool LoadFromFile(string fileName, out T obj)
        {
            Exception exception = null;
            return LoadFromFile(fileName, out obj, out exception);
        }
        public static T LoadFromFile(string fileName)
        {
            FileStream file = null;
            StreamReader sr = null;
            try
            {
                // The whole file is read into a string and closed before parsing, so the file
                // handle is already released if deserialization then throws.
                file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(file);
                string xmlString = sr.ReadToEnd();
                sr.Close();
                file.Close();

                return Deserialize(xmlString);
            }
            finally
            {
                if (file != null)
                    file.Close();
                if (sr != null)
                    sr.Close();
            }
        }

    }
}
