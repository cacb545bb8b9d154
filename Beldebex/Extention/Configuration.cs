/*
 * Stores the chosen language id as UTF-8 JSON in a BeldebexTool folder under the user's
 * application-data directory, and keeps it in step with the language manager. Load returns the
 * stored instance. It returns a fresh English instance instead when the folder or file is missing,
 * the JSON gives null, or any step throws. The constructor subscribes the instance to
 * LanguageManager.Default.Changed, so switching to a different language writes straight back
 * through Save.
 */
using Beldebex.Language;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Extention
{
    public class Configuration
    {
        public LanguageId LanguageId { get; set; } = LanguageId.English;
        private Configuration()
        {
            LanguageManager.Default.Changed += Default_Changed;
        }

        private void Default_Changed(object sender, LanguageChangedEventHandler e)
        {
            // Saving only on a real change keeps repeated notices for the same language from
            // rewriting the file.
            if (this.LanguageId != e.Newer.Id)
            {
                LanguageId = e.Newer.Id;
                Save();
            }
        }

        public void Save()
        {
            try
            {
                var path = GetPath();
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                var json = JsonConvert.SerializeObject(this);
                // Any I/O or serialization exception is swallowed, so a failed save passes
                // silently.
                File.WriteAllText(GetFullname(), json, Encoding.UTF8);
            }
            catch { }
        }

        static string GetPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BeldebexTool");
        }

        static string GetFullname()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BeldebexTool", "Config.json");
        }

        public static Configuration Load()
        {
            try
            {
                var path = GetPath();
                var fullname = GetFullname();
                if (!Directory.Exists(path) || !File.Exists(fullname))
                {
                    return new Configuration();
                }
                var json = File.ReadAllText(fullname, Encoding.UTF8);
                var configuration = JsonConvert.DeserializeObject<Configuration>(json);
                if (configuration != null)
                {
                    return configuration;
                }
                else
                {
                    return new Configuration();
                }
            }
            catch
            {
                return new Configuration();
            }
        }
    }
}
