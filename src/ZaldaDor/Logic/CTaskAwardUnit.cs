/*
 * Holds one task reward entry: its award id, count, validation value and whether it is choosable.
 * The class also offers field-by-field copy and comparison, and all fields start at zero or false.
 */
namespace ZaldaDor.Logic
{
    public class CTaskAwardUnit
    {
        public int AwardID;
        public int Validation;
        public int Count;
        public bool IsChoosable;

        public CTaskAwardUnit()
        {
            AwardID = 0;
            Count = 0;
            Validation = 0;
            IsChoosable = false;
        }

        /// <summary>
        /// Copies every field of the argument into this instance, so the argument is the source; a
        /// null argument leaves this instance unchanged.
        /// </summary>
        public void DeepCopy(CTaskAwardUnit destUnit)
        {
            if (null == destUnit)
            {
                return;
            }

            AwardID = destUnit.AwardID;
            Count = destUnit.Count;
            Validation = destUnit.Validation;
            IsChoosable = destUnit.IsChoosable;
        }

        /// <summary>
        /// Equal only when all four fields match; null is never equal.
        /// </summary>
        public bool IsEqual(CTaskAwardUnit another)
        {
            if(null == another)
            {
                return false;
            }

            if (AwardID != another.AwardID || Count != another.Count || 
                Validation != another.Validation || IsChoosable != another.IsChoosable)
            {
                return false;
            }

            return true;
        }
    }
}
