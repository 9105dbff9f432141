namespace Cylaza.Sysatro.CAS.Core
{
    public class HospitalDto
    {
        public int HospitalDecimal { get; set; }
    }

    /// <summary>
    /// Filter for a Retrieve call; an empty one means all rows.
    /// </summary>
    public class Criteria
    {
    }
}
