/*
 * Describes a check layout as a DataContract record of eleven ordered members: identity, placement
 * settings, a list of TemplateField entries, MICR text and font settings, and image path
 * overrides. Clone gives a copy whose field list can be changed without affecting the source.
 * ToString supplies a display name with a fallback when Name is blank.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Models
{
    [DataContract]
    public sealed class CheckTemplate
    {
        private string id;
        private string name;
        private bool isBuiltIn;
        private string stockPosition;
        private bool drawPlainPaperGuide;
        /// <summary>
        /// Nothing in this class initializes the list, so it can be null after construction or
        /// deserialization; Clone allows for that case.
        /// </summary>
        private List<TemplateField> fields;
        private string micrPattern;
        private string micrFontName;
        private float micrFontSize;
        private string signatureImagePathOverride;
        private string logoImagePathOverride;

        [DataMember(Order = 1)]
        public string Id { get => id; set => id = value; }

        [DataMember(Order = 2)]
        public string Name { get => name; set => name = value; }

        [DataMember(Order = 3)]
        public bool IsBuiltIn { get => isBuiltIn; set => isBuiltIn = value; }

        [DataMember(Order = 4)]
        public string StockPosition { get => stockPosition; set => stockPosition = value; }

        [DataMember(Order = 5)]
        public bool DrawPlainPaperGuide { get => drawPlainPaperGuide; set => drawPlainPaperGuide = value; }

        [DataMember(Order = 6)]
        public List<TemplateField> Fields { get => fields; set => fields = value; }

        [DataMember(Order = 7)]
        public string MicrPattern { get => micrPattern; set => micrPattern = value; }

        [DataMember(Order = 8)]
        public string MicrFontName { get => micrFontName; set => micrFontName = value; }

        [DataMember(Order = 9)]
        public float MicrFontSize { get => micrFontSize; set => micrFontSize = value; }

        [DataMember(Order = 10)]
        public string SignatureImagePathOverride { get => signatureImagePathOverride; set => signatureImagePathOverride = value; }

        [DataMember(Order = 11)]
        public string LogoImagePathOverride { get => logoImagePathOverride; set => logoImagePathOverride = value; }

        /// <summary>
        /// MemberwiseClone copies every field, so the copy would otherwise share the same List
        /// instance. Replacing Fields with a new list of each item's own Clone result breaks that
        /// link. Strings and value fields need no extra step. A null source list gives the clone an
        /// empty list rather than null.
        /// </summary>
        public CheckTemplate Clone()
        {
            CheckTemplate clone = (CheckTemplate)MemberwiseClone();
            clone.Fields = new List<TemplateField>();
            if (Fields != null)
            {
                foreach (TemplateField field in Fields)
                {
                    clone.Fields.Add(field.Clone());
                }
            }

            return clone;
        }

        /// <summary>
        /// Returns Name unless it is null, empty or whitespace only; in those cases it returns the
        /// fallback string from a.w.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(Name) ? a.w.푶푾() : Name;
        }
    }
}
