/*
 * Binary-serialization helpers. DeepCopy serializes an object into memory and reads it back.
 * SaveToFile and LoadFromFile store an object in a file as Base64 text and restore it.
 * LoadFromFile reads only the format that SaveToFile writes.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace SelneTia.JalraTo.Core.Util.Serialization
{
    public static class ObjectSerializationUtil
    {
        public static T DeepCopy<T>(this T source)
        {
            // The check uses the static type T, so it runs before the null test and throws even
            // for a null source of a non-serializable type. Every object in the graph must also be
            // serializable for Serialize to succeed.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException(string.Format("The type \"{0}\" must be serializable.", typeof(T)), "source");
            }

            if (ReferenceEquals(source, null))
            {
                return default(T);
            }
            
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                // Serialize leaves the stream at its end. Without this rewind, Deserialize would
                // have nothing to read.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }

        public static void SaveToFile(object obj, string path, bool forceDirectoryCreation = true)
        {
            MemoryStream mStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(mStream, obj);

            var data = mStream.ToArray();

            var serializedObject = Convert.ToBase64String(data);

            //NOTE: We need to make sure the directory we are going to write to exists; otherwise things fail silently
            var fileInfo = new FileInfo(path);
            var directory = fileInfo.Directory;
            if (!directory.Exists)
            {
                // When forceDirectoryCreation is false, a missing parent directory throws instead
                // of being created.
                if (forceDirectoryCreation)
                {
                    Directory.CreateDirectory(directory.FullName);
                }
                else
                {
                    throw new Exception(string.Format("Cannot save object to file as directory doesn't exist: {0}", directory.FullName));
                }
            }

            File.WriteAllText(path, serializedObject);
        }
        
        public static T LoadFromFile<T>(string path)
        {
            if (!File.Exists(path))
            {
                throw new Exception(string.Format("Deserialize Failure - No data at path {0} for to deserialize to type {1}", path, typeof(T)));
            }

            // Read the file into a string, convert to a byte array, and then deserialize.
            var serialized = File.ReadAllText(path);
            var bytes = Convert.FromBase64String(serialized);

            var ms = new MemoryStream(bytes);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
			var obj = binaryFormatter.Deserialize(ms);

            // The cast throws InvalidCastException when the stored object is not a T. A missing
            // file throws before anything is read.
            return (T)obj;
        }
    }
}
