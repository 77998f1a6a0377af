namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// How a where-clause compares a field with its target value. The Op names are other names
    /// of the same operators.
    /// </summary>
    public enum WhereClauseOperator
    {
        Equal, NotEqual, Lesser, LesserEqual, GreaterEqual,
        OpEqual = Equal, OpLessThanOrEqual = LesserEqual, OpGreaterThanOrEqual = GreaterEqual
    }
}
