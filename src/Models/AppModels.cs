/*
 * Defines the app's data shapes: printable template fields and saved settings marked for
 * DataContract serialization, plus plain licensing and trial classes that carry results between
 * calls. RuntimeLicenseState gathers the machine identity, trial status, validation result and
 * customer details into one object. None of these classes has any logic beyond copying and display
 * text.
 */
using System;
using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Models
{
    /// <summary>
    /// Only members marked DataMember are serialized, written in their Order values; if a member is
    /// missing from stored data, the deserialized object keeps that type's default, so Visible and
    /// DrawBorder come back false.
    /// </summary>
    [DataContract]
    public sealed class TemplateField
    {
        [DataMember(Order = 1)]
        [System.ComponentModel.Category("Field")]
        public string Kind { get; set; }

        [DataMember(Order = 2)]
        [System.ComponentModel.Category("Position")]
        public float X { get; set; }

        [DataMember(Order = 3)]
        [System.ComponentModel.Category("Position")]
        public float Y { get; set; }

        [DataMember(Order = 4)]
        [System.ComponentModel.Category("Size")]
        public float Width { get; set; }

        [DataMember(Order = 5)]
        [System.ComponentModel.Category("Size")]
        public float Height { get; set; }

        [DataMember(Order = 6)]
        [System.ComponentModel.Category("Text")]
        public string FontName { get; set; }

        [DataMember(Order = 7)]
        [System.ComponentModel.Category("Text")]
        public float FontSize { get; set; }

        [DataMember(Order = 8)]
        [System.ComponentModel.Category("Field")]
        public bool Visible { get; set; }

        [DataMember(Order = 9)]
        [System.ComponentModel.Category("Text")]
        public string Align { get; set; }

        [DataMember(Order = 10)]
        [System.ComponentModel.Category("Field")]
        public bool DrawBorder { get; set; }

        /// <summary>
        /// This is a shallow copy, but every member is a string or a value type, so changing a
        /// property on the clone never changes the original.
        /// </summary>
        public TemplateField Clone()
        {
            return (TemplateField)MemberwiseClone();
        }

        /// <summary>
        /// Returns Kind so that lists display the field kind, and an empty string rather than null
        /// when Kind is unset.
        /// </summary>
        public override string ToString()
        {
            return Kind ?? string.Empty;
        }
    }

    [DataContract]
    public sealed class AppSettings
    {
        [DataMember(Order = 1)]
        public string LastAccountId { get; set; }

        [DataMember(Order = 2)]
        public string LastTemplateId { get; set; }

        [DataMember(Order = 3)]
        public bool PlainPaperPreview { get; set; }
    }

    /// <summary>
    /// These classes have no DataContract attribute, so they are not part of the serialized data
    /// above.
    /// </summary>
    public sealed class CustomerInfo
    {
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string PurchaseDate { get; set; }
    }

    public sealed class MachineIdentity
    {
        public string SourceName { get; set; }
        public string NormalizedFingerprint { get; set; }
        public string ComputerCode { get; set; }
    }

    public sealed class ActivationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public sealed class TrialStatus
    {
        public DateTime FirstRunDate { get; set; }
        public int RemainingTrialDays { get; set; }
        public bool IsExpired { get; set; }
        public string StatusMessage { get; set; }
    }

    public sealed class LicenseValidationResult
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
        public CheckManagementPelviTor.Licensing.Models.LicensePayload Payload { get; set; }
    }

    /// <summary>
    /// Holds references to the other result objects rather than copies of their values.
    /// </summary>
    public sealed class RuntimeLicenseState
    {
        public bool IsLicensed { get; set; }
        public string StatusMessage { get; set; }
        public string ProductVersion { get; set; }
        public string InstalledLicenseKey { get; set; }
        public MachineIdentity MachineIdentity { get; set; }
        public TrialStatus TrialStatus { get; set; }
        public LicenseValidationResult ValidationResult { get; set; }
        public CustomerInfo CustomerInfo { get; set; }
    }
}
