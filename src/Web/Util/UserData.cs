namespace SoldeVex.PriveBex.Web.Util
{
    /// <summary>
    /// The signed-in user that the host hands to a hook.
    /// </summary>
    public class UserData
    {
        public string UserName { get; set; }
        public string LangId { get; set; }
    }
}
