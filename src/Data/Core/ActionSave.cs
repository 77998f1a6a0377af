namespace SoldeVex.PriveBex.Data.Core
{
    /// <summary>
    /// What the host is doing with a master-data record when it calls a hook.
    /// </summary>
    public enum ActionSave
    {
        Add, Edit, Delete, Insert, Approve, Reject
    }
}
