namespace CheckManagementPelviTor.Models
{
    /// <summary>
    /// The values a TemplateField.Kind names; CheckRenderService draws each kind from the check.
    /// </summary>
    public static class CheckFieldContentKinds
    {
        public const string Date = "Date";
        public const string CheckNumber = "CheckNumber";
        public const string Payee = "Payee";
        public const string Amount = "Amount";
        public const string AmountWords = "AmountWords";
        public const string Memo = "Memo";
        public const string Signature = "Signature";
        public const string Logo = "Logo";
        public const string Micr = "Micr";
    }
}
