/*
 * Stores one bank account's details for DataContract serialization. Its ten ordered members cover
 * identity, bank and account numbers, default image paths, addresses and the next check number.
 * Its only behavior is a ToString that substitutes fallback text when AccountName is blank.
 */
using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Models
{
    [DataContract]
    public sealed class CheckingAccount
    {
        private string id;
        private string accountName;
        private string bankName;
        private string routingNumber;
        /// <summary>
        /// Routing and account numbers are strings, so leading zeros and exact digit counts are
        /// kept.
        /// </summary>
        private string accountNumber;
        private string defaultSignatureImagePath;
        private string defaultLogoImagePath;
        /// <summary>
        /// Holds whatever number is assigned; nothing in this class advances it or checks it
        /// against checks already issued.
        /// </summary>
        private int nextCheckNumber;
        private string bankAddress;
        private string accountAddress;

        [DataMember(Order = 1)]
        public string Id { get => id; set => id = value; }

        [DataMember(Order = 2)]
        public string AccountName { get => accountName; set => accountName = value; }

        [DataMember(Order = 3)]
        public string BankName { get => bankName; set => bankName = value; }

        [DataMember(Order = 4)]
        public string RoutingNumber { get => routingNumber; set => routingNumber = value; }

        [DataMember(Order = 5)]
        public string AccountNumber { get => accountNumber; set => accountNumber = value; }

        [DataMember(Order = 6)]
        public string DefaultSignatureImagePath { get => defaultSignatureImagePath; set => defaultSignatureImagePath = value; }

        [DataMember(Order = 7)]
        public string DefaultLogoImagePath { get => defaultLogoImagePath; set => defaultLogoImagePath = value; }

        [DataMember(Order = 8)]
        public int NextCheckNumber { get => nextCheckNumber; set => nextCheckNumber = value; }

        [DataMember(Order = 9)]
        public string BankAddress { get => bankAddress; set => bankAddress = value; }

        [DataMember(Order = 10)]
        public string AccountAddress { get => accountAddress; set => accountAddress = value; }

        /// <summary>
        /// A null, empty or whitespace-only name shows the fallback from a.w instead.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(AccountName) ? a.w.푶풱() : AccountName;
        }
    }
}
