/*
 * Converts the ConfigureReadWrite tree to and from JSON with Newtonsoft.Json. All three methods
 * use the same serializer settings: a JavaScript date converter, and null values left out.
 * LoadWriteContent reads a file and returns null instead of throwing. SaveWriteContent writes a
 * file and passes errors on to the caller. WriteContentToString returns the text and swallows
 * errors. The loader and saver share no state, so a file saved here can be read back by the loader
 * with matching settings.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NfcReadWrite.JsonConfigure
{
    public class JsonFileHandle
    {
        public static ConfigureReadWrite LoadWriteContent(string configFile)
        {
            ConfigureReadWrite cw = null;
            StreamReader streamReader = null;
            try
            {
                streamReader = new StreamReader(configFile);
                var serializer = new JsonSerializer();
                serializer.Converters.Add(new JavaScriptDateTimeConverter());
                // 忽略json中的null值
                serializer.NullValueHandling = NullValueHandling.Ignore;
                // 反序列化
                var reader = new JsonTextReader(streamReader);
                // An empty file also ends here with a null result, without an exception.
                cw = serializer.Deserialize<ConfigureReadWrite>(reader);
            }
            catch (Exception e)
            {
                // The exception is discarded, so a missing file, malformed JSON or an absent
                // required Name all reach the caller only as a null result.
                e.Message.ToString();
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return cw;
        }
        /// <summary>
        /// The text is serialized in memory and written to the file only when that succeeds, so a
        /// serialization failure leaves the file as it was; any failure reaches the caller.
        /// </summary>
        public static void SaveWriteContent(string configFile,ConfigureReadWrite cw)
        {
            StringBuilder text = new StringBuilder();
            using (var writer = new StringWriter(text))
            {
                try
                {
                    var serializer = new JsonSerializer();
                    serializer.Converters.Add(new JavaScriptDateTimeConverter());
                    // 不保存json中的null值
                    serializer.NullValueHandling = NullValueHandling.Ignore;
                    // 序列化
                    var jsonWriter = new JsonTextWriter(writer);
                    serializer.Serialize(jsonWriter, cw);
                    // Closing the JSON writer flushes everything into the StringBuilder before its
                    // text is written to disk.
                    jsonWriter.Close();
                    File.WriteAllText(configFile, text.ToString());
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    writer.Close();
                    writer.Dispose();
                }
            }            
        }
        /// <summary>
        /// Serializes to a string with the same settings as SaveWriteContent, touching no file.
        /// </summary>
        public static string WriteContentToString(ConfigureReadWrite cw)
        {
            StringBuilder text = new StringBuilder();
            using (var writer = new StringWriter(text))
            {
                try
                {
                    var serializer = new JsonSerializer();
                    serializer.Converters.Add(new JavaScriptDateTimeConverter());
                    // 不保存json中的null值
                    serializer.NullValueHandling = NullValueHandling.Ignore;
                    // 序列化
                    var jsonWriter = new JsonTextWriter(writer);
                    serializer.Serialize(jsonWriter, cw);
                    jsonWriter.Close();
                    writer.Close();
                }
                catch (Exception)
                {

                }
            }
            // If serialization failed, the text written so far, possibly empty, is returned with
            // no sign of the error.
            return text.ToString();
        }
    }
}
