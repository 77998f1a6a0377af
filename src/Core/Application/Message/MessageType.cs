namespace SoldeVex.PriveBex.Core.Application.Message
{
    /// <summary>
    /// A message's type: S success, E error (the save is refused), W warning. success and error
    /// are other names of S and E.
    /// </summary>
    public enum MessageType
    {
        S, E, W,
        success = S, error = E
    }
}
