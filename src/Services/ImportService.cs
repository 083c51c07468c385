/*
 * Moves check and template lists between JSON files and the collections held by
 * JsonStorageService. An import reads and deserializes a file, gives each record a usable id, then
 * appends it to storage and saves. An export serializes the current collection as UTF-8 without a
 * byte-order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class ImportService
    {
        private readonly JsonStorageService _storageService;

        public ImportService(JsonStorageService storageService)
        {
            _storageService = storageService;
        }

        public void ImportChecks(string path)
        {
            // An empty file gives an empty list, which still triggers a save.
            List<CheckEntry> importedChecks = ReadFile<List<CheckEntry>>(path) ?? new List<CheckEntry>();
            foreach (CheckEntry check in importedChecks)
            {
                // Ids are compared only with records already stored, because the imported list is
                // appended after this loop; a blank or colliding id gets a new GUID.
                if (string.IsNullOrWhiteSpace(check.Id) || _storageService.Checks.Any(x => x.Id == check.Id))
                {
                    check.Id = Guid.NewGuid().ToString("N");
                }
            }

            _storageService.Checks.AddRange(importedChecks);
            _storageService.SaveChecks();
        }

        public void ImportTemplates(string path)
        {
            List<CheckTemplate> templates = ReadFile<List<CheckTemplate>>(path) ?? new List<CheckTemplate>();
            foreach (CheckTemplate template in templates)
            {
                if (string.IsNullOrWhiteSpace(template.Id) || _storageService.Templates.Any(x => x.Id == template.Id))
                {
                    template.Id = Guid.NewGuid().ToString("N");
                }
            }

            _storageService.Templates.AddRange(templates);
            _storageService.SaveTemplates();
        }

        public void ExportChecks(string path)
        {
            File.WriteAllText(path, _storageService.Serialize(_storageService.Checks), new UTF8Encoding(false));
        }

        public void ExportTemplates(string path)
        {
            File.WriteAllText(path, _storageService.Serialize(_storageService.Templates), new UTF8Encoding(false));
        }

        /// <summary>
        /// A missing file throws FileNotFoundException. Invalid JSON is not caught here, so the
        /// caller gets the serializer's exception and nothing is appended.
        /// </summary>
        private T? ReadFile<T>(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Import file was not found.", path);
            }

            string json = File.ReadAllText(path, Encoding.UTF8);
            return string.IsNullOrWhiteSpace(json) ? default : _storageService.Deserialize<T>(json);
        }
    }
}
