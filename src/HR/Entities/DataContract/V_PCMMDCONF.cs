namespace SoldeVex.PriveBex.HR.Entities.DataContract
{
    /// <summary>
    /// A table's master-data configuration, a row of PCMMDCONF. Payroll "1": changes to the
    /// table concern payroll.
    /// </summary>
    public class V_PCMMDCONF
    {
        public string Payroll { get; set; }
    }
}
