using System.Collections;

namespace SoldeVex.PriveBex.Web.Util
{
    /// <summary>
    /// The user's session: values that one hook call leaves for a later one. A name never set
    /// gives null.
    /// </summary>
    public static class WebState
    {
        public static Hashtable SessionVars { get; } = new Hashtable();
    }
}
