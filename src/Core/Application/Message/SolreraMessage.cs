namespace SoldeVex.PriveBex.Core.Application.Message
{
    /// <summary>
    /// A message for the user: its id, its text and its type.
    /// </summary>
    public class SolreraMessage
    {
        public string id { get; set; }
        public string text { get; set; }
        public MessageType type { get; set; }
    }
}
