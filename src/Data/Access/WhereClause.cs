namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// One condition on a row: FieldName Operator TargetValue.
    /// </summary>
    public class WhereClause
    {
        public string FieldName { get; set; }
        public WhereClauseOperator Operator { get; set; }
        public string TargetValue { get; set; }
    }
}
