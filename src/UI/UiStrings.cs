namespace CheckManagementPelviTor.UI;

/// <summary>
/// UI text shared by the payee editor and the template designer.
/// </summary>
public static class UiStrings
{
    public const string ManagePayees = "Manage Payees";
    public const string NameLabel = "Name";
    public const string AddressLabel = "Address";
    public const string NotesLabel = "Notes";
    public const string New = "New";
    public const string Save = "Save";
    public const string Delete = "Delete";
    public const string Close = "Close";
    public const string PayeeNameRequired = "Payee name is required.";
    public const string Validation = "Validation";
    public const string LoadTemplateToEdit = "Load a template to edit.";
}
