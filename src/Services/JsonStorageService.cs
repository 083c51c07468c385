/*
 * Keeps the app's accounts, payees, checks, templates and settings in memory and saves each to its
 * own JSON file in a per-user local data folder. Load must run before the collections are used,
 * since they are unset until then. A read that finds a missing, blank or unreadable file falls
 * back to a default and writes it back. The Save methods rewrite whole files from memory, and
 * Serialize and Deserialize are shared with the importer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class JsonStorageService
    {
        private readonly string _appFolder;

        public JsonStorageService()
        {
            _appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PelviTor", "CheckManagementPelviTor", "Data");
            // CreateDirectory does nothing if the folder already exists, so every start can call
            // it.
            Directory.CreateDirectory(_appFolder);
        }

        public List<CheckingAccount> Accounts { get; private set; }
        public List<Payee> Payees { get; private set; }
        public List<CheckEntry> Checks { get; private set; }
        public List<CheckTemplate> Templates { get; private set; }
        public AppSettings Settings { get; private set; }

        public void Load()
        {
            Accounts = ReadFile("accounts.json", new List<CheckingAccount>());
            Payees = ReadFile("payees.json", new List<Payee>());
            Checks = ReadFile("checks.json", new List<CheckEntry>());
            Templates = ReadFile("templates.json", new List<CheckTemplate>());
            Settings = ReadFile("settings.json", new AppSettings { PlainPaperPreview = true });

            // Built-in templates are seeded only when no template came back, whether the file was
            // missing, empty or corrupt, and they are saved at once.
            if (Templates.Count == 0)
            {
                Templates = BuiltInTemplateFactory.CreateDefaults();
                SaveTemplates();
            }
        }

        public void SaveAccounts()
        {
            WriteFile("accounts.json", Accounts);
        }

        public void SavePayees()
        {
            WriteFile("payees.json", Payees);
        }

        public void SaveChecks()
        {
            WriteFile("checks.json", Checks);
        }

        public void SaveTemplates()
        {
            WriteFile("templates.json", Templates);
        }

        public void SaveSettings()
        {
            WriteFile("settings.json", Settings);
        }

        public void SaveAll()
        {
            SaveAccounts();
            SavePayees();
            SaveChecks();
            SaveTemplates();
            SaveSettings();
        }

        /// <summary>
        /// Ids compare case-sensitively; null is returned when no account matches.
        /// </summary>
        public CheckingAccount? FindAccount(string id)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.Id, id, StringComparison.Ordinal));
        }

        public CheckTemplate? FindTemplate(string id)
        {
            return Templates.FirstOrDefault(t => string.Equals(t.Id, id, StringComparison.Ordinal));
        }

        public string Serialize<T>(T value)
        {
            // Simple dictionary format writes dictionaries as plain JSON objects; the stream bytes
            // are decoded as UTF-8, the serializer's output encoding.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public T? Deserialize<T>(string json)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T?)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Missing or blank files are replaced on disk by the fallback. A file that deserializes to
        /// null returns the fallback without rewriting. Any exception backs the file up and then
        /// overwrites it with the fallback, so the app starts with defaults while the old content
        /// survives in a copy when copying succeeds.
        /// </summary>
        private T ReadFile<T>(string fileName, T fallback)
        {
            string path = Path.Combine(_appFolder, fileName);
            try
            {
                if (!File.Exists(path))
                {
                    // The same fallback instance is written and returned, so the property and the
                    // file start out equal.
                    WriteFile(fileName, fallback);
                    return fallback;
                }

                string json = File.ReadAllText(path, Encoding.UTF8);
                if (string.IsNullOrWhiteSpace(json))
                {
                    WriteFile(fileName, fallback);
                    return fallback;
                }

                T value = Deserialize<T>(json);
                return value == null ? fallback : value;
            }
            catch
            {
                BackupCorruptFile(path);
                WriteFile(fileName, fallback);
                return fallback;
            }
        }

        private void WriteFile<T>(string fileName, T value)
        {
            string path = Path.Combine(_appFolder, fileName);
            File.WriteAllText(path, Serialize(value), new UTF8Encoding(false));
        }

        /// <summary>
        /// The copy is named after the file plus ".backup-" and a 14-digit local timestamp, and it
        /// overwrites any copy with the same name; copy errors are swallowed so recovery continues.
        /// </summary>
        private static void BackupCorruptFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Copy(path, path + ".backup-" + DateTime.Now.ToString("yyyyMMddHHmmss"), true);
                }
            }
            catch
            {
            }
        }
    }
}
