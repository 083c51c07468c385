/*
 * Plain DataContract record for a payee with four ordered members. Its ToString falls back to a
 * string from a.w when Name is null, empty or whitespace only.
 */
using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Models
{
    [DataContract]
    public sealed class Payee
    {
        private string id;
        private string name;
        private string address;
        private string notes;

        [DataMember(Order = 1)]
        public string Id { get => id; set => id = value; }

        [DataMember(Order = 2)]
        public string Name { get => name; set => name = value; }

        [DataMember(Order = 3)]
        public string Address { get => address; set => address = value; }

        [DataMember(Order = 4)]
        public string Notes { get => notes; set => notes = value; }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(Name) ? a.w.푶풭() : Name;
        }
    }
}
