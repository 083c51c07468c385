/*
 * Holds one written check as a plain record for DataContract serialization. Each private field
 * backs one public property, and every property is a DataMember with an explicit Order from 1 to
 * 14, so members are written in that fixed sequence rather than alphabetically. The class has no
 * logic or validation of its own. Any value, including null strings and default dates, is stored
 * exactly as given.
 */
using System;
using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Models
{
    /// <summary>
    /// Only members marked DataMember are part of the contract, so a new field is not saved unless
    /// it gets the attribute and an Order.
    /// </summary>
    [DataContract]
    public sealed class CheckEntry
    {
        private string id;
        private string checkingAccountId;
        private int checkNumber;
        private DateTime issueDate;
        private string payeeName;
        private string payeeAddress;
        /// <summary>
        /// A decimal holds amounts exactly in base ten, so 12.10 stays 12.10 instead of becoming a
        /// binary approximation.
        /// </summary>
        private decimal amountNumeric;
        /// <summary>
        /// Kept as a separate stored value; nothing in this class derives it from AmountNumeric or
        /// keeps the two in agreement.
        /// </summary>
        private string amountInWords;
        private string memo;
        private string notes;
        private bool printed;
        private DateTime createdDate;
        private DateTime modifiedDate;
        private string templateIdUsed;

        /// <summary>
        /// Order values fix where each member sits in serialized output, so changing one changes
        /// the layout that previously saved data was written in.
        /// </summary>
        [DataMember(Order = 1)]
        public string Id { get => id; set => id = value; }

        [DataMember(Order = 2)]
        public string CheckingAccountId { get => checkingAccountId; set => checkingAccountId = value; }

        [DataMember(Order = 3)]
        public int CheckNumber { get => checkNumber; set => checkNumber = value; }

        [DataMember(Order = 4)]
        public DateTime IssueDate { get => issueDate; set => issueDate = value; }

        [DataMember(Order = 5)]
        public string PayeeName { get => payeeName; set => payeeName = value; }

        [DataMember(Order = 6)]
        public string PayeeAddress { get => payeeAddress; set => payeeAddress = value; }

        [DataMember(Order = 7)]
        public decimal AmountNumeric { get => amountNumeric; set => amountNumeric = value; }

        [DataMember(Order = 8)]
        public string AmountInWords { get => amountInWords; set => amountInWords = value; }

        [DataMember(Order = 9)]
        public string Memo { get => memo; set => memo = value; }

        [DataMember(Order = 10)]
        public string Notes { get => notes; set => notes = value; }

        [DataMember(Order = 11)]
        public bool Printed { get => printed; set => printed = value; }

        [DataMember(Order = 12)]
        public DateTime CreatedDate { get => createdDate; set => createdDate = value; }

        [DataMember(Order = 13)]
        public DateTime ModifiedDate { get => modifiedDate; set => modifiedDate = value; }

        [DataMember(Order = 14)]
        public string TemplateIdUsed { get => templateIdUsed; set => templateIdUsed = value; }
    }
}
