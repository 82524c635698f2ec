/*
 * Carries a single module selector whose enum values run from TatCa at 0 to UpdateStructures at
 * 12; a new instance holds TatCa, since the field starts at zero.
 */
namespace DataAccessV2
{
    public class NKHeThong : IEntity
    {
        public enum v_Module
        {
            TatCa = 0,
            Admin = 1,
            Register = 2,
            Prescription = 3,
            Fees = 4,
            Laboratory = 5,
            Diagnose = 6,
            Printer = 7,
            Medicine = 8,
            SecondStore = 9,
            Treatment = 10,
            Reports = 11,
            UpdateStructures = 12
        }
        private v_Module _Module;
        public v_Module Module { get { return _Module; } set { _Module = value; } }
    }
}
